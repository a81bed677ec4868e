/*
 * Builds an ActivityProjectPlanDifferenceViewData from nested view data queried through
 * ViewDataServiceFactory. Grid columns are queried at the caller's depth, and the nested views at
 * one level less.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
	public class ActivityProjectPlanDifferenceViewDataService : EntityViewDataServiceBase<ActivityProjectPlanDifferenceViewData, object>
	{
		protected override void CopyFromEntity(RiaSession session, ActivityProjectPlanDifferenceViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Nested lookups use one level less than the caller's depth, clamped at zero. For
			// example, depth 3 gives 2, and depth 0 stays 0 instead of becoming -1.
			int depth2 = Math.Max(0, depth - 1);
			IEnumerable<object> dataCollection = new List<object>();
			object obj = null;
			Activity activity = null;
			Activity activity2 = null;
			// GridColumns is queried from an empty list at the full depth, not the reduced one.
			resultViewData.GridColumns = ViewDataServiceFactory.QueryViewDataCollection<GridColumnViewData>(session, dataCollection, depth, filter);
			if (obj != null)
			{
				resultViewData.ActivityDifference = ViewDataServiceFactory.QueryViewData<ActivityDifferenceViewData>(session, obj, depth2, filter);
			}
			if (activity != null)
			{
				resultViewData.BaselineActivityProjectPlan = ViewDataServiceFactory.QueryViewData<ActivityProjectPlanViewData>(session, activity, depth2, filter);
			}
			if (activity2 != null)
			{
				resultViewData.CurrentActivityProjectPlan = ViewDataServiceFactory.QueryViewData<ActivityProjectPlanViewData>(session, activity2, depth2, filter);
			}
		}
	}
}
