/*
 * Builds the history dialog for a SystemContextElement, starting either from the live entity or
 * from one of its revisions. Both paths fetch the revisions recorded within a fixed time span,
 * copy the instance name, and turn each revision into a history entry at the incoming depth. Only
 * the live-entity path sets an owner id: it takes the parent, falls back to the pattern parent,
 * and for a new element uses the parent that was passed in.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	/// <summary>
	/// Service for creating a view data instance of type SystemContextElementHistoryDialogData
	/// </summary>
	public class SystemContextElementHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<SystemContextElementHistoryDialogData, SystemContextElement, SystemContextElementRevision>
	{
		protected override void CopyFromEntity(RiaSession session, SystemContextElementHistoryDialogData resultViewData, object parentEntity, SystemContextElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int newDepth = Math.Max(0,depth-1);

			// Starting from an empty list means a null source still produces an empty
			// HistoryEntries collection.
			IEnumerable<SystemContextElementRevision> revisions = new List<SystemContextElementRevision>();

			if (sourceEntity != null)
			{
				// The bounds are fixed rather than centred on the current time, so every revision
				// stamped inside that span is returned.
				revisions = sourceEntity.GetRevisionsByRevisionTime(session, new System.DateTime(1800, 1, 1), new System.DateTime(2100, 1, 1));
			}


			if (sourceEntity != null)
			{
				// Grandchild counts are requested only when depth is 1.
				if (depth == 1)
				{
					EntityId id = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, id);
				}

				resultViewData.Name = sourceEntity.Instance.Name;
				// Parent takes precedence over ParentAsPattern. If both are null, OwnerEntityId is
				// not set.
				if (sourceEntity.Parent != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
				}
				else
				{
					if (sourceEntity.ParentAsPattern != null)
					{
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
					}
				}
			}
			else
			{
			// A new element has no history, so only the owner id from the given parent is
			// recorded.
			if(parentEntity!=null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			}

			// This runs on both paths. Each revision becomes one history entry view data at the
			// same depth, not the reduced one.
			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<SystemContextElementHistoryEntryData>(session, revisions, depth, filter);
		}

		protected override void CopyFromEntityRevision(RiaSession session, SystemContextElementHistoryDialogData resultViewData, object parentEntity, SystemContextElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int newDepth = Math.Max(0,depth-1);

		IEnumerable<SystemContextElementRevision> revisions = new List<SystemContextElementRevision>();

		if (sourceEntity != null)
		{
			// Even when starting from a single revision, the dialog lists the revisions that
			// revision returns within the same span.
			revisions = sourceEntity.GetRevisionsByRevisionTime(session, new System.DateTime(1800, 1, 1), new System.DateTime(2100, 1, 1));
		}


		if (sourceEntity != null ) {
			if (depth == 1)
			{
				EntityId id = EntityService.GetEntityId(session, sourceEntity);
				GetGrandChildCounts(session, id);
			}

			// The name comes from the revision's Instance. This path records no owner id.
			resultViewData.Name = sourceEntity.Instance.Name;
		}
			// A null revision leaves the empty list, so the dialog shows no entries.
			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<SystemContextElementHistoryEntryData>(session, revisions, depth, filter);
		}
	}
}
