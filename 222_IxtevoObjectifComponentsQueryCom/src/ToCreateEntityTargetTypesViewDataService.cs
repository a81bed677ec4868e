/*
 * View data service for ToCreateEntityTargetTypesViewData whose CopyFromEntity is empty. The view
 * data gets no field from the source entity, the parent entity, the depth or the filter through
 * this class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class ToCreateEntityTargetTypesViewDataService
        : EntityViewDataServiceBase<ToCreateEntityTargetTypesViewData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            ToCreateEntityTargetTypesViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
        }
    }
}
