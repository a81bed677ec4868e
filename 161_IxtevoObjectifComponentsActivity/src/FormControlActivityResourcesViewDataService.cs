/*
 * Fills the activity-resources form control's view data only with the base fields of a labeled
 * form control, for a live entity and a revision alike. It does this by delegating to
 * QueryBaseViewData with FormControlLabeledViewData, and it adds no activity-specific fields.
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
     public class FormControlActivityResourcesViewDataService : EntityAndRevisionViewDataServiceBase<FormControlActivityResourcesViewData, object, object>
    {
       protected override void CopyFromEntity(RiaSession session, FormControlActivityResourcesViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
        }
               /// <summary>
               /// The revision overload hands QueryBaseViewData no entityType, unlike the entity
               /// overload above.
               /// </summary>
               protected override void CopyFromEntityRevision(RiaSession session, FormControlActivityResourcesViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, depth, filter);
        }
    }
}
