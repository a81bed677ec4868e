/*
 * Adds owns edges to a goal diagram and finds candidate nodes for the other end of an owns
 * relationship. The Clients and Servers names come from ConflictsLinkBuilder. Clients puts the
 * context node at the target end, and Servers puts it at the source end. Clients searches
 * StakeholderNodes and Servers searches GoalNodes. The filter and BuildOwnsLink both read and
 * write the diagram's GoalOwnsLinks collection.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Diagram edge context builder for owns relationship.
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel")]
    public class OwnsLinkBuilder : DiagramEdgeContextBuilder<GoalOwnsRelationshipViewModel>
    {
        /// <inheritdoc/>
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(
            DiagramViewModel diagram, 
            GraphNodeViewModel contextNode, 
            GraphNodeViewModel otherNode, 
            string directionName, 
            EntityId semanticElementId)
        {
            // Example: with Clients, otherNode is passed as the source and contextNode as the
            // target. Any unknown name throws.
            switch (directionName)
            {
                case ConflictsLinkBuilder.DirectionClients:
                    return BuildOwnsLink(diagram, otherNode, contextNode, semanticElementId);
                case ConflictsLinkBuilder.DirectionServers:
                    return BuildOwnsLink(diagram, contextNode, otherNode, semanticElementId);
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
            // The cast throws InvalidCastException when the diagram is not a
            // GoalDiagramWindowModel.
            var goalDiagram = (GoalDiagramWindowModel)diagram;

            switch (directionName)
            {
                case ConflictsLinkBuilder.DirectionClients:
                    // Candidates here come from StakeholderNodes and become the source, with
                    // contextNode as the target. The deferred filter excludes any stakeholder that
                    // already has an owns link with relationshipId to contextNode.
                    return goalDiagram.StakeholderNodes
                        .Where(sourceNode => contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId)
                            && !DoesOwnsRelationshipLinkExist(goalDiagram, relationshipId, sourceNode, contextNode))
                        .OfType<GraphNodeViewModel>();
                case ConflictsLinkBuilder.DirectionServers:
                    // Candidates here come from GoalNodes and become the target, with contextNode
                    // as the source.
                    return goalDiagram.GoalNodes
                        .Where(targetNode => contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId)
                            && !DoesOwnsRelationshipLinkExist(goalDiagram, relationshipId, contextNode, targetNode))
                        .OfType<GraphNodeViewModel>();
                default:
                    throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
            }
        }

        private static bool DoesOwnsRelationshipLinkExist(
            GoalDiagramWindowModel goalDiagram,
            EntityId relationshipId,
            GraphNodeViewModel sourceNode,
            GraphNodeViewModel targetNode)
        {
            // Matches on the OwnsRelationship id and on both non-null node ids. Ends that were
            // stored by intermediary id keep null node ids, so they are never matched.
            return goalDiagram.GoalOwnsLinks.Any(link => link.OwnsRelationship.EntityId.EqualsIgnoreVersion(relationshipId)
                                                     && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId)
                                                     && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
        }

        private static GoalOwnsLinkViewModel BuildOwnsLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semantidElementId)
        {
            // The link is added to GoalOwnsLinks before its query-only owns relationship is
            // initialised from semantidElementId.
            var newLink = ((GoalDiagramWindowModel)diagram).CreateItemInGoalOwnsLinks(true);
            newLink.OwnsRelationship = new GoalOwnsRelationshipViewModel();
            newLink.OwnsRelationship.Init(semantidElementId);
            newLink.OwnsRelationship.IsQueryOnly = true;
            
            // EntityId takes precedence; IntermediaryId is used only when EntityId is null. Only
            // one of the two fields is set per end.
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
