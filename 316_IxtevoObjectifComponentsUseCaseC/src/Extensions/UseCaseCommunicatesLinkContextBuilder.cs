using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    /// <summary>
    /// Registered for the use case diagram window model by its type name as a string, so renaming
    /// that class silently stops this builder from being picked up.
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel")]
    public class UseCaseCommunicatesLinkContextBuilder : DiagramEdgeContextBuilder<UseCaseCommunicatesLinkSingleSemanticViewModel>
    {
        /// <summary>
        /// Builds a communication link between use case and actor.
        /// </summary>
        /// <param name="diagram">The target diagram view model.</param>
        /// <param name="contextNode">The node view model of the selected model element. This is typically the view model 
        /// of the source or target node, depending on the direction name.</param>
        /// <param name="otherNode">The node view model on the other end of the communicates link.</param>
        /// <param name="directionName">The name of the model navigation that was defined when the context builder was 
        /// registered in DiagramExtensionManager. Use direction name to determine in which direction the link was 
        /// built.</param>
        /// <param name="semanticElementId">The entity id of the semantic element that will be referred to as 
        /// SemanticLink in GraphEdgeViewModel.</param>
        /// <returns>The communicates link between an actor and a use case.</returns>
        /// <exception cref="ContextBuilderException">Thrown, if directionName is an unknown direction name.</exception>
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, 
            GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
        {
            // The direction name decides which end is the source: for "CommunicatesRelationships"
            // the other node is the source and the context node the target, and
            // "UseCaseCommunicatesRelationships" reverses that.
            switch (directionName)
            {
                case "CommunicatesRelationships":
                    return BuildUseCaseExtendsLink(diagram, otherNode, contextNode, semanticElementId);
                case "UseCaseCommunicatesRelationships":
                    return BuildUseCaseExtendsLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
            }
        }

        private GraphEdgeViewModel BuildUseCaseExtendsLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode,
            GraphNodeViewModel targetNode, EntityId semanticElementId)
        {
            // The link is created inside the diagram's own communicates link collection, so it is
            // already part of the diagram before its ends are set.
            var link = ((UseCaseDiagramWindowModel)diagram).CreateItemInUseCaseCommunicatesLinks(true);
            link.CommunicatesRelationship = new UseCaseCommunicatesLinkSingleSemanticViewModel();
            link.CommunicatesRelationship.Init(semanticElementId);
            // The relationship view model only refers to an existing semantic element; marking it
            // query-only keeps the diagram from writing to that element through the link.
            link.CommunicatesRelationship.IsQueryOnly = true;
            // A node not yet saved has no entity id, so the link points at it through its
            // intermediary id instead; exactly one of the two ids is set for each end.
            if (sourceNode.EntityId != null)
            {
                link.SourceNodeId = sourceNode.EntityId;
            }
            else
            {
                link.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }
            if (targetNode.EntityId != null)
            {
                link.TargetNodeId = targetNode.EntityId;
            }
            else
            {
                link.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }
            // All three labels are shown on a newly built link, which is how it is first
            // displayed.
            link.IsEdgeLabelVisible = true;
            link.IsSourceLabelVisible = true;
            link.IsTargetLabelVisible = true;
            return link;
        }

        /// <summary>
        /// Finds candidate context nodes that can be connected to the given context element.
        /// 
        /// Multiplicity rule (search using element relationships):
        /// Search all existing relationships of element type UseCaseDiagramActorNode
        /// where UseCaseDiagramActorNode.EntityId == element.EntityId
        /// 
        /// Uniquenes rule (diagram link):
        /// The uniqueness is determined by link semantic element entity ids.
        /// </summary>
        /// <param name="diagram">The target diagram view model.</param>
        /// <param name="directionName">The name of the model navigation that was defined when the context builder
        /// was registered in DiagramExtensionManager. Use direction name to determine the context in which 
        /// FindContextNodes is asked to find context nodes.</param>
        /// <param name="relationshipId">The entity id of the diagram node whose element navigation is being
        /// asked.</param>
        /// <param name="contextElementEntityId">The entity id of the semantic element view model from which the
        /// use case can be searched (It can be either an actor or a use case because DecorateSearchResultNodeViewModel
        /// can expand the search to find a role or an Persona related to the AND relationship). This is null, if 
        /// the target of the relationship is not related to any existing model element.</param>
        /// <param name="contextNode">The node to which the relationship is attached.</param>
        /// <returns>The matching use cases.</returns>
        public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, 
            string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
        {
            // The diagram is cast without a check; the registration attribute limits this builder
            // to use case diagram window models, and any other diagram type would throw an invalid
            // cast.
            var _diagram = (UseCaseDiagramWindowModel)diagram;
            switch (directionName)
            {
                case "CommunicatesRelationships":
                    // Actor nodes are matched on the actor element id ignoring version, so a node
                    // showing an older version of the same actor still counts. Here the context
                    // node is the target, matching the argument order in
                    // BuildEdgeForSemanticElementId.
                    return _diagram.ActorNodes.Where(actorNode =>
                        actorNode.Actor.EntityId.EqualsIgnoreVersion(
                            contextElementEntityId) && !UseCaseExtendsLinkExists(diagram,
                            relationshipId, actorNode, contextNode)
                    ).OfType<GraphNodeViewModel>();
                // Use case nodes are the targets here, with the context node as the source, so the
                // existence check is called with the arguments in the opposite order.
                case "UseCaseCommunicatesRelationships":
                    return _diagram.UseCaseNodes.Where(useCaseNode =>
                        useCaseNode.UseCase.EntityId.EqualsIgnoreVersion(
                            contextElementEntityId) && !UseCaseExtendsLinkExists(diagram,
                            relationshipId, contextNode, useCaseNode)
                    ).OfType<GraphNodeViewModel>();
                // Any direction name not registered for this builder is an error rather than an
                // empty result.
                default:
                    throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
            }
        }

        /// <summary>
        /// Checks whether the communicates link already exists in the use case diagram.
        /// </summary>
        /// <param name="diagram">The diagram that is added.</param>
        /// <param name="relationshipEntityId">The entity is of the communication relationship that is being added.</param>
        /// <param name="sourceNode">The source node of the communicates relationship.</param>
        /// <param name="targetNode">The target node of the communicates relationship.</param>
        /// <returns>True, if such a communicates link exists in the use case diagram.</returns>
        private bool UseCaseExtendsLinkExists(DiagramViewModel diagram, EntityId relationshipEntityId, 
            GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            // A link counts as a duplicate only when relationship, source and target all match
            // ignoring version; the same relationship between other nodes, or reversed, is not a
            // duplicate. Links to unsaved nodes carry no node entity id, so they never count as
            // one.
            return (((UseCaseDiagramWindowModel)diagram).UseCaseCommunicatesLinks.Any(link =>
                link.CommunicatesRelationship.EntityId.EqualsIgnoreVersion(relationshipEntityId) &&
                link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) && 
                link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId)));
        }
    }
}
