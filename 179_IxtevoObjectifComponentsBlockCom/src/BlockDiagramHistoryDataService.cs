/*
 * Builds the view data for a block diagram's history dialog. The dialog service collects the
 * diagram's revisions within a fixed revision-time window and hands them to the entry service
 * through ViewDataServiceFactory, with the same depth and filters. Each entry then queries the
 * element history view of its revision's Instance. The dialog can be filled from the live diagram
 * or from one of its revisions. Only the live path sets an owner id: it takes the package first,
 * then the pattern parent, and uses the caller's parent when there is no diagram.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Turns one BlockDiagramRevision into a history row; a null revision leaves the supplied view
    /// data as it is.
    /// </summary>
    public class BlockDiagramHistoryEntryDataService
        : RevisionViewDataServiceBase<BlockDiagramHistoryEntryData, BlockDiagramRevision>
    {
        protected override void CopyFromEntityRevision(
            RiaSession session,
            BlockDiagramHistoryEntryData resultViewData,
            object parentEntity,
            BlockDiagramRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            int childDepth = System.Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var resultEntityId = session.GetEntityId(sourceEntity);
                    var counts = GetGrandChildCounts(session, resultEntityId);
                }

                // The element history view is built from the revision's Instance at the depth
                // received, not a reduced one, and with the caller's filters.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }
    }




    public class BlockDiagramHistoryDialogDataService
        : EntityAndRevisionViewDataServiceBase<BlockDiagramHistoryDialogData, BlockDiagram, BlockDiagramRevision>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            BlockDiagramHistoryDialogData resultViewData,
            object parentEntity,
            BlockDiagram sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            int childDepth = System.Math.Max(0, depth - 1);
            // Starts as an empty list so that a null diagram still gives the HistoryEntries query
            // below an empty, non-null collection.
            IEnumerable<BlockDiagramRevision> realm = new List<BlockDiagramRevision>();
            if (sourceEntity != null)
            {
                // The window is fixed, from 1 Jan 1800 to 1 Jan 2100, rather than taken from a
                // parameter or filter.
                realm = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }


            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var resultEntityId = session.GetEntityId(sourceEntity);
                    var counts = GetGrandChildCounts(session, resultEntityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                // Package takes precedence over ParentAsPattern; if both are null, OwnerEntityId
                // keeps whatever value it already had.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Package);
                }else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentAsPattern);
                }
            }
            else if (parentEntity != null)
            {
                // With no diagram, the caller's parent becomes the owner; if that is null too, no
                // owner id is set.
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<BlockDiagramHistoryEntryData>(session, realm, depth, filter);
        }

        /// <summary>
        /// Mirrors CopyFromEntity but starts from a revision: the revision list is fetched through
        /// the revision itself, and OwnerEntityId is never set on this path.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            BlockDiagramHistoryDialogData resultViewData,
            object parentEntity,
            BlockDiagramRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            int childDepth = System.Math.Max(0, depth - 1);
            IEnumerable<BlockDiagramRevision> realm = new List<BlockDiagramRevision>();
            if (sourceEntity != null)
            {
                realm = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var resultEntityId = session.GetEntityId(sourceEntity);
                    var counts = GetGrandChildCounts(session, resultEntityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
            }
            // HistoryEntries gets the same depth and filters as this dialog, so each entry expands
            // its element history view to the same level.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<BlockDiagramHistoryEntryData>(session, realm, depth, filter);
        }

    }
}
