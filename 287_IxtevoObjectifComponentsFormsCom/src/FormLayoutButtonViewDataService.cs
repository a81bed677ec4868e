/*
 * Builds layout-button view data for an entity or a revision. Both overrides pass resultViewData
 * to QueryBaseViewData with FormControlViewData as the type argument, so only the general control
 * part is filled. No button-specific field is copied here.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormLayoutButtonViewDataService : EntityAndRevisionViewDataServiceBase<
                            FormLayoutButtonViewData,
                            object,
                            object>
    {
        protected override void CopyFromEntity(
            RiaSession session, 
            FormLayoutButtonViewData resultViewData, 
            object parentEntity, 
            object sourceEntity, 
            System.Type entityType, 
            int depth, 
            IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
        }

        protected override void CopyFromEntityRevision(
            RiaSession session, 
            FormLayoutButtonViewData resultViewData, 
            object parentEntity, 
            object sourceEntity, 
            int depth, 
            IEnumerable<Filter> filter)
        {
            // The revision path uses the same base type and omits the entity type.
            ViewDataServiceFactory.QueryBaseViewData<FormControlViewData>(session, resultViewData, sourceEntity, depth, filter);
        }
    }
}
