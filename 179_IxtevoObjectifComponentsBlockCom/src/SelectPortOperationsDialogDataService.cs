/*
 * Fills the select-port-operations dialog data from a port: the stereotype, type and owning block
 * ids and names, the owner id, and two nested block dialog datas, one for the port's own block and
 * one for the block its type refers to. Those nested datas are built through the view data factory
 * one depth level lower, while the owner id falls back to the parent entity only when no port is
 * given.
 */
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
    public class SelectPortOperationsDialogDataService : EntityViewDataServiceBase<SelectPortOperationsDialogData, Port>
    {
        /// <summary>
        /// Copies the reult view data from the given port.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The port.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter criteria to apply.</param>
        protected override void CopyFromEntity(RiaSession session, SelectPortOperationsDialogData resultViewData, object parentEntity, Port sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested block data is queried one level shallower and never below zero: depth 2 gives
            // 1, while depth 1 and 0 both give 0.
            int childrenDepth = Math.Max(0, depth - 1);
            Block refBlockEntity = null;
            Block blockEntity = null;
            // The port is read here only when one is given, otherwise both blocks stay null.
            if (sourceEntity != null)
            {
                blockEntity = sourceEntity.Block;
                // The type is re-queried by its id and kept only if it is a Block; any other type
                // leaves refBlockEntity null, so RefBlock is not set.
                refBlockEntity = EntityService.QueryEntity(session, EntityService.GetEntityId(session, sourceEntity.Type)) as Block;
            }


            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId portId = EntityService.GetEntityId(session, sourceEntity);
                    GrandChildCounts grandChildCounts = GetGrandChildCounts(session, portId);
                }
                // Each group of fields is set only when its source is present, so absent
                // stereotype, type or block leave those fields untouched.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }
                if (sourceEntity.Block != null)
                {
                    resultViewData.BlockId = EntityService.GetEntityId(session, sourceEntity.Block);
                    resultViewData.BlockName = sourceEntity.Block.Instance.Name;
                }
                // With a port given but no block, OwnerEntityId stays unset; parentEntity is not
                // used as a fallback here.
                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // Both nested datas use the same filter as this dialog and the reduced childrenDepth.
            if (refBlockEntity != null)
            {
                resultViewData.RefBlock = ViewDataServiceFactory.QueryViewData<SelectBlockOperationsDialogData>(session, refBlockEntity, childrenDepth, filter);
            }
            if (blockEntity != null)
            {
                resultViewData.Block = ViewDataServiceFactory.QueryViewData<SelectBlockOperationsDialogData>(session, blockEntity, childrenDepth, filter);
            }
        }
    }
}
