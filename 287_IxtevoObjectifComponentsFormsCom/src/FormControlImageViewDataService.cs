/*
 * Builds image-control view data for an entity or for one of its revisions. Both overrides hand
 * resultViewData itself to QueryBaseViewData with FormControlLabeledViewData as the type argument,
 * so the labeled-control part of the same object is filled. Nothing image-specific is copied here.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormControlImageViewDataService : EntityAndRevisionViewDataServiceBase<
                            FormControlImageViewData,
                            object,
                            object>
    {
        protected override void CopyFromEntity(
            RiaSession session, 
            FormControlImageViewData resultViewData, 
            object parentEntity, 
            object sourceEntity, 
            System.Type entityType, 
            int depth, 
            IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
        }

        protected override void CopyFromEntityRevision(
            RiaSession session, 
            FormControlImageViewData resultViewData, 
            object parentEntity, 
            object sourceEntity, 
            int depth, 
            IEnumerable<Filter> filter)
        {
            // The revision path has no entity type, so it uses the QueryBaseViewData overload
            // without one.
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, depth, filter);
        }
    }
}
