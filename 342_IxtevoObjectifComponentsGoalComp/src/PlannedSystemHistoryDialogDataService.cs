/*
 * Builds the history dialog for a PlannedSystem, starting either from the entity or from one of
 * its revisions. Both paths fetch revisions between fixed time bounds and pass them to
 * ViewDataServiceFactory, which turns each one into a PlannedSystemHistoryEntryViewData. Only the
 * entity path sets OwnerEntityId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	public class PlannedSystemHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<PlannedSystemHistoryDialogData, PlannedSystem, PlannedSystemRevision>
	{
		#region Protected Methods

		protected override void CopyFromEntity(RiaSession session, PlannedSystemHistoryDialogData resultViewData, object parentEntity, PlannedSystem sourceEntity, 
			Type entityType, int depth, IEnumerable<Filter> filter)
		{
			var actualDepth = Math.Max(0, depth - 1);
			// Starting from an empty list means a missing entity still yields an empty
			// HistoryEntries collection.
			IEnumerable<PlannedSystemRevision> revisions = new List<PlannedSystemRevision>();
			if (sourceEntity != null)
			{
				revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
			}

			if (sourceEntity != null)
			{
				// Grandchild counts are requested only when depth is 1.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Instance.Name;
				// The owner comes from Parent first, then from ParentAsPattern. Only when there is
				// no source entity is parentEntity used.
				if (sourceEntity.Parent != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
				else if (sourceEntity.ParentAsPattern != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
			}
			else if (parentEntity != null)
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<PlannedSystemHistoryEntryViewData>(session, revisions, depth, filter);
		}

		/// <summary>
		/// Same as CopyFromEntity, but revisions are fetched through the given revision, and no
		/// owner is set.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, PlannedSystemHistoryDialogData resultViewData, object parentEntity, 
			PlannedSystemRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			var actualDepth = Math.Max(0, depth - 1);

			IEnumerable<PlannedSystemRevision> revisions = new List<PlannedSystemRevision>();
			if (sourceEntity != null)
			{
				revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
			}

			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Instance.Name;
			}

			// A null revision leaves the list empty, so HistoryEntries becomes an empty
			// collection.
			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<PlannedSystemHistoryEntryViewData>(session, revisions, depth, filter);
		}

		#endregion
	}
}
