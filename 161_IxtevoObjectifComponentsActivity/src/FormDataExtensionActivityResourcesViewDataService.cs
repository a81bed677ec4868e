/*
 * Fills a form data extension's view data with the base FormDataExtensionViewData fields and then
 * a nested ActivityDialogActivityResourcesViewData. For a live source that is an Activity, the
 * nested view is queried from it. For any other source, or none, it is initialized from the parent
 * as for a new activity. The revision path fills the nested view only when the source is an
 * ActivityRevision.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using NHibernate;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
     public class FormDataExtensionActivityResourcesViewDataService : EntityAndRevisionViewDataServiceBase<FormDataExtensionActivityResourcesViewData, object, object>
    {
       protected override void CopyFromEntity(RiaSession session, FormDataExtensionActivityResourcesViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormDataExtensionViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
					
    if (sourceEntity != null)
    {
        // The as-cast checks the runtime type, so any source that is not an Activity falls through
        // to InitViewData below.
        if (sourceEntity as Activity != null)
        {
            resultViewData.ActivityDialogActivityResourcesView = ViewDataServiceFactory.QueryViewData<ActivityDialogActivityResourcesViewData>(session, (Activity)sourceEntity, entityType, depth, filter);
            // Returning here keeps InitViewData from replacing the view just queried.
            return;
        }
    }

    resultViewData.ActivityDialogActivityResourcesView = ViewDataServiceFactory.InitViewData<ActivityDialogActivityResourcesViewData>(session, parentEntity, entityType, depth, filter);
        }
               protected override void CopyFromEntityRevision(RiaSession session, FormDataExtensionActivityResourcesViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormDataExtensionViewData>(session, resultViewData, sourceEntity, depth, filter);
					
    if (sourceEntity != null)
    {
        // Any other source, or none, leaves ActivityDialogActivityResourcesView unassigned in the
        // revision path.
        if (sourceEntity as ActivityRevision != null)
        {
            resultViewData.ActivityDialogActivityResourcesView = ViewDataServiceFactory.QueryViewData<ActivityDialogActivityResourcesViewData>(session, (ActivityRevision)sourceEntity, depth, filter);
        }
    }
        }
    }
}
