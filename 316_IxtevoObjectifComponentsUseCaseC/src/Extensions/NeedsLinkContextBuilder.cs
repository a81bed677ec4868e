/*
 * Lets a requirements diagram show "needs" links between persona nodes and requirement nodes,
 * through the class attribute's "AdditionalEdges" context. FindContextNodes picks the nodes on the
 * diagram that match a context element and are not already joined to the context node by a link
 * for the same relationship. BuildEdgeForSemanticElementId then creates the edge to such a node.
 * Both methods read the direction name the same way: for "Clients" the persona is the source and
 * the context node the target, and for "Servers" the context node is the source and the
 * requirement the target.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using System.Linq;
using System.Windows;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalEdges")]
    public class NeedsLinkContextBuilder : DiagramEdgeContextBuilder<NeedsLinkNeedsRshipViewModel>
    {
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
        {
            // For "Clients" the other node becomes the source, and for "Servers" the context node
            // does, which matches the endpoint order that FindContextNodes checks. Any other name
            // throws ContextBuilderException.
            switch (directionName)
            {
                case "Clients":
                    return BuildNeedsLink(diagram, otherNode, contextNode, semanticElementId);
                case "Servers":
                    return BuildNeedsLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        /// <summary>
        /// The new edge is added to the diagram before its relationship and endpoints are set. The
        /// relationship is built from the given semantic element id and marked query-only.
        /// </summary>
        private GraphEdgeViewModel BuildNeedsLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semanticElementId)
        {
            NeedsLinkViewModel edge = new NeedsLinkViewModel();
            edge.InitNew(diagram.EntityId);
            AddEdgeToDiagram(diagram, edge);

            edge.NeedsRship = new NeedsLinkNeedsRshipViewModel();
            edge.NeedsRship.Init(semanticElementId, null);
            edge.NeedsRship.IsQueryOnly = true;
            // An endpoint is referred to by the node's EntityId when it has one, and otherwise by
            // its IntermediaryId. Exactly one of the two id properties is set for each end.
            if (sourceNode.EntityId != null)
                edge.SourceNodeId = sourceNode.EntityId;
            else
                edge.SourceNodeIntermediaryId = sourceNode.IntermediaryId;

            if (targetNode.EntityId != null)
                edge.TargetNodeId = targetNode.EntityId;
            else
                edge.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            edge.IsEdgeLabelVisible = true;
            edge.IsSourceLabelVisible = true;
            edge.IsTargetLabelVisible = true;

            return edge;
        }

        /// <summary>
        /// Where is deferred, so NeedsLinkExists runs against the diagram's edges only when the
        /// caller enumerates the result. Edges added after this call but before enumeration are
        /// still taken into account.
        /// </summary>
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
        {
            switch (directionName)
            {
                case "Clients":
                    return GetPersonaNodes(diagram)
                        .Where(personaNode =>
                            personaNode.Persona.EntityId.EqualsIgnoreVersion(contextElementEntityId) &&
                            !NeedsLinkExists(diagram, relationshipId, personaNode, contextNode)).OfType<GraphNodeViewModel>();
                case "Servers":
                    return GetRequirementNodes(diagram)
                        .Where(requirementNode =>
                            requirementNode.SemanticElementId.EqualsIgnoreVersion(contextElementEntityId) &&
                            !NeedsLinkExists(diagram, relationshipId, contextNode, requirementNode)).OfType<GraphNodeViewModel>();
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        private IEnumerable<PersonaNodeViewModel> GetPersonaNodes(DiagramViewModel diagram)
        {
            return diagram.GetNodes<PersonaNodeViewModel>();
        }

        private IEnumerable<GraphNodeViewModel> GetRequirementNodes(DiagramViewModel diagram)
        {
            // Requirement nodes are matched by the exact full type name string, not by a type
            // reference. Subclasses or a renamed type therefore give an empty result.
            return diagram.GetNodes().Where(n => n.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementNodeViewModel");
        }

        private bool NeedsLinkExists(DiagramViewModel diagram, EntityId relationshipEntityId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            // A link counts as a duplicate only when it has the same relationship (ignoring
            // version) and both SourceNodeId and TargetNodeId are set and equal the given nodes'
            // EntityIds. Links known only by intermediary ids never match.
            return GetNeedsLinks(diagram).Any(link => link.NeedsRship.EntityId.EqualsIgnoreVersion(relationshipEntityId) && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
        }

        private IEnumerable<NeedsLinkViewModel> GetNeedsLinks(DiagramViewModel diagram)
        {
            return diagram.GetEdges<NeedsLinkViewModel>();
        }
    }
}
