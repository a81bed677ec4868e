/*
 * Creates goal nodes for diagram context queries and chooses which side new nodes are placed on. A
 * goal diagram creates the node in its own GoalNodes collection. Any other diagram gets a
 * standalone node initialised and added through AddNodeToDiagram.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Goal node context builder.
    /// </summary>
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", nameof(GoalDiagramWindowModel.GoalNodes))]
    public class GoalNodeContextBuilder : DiagramNodeContextBuilder<GoalNodeSemanticViewModel>
    {
        /// <inheritdoc />
        public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
        {
            switch (directionName)
            {
                // Servers places the new node at the top and Clients places it at the bottom. Any
                // other name throws ContextBuilderException.
                case ConflictsLinkBuilder.DirectionServers:
                    return Direction.Top;
                case ConflictsLinkBuilder.DirectionClients:
                    return Direction.Bottom;
                default:
                    throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
            }
        }

        /// <inheritdoc />
        public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId)
        {
            GoalNodeViewModel node;
            // Only a GoalDiagramWindowModel offers CreateItemInGoalNodes. Other diagrams get a
            // node initialised with the diagram's EntityId and the diagram itself.
            if (diagram is GoalDiagramWindowModel goalDiagram)
            {
                node = goalDiagram.CreateItemInGoalNodes(true);
            }
            else
            {
                node = new GoalNodeViewModel();
                node.InitNew(diagram.EntityId, diagram);
                AddNodeToDiagram(diagram, node);
            }

            // The semantic goal is initialised from semanticElementId and marked query-only.
            node.Goal = new GoalNodeSemanticViewModel();
            node.Goal.Init(semanticElementId);
            node.Goal.IsQueryOnly = true;

            // Both coordinates are NaN rather than a number, so this method assigns no position.
            node.X = double.NaN;
            node.Y = double.NaN;
            return node;
        }

    }
}
