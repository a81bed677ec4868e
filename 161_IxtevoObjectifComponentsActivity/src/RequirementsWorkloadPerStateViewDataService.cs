/*
 * Fills the per-state requirement workload view data with a collection of
 * WorkloadPerStateDataPointData built by the view data factory.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class RequirementsWorkloadPerStateViewDataService : EntityViewDataServiceBase<RequirementsWorkloadPerStateViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, RequirementsWorkloadPerStateViewData resultViewData,
          object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var depthOfChildren = Math.Max(0, depth - 1);
            IEnumerable<object> requirements = new List<object>();
            // The factory receives a newly created empty list, along with the caller's full depth
            // and filter, so as written no requirement is supplied to it.
            resultViewData.RequirementWorkloadPerStateDataPoints =
              ViewDataServiceFactory.QueryViewDataCollection<WorkloadPerStateDataPointData>(session, requirements, depth, filter);
        }
    }
}
