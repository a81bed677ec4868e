/*
 * Maps a reference from a lane to a node between its entity, its revision and the view data sent
 * to clients. Reading fills NodeId with the id of the referenced diagram node and OwnerEntityId
 * with the id of the owning lane, and writing sets only the node back from NodeId. New references
 * are created only under a lane, which becomes their owner.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;
using System;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// The reference from a block-diagram lane to a node lying in it, as the lane's service reads
    /// and saves its LaneNodeReferences.
    /// </summary>
    public class BlockDiagramLaneNodeReferenceViewDataService : EntityAndRevisionViewDataServiceBase<BlockDiagramLaneNodeReferenceViewData, BlockDiagramLaneNodeReference, BlockDiagramLaneNodeReferenceRevision>
    {
        protected override void CopyFromEntity(RiaSession session, BlockDiagramLaneNodeReferenceViewData resultViewData, object parentEntity, BlockDiagramLaneNodeReference sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // When there is no entity to read, as when view data is prepared for a new reference,
            // only the owner is known; it comes from the parent and NodeId keeps its default.
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.AbstractDiagramNode != null)
                {
                    resultViewData.NodeId = EntityService.GetEntityId(session, sourceEntity.Instance.AbstractDiagramNode);
                }

                if (sourceEntity.BlockDiagramLane != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagramLane);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, BlockDiagramLaneNodeReference targetEntity, BlockDiagramLaneNodeReferenceViewData sourceViewData)
        {
            // The lane is not touched here because CreateEntity fixes it when the reference is
            // made, so saving only changes which node is referenced.
            targetEntity.Instance.AbstractDiagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(session, sourceViewData.NodeId);
        }

        protected override BlockDiagramLaneNodeReference CreateEntity(RiaSession session, object parentEntity)
        {
            BlockDiagramLaneNodeReference result = null;
            // Any parent other than a BlockDiagramLane yields null, so a reference cannot be
            // created elsewhere.
            if (parentEntity is BlockDiagramLane)
            {
                result = new BlockDiagramLaneNodeReference(session) { BlockDiagramLane = (BlockDiagramLane)parentEntity };
            }
            return result;
        }

        protected override void CopyFromEntityRevision(RiaSession session, BlockDiagramLaneNodeReferenceViewData resultViewData, object parentEntity, BlockDiagramLaneNodeReferenceRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // For a revision only the node is read; OwnerEntityId is left unset, unlike when
            // reading the live entity.
            if (sourceEntity != null && sourceEntity.Instance.AbstractDiagramNode != null)
            {
                resultViewData.NodeId = EntityService.GetEntityId(session, sourceEntity.Instance.AbstractDiagramNode);
            }
        }
    }
}
