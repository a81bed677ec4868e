using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Auto generated class
    /// </summary>
    public class BlockOperationHistoryEntryViewDataService : RevisionViewDataServiceBase<BlockOperationHistoryEntryViewData, BlockOperationRevision>
    {
        /// <summary>
        /// Copies the history entry dialog data from the given blockOperation revision.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The blockOperation revision.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter criteria to apply.</param>
        protected override void CopyFromEntityRevision(RiaSession session, BlockOperationHistoryEntryViewData resultViewData, object parentEntity, BlockOperationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // This clamps at zero, so depth 1 or lower gives a child depth of 0.
            int childrenDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId blockOperationId = EntityService.GetEntityId(session, sourceEntity);
                    GrandChildCounts grandChildCounts = GetGrandChildCounts(session, blockOperationId);
                }
                // The element part of the entry comes from the revision's instance at the
                // unchanged depth.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }
    }

    /// <summary>
    /// Auto generated class
    /// </summary>
    public class BlockOperationHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<BlockOperationHistoryDialogData, BlockOperation, BlockOperationRevision>
    {
        /// <summary>
        /// Copies the history entry dialog data from the given blockOperation.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The blockOperation.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter criteria to apply.</param>
        protected override void CopyFromEntity(RiaSession session, BlockOperationHistoryDialogData resultViewData, object parentEntity, BlockOperation sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childrenDepth = Math.Max(0, depth - 1);
            // The empty default means a null operation produces an empty history list, never null.
            IEnumerable<BlockOperationRevision> historyEntries = new List<BlockOperationRevision>();
            if (sourceEntity != null)
            {
                // The range from 1800 to 2100 covers every revision time, so all revisions of the
                // operation are returned.
                historyEntries = BlockOperationRevisionExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId blockOperationId = EntityService.GetEntityId(session, sourceEntity);
                    GrandChildCounts grandChildCounts = GetGrandChildCounts(session, blockOperationId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                // The owning block is preferred, and the pattern parent is the owner only when the
                // operation has no block.
                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            } 
            else if (parentEntity != null) 
            {
                // The parent given by the caller is the owner only when no operation is given, and
                // with neither the owner id stays unset.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            /* At the moment we cannot handle hierarchical view data structures.
             * If one is created chilren identifiers must be set correspondingly.
             * This is typically handeled in the copyFromEntityChildren method.
             */
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<BlockOperationHistoryEntryViewData>(session, historyEntries, depth, filter);
        }
        
        /// <summary>
        /// Copies the history entry dialog data from the given blockOperation revision.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The blockOperation revision.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter criteria to apply.</param>
        protected override void CopyFromEntityRevision(RiaSession session, BlockOperationHistoryDialogData resultViewData, object parentEntity, BlockOperationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childrenDepth = Math.Max(0, depth - 1);
            // The empty default keeps the collection query below from getting null when no
            // revision is given.
            IEnumerable<BlockOperationRevision> historyEntries = new List<BlockOperationRevision>();
            if (sourceEntity != null)
            {
                // The revision overload uses a different extension class from the entity overload,
                // with the same time range.
                historyEntries = BlockOperationHistoryExtension.GetRevisionsByRevisionTime(sourceEntity, session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId blockOperationId = EntityService.GetEntityId(session, sourceEntity);
                    GrandChildCounts grandChildCounts = GetGrandChildCounts(session, blockOperationId);
                }
                // The name is the one stored in this revision, and no owner id is set on this
                // path.
                resultViewData.Name = sourceEntity.Instance.Name;
            }
            /* At the moment we cannot handle hierarchical view data structures.
             * If one is created chilren identifiers must be set correspondingly.
             * This is typically handeled in the copyFromEntityRevisionChildren method.
             */
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<BlockOperationHistoryEntryViewData>(session, historyEntries, depth, filter);
        }
    }
}
