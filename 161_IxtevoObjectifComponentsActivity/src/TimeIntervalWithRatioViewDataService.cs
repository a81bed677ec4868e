/*
 * Provides the service for TimeIntervalWithRatioViewData, the element type of the interval
 * collections built by the two time-interval services. Its copy step is empty, so each view data
 * keeps the values it had when created.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class TimeIntervalWithRatioViewDataService : EntityViewDataServiceBase<TimeIntervalWithRatioViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, TimeIntervalWithRatioViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {}
    }
}
