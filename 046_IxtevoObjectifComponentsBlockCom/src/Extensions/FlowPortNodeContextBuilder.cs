namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    /// <summary>
    /// Exposes the methods: [ <see cref="FlowPortNodeContextBuilder.FilterCandidates"/>, <see cref="FlowPortNodeContextBuilder.IsDuplicate"/>, 
    /// <see cref="FlowPortNodeContextBuilder.GetNodePlacementDirection"/>, <see cref="FlowPortNodeContextBuilder.GetEdgePlacementDirection"/>, 
    /// <see cref="FlowPortNodeContextBuilder.BuildNodeForContextEntityId"/>, <see cref="FlowPortNodeContextBuilder.BuildEdgeForSemanticElementId"/>, 
    /// <see cref="FlowPortNodeContextBuilder.PerformanceHintReasons"/>, <see cref="FlowPortNodeContextBuilder.FindContextNodes"/>, <see cref="FlowPortNodeContextBuilder.FindContextEdges"/>].
    /// </summary>
    [Ixtevo.RiaFramework.RiaDiagram.AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel")]
    [Ixtevo.RiaFramework.RiaDiagram.AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")]
    public class FlowPortNodeContextBuilder : Ixtevo.RiaFramework.RiaDiagram.DiagramNodeContextBuilder<Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.FlowPortNodeFlowPortViewModel>
    {
        /// <summary>
        /// Returns the direction where the node should be placed, for the specified direction name found for the
        /// respective entity type in ContextBuilderMap.
        /// </summary>
        /// <param name="diagram">An instance of diagram view model</param>
        /// <param name="directionName">The direction name of the node for its entity type has been found</param>
        /// <returns>The Ixtevo.RiaFramework.RiaDiagram.Direction where the node will be placed</returns>
        public override Ixtevo.RiaFramework.RiaDiagram.Direction GetNodePlacementDirection(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagram, string directionName)
        {
            // The direction name is ignored; nodes from this builder are always placed below the
            // context node.
            return Ixtevo.RiaFramework.RiaDiagram.Direction.Bottom;
        }

        /// <summary>
        /// Builds a graph node view model for its entity id.
        /// </summary>
        /// <param name="diagram">An instance of diagram view model</param>
        /// <param name="semanticElementId">The respective entity id of the node that eventually defines it, this parameter will be used to search the relevant context builder</param>
        /// <returns>Returns a graph node view model for its entity id.</returns>
        public override Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel BuildNodeForContextEntityId(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagram, Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementId)
        {
            // Returns null because this builder creates nodes only through the overload that also
            // takes the owner id, so a call without an owner builds nothing.
            return null;
        }

        /// <summary>
        /// Creates a sub node and its ownerNode with FlowPort type as a child of Block, using the respective properties listed in the context builder map.
        /// </summary>
        /// <param name="diagram">An instance of diagram view model</param>
        /// <param name="semanticElementId">An instance of semantic element id</param>
        /// <param name="semanticElementOwnerId">An instance of semantic element owner id</param>
        /// <param name="ownerNode">A new instance of GraphNodeViewModel</param>
        /// <returns>Returns a new instance of <see cref="FlowPortNodeViewModel"/> </returns>
        public Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel BuildNodeForContextEntityId(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagram, Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementId, Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementOwnerId, out Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel ownerNode)
        {
            // Assigned first so every path leaves the out parameter set; on an internal block
            // diagram or an unknown diagram type it stays null.
            ownerNode = null;

            // On a block diagram a flow port cannot stand alone, so a Block node for the owner is
            // created and the port is created inside it as a sub node.
            if (diagram is BlockDiagramWindowModel blockDiagram)
            {
                var ownerNodeViewModel = blockDiagram.CreateItemInBlockNodes(true);
                ownerNodeViewModel.Block = new BlockNodeBlockViewModel();
                ownerNodeViewModel.Block.Init(semanticElementOwnerId, null);
                // Marked query only, so the Block view model is presumably filled from the model
                // by a query and not edited through this node.
                ownerNodeViewModel.Block.IsQueryOnly = true;
                // NaN coordinates leave the owner node unplaced so the diagram's layout positions
                // it; a zero here would pin it to the origin.
                ownerNodeViewModel.X = double.NaN;
                ownerNodeViewModel.Y = double.NaN;

                // The sub node is created from the owner node, not from the diagram, so it belongs
                // to that Block node and moves with it.
                var newSubNode = ownerNodeViewModel.CreateItemInFlowPortNodes(true);
                InitSubNodeProperties(newSubNode, semanticElementId, semanticElementOwnerId);
                // Set after the sub node is ready, so the caller gets the owner node only on this
                // path.
                ownerNode = ownerNodeViewModel;

                return newSubNode;
            }
            else if (diagram is InternalBlockDiagramWindowModel internalBlockDiagram)
            {
                // On an internal block diagram the port is a top-level node with no owner node, so
                // the owner id is not passed to Init here and ownerNode stays null.
                var newNode = internalBlockDiagram.CreateItemInFlowPortNodes(true);
                newNode.FlowPort = new FlowPortNodeFlowPortViewModel();
                newNode.FlowPort.Init(semanticElementId, null);
                newNode.FlowPort.IsQueryOnly = true;
                newNode.X = double.NaN;
                newNode.Y = double.NaN;

                return newNode;
            }

            // Any other diagram type yields no node and a null owner.
            return null;
        }

        /// <summary>
        /// Inits the node view model graphic reference ([X, Y] coordinates).
        /// </summary>
        /// <param name="newSubNode">A new instance of FlowPortNodeViewModel</param>
        /// <param name="semanticElementId">An instance of semantic element id</param>
        /// <param name="semanticElementOwnerId">An instance of semantic element owner id</param>
        private void InitSubNodeProperties(FlowPortNodeViewModel newSubNode, Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementId, Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementOwnerId)
        {
            newSubNode.FlowPort = new FlowPortNodeFlowPortViewModel();
            newSubNode.FlowPort.Init(semanticElementId, semanticElementOwnerId);
            newSubNode.FlowPort.IsQueryOnly = true;
            // Offsets the port by -10 and 3 and docks it on the left edge of its owner, not at
            // free coordinates like a top-level node.
            newSubNode.SetSubNodeOffsetPosition(-10, 3, Ixtevo.RiaFramework.RiaDiagram.Direction.Left);
        }
    }
}
