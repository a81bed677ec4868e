/*
 * Builds depends-link edges between requirement nodes when a diagram is expanded by context, for
 * the two diagram window models named in the attributes. FindContextNodes picks requirement nodes
 * already on the diagram whose semantic element matches the context element and that are not yet
 * joined to the context node by the same relationship. BuildEdgeForSemanticElementId then creates
 * the edge for one such pair. Both entry points read directionName the same way: "Clients" makes
 * the other node the source and the context node the target, "Servers" reverses that, and any
 * other name throws ContextBuilderException.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel")]
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalEdges")]
    public class DependsLinkContextBuilder : DiagramEdgeContextBuilder<RequirementDependsLinkSemanticViewModel>
    {
        #region BuildEdgeForSemanticElementId

        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram,
                                                                         GraphNodeViewModel contextNode,
                                                                         GraphNodeViewModel otherNode,
                                                                         string directionName,
                                                                         EntityId semanticElementId)
        {
            switch (directionName)
            {
                // The other node becomes the source and the context node the target; "Servers"
                // below only swaps the two arguments passed to BuildDependsLink.
                case "Clients":
                    return BuildDependsLink(diagram, otherNode, contextNode, semanticElementId);
                case "Servers":
                    return BuildDependsLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    throw new ContextBuilderException("Unknown direction name '" + directionName + "'.");
            }
        }

        #endregion BuildEdgeForSemanticElementId

        #region FindContextNodes

        /// <summary>
        /// Reads directions exactly as BuildEdgeForSemanticElementId does, so each returned node
        /// can be passed on there as otherNode. The switch and its exception run at call time, but
        /// the Where filter is deferred and is evaluated each time the result is enumerated,
        /// against the diagram's edges at that moment.
        /// </summary>
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram,
                                                                         string directionName,
                                                                         EntityId relationshipId,
                                                                         EntityId contextElementEntityId,
                                                                         GraphNodeViewModel contextNode)
        {
            IEnumerable<RequirementNodeViewModel> diagramNodes = diagram.GetNodes<RequirementNodeViewModel>();
            switch (directionName)
            {
                case "Clients":
                    // Example: with relationship R, node N for the context element and an existing
                    // R link from N to contextNode, N is skipped; a link running from contextNode
                    // to N would not block it, because source and target are checked in order.
                    return diagramNodes
                        .Where(sourceNode => contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId) &&
                                             !DoesDependsRelationshipLinkExist(diagram, relationshipId, sourceNode,
                                                                               contextNode)).OfType<GraphNodeViewModel>();
                case "Servers":
                    return diagramNodes
                        .Where(targetNode => contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId) &&
                                             !DoesDependsRelationshipLinkExist(diagram, relationshipId, contextNode,
                                                                               targetNode)).OfType<GraphNodeViewModel>();
                default:
                    throw new ContextBuilderException("Unknown direction name '" + directionName + "'.");
            }
        }

        #endregion FindContextNodes

        #region Helper methods

        /// <summary>
        /// True when the diagram already holds a depends link for the same relationship, source and
        /// target, with ids compared ignoring version. A link whose SourceNodeId or TargetNodeId is
        /// null, such as one wired by intermediary id in BuildDependsLink, never counts as a match.
        /// </summary>
        private bool DoesDependsRelationshipLinkExist(DiagramViewModel diagram,
                                                      EntityId relationshipId,
                                                      GraphNodeViewModel sourceNode,
                                                      GraphNodeViewModel targetNode)
        {
            return GetDependsLinks(diagram)
                .Any(link => link.DependsReqRship.EntityId.EqualsIgnoreVersion(relationshipId) &&
                             link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) &&
                             link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
        }

        private IEnumerable<RequirementDependsLinkViewModel> GetDependsLinks(DiagramViewModel diagram)
        {
            return diagram.GetEdges<RequirementDependsLinkViewModel>();
        }

        /// <summary>
        /// Creates the edge through the requirements diagram's own
        /// CreateItemInRequirementDependsLinks when the diagram is a
        /// RequirementsDiagramWindowModel; on any other diagram it constructs the edge, initialises
        /// it with the diagram's entity id and adds it itself.
        /// </summary>
        private RequirementDependsLinkViewModel BuildDependsLink(DiagramViewModel diagram,
                                                                 GraphNodeViewModel sourceNode,
                                                                 GraphNodeViewModel targetNode,
                                                                 EntityId semantidElementId)
        {
            RequirementDependsLinkViewModel edge;
            var modifiableDiagram = diagram as RequirementsDiagramWindowModel;
            if (modifiableDiagram != null)
            {
                edge = modifiableDiagram.CreateItemInRequirementDependsLinks(true);
            }
            else
            {
                edge = new RequirementDependsLinkViewModel();
                edge.InitNew(diagram.EntityId);
                AddEdgeToDiagram(diagram, edge);
            }

            // The edge refers to the relationship by its id alone, with null as the second Init
            // argument, and that reference is flagged query-only.
            edge.DependsReqRship = new RequirementDependsLinkSemanticViewModel();
            edge.DependsReqRship.Init(semantidElementId, null);
            edge.DependsReqRship.IsQueryOnly = true;

            // A node that has no entity id yet is referenced by its IntermediaryId instead, so
            // only one of the two id properties is set for each end.
            if (sourceNode.EntityId != null)
            {
                edge.SourceNodeId = sourceNode.EntityId;
            }
            else
            {
                edge.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }

            if (targetNode.EntityId != null)
            {
                edge.TargetNodeId = targetNode.EntityId;
            }
            else
            {
                edge.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }

            edge.IsSourceLabelVisible = true;
            edge.IsTargetLabelVisible = true;
            edge.IsEdgeLabelVisible = true;

            return edge;
        }

        #endregion Helper methods
    }
}
