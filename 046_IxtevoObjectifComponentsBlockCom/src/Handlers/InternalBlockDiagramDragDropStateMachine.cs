/*
 * Decides which dragged items may be dropped on the internal block diagram and turns them into
 * nodes. IsDroppable accepts block interfaces only when they are in the same context.
 * Aggregations, reference properties, standard ports and flow ports are accepted only when their
 * owner matches the target's, ignoring version. TryBuildNode sends the same five entity types to
 * builders. Each builder creates an item in the diagram's matching collection, wraps the dragged
 * entity with Init and IsQueryOnly, and gets base properties applied. The overridden ids choose
 * the service and operation used for the insert.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers{
	public class InternalBlockDiagramDragDropStateMachine : DiagramDragDropStateMachine<InternalBlockDiagramWindowModel>
    {
        public override bool IsDroppable(ViewModel dragViewModel, ViewModel targetViewModel, SemanticModifierKeys semanticModifierKeys)
        {
            // Types that match no branch below stay false.
            var result = false;

            // A block interface's result comes only from IsSameContext, whether or not the owners
            // match, since no later branch tests its type.
            if (dragViewModel.EntityId.EntityTypeId == BlockTypeCodes.BlockInterface)
            {
                result = IsSameContext(dragViewModel, targetViewModel);
            }

            // The owner test ignores version, so a different version of the same owner still
            // passes. For any other owner, the four types below stay rejected.
            if (!targetViewModel.OwnerEntityId.EqualsIgnoreVersion(dragViewModel.OwnerEntityId))
                return result;

            if (dragViewModel.EntityId.EntityTypeId == BlockTypeCodes.BlockAggregation)
            {
                result = true;
            }
            else if (dragViewModel.EntityId.EntityTypeId == BlockTypeCodes.ReferenceProperty)
            {
                result = true;
            }
            else if (dragViewModel.EntityId.EntityTypeId == BlockTypeCodes.StandardPort)
            {
                result = true;
            }
            else if (dragViewModel.EntityId.EntityTypeId == BlockTypeCodes.FlowPort)
            {
                result = true;
            }

            return result;
        }

        protected override bool TryBuildNode(InternalBlockDiagramWindowModel diagramViewModel, ViewModel dragViewModel,
            double dropDeltaX, double dropDeltaY, out GraphNodeViewModel newNode)
        {
            // Each recognised type builds its node and applies base properties. Anything else
            // yields false with a null node, so the drop creates nothing.
            if (dragViewModel.EntityId.EntityTypeId == BlockTypeCodes.BlockAggregation)
            {
                newNode = BuildBlockAggregationNode(diagramViewModel, dragViewModel.EntityId);
                SetNodeBaseProperties(newNode);
                return true;
            }

            if (dragViewModel.EntityId.EntityTypeId == BlockTypeCodes.ReferenceProperty)
            {
                newNode = BuildReferencePropertyNode(diagramViewModel, dragViewModel.EntityId);
                SetNodeBaseProperties(newNode);
                return true;
            }
            
            if (dragViewModel.EntityId.EntityTypeId == BlockTypeCodes.StandardPort)
            {
                newNode = BuildStandardPortNode(diagramViewModel, dragViewModel.EntityId);
                SetNodeBaseProperties(newNode);
                return true;
            }
            
            if (dragViewModel.EntityId.EntityTypeId == BlockTypeCodes.FlowPort)
            {
                newNode = BuildFlowPortNode(diagramViewModel, dragViewModel.EntityId);
                SetNodeBaseProperties(newNode);
                return true;
            }
            
            if (dragViewModel.EntityId.EntityTypeId == BlockTypeCodes.BlockInterface)
            {
                newNode = BuildBlockInterfaceNode(diagramViewModel, dragViewModel.EntityId);
                SetNodeBaseProperties(newNode);
                return true;
            }

            newNode = null;
            return false;
        }

		private GraphNodeViewModel BuildBlockInterfaceNode(InternalBlockDiagramWindowModel diagramViewModel,
            EntityId dragViewModelEntityId)
        {
            // Unlike the add handlers, which call InitNew, this calls Init with the dragged
            // entity's id, so the node wraps an existing element.
            var nodeViewModel = diagramViewModel.CreateItemInBlockInterfaceNodes(true);
            nodeViewModel.BlockInterface = new BlockInterfaceNodeBlockInterfaceViewModel();
            nodeViewModel.BlockInterface.Init(dragViewModelEntityId, null);
            nodeViewModel.BlockInterface.IsQueryOnly = true;
            return nodeViewModel;
        }

        private GraphNodeViewModel BuildReferencePropertyNode(InternalBlockDiagramWindowModel diagramViewModel,
            EntityId dragViewModelEntityId)
        {
            var nodeViewModel = diagramViewModel.CreateItemInReferenceNodes(true);
            nodeViewModel.ReferenceProperty = new ReferenceNodeReferencePropertyViewModel();
            nodeViewModel.ReferenceProperty.Init(dragViewModelEntityId, null);
            nodeViewModel.ReferenceProperty.IsQueryOnly = true;
            return nodeViewModel;
        }
        
        private GraphNodeViewModel BuildBlockAggregationNode(InternalBlockDiagramWindowModel diagramViewModel,
            EntityId dragViewModelEntityId)
        {
            // A block aggregation is shown as a part node in the PartNodes collection.
            var nodeViewModel = diagramViewModel.CreateItemInPartNodes(true);
            nodeViewModel.Part = new PartNodePartViewModel();
            nodeViewModel.Part.Init(dragViewModelEntityId, null);
            nodeViewModel.Part.IsQueryOnly = true;
            return nodeViewModel;
        }
        
        private GraphNodeViewModel BuildStandardPortNode(InternalBlockDiagramWindowModel diagramViewModel,
            EntityId dragViewModelEntityId)
        {
            // Ports follow the same pattern, each in its own node collection.
            var nodeViewModel = diagramViewModel.CreateItemInStandardPortNodes(true);
            nodeViewModel.StandardPort = new StandardPortNodeStandardPortViewModel();
            nodeViewModel.StandardPort.Init(dragViewModelEntityId, null);
            nodeViewModel.StandardPort.IsQueryOnly = true;
            return nodeViewModel;
        }
        
        private GraphNodeViewModel BuildFlowPortNode(InternalBlockDiagramWindowModel diagramViewModel,
            EntityId dragViewModelEntityId)
        {
            var nodeViewModel = diagramViewModel.CreateItemInFlowPortNodes(true);
            nodeViewModel.FlowPort = new FlowPortNodeFlowPortViewModel();
            nodeViewModel.FlowPort.Init(dragViewModelEntityId, null);
            nodeViewModel.FlowPort.IsQueryOnly = true;
            return nodeViewModel;
        }

        /// <summary>
        /// Inserts go through the diagram base service.
        /// </summary>
        protected override string DiagramServiceId => DiagramBaseTypeCodes.DiagramService;

		/// <summary>
		/// This operation inserts intermediary nodes and edges along with the dropped node.
		/// </summary>
		protected override string InsertOperationId => VirtualOperationCodes.InsertIntermediaryNodesAndEdges;
    }
}
