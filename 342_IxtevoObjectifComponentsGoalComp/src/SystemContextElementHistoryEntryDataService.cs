/*
 * Turns one SystemContextElementRevision into a history entry by building element history view
 * data from the revision's Instance at the incoming depth. A null revision leaves the entry's view
 * data unset.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	/// <summary>
	/// Service for creating a view data instance of type SystemContextElementHistoryEntryData
	/// </summary>
	public class SystemContextElementHistoryEntryDataService : RevisionViewDataServiceBase<SystemContextElementHistoryEntryData, SystemContextElementRevision>
	{
	protected override void CopyFromEntityRevision(RiaSession session, SystemContextElementHistoryEntryData resultViewData, object parentEntity, SystemContextElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int newDepth = Math.Max(0, depth - 1);
		// A null revision skips both steps, so ElementHistoryEntryView stays unset.
		if (sourceEntity != null ) {
			if (depth == 1)
			{
				// Counts are requested for the revision's id only when depth is 1.
				EntityId id = EntityService.GetEntityId(session, sourceEntity);
				GetGrandChildCounts(session, id);
			}


			// The full depth is passed on, not the reduced one.
			resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
		}
		}
	}
}
