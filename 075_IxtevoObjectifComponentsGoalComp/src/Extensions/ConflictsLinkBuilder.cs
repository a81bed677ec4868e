/*
 * Adds goal-conflict edges to a goal diagram and finds the goal nodes that such an edge could
 * still connect. A direction name decides which end the context node takes. For Clients the other
 * node is the source and the context node is the target, and for Servers it is the reverse.
 * FindContextNodes filters the diagram's goal nodes through DoesConflictsRelationshipLinkExist.
 * BuildEdgeForSemanticElementId passes the ordered pair to BuildConflictsLink, which creates and
 * fills the link.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Diagram edge context builder for conflicts relationship in goal diagram.
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel")]
    public class ConflictsLinkBuilder : DiagramEdgeContextBuilder<GoalConflictRelationshipViewModel>
    {
        /// <summary>
        /// The demands, owns and node builders in this namespace also match on these two names, so
        /// changing either value changes all of them. Any other name makes each of their methods
        /// throw ContextBuilderException.
        /// </summary>
        internal const string DirectionClients = "Clients";
        internal const string DirectionServers = "Servers";

        /// <inheritdoc/>
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(
            DiagramViewModel diagram, 
            GraphNodeViewModel contextNode, 
            GraphNodeViewModel otherNode, 
            string directionName, 
            EntityId semanticElementId)
        {
            switch (directionName)
            {
                case DirectionClients:
                    return BuildConflictsLink(diagram, otherNode, contextNode, semanticElementId);
                case DirectionServers:
                    return BuildConflictsLink(diagram, contextNode, otherNode, semanticElementId);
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
            // This is a direct cast, so a diagram of any other type fails with
            // InvalidCastException before the direction is checked.
            var goalDiagram = (GoalDiagramWindowModel)diagram;

            switch (directionName)
            {
                case DirectionClients:
                    // Keeps goal nodes whose semantic element matches contextElementEntityId and
                    // that are not yet the source of a link with this relationship into
                    // contextNode. The query is deferred, so GoalConflictLinks is read when the
                    // result is enumerated, not when this method returns.
                    return goalDiagram.GoalNodes
                        .Where(sourceNode => contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId)
                            && !DoesConflictsRelationshipLinkExist(goalDiagram, relationshipId, sourceNode, contextNode))
                        .OfType<GraphNodeViewModel>();
                case DirectionServers:
                    return goalDiagram.GoalNodes
                        .Where(targetNode => contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId)
                            && !DoesConflictsRelationshipLinkExist(goalDiagram, relationshipId, contextNode, targetNode))
                        .OfType<GraphNodeViewModel>();
                default:
                    throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
            }
        }

        private static bool DoesConflictsRelationshipLinkExist(
            GoalDiagramWindowModel goalDiagram,
            EntityId relationshipId,
            GraphNodeViewModel sourceNode,
            GraphNodeViewModel targetNode)
        {
            // Returns true only when a single link has the same relationship id and both of its
            // stored node ids match. Links whose ends were set through intermediary ids have null
            // node ids, so they never count as a match.
            return goalDiagram.GoalConflictLinks.Any(link => link.GoalConflictRelationship.EntityId.EqualsIgnoreVersion(relationshipId)
                                                     && link.SourceNodeId != null
                                                     && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId)
                                                     && link.TargetNodeId != null
                                                     && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
        }

        private static GoalConflictLinkViewModel BuildConflictsLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semantidElementId)
        {
            // The link is created in the diagram's conflict-link collection before its
            // relationship view model is attached, initialised from semantidElementId and marked
            // query-only.
            var newLink = ((GoalDiagramWindowModel)diagram).CreateItemInGoalConflictLinks(true);
            newLink.GoalConflictRelationship = new GoalConflictRelationshipViewModel();
            newLink.GoalConflictRelationship.Init(semantidElementId);
            newLink.GoalConflictRelationship.IsQueryOnly = true;

            // Each end gets exactly one of its two ids: the node's EntityId when it is not null,
            // otherwise its IntermediaryId. The other field is left unset.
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
