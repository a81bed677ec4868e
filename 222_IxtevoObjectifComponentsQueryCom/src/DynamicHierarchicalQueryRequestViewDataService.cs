/*
 * View data service for DynamicHierarchicalQueryRequestViewData whose CopyFromEntity is empty. The
 * view data keeps whatever values it had before the call, and nothing is read from the source
 * entity, the parent entity, the depth or the filter.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class DynamicHierarchicalQueryRequestViewDataService :
        EntityViewDataServiceBase<DynamicHierarchicalQueryRequestViewData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            DynamicHierarchicalQueryRequestViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
        }
    }
}
