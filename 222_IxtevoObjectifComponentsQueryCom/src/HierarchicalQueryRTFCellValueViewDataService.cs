/*
 * View data service for HierarchicalQueryRTFCellValueViewData whose CopyFromEntity is empty. The
 * RTF cell value view data receives no field from the source entity, the parent entity, the depth
 * or the filter through this class.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class HierarchicalQueryRTFCellValueViewDataService
        : EntityViewDataServiceBase<HierarchicalQueryRTFCellValueViewData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            HierarchicalQueryRTFCellValueViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
        }
    }
}
