/*
 * Maps into ActivityResourceWorkingTimePerDayViewData through the base service, but its
 * CopyFromEntity override copies nothing, so resultViewData is left as the caller passed it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
	public class ActivityResourceWorkingTimePerDayViewDataService : EntityViewDataServiceBase<ActivityResourceWorkingTimePerDayViewData, object>
	{
		/// <summary>
		/// Ignores every argument, including a null sourceEntity.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ActivityResourceWorkingTimePerDayViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
		}
	}
}
