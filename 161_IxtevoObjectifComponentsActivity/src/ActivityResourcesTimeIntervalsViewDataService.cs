/*
 * Builds an ActivityResourcesTimeIntervalsViewData by asking ViewDataServiceFactory for two child
 * collections: per-user interval view data and ratio-weighted interval view data. Neither
 * parentEntity nor sourceEntity is read. Both collections are queried from lists created inside
 * the method, using the caller's depth and filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ActivityResourcesTimeIntervalsViewDataService : EntityViewDataServiceBase<ActivityResourcesTimeIntervalsViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityResourcesTimeIntervalsViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childrenDepth = Math.Max(0, depth - 1);

            IEnumerable<object> projectUserTimeIntervalsSource = new List<object>();

            IEnumerable<object> projectTimeIntervalsSource = new List<object>();
		    

            // The caller's depth is passed on unchanged, not reduced by one, so the child service
            // gets the same depth value this call received.
            resultViewData.ProjectUserTimeIntervalsWithRatio = ViewDataServiceFactory.QueryViewDataCollection<ProjectUserTimeIntervalsViewData>(session, projectUserTimeIntervalsSource,  depth, filter);

            resultViewData.ProjectTimeIntervalsWithRatio = ViewDataServiceFactory.QueryViewDataCollection<TimeIntervalWithRatioViewData>(session, projectTimeIntervalsSource,  depth, filter);
		}
    }
}
