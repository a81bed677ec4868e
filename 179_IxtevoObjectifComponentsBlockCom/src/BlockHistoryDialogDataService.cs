/*
 * Builds the history dialog data for a block, either from the live block or from one of its
 * revisions. Both paths load the revisions whose revision time falls inside a fixed range and copy
 * the name. They then pass those revisions to the view-data factory, which turns each one into a
 * BlockHistoryEntryData with the same depth and filter. Only the live-block path resolves an owner
 * id.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>
	/// Provides a <see cref="BlockHistoryDialogData"/> for an <see cref="Block"/> or a <see cref="BlockRevision"/>.
	/// </summary>
	public class BlockHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<BlockHistoryDialogData, Block, BlockRevision>
	{
		/// <inheritdoc />
		protected override void CopyFromEntity(RiaSession session, BlockHistoryDialogData resultViewData, object parentEntity, Block sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Starting with an empty list means a null source still produces a non-null, empty
			// HistoryEntries collection.
			IEnumerable<BlockRevision> revisions = new List<BlockRevision>();

			if (sourceEntity != null)
			{
			    revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
			}

			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					var id = EntityService.GetEntityId(session, sourceEntity);
					this.GetGrandChildCounts(session, id);
				}

				resultViewData.Name = sourceEntity.Instance.Name;

				// The package takes precedence over the pattern parent when both are set. If
				// neither is set, OwnerEntityId keeps whatever value it already had.
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
				else if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			}
			else if (parentEntity != null)
			{
				// With no source block, such as a dialog for a new block, the owner is taken from
				// the parent supplied by the caller.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

			// The caller's depth is passed on unchanged rather than reduced, so the entries are
			// built at the same depth as the dialog.
			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<BlockHistoryEntryData>(session, revisions, depth, filter);
		}

		/// <inheritdoc />
		protected override void CopyFromEntityRevision(RiaSession session, BlockHistoryDialogData resultViewData, object parentEntity, BlockRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			IEnumerable<BlockRevision> revisions = new List<BlockRevision>();

			if (sourceEntity != null)
			{
				revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
			}

			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					var id = EntityService.GetEntityId(session, sourceEntity);
					this.GetGrandChildCounts(session, id);
				}

				resultViewData.Name = sourceEntity.Instance.Name;
			}

			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<BlockHistoryEntryData>(session, revisions, depth, filter);
		}
	}
}
