/*
 * Registers the view data service for workload-per-state data points; its CopyFromEntity is empty,
 * so it sets no view-data fields.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class WorkloadPerStateDataPointDataService : EntityViewDataServiceBase<WorkloadPerStateDataPointData, object>
    {
        protected override void CopyFromEntity(RiaSession session, WorkloadPerStateDataPointData resultViewData, object parentEntity,
          object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {

        }
    }
}
