/*
 * Fills a ProjectUserTimeIntervalsViewData with one child collection of
 * TimeIntervalWithRatioViewData, obtained from ViewDataServiceFactory at the caller's depth and
 * filter. The collection's source is a list created inside the method. The parent and source
 * entities are not read, so the result does not depend on which entity is passed.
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
    public class ProjectUserTimeIntervalsViewDataService : EntityViewDataServiceBase<ProjectUserTimeIntervalsViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, ProjectUserTimeIntervalsViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childrenDepth = Math.Max(0, depth - 1);

            IEnumerable<object> timeIntervalsSource = new List<object>();
		    

            resultViewData.TimeIntervalsWithRatio = ViewDataServiceFactory.QueryViewDataCollection<TimeIntervalWithRatioViewData>(session, timeIntervalsSource,  depth, filter);
		}
    }
}
