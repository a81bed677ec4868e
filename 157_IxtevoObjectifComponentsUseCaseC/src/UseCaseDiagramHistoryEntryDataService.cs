/*
 * Maps one use case diagram revision to a history entry row. It delegates to the
 * ElementHistoryEntryViewData service with the revision's Instance as the source and the same
 * depth and filter. A null revision leaves ElementHistoryEntryView unset.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;

#region Using directives

#endregion

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{

	public class UseCaseDiagramHistoryEntryDataService : RevisionViewDataServiceBase<UseCaseDiagramHistoryEntryData, UseCaseDiagramRevision>
	{

		protected override void CopyFromEntityRevision(RiaSession session, UseCaseDiagramHistoryEntryData resultViewData, object parentEntity, UseCaseDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int subDepth = Math.Max(0, depth - 1);

			// set ElementRevisionView

			#region ElementRevisionView
			if (sourceEntity != null)
			{
				#region InstanceViewData
				// Because the dialog forwards its own depth unchanged, a depth 1 dialog causes
				// each entry row to pass its revision's id to GetGrandChildCounts too.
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
