/*
 * Builds the scheduling dialog's top-level data by querying its ActivityViews collection as
 * activity view data. The activity source is a new empty list, so the query is built over no
 * activities, whatever the source entity is.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
	public class RequirementSchedulingDialogDataService : EntityViewDataServiceBase<RequirementSchedulingDialogData, object>
	{
		protected override void CopyFromEntity(RiaSession session, RequirementSchedulingDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int newDepth = Math.Max(0, depth - 1);

			// No activities are read from sourceEntity or parentEntity; the list starts and stays
			// empty.
			IEnumerable<Activity> activitiesQuery = new List<Activity>();

			resultViewData.ActivityViews = ViewDataServiceFactory.QueryViewDataCollection<RequirementSchedulingDialogActivityViewData>(session, activitiesQuery, depth, filter);
		}
	}
}
