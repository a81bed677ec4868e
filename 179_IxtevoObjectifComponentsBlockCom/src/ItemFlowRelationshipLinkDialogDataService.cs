/*
 * Maps a diagram link for an item-flow relationship onto dialog data that nests the relationship's
 * own dialog data, and writes it back. CopyFromEntity delegates the nested element to
 * ViewDataServiceFactory at one level less depth, and fetches grand-child counts only when it is
 * called at depth 1. CopyToEntity inserts, relinks or updates the nested element according to its
 * state, then saves the link. CreateEntity attaches a new link to a block diagram, an internal
 * block diagram or an element parent.
 */
using System;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class ItemFlowRelationshipLinkDialogDataService : EntityViewDataServiceBase<BlockViewDatas.ItemFlowRelationshipLinkDialogData, BlockEntityWrappers.ItemFlowRelationshipLink>
    {
        protected override void CopyFromEntity( RiaSession session, BlockViewDatas.ItemFlowRelationshipLinkDialogData resultViewData,
            object parentEntity, BlockEntityWrappers.ItemFlowRelationshipLink sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // The nested element is queried one level shallower, floored at zero: depth 3 gives 2,
            // while depths 1 and 0 both give 0.
            int grandChildDepth = Math.Max(0, depth - 1);
            object parent = parentEntity;
            if (sourceEntity != null)
            {
				GrandChildCounts grandChildCounts = null;
	            // Counts are fetched only at depth 1, where the nested query runs at depth 0. At
	            // every other depth, null is passed on.
	            if (depth == 1)
	            {
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
	            }
            
                if (sourceEntity.ItemFlowRelationship != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<BlockViewDatas.ItemFlowRelationshipDialogData>(session, sourceEntity.ItemFlowRelationship, grandChildDepth, filter, grandChildCounts);
                }

                // A block diagram owner takes precedence over an internal block diagram. With
                // neither, OwnerEntityId is left unchanged.
                if (sourceEntity.BlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
                }
                else if (sourceEntity.InternalBlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                // With no link, an empty nested element is initialised from the given parent at
                // the same reduced depth. The owner id is set only when a parent exists.
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<BlockViewDatas.ItemFlowRelationshipDialogData>(session, parent, grandChildDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, BlockEntityWrappers.ItemFlowRelationshipLink targetEntity
             , BlockViewDatas.ItemFlowRelationshipLinkDialogData sourceViewData)
        {
            // Three cases follow. Null clears the relationship. A transient element is inserted
            // and then re-queried by the returned id. An existing element is relinked if needed
            // and then updated.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.ItemFlowRelationship = null;
            }
            else if (sourceViewData.SemanticElement.IsTransient)
            {
                // Create element
                var id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                targetEntity.ItemFlowRelationship = EntityService.QueryEntity<BlockEntityWrappers.ItemFlowRelationship>(session, id);
            }
            else
            {
                // Update element
                if (targetEntity.ItemFlowRelationship == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.ItemFlowRelationship))
                {
                    // Relinks only when the link has no relationship or points to a different one.
                    // For example, a link holding A while the dialog edits B gets B attached, and
                    // then B is updated.
                    targetEntity.ItemFlowRelationship = EntityService.QueryEntity<BlockEntityWrappers.ItemFlowRelationship>(session, sourceViewData.SemanticElement.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }
            // The link is saved in every case, including when its relationship was just cleared.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Tries the parent as a BlockDiagram, then an InternalBlockDiagram, then an IElement.
        /// Failing those, it unwraps an IDomainEntityWrapper and retries with its instance. It
        /// returns null when nothing matches.
        /// </summary>
        protected override BlockEntityWrappers.ItemFlowRelationshipLink CreateEntity(RiaSession session, object parentEntity)
        {
            BlockEntityWrappers.ItemFlowRelationshipLink resultEntity = null;

            var bdParent = parentEntity as BlockEntityWrappers.BlockDiagram;
            if (bdParent != null)
            {
                resultEntity = new BlockEntityWrappers.ItemFlowRelationshipLink(session);
                resultEntity.BlockDiagram = bdParent;
            }
            else
            {
                var ibdParent = parentEntity as BlockEntityWrappers.InternalBlockDiagram;
                if (ibdParent != null)
                {
                    resultEntity = new BlockEntityWrappers.ItemFlowRelationshipLink(session);
                    resultEntity.InternalBlockDiagram = ibdParent;
                }
                else
                {
                    var diagramElementParent = parentEntity as EntityComponent.Entities.IElement;
                    if (diagramElementParent != null)
                    {
                        resultEntity = new BlockEntityWrappers.ItemFlowRelationshipLink(session);
                        resultEntity.Instance.Parent = diagramElementParent;
                    }
                    else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                    {
                        resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
                    }
                }
            }
            return resultEntity;
        }
    }
}
