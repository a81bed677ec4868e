/*
 * Adds goal-demand edges to a goal diagram and lists goal nodes that are not yet joined to the
 * context node by a given demand relationship. It reuses the Clients and Servers names from
 * ConflictsLinkBuilder. Clients makes the context node the target, and Servers makes it the
 * source. FindContextNodes drives the existence check, and BuildEdgeForSemanticElementId orders
 * the two nodes before BuildDemandsLink fills the new link.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Diagram edge context builder for goal demands relationship.
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel")]
    public class DemandsLinkBuilder : DiagramEdgeContextBuilder<GoalDemandRelationshipViewModel>
    {
        /// <inheritdoc/>
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
        {
            // Example: with Servers, contextNode becomes the source and otherNode the target. With
            // Clients the two arguments are swapped before the call.
            switch (directionName)
            {
                case ConflictsLinkBuilder.DirectionClients:
                    return BuildDemandsLink(diagram, otherNode, contextNode, semanticElementId);
                case ConflictsLinkBuilder.DirectionServers:
                    return BuildDemandsLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
            }
        }

        /// <inheritdoc/>
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(
            DiagramViewModel diagram,
            string directionName,
            EntityId relationshipId,
            EntityId contextElementEntityId,
            GraphNodeViewModel contextNode)
        {
            // The cast throws InvalidCastException for any diagram that is not a
            // GoalDiagramWindowModel.
            var goalDiagram = (GoalDiagramWindowModel)diagram;

            switch (directionName)
            {
                case ConflictsLinkBuilder.DirectionClients:
                    // Candidates must carry the semantic element contextElementEntityId. They are
                    // dropped when a demand link with relationshipId already runs from the
                    // candidate to contextNode. The filter is deferred until enumeration.
                    return goalDiagram.GoalNodes
                        .Where(sourceNode => contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId)
                            && !DoesDemandsRelationshipLinkExist(goalDiagram, relationshipId, sourceNode, contextNode))
                        .OfType<GraphNodeViewModel>();
                case ConflictsLinkBuilder.DirectionServers:
                    // This filter swaps the roles: contextNode is the source and the candidate is
                    // the target.
                    return goalDiagram.GoalNodes
                        .Where(targetNode => contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId)
                            && !DoesDemandsRelationshipLinkExist(goalDiagram, relationshipId, contextNode, targetNode))
                        .OfType<GraphNodeViewModel>();
                default:
                    throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
            }
        }

        private static bool DoesDemandsRelationshipLinkExist(
            GoalDiagramWindowModel goalDiagram, 
            EntityId relationshipId, 
            GraphNodeViewModel sourceNode, 
            GraphNodeViewModel targetNode)
        {
            // A match needs the same relationship id and non-null source and target node ids that
            // equal the given nodes' EntityIds. The null checks skip links that were tied to
            // intermediary ids.
            return goalDiagram.GoalDemandLinks.Any(link => link.GoalDemandRelationship.EntityId.EqualsIgnoreVersion(relationshipId)
                                                     && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId)
                                                     && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
        }

        private static GoalDemandLinkViewModel BuildDemandsLink(
            DiagramViewModel diagram, 
            GraphNodeViewModel sourceNode, 
            GraphNodeViewModel targetNode, 
            EntityId semantidElementId)
        {
            // The link is created in GoalDemandLinks first and then given a query-only demand
            // relationship initialised from semantidElementId.
            var newLink = ((GoalDiagramWindowModel)diagram).CreateItemInGoalDemandLinks(true);
            newLink.GoalDemandRelationship = new GoalDemandRelationshipViewModel();
            newLink.GoalDemandRelationship.Init(semantidElementId);
            newLink.GoalDemandRelationship.IsQueryOnly = true;
            
            // When the node has no EntityId yet, the link end is recorded by IntermediaryId
            // instead, so exactly one of the two fields is set per end.
            if (sourceNode.EntityId != null)
            {
                newLink.SourceNodeId = sourceNode.EntityId;
            }
            else
            {
                newLink.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }

            if (targetNode.EntityId != null)
            {
                newLink.TargetNodeId = targetNode.EntityId;
            }
            else
            {
                newLink.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }

            newLink.IsSourceLabelVisible = true;
            newLink.IsTargetLabelVisible = true;
            newLink.IsEdgeLabelVisible = true;

            return newLink;
        }
    }
}
