namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    /// <summary>
    /// Exposes the methods: [ <see cref="BlockValueTypeNodeContextBuilder.FilterCandidates"/>, <see cref="BlockValueTypeNodeContextBuilder.IsDuplicate"/>, 
    /// <see cref="BlockValueTypeNodeContextBuilder.GetNodePlacementDirection"/>, <see cref="BlockValueTypeNodeContextBuilder.GetEdgePlacementDirection"/>, 
    /// <see cref="BlockValueTypeNodeContextBuilder.BuildNodeForContextEntityId"/>, <see cref="BlockValueTypeNodeContextBuilder.BuildEdgeForSemanticElementId"/>, 
    /// <see cref="BlockValueTypeNodeContextBuilder.PerformanceHintReasons"/>, <see cref="BlockValueTypeNodeContextBuilder.FindContextNodes"/>, <see cref="BlockValueTypeNodeContextBuilder.FindContextEdges"/>].
    /// </summary>
    [Ixtevo.RiaFramework.RiaDiagram.AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")]
    public class BlockValueTypeNodeContextBuilder : Ixtevo.RiaFramework.RiaDiagram.DiagramNodeContextBuilder<Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockValueTypeNodeBlockValueTypeViewModel>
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
            // The direction name is ignored; value type nodes from this builder are always placed
            // below the context node.
            return Ixtevo.RiaFramework.RiaDiagram.Direction.Bottom;
        }

        /// <summary>
        /// Builds a graph node view model for its entity id.
        /// </summary>
        /// <param name="diagram">An instance of diagram view model</param>
        /// <param name="semanticElementId">The respective entity id of the node that eventually defines it, this parameter will be used to search the relevant context builder</param>
        /// <returns>Returns a new instance of <see cref="BlockValueTypeNodeViewModel"/> </returns>
        public override Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel BuildNodeForContextEntityId(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagram, Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementId)
        {
            // A direct cast, because the class is registered only for block diagrams; any other
            // diagram type throws InvalidCastException here.
            var newNode = ((BlockDiagramWindowModel)diagram).CreateItemInValueTypeNodes(true);
            newNode.ValueType = new BlockValueTypeNodeBlockValueTypeViewModel();
            // A value type node has no owner node, so null is passed as the owner id.
            newNode.ValueType.Init(semanticElementId, null);
            newNode.ValueType.IsQueryOnly = true;
            // NaN coordinates leave the node unplaced so the diagram's layout positions it.
            newNode.X = double.NaN;
            newNode.Y = double.NaN;

            return newNode;
        }
    }
}
