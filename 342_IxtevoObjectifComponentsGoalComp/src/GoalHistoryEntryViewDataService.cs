/*
 * Produces one goal history entry by querying an ElementHistoryEntryViewData for the
 * GoalRevision's Instance, with the caller's depth and filter.
 */
using System.Collections.Generic;
using System.Runtime.Versioning;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	public class GoalHistoryEntryViewDataService : RevisionViewDataServiceBase<GoalHistoryEntryViewData, GoalRevision>
	{
		protected override void CopyFromEntityRevision(RiaSession session, GoalHistoryEntryViewData resultViewData, object parentEntity,
			GoalRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// When the revision is null nothing is written, so ElementHistoryEntryView keeps its
			// prior value.
			if(sourceEntity != null)
			{
				// The grandchild-count call is made only when depth equals 1.
				if ( depth == 1 )
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}
				
				resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
			}

		}
	}
}
