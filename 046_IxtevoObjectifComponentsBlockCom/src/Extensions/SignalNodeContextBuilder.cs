namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    /// <summary>
    /// Exposes the methods: [ <see cref="SignalNodeContextBuilder.FilterCandidates"/>, <see cref="SignalNodeContextBuilder.IsDuplicate"/>, 
    /// <see cref="SignalNodeContextBuilder.GetNodePlacementDirection"/>, <see cref="SignalNodeContextBuilder.GetEdgePlacementDirection"/>, 
    /// <see cref="SignalNodeContextBuilder.BuildNodeForContextEntityId"/>, <see cref="SignalNodeContextBuilder.BuildEdgeForSemanticElementId"/>, 
    /// <see cref="SignalNodeContextBuilder.PerformanceHintReasons"/>, <see cref="SignalNodeContextBuilder.FindContextNodes"/>, <see cref="SignalNodeContextBuilder.FindContextEdges"/>].
    /// </summary>
    [Ixtevo.RiaFramework.RiaDiagram.AddNodeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")]
    public class SignalNodeContextBuilder : Ixtevo.RiaFramework.RiaDiagram.DiagramNodeContextBuilder<Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.SignalNodeSignalViewModel>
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
            return Ixtevo.RiaFramework.RiaDiagram.Direction.Bottom;
        }

        /// <summary>
        /// Builds a graph node view model for its entity id.
        /// </summary>
        /// <param name="diagram">An instance of diagram view model</param>
        /// <param name="semanticElementId">The respective entity id of the node that eventually defines it, this parameter will be used to search the relevant context builder</param>
        /// <returns>Returns a new instance of <see cref="SignalNodeViewModel"/> </returns>
        public override Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel BuildNodeForContextEntityId(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagram, Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementId)
        {
            var newNode = ((BlockDiagramWindowModel)diagram).CreateItemInSignalNodes(true);
            newNode.Signal = new SignalNodeSignalViewModel();
            newNode.Signal.Init(semanticElementId, null);
            newNode.Signal.IsQueryOnly = true;
            newNode.X = double.NaN;
            newNode.Y = double.NaN;

            return newNode;
        }
    }
}
