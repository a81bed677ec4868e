/*
 * Builds link-control view data for entities only. The single override passes resultViewData to
 * QueryBaseViewData as FormControlLabeledViewData, so the labeled-control part is filled and
 * nothing link-specific is copied.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormControlLinkViewDataService : EntityViewDataServiceBase<FormControlLinkViewData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            FormControlLinkViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
        }
    }
}
