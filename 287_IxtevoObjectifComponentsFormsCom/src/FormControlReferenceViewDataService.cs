/*
 * Builds reference-control view data for an entity or a revision. Both overrides fill the
 * labeled-control part of resultViewData through QueryBaseViewData with FormControlLabeledViewData
 * as the type argument. No reference-specific field is copied here.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormControlReferenceViewDataService : EntityAndRevisionViewDataServiceBase<
                            FormControlReferenceViewData,
                            object,
                            object>
    {
        protected override void CopyFromEntity(
            RiaSession session, 
            FormControlReferenceViewData resultViewData, 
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
            FormControlReferenceViewData resultViewData, 
            object parentEntity, 
            object sourceEntity, 
            int depth, 
            IEnumerable<Filter> filter)
        {
            // Revision path: the same base query, using the overload that takes no entity type.
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, depth, filter);
        }
    }
}
