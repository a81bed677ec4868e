/*
 * Maps one SystemContextRuleRevision to a history entry row by querying
 * ElementHistoryEntryViewData for the revision's Instance through ViewDataServiceFactory.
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
	public class SystemContextRuleHistoryEntryViewDataService : RevisionViewDataServiceBase<SystemContextRuleHistoryEntryViewData, SystemContextRuleRevision>
	{
		#region Protected Methods

		protected override void CopyFromEntityRevision(RiaSession session, SystemContextRuleHistoryEntryViewData resultViewData, object parentEntity, 
			SystemContextRuleRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			var actualDepth = Math.Max(0, depth - 1);

			if (sourceEntity != null)
			{
				// Grandchild counts are requested only at depth 1.
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}
				// Skipped for a null revision, which leaves the entry view unset.
				resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
			}
		}

		#endregion
	}
}
