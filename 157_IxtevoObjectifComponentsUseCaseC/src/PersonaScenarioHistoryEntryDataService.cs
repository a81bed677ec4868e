/*
 * Maps one persona scenario revision to a history entry row by building
 * ElementHistoryEntryViewData from the revision's Instance, with depth and filter passed through
 * unchanged. A null revision leaves ElementHistoryEntryView unset.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System.Linq;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaViewData;

#region Using directives

#endregion

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class PersonaScenarioHistoryEntryDataService : RevisionViewDataServiceBase<PersonaScenarioHistoryEntryData, PersonaScenarioRevision>
	{

		protected override void CopyFromEntityRevision(RiaSession session, PersonaScenarioHistoryEntryData resultViewData, object parentEntity, PersonaScenarioRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int subDepth = Math.Max(0, depth - 1);

			// set ElementRevisionView

			#region ElementRevisionView
			if (sourceEntity != null)
			{
				#region InstanceViewData
				// The dialog queries its entries at its own depth, so a dialog loaded at depth 1
				// makes every row pass its revision id to GetGrandChildCounts as well.
				if (depth == 1)
				{
					// navigation
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					this.GetGrandChildCounts(session, entityId);
				}
				#endregion

				// set ElementHistoryEntryViewData

				resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
			}
			#endregion
		}
	}
}
