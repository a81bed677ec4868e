/*
 * Maps one persona revision to a history entry row. Unlike the actor entry service, it builds
 * ElementHistoryEntryViewData from the revision's Instance rather than from the revision itself. A
 * null revision leaves ElementHistoryEntryView unset.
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
	public class PersonaHistoryEntryDataService : RevisionViewDataServiceBase<PersonaHistoryEntryData, PersonaRevision>
	{

		/// <summary>
		/// Depth and filter pass unchanged into the nested query, so the nested view data sees the
		/// same depth value as this row.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, PersonaHistoryEntryData resultViewData, object parentEntity, PersonaRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int subDepth = Math.Max(0, depth - 1);

			// set ElementRevisionView

			#region ElementRevisionView
			if (sourceEntity != null)
			{
				#region InstanceViewData
				// At depth 1, the id passed to GetGrandChildCounts is the revision's own id, not
				// the Instance's.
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
