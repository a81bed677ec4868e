/*
 * Creates stakeholder nodes for diagram context queries and chooses their placement side. It is
 * registered for goal diagrams and for a requirements diagram's AdditionalNodes. A goal diagram
 * creates the node in StakeholderNodes. Any other diagram builds the node directly and adds it
 * through AddNodeToDiagram.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Stakeholder node context builder.
    /// </summary>
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", nameof(GoalDiagramWindowModel.StakeholderNodes))]
    [AddNodeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    public class StakeholderNodeContextBuilder : DiagramNodeContextBuilder<StakeholderNodeSemanticViewModel>
    {
        /// <inheritdoc />
        public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
        {
            switch (directionName)
            {
                // Servers means top and Clients means bottom, the same mapping as the goal node
                // builder. Other names throw.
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
            StakeholderNodeViewModel node;
            // The else branch also covers the requirements diagram named in the attributes,
            // because only a goal diagram has CreateItemInStakeholderNodes.
            if (diagram is GoalDiagramWindowModel goalDiagram)
            {
                node = goalDiagram.CreateItemInStakeholderNodes(true);
            }
            else
            {
                node = new StakeholderNodeViewModel();
                // Unlike the goal node builder, the second argument to InitNew here is null, not
                // the diagram.
                node.InitNew(diagram.EntityId, null);
                AddNodeToDiagram(diagram, node);
            }

            // The stakeholder semantic model is initialised from semanticElementId and marked
            // query-only.
            node.Stakeholder = new StakeholderNodeSemanticViewModel();
            node.Stakeholder.Init(semanticElementId);
            node.Stakeholder.IsQueryOnly = true;

            // Both coordinates are left as NaN, so this builder assigns no position.
            node.X = double.NaN;
            node.Y = double.NaN;
            return node;
        }
    }
}
