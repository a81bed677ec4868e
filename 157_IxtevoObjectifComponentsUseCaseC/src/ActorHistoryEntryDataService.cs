/*
 * Maps one actor revision to a history entry row by delegating to the ElementHistoryEntryViewData
 * service, passing the revision itself as the source along with the caller's depth and filter. A
 * revision that is not an IElementRevision, including null, leaves ElementHistoryEntryView unset.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

#region Using directives

#endregion

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	#region ActorHistoryEntryDataService
	public class ActorHistoryEntryDataService : RevisionViewDataServiceBase<ActorHistoryEntryData, IActorRevision>
	{

		protected override void CopyFromEntityRevision(RiaSession session, ActorHistoryEntryData resultViewData, object parentEntity, IActorRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int subDepth = Math.Max(0, depth - 1);

			// set ElementRevisionView

			#region ElementRevisionView
			if (sourceEntity is IElementRevision)
			{
				#region InstanceViewData
				// The dialog service queries entries at its own depth, so a dialog loaded at depth
				// 1 makes each row also pass its revision's id to GetGrandChildCounts.
				if (depth == 1)
				{
					// navigation
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					this.GetGrandChildCounts(session, entityId);
				}
				#endregion

				// set ElementHistoryEntryViewData

				resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
			}
			#endregion
		}
	}
	#endregion
}
