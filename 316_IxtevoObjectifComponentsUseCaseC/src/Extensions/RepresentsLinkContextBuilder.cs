/*
 * Lets a use case diagram show "represents" links between actor nodes and persona nodes.
 * FindContextNodes lists the matching actor nodes (direction "Clients") or persona nodes
 * ("Servers") that are not already linked to the context node for the same relationship.
 * BuildEdgeForSemanticElementId then creates the edge in the matching orientation. Every method
 * casts the diagram to UseCaseDiagramWindowModel, so any other diagram type causes an
 * InvalidCastException.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using System.Linq;
using System.Windows;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel")]
    public class RepresentsLinkContextBuilder : DiagramEdgeContextBuilder<RepresentsLinkRepresentsRshipViewModel>
    {
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
        {
            // For "Clients" the other node (an actor) is the source; for "Servers" the context
            // node is the source and the persona the target. Other names throw
            // ContextBuilderException.
            switch (directionName)
            {
                case "Clients":
                    return BuildRepresentsLink(diagram, otherNode, contextNode, semanticElementId);
                case "Servers":
                    return BuildRepresentsLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        private GraphEdgeViewModel BuildRepresentsLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semanticElementId)
        {
            // The diagram creates the edge in its own RepresentsLinks collection, so the edge is
            // already part of the diagram before its relationship and endpoints are set.
            RepresentsLinkViewModel edge = ((UseCaseDiagramWindowModel)diagram).CreateItemInRepresentsLinks(true);
            edge.RepresentsRship = new RepresentsLinkRepresentsRshipViewModel();
            edge.RepresentsRship.Init(semanticElementId, null);
            edge.RepresentsRship.IsQueryOnly = true;
            // Each endpoint uses the node's EntityId if present, otherwise its IntermediaryId.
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

        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
        {
            UseCaseDiagramWindowModel model = (UseCaseDiagramWindowModel)diagram;

            switch (directionName)
            {
                case "Clients":
                    // Actor nodes are matched by their Actor element id, ignoring version. Nodes
                    // already linked as source to the context node are skipped.
                    return model.ActorNodes
                        .Where(actorNode =>
                            actorNode.Actor.EntityId.EqualsIgnoreVersion(contextElementEntityId) &&
                            !RepresentsLinkExists(diagram, relationshipId, actorNode, contextNode)).OfType<GraphNodeViewModel>();
                case "Servers":
                    // Persona nodes are matched by their Persona element id. Nodes already linked
                    // from the context node are skipped.
                    return model.PersonaNodes
                        .Where(personaNode =>
                            personaNode.Persona.EntityId.EqualsIgnoreVersion(contextElementEntityId) &&
                            !RepresentsLinkExists(diagram, relationshipId, contextNode, personaNode)).OfType<GraphNodeViewModel>();
                default:
                    throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
            }
        }

        private bool RepresentsLinkExists(DiagramViewModel diagram, EntityId relationshipEntityId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            UseCaseDiagramWindowModel model = (UseCaseDiagramWindowModel)diagram;

            // A link matches only when its relationship id and both endpoint EntityIds match
            // (versions ignored). Links whose ends carry only intermediary ids never count as
            // existing.
            return model.RepresentsLinks.Any(link => link.RepresentsRship.EntityId.EqualsIgnoreVersion(relationshipEntityId) && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
        }
    }
}
