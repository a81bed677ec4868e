using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Auto generated class
    /// </summary>
    public class SelectBlockOperationsDialogDataService : EntityViewDataServiceBase<SelectBlockOperationsDialogData, Block>
    {
        /// <summary>
        /// Copies the reult view data from the given block.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The block.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter criteria to apply.</param>
        protected override void CopyFromEntity(RiaSession session, SelectBlockOperationsDialogData resultViewData, object parentEntity, Block sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Entries at depth one or below get a child depth of zero, so depth 1 and depth 0 both
            // give 0 and the value never goes negative.
            int childrenDepth = Math.Max(0, depth - 1);
            // The empty list makes sure the collection query below never receives null, even when
            // no block is given.
            IEnumerable<BlockOperation> blockOperations = new List<BlockOperation>();
            if (sourceEntity != null)
            {
                // Only the block's own operations are read, narrowed by the caller's filter before
                // any view data is built.
                blockOperations = GetItems(session, sourceEntity.BlockOperations, "BlockOperations", filter);
            }
        
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grand child counts are fetched only at the top level, where depth is 1, and stay
                // null at every other depth.
                if (depth == 1)
                {
                    EntityId blockId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, blockId);
                }
                /* At the moment we cannot handle hierarchical view data structures.
                 * If one is created chilren identifiers must be set correspondingly.
                 * This is typically handeled in the copyFromEntityChildren method.
                 */
                resultViewData.BlockOperations = ViewDataServiceFactory.QueryViewDataCollection<SelectBlockOperationViewData>(session, blockOperations, depth, filter, grandChildCounts);
            }

            if (sourceEntity != null)
            {
                // The package takes precedence, so a block that has both a package and a pattern
                // parent is owned by the package.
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
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
