/*
 * View data service for CellValueViewData whose CopyFromEntity override is empty. No field of the
 * view data is copied from the source entity, the parent entity, the depth or the filter by this
 * class.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class CellValueViewDataService : EntityViewDataServiceBase<CellValueViewData, object>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            CellValueViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
        }
    }
}
