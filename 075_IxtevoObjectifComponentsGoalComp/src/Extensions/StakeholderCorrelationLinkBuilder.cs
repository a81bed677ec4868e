/*
 * Builds and finds stakeholder correlation edges in the goal diagram and the requirements diagram.
 * FindContextNodes picks the stakeholder nodes on the diagram whose stakeholder matches the
 * context element. It drops the context node itself and any pair already joined by the same
 * relationship in the requested direction. BuildEdgeForSemanticElementId then creates a query-only
 * link edge between the two nodes. The direction name decides which node is the source: for
 * "Clients" the other node is the source and the context node the target, and for "Servers" it is
 * the reverse. Any other direction name throws a ContextBuilderException in both methods.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions
{
    /// <summary>
    /// Registers this builder for two diagram windows; each attribute pairs a window model type
    /// name with the edge property it fills.
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel", "StakeholderCorrelationLinks")] // Diagram
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalEdges")] // Diagram
    public class StakeholderCorrelationLinkBuilder : DiagramEdgeContextBuilder<StakeholderCorrelationRshipViewModel>
    {
        /// <summary>
        /// Direction names compared in both switch statements; an edge context must use exactly
        /// these strings.
        /// </summary>
        internal const string DirectionClients = "Clients";
        internal const string DirectionServers = "Servers";

        /// <summary>
        /// With context node A and other node B, "Clients" builds the edge B→A and "Servers" builds
        /// A→B.
        /// </summary>
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
        {
            switch (directionName)
            {
                case DirectionClients:
                    return buildStakeholderCorrelationLink(diagram, otherNode, contextNode, semanticElementId);
                case DirectionServers:
                    return buildStakeholderCorrelationLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
            }
        }

        /// <summary>
        /// The candidate list is filtered lazily, so the Where predicates run only when the caller
        /// enumerates the result.
        /// </summary>
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
        {
            var stakeholderNodes = getStakeholderNodes(diagram);

            switch (directionName)
            {
                // For "Clients" the existing-link test uses the order (node, contextNode), which
                // matches the source and target that BuildEdgeForSemanticElementId gives a Clients
                // edge.
                case DirectionClients:
                    return stakeholderNodes                        
                        .Where(node => node.Stakeholder.EntityId.EqualsIgnoreVersion(contextElementEntityId) &&
                                       !isTargetNodeSourceNode(contextNode, node) &&
                                       !doesStakeholderCorrelationLinkExist(diagram, relationshipId, node, contextNode))
                        .OfType<GraphNodeViewModel>();
                case DirectionServers:
                    // For "Servers" the order is (contextNode, node), again matching the edge that
                    // would be built.
                    return stakeholderNodes
                        .Where(node => node.Stakeholder.EntityId.EqualsIgnoreVersion(contextElementEntityId) &&
                                       !isTargetNodeSourceNode(contextNode, node) &&
                                       !doesStakeholderCorrelationLinkExist(diagram, relationshipId, contextNode, node))
                        .OfType<GraphNodeViewModel>();
                default:
                    throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
            }
        }

        private IEnumerable<StakeholderNodeViewModel> getStakeholderNodes(DiagramViewModel diagram)
        {
            return diagram.GetNodes<StakeholderNodeViewModel>();
        }

        /// <summary>
        /// Matches on relationship, source and target, all ignoring version. A link whose
        /// SourceNodeId or TargetNodeId is null never matches, so edges joined only through
        /// intermediary ids are not seen as existing.
        /// </summary>
        private bool doesStakeholderCorrelationLinkExist(DiagramViewModel diagram, EntityId relationshipEntityId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            return getVerifyLinks(diagram).Any(link => link.StakeholderCorrelationRship.EntityId.EqualsIgnoreVersion(relationshipEntityId) &&
                                            link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) &&
                                            link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
        }

        /// <summary>
        /// Uses reference equality, so two distinct node objects showing the same stakeholder are
        /// not treated as the same node.
        /// </summary>
        private bool isTargetNodeSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            return ReferenceEquals(sourceNode, targetNode);
        }

        private static IEnumerable<StakeholderCorrelationLinkViewModel> getVerifyLinks(DiagramViewModel diagram)
        {
            return diagram.GetEdges<StakeholderCorrelationLinkViewModel>();
        }

        /// <summary>
        /// The edge is initialised with the diagram's id and added to the diagram before its
        /// relationship and endpoints are filled in. The relationship view model is marked
        /// query-only.
        /// </summary>
        private StakeholderCorrelationLinkViewModel buildStakeholderCorrelationLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semantidElementId)
        {
            var stakeholderCorrelationLinkViewModel = new StakeholderCorrelationLinkViewModel();
            stakeholderCorrelationLinkViewModel.InitNew(diagram.EntityId);
            AddEdgeToDiagram(diagram, stakeholderCorrelationLinkViewModel);
            stakeholderCorrelationLinkViewModel.StakeholderCorrelationRship = new StakeholderCorrelationRshipViewModel();
            stakeholderCorrelationLinkViewModel.StakeholderCorrelationRship.Init(semantidElementId);
            stakeholderCorrelationLinkViewModel.StakeholderCorrelationRship.IsQueryOnly = true;
            // Each end stores either the node's entity id or, when that is null, its intermediary
            // id; the other field is left unset.
            if (sourceNode.EntityId != null)
            {
                stakeholderCorrelationLinkViewModel.SourceNodeId = sourceNode.EntityId;
            }
            else
            {
                stakeholderCorrelationLinkViewModel.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }

            if (targetNode.EntityId != null)
            {
                stakeholderCorrelationLinkViewModel.TargetNodeId = targetNode.EntityId;
            }
            else
            {
                stakeholderCorrelationLinkViewModel.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }

            // All three labels on the edge are made visible.
            stakeholderCorrelationLinkViewModel.IsSourceLabelVisible = true;
            stakeholderCorrelationLinkViewModel.IsTargetLabelVisible = true;
            stakeholderCorrelationLinkViewModel.IsEdgeLabelVisible = true;

            return stakeholderCorrelationLinkViewModel;
        }
    }
}
