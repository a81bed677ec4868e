using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    /// <summary>
    /// Add context for ActorNodeContextBuilder.
    /// </summary>
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel")]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalNodes")]
    public class ActorNodeContextBuilder : DiagramNodeContextBuilder<ActorNodeActorViewModel>
    {
        /// <summary>
        /// Returns the node placement direction for actor nodes.
        /// </summary>
        /// <param name="diagram">Target diagram view model.</param>
        /// <param name="directionName">The name of the model navigation that was defined when the context builder was 
        /// registered in DiagramExtensionManager.</param>
        /// <returns>The node placement direction.</returns>
        public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
        {
            // New actor nodes are always placed below the context node, whatever the direction
            // name.
            return Direction.Bottom;
        }

        /// <summary>
        /// Builds an ActorNode for the given semantic element identifier in a scenario or use case diagram.
        /// </summary>
        /// <param name="diagram">Diagram to which the new element is to be added. Either scenario diagram or use case
        /// diagram.</param>
        /// <param name="semanticElementId">The entity id of the semantic element that the graph node will refer to.</param>
        /// <returns>The created actor node.</returns>
        public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram,
            EntityId semanticElementId)
        {
            UseCaseDiagramActorNodeViewModel graphNodeViewModel;
            // Use case diagrams create the node through their own actor node collection; any other
            // diagram, such as the system context diagram, gets a node that is initialised and
            // added through the base class helper.
            if (diagram is UseCaseDiagramWindowModel useCaseDiagram)
            {
                graphNodeViewModel = useCaseDiagram.CreateItemInActorNodes(true);
            }
            else
            {
                graphNodeViewModel = new UseCaseDiagramActorNodeViewModel();
                graphNodeViewModel.InitNew(diagram.EntityId);
                AddNodeToDiagram(diagram, graphNodeViewModel);
            }
            graphNodeViewModel.Actor = new ActorNodeActorViewModel();
            graphNodeViewModel.Actor.Init(semanticElementId);
            graphNodeViewModel.Actor.IsQueryOnly = true;
            // NaN leaves the position open so that the diagram places the node automatically.
            graphNodeViewModel.X = double.NaN;
            graphNodeViewModel.Y = double.NaN;
            return graphNodeViewModel;
        }
    }
}
