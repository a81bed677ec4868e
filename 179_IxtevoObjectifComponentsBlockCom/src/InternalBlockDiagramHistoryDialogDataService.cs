/*
 * Builds the history dialog data for an internal block diagram, either from the diagram itself or
 * from one of its revisions. Both paths load the revisions inside a fixed time range and copy the
 * name. They then convert those revisions into InternalDiagramHistoryEntryData through the
 * view-data factory, using the same depth and filter. Only the diagram path sets the owner: the
 * owning block when there is one, otherwise the supplied parent for a new dialog.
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
	/// Provides a <see cref="InternalBlockDiagramHistoryDialogData"/> for an <see cref="InternalBlockDiagram"/> or a <see cref="InternalBlockDiagramRevision"/>.
	/// </summary>
	public class InternalBlockDiagramHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<InternalBlockDiagramHistoryDialogData, InternalBlockDiagram, InternalBlockDiagramRevision>
	{
		/// <inheritdoc />
		protected override void CopyFromEntity(RiaSession session, InternalBlockDiagramHistoryDialogData resultViewData, object parentEntity, InternalBlockDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// An empty default keeps HistoryEntries non-null when no source diagram is given.
			IEnumerable<InternalBlockDiagramRevision> revisions = new List<InternalBlockDiagramRevision>();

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
				// A diagram without a block leaves OwnerEntityId unchanged, and the parent is not
				// used as a fallback in that case.
				if (sourceEntity.Block != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<InternalDiagramHistoryEntryData>(session, revisions, depth, filter);
		}

		/// <inheritdoc />
		protected override void CopyFromEntityRevision(RiaSession session, InternalBlockDiagramHistoryDialogData resultViewData, object parentEntity, InternalBlockDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			IEnumerable<InternalBlockDiagramRevision> revisions = new List<InternalBlockDiagramRevision>();

			if (sourceEntity != null)
			{
				// For a revision, the list comes from the revision's own lookup over the same
				// bounds.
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

			// No owner id is resolved on this path, so OwnerEntityId keeps its incoming value.
			resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<InternalDiagramHistoryEntryData>(session, revisions, depth, filter);
		}
	}
}
