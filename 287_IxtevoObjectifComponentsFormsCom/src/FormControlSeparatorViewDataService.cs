/*
 * Builds separator-control view data for entities only. The override passes resultViewData to
 * QueryBaseViewData with FormControlViewData as the type argument, so only the general control
 * fields are filled.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormControlSeparatorViewDataService : EntityViewDataServiceBase<FormControlSeparatorViewData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            FormControlSeparatorViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
        }
    }
}
