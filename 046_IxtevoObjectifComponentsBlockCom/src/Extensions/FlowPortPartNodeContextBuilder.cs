namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    /// <summary>
    /// Exposes the methods: [ <see cref="FlowPortPartNodeContextBuilder.FilterCandidates"/>, <see cref="FlowPortPartNodeContextBuilder.IsDuplicate"/>, 
    /// <see cref="FlowPortPartNodeContextBuilder.GetNodePlacementDirection"/>, <see cref="FlowPortPartNodeContextBuilder.GetEdgePlacementDirection"/>, 
    /// <see cref="FlowPortPartNodeContextBuilder.BuildNodeForContextEntityId"/>, <see cref="FlowPortPartNodeContextBuilder.BuildEdgeForSemanticElementId"/>, 
    /// <see cref="FlowPortPartNodeContextBuilder.PerformanceHintReasons"/>, <see cref="FlowPortPartNodeContextBuilder.FindContextNodes"/>, <see cref="FlowPortPartNodeContextBuilder.FindContextEdges"/>].
    /// </summary>
    [Ixtevo.RiaFramework.RiaDiagram.AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.InternalBlockDiagramWindowModel")]
    public class FlowPortPartNodeContextBuilder : Ixtevo.RiaFramework.RiaDiagram.DiagramNodeContextBuilder<Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.FlowPortPartNodeFlowPortPartViewModel>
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
            // Returns null because this builder creates nodes only through the overload that takes
            // the owner id, since a flow port part always needs a Part or ReferenceProperty node
            // as its owner.
            return null;
        }

        /// <summary>
        /// Creates a sub node and its ownerNode with FlowPort type as a child of Part or ReferenceProperty, using the respective properties listed in the context builder map.
        /// </summary>
        /// <param name="diagram">An instance of diagram view model</param>
        /// <param name="semanticElementId">An instance of semantic element id</param>
        /// <param name="semanticElementOwnerId">An instance of semantic element owner id</param>
        /// <param name="ownerNode">A new instance of GraphNodeViewModel</param>
        /// <returns>Returns a new instance of <see cref="FlowPortPartNodeViewModel"/> </returns>
        public Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel BuildNodeForContextEntityId(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagram, Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementId, Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementOwnerId, out Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel ownerNode)
        {
            // A direct cast, because the class is registered only for internal block diagrams; any
            // other diagram type throws InvalidCastException here.
            var internalDiagram = (InternalBlockDiagramWindowModel)diagram;
            Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel newOwnerNodeViewModel = null;
            FlowPortPartNodeViewModel newNode = null;

            // The owner entity type decides the owner node: a BlockAggregation owner gets a Part
            // node, a ReferenceProperty owner gets a Reference node.
            if (semanticElementOwnerId.EntityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")
            {
                var ownerNode1 = internalDiagram.CreateItemInPartNodes(true);
                ownerNode1.Part = new PartNodePartViewModel();
                ownerNode1.Part.Init(semanticElementOwnerId, null);
                ownerNode1.Part.IsQueryOnly = true;
                // NaN coordinates leave the new owner node unplaced so the layout positions it.
                ownerNode1.X = double.NaN;
                ownerNode1.Y = double.NaN;
                // The port is created inside the owner node so it stays attached to that Part.
                newNode = ownerNode1.CreateItemInFlowPortPartNodes(true);
                InitSubNodeProperties(newNode, semanticElementId, semanticElementOwnerId);
                newOwnerNodeViewModel = ownerNode1;
            }
            else if (semanticElementOwnerId.EntityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")
            {
                var ownerNode2 = internalDiagram.CreateItemInReferenceNodes(true);
                ownerNode2.ReferenceProperty = new ReferenceNodeReferencePropertyViewModel();
                ownerNode2.ReferenceProperty.Init(semanticElementOwnerId, null);
                ownerNode2.ReferenceProperty.IsQueryOnly = true;
                ownerNode2.X = double.NaN;
                ownerNode2.Y = double.NaN;
                // Same as the Part branch, but the port is attached to the Reference node.
                newNode = ownerNode2.CreateItemInFlowPortPartNodes(true);
                InitSubNodeProperties(newNode, semanticElementId, semanticElementOwnerId);
                newOwnerNodeViewModel = ownerNode2;
            }

            // Any other owner type falls through, leaving both the returned node and ownerNode
            // null, so callers must check for null.
            ownerNode = newOwnerNodeViewModel;

            return newNode;
        }

        /// <summary>
        /// Inits the node view model graphic reference ([X, Y] coordinates).
        /// </summary>
        /// <param name="newSubNode">A new instance of FlowPortPartNodeViewModel</param>
        /// <param name="semanticElementId">An instance of semantic element id</param>
        /// <param name="semanticElementOwnerId">An instance of semantic element owner id</param>
        private void InitSubNodeProperties(FlowPortPartNodeViewModel newSubNode, Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementId, Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementOwnerId)
        {
            newSubNode.FlowPortPart = new FlowPortPartNodeFlowPortPartViewModel();
            newSubNode.FlowPortPart.Init(semanticElementId, semanticElementOwnerId);
            newSubNode.FlowPortPart.IsQueryOnly = true;
            // Docks the port on the left edge of its owner with an offset of -10 and 3.
            newSubNode.SetSubNodeOffsetPosition(-10, 3, Ixtevo.RiaFramework.RiaDiagram.Direction.Left);
        }
    }
}
