/*
 * Builds label-control view data for an entity or a revision. Both overrides pass resultViewData
 * itself to QueryBaseViewData with FormControlViewData as the type argument, so only the general
 * control part is filled. No label-specific field is copied here.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormControlLabelViewDataService : EntityAndRevisionViewDataServiceBase<
                            FormControlLabelViewData,
                            object,
                            object>
    {
        protected override void CopyFromEntity(
            RiaSession session, 
            FormControlLabelViewData resultViewData, 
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
            FormControlLabelViewData resultViewData, 
            object parentEntity, 
            object sourceEntity, 
            int depth, 
            IEnumerable<Filter> filter)
        {
            // Same as the entity path except that no entity type is passed, because the revision
            // signature does not carry one.
            ViewDataServiceFactory.QueryBaseViewData<FormControlViewData>(session, resultViewData, sourceEntity, depth, filter);
        }
    }
}
