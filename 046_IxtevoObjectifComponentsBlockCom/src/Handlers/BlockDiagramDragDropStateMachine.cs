/*
 * Takes block-related elements dragged onto a block diagram and turns them into diagram nodes.
 * AreDroppable accepts the diagram itself or one of its lanes as the target; for a lane it uses
 * the lane's parent block diagram, and then it passes that diagram to the base check. IsDroppable
 * accepts seven entity types, and only when base.IsSameContext agrees. TryBuildNode sends each of
 * those types to its own builder. Each builder creates an item in the matching node collection of
 * the diagram, attaches a new query-only view model set up with the dragged entity id and owner
 * id, and the base node properties are applied afterwards.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    public class BlockDiagramDragDropStateMachine : DiagramDragDropStateMachine<BlockDiagramWindowModel>
    {
        public override bool AreDroppable(IEnumerable<ViewModel> dragViewModels, ViewModel targetViewModel, SemanticModifierKeys semanticModifierKeys)
        {
            // A null target throws instead of returning false, because a null target could not be
            // resolved to a diagram.
            if (targetViewModel == null)
            {
                throw new ArgumentNullException("targetViewModel");
            }
            var blockDiagramLaneViewModel = targetViewModel as BlockDiagramLaneViewModel;
            var blockDiagramWindowModel = targetViewModel as BlockDiagramWindowModel;
            if (blockDiagramLaneViewModel != null)
            {
                // When the target is a lane, the check runs against the lane's parent diagram. If
                // that parent is not a BlockDiagramWindowModel, the cast gives null and the drop
                // is refused.
                blockDiagramWindowModel = blockDiagramLaneViewModel.ParentDiagram as BlockDiagramWindowModel;
            }
            // Short-circuit evaluation skips the base check when no block diagram could be
            // resolved.
            return blockDiagramWindowModel != null && base.AreDroppable(dragViewModels, blockDiagramWindowModel, semanticModifierKeys);
        }
        public override bool IsDroppable(ViewModel dragViewModel, ViewModel targetViewModel, SemanticModifierKeys semanticModifierKeys)
        {
            var canDrop = false;
            // Only the entity type id decides eligibility. For the seven listed types, the answer
            // depends on base.IsSameContext.
            switch (dragViewModel.EntityId.EntityTypeId)
            {
                case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block":
                case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface":
                case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType":
                case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit":
                case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind":
                case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification":
                case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal":
                    // All seven case labels share this one context check, and any other entity
                    // type leaves canDrop false.
                    canDrop = base.IsSameContext(dragViewModel, targetViewModel);
                    break;
            }
            return canDrop;
        }
        protected override bool TryBuildNode(BlockDiagramWindowModel diagramViewModel, ViewModel dragViewModel, double dropDeltaX, double dropDeltaY, out GraphNodeViewModel newNode)
        {
            // The types checked here are the same seven that IsDroppable accepts, each handled by
            // its own builder.
            if (dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
            {
				newNode = BuildBlockNode(diagramViewModel, dragViewModel.EntityId, dragViewModel.OwnerEntityId);
                // Base properties are applied after the builder returns, so they are set on a node
                // that already holds its entity view model.
                base.SetNodeBaseProperties(newNode);
                return true;
            }
            if (dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")
            {
				newNode = BuildBlockInterfaceNode(diagramViewModel, dragViewModel.EntityId, dragViewModel.OwnerEntityId);
                base.SetNodeBaseProperties(newNode);
                return true;
            }
            if (dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit")
            {
				newNode = BuildUnitNode(diagramViewModel, dragViewModel.EntityId, dragViewModel.OwnerEntityId);
                base.SetNodeBaseProperties(newNode);
                return true;
            }
            if (dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind")
            {
				newNode = BuildQuantityKindNode(diagramViewModel, dragViewModel.EntityId, dragViewModel.OwnerEntityId);
                base.SetNodeBaseProperties(newNode);
                return true;
            }
            if (dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")
            {
				newNode = BuildBlockValueTypeNode(diagramViewModel, dragViewModel.EntityId, dragViewModel.OwnerEntityId);
                base.SetNodeBaseProperties(newNode);
                return true;
            }
            if (dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification")
            {
				newNode = BuildFlowSpecificationNode(diagramViewModel, dragViewModel.EntityId, dragViewModel.OwnerEntityId);
                base.SetNodeBaseProperties(newNode);
                return true;
            }
            if (dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")
            {
				newNode = BuildSignalNode(diagramViewModel, dragViewModel.EntityId, dragViewModel.OwnerEntityId);
                base.SetNodeBaseProperties(newNode);
                return true;
            }
			// The out parameter must be assigned on every path, so an unknown type yields a null
			// node and false.
			newNode = null;
            return false;
        }
        /// <summary>
        /// Every builder follows the same steps: create an item in the diagram's collection for
        /// that node kind, attach a fresh entity view model, initialise it with the dragged entity
        /// id and owner id, and mark it query-only.
        /// </summary>
        private GraphNodeViewModel BuildBlockNode(BlockDiagramWindowModel diagramViewModel, EntityId dragViewModelEntityId, EntityId dragViewModelOwnerEntityId)
        {   
            var node = diagramViewModel.CreateItemInBlockNodes(true);
            node.Block = new BlockNodeBlockViewModel();
            node.Block.Init(dragViewModelEntityId, dragViewModelOwnerEntityId);
            node.Block.IsQueryOnly = true;
            return node;
        } 
        private GraphNodeViewModel BuildBlockInterfaceNode(BlockDiagramWindowModel diagramViewModel, EntityId dragViewModelEntityId, EntityId dragViewModelOwnerEntityId)
        {   
            var node = diagramViewModel.CreateItemInBlockInterfaceNodes(true);
            node.BlockInterface = new BlockInterfaceNodeBlockInterfaceViewModel();
            node.BlockInterface.Init(dragViewModelEntityId, dragViewModelOwnerEntityId);
            node.BlockInterface.IsQueryOnly = true;
            return node;
        } 
        private GraphNodeViewModel BuildUnitNode(BlockDiagramWindowModel diagramViewModel, EntityId dragViewModelEntityId, EntityId dragViewModelOwnerEntityId)
        {   
            var node = diagramViewModel.CreateItemInUnitNodes(true);
            node.Unit = new UnitNodeUnitViewModel();
            node.Unit.Init(dragViewModelEntityId, dragViewModelOwnerEntityId);
            node.Unit.IsQueryOnly = true;
            return node;
        } 
        private GraphNodeViewModel BuildQuantityKindNode(BlockDiagramWindowModel diagramViewModel, EntityId dragViewModelEntityId, EntityId dragViewModelOwnerEntityId)
        {   
            var node = diagramViewModel.CreateItemInQuantityKindNodes(true);
            node.QuantityKind = new QuantityKindNodeQuantityKindViewModel();
            node.QuantityKind.Init(dragViewModelEntityId, dragViewModelOwnerEntityId);
            node.QuantityKind.IsQueryOnly = true;
            return node;
        } 
        private GraphNodeViewModel BuildBlockValueTypeNode(BlockDiagramWindowModel diagramViewModel, EntityId dragViewModelEntityId, EntityId dragViewModelOwnerEntityId)
        {   
            // BlockValueType entities go into the value type node collection and are stored in the
            // node's ValueType property.
            var node = diagramViewModel.CreateItemInValueTypeNodes(true);
            node.ValueType = new BlockValueTypeNodeBlockValueTypeViewModel();
            node.ValueType.Init(dragViewModelEntityId, dragViewModelOwnerEntityId);
            node.ValueType.IsQueryOnly = true;
            return node;
        } 
        private GraphNodeViewModel BuildFlowSpecificationNode(BlockDiagramWindowModel diagramViewModel, EntityId dragViewModelEntityId, EntityId dragViewModelOwnerEntityId)
        {   
            var node = diagramViewModel.CreateItemInFlowSpecificationNodes(true);
            node.FlowSpecification = new FlowSpecificationNodeFlowSpecificationViewModel();
            node.FlowSpecification.Init(dragViewModelEntityId, dragViewModelOwnerEntityId);
            node.FlowSpecification.IsQueryOnly = true;
            return node;
        } 
        private GraphNodeViewModel BuildSignalNode(BlockDiagramWindowModel diagramViewModel, EntityId dragViewModelEntityId, EntityId dragViewModelOwnerEntityId)
        {   
            var node = diagramViewModel.CreateItemInSignalNodes(true);
            node.Signal = new SignalNodeSignalViewModel();
            node.Signal.Init(dragViewModelEntityId, dragViewModelOwnerEntityId);
            node.Signal.IsQueryOnly = true;
            return node;
        } 
        /// <summary>
        /// These two identifiers name the block diagram service and the operation that inserts
        /// intermediary nodes, sub-nodes and edges.
        /// </summary>
        protected override string DiagramServiceId
        {
            get { return ("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService"); }
        }
        protected override string InsertOperationId
        {
            get { return "InsertIntermediaryNodesAndSubNodesAndEdges"; }
        }
    }
}
