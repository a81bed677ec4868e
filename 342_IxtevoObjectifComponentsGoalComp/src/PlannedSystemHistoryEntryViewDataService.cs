/*
 * Turns one PlannedSystemRevision into a history entry by delegating the revision's Instance to
 * the ElementHistoryEntryViewData mapping through ViewDataServiceFactory.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	public class PlannedSystemHistoryEntryViewDataService : RevisionViewDataServiceBase<PlannedSystemHistoryEntryViewData, PlannedSystemRevision>
	{
		#region Protected Methods

		protected override void CopyFromEntityRevision(RiaSession session, PlannedSystemHistoryEntryViewData resultViewData, object parentEntity, 
			PlannedSystemRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			var actualDepth = Math.Max(0, depth - 1);

			if (sourceEntity != null)
			{
				// Counts are requested only for the top-level call, where depth is 1.
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}
				// A null revision leaves ElementHistoryEntryView unset.
				resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
			}
		}

		#endregion
	}
}
