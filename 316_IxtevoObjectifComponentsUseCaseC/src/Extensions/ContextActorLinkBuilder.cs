using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    /// <summary>
    /// A ContextActorLinkBuilder holds all context actor link builders.
    /// </summary>
    [AddEdgeDiagramContext("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel", "AdditionalEdges")]
    public class ContextActorLinkBuilder : DiagramEdgeContextBuilder<ContextActorRelationshipViewModel>
    {
        /// <summary>
        /// Builds a context actor link for given SemanticElementId diagram.
        /// </summary>
        /// <param name="diagram">The target diagram view model.</param>
        /// <param name="contextNode">The node view model of the selected model element. This is typically the view model 
        /// of the source or target node, depending on the direction name.</param>
        /// <param name="otherNode">The node view model on the other end of the link.</param>
        /// <param name="directionName">The name of the model navigation that was defined when the context builder was 
        /// registered in DiagramExtensionManager. Use direction name to determine in which direction the link was 
        /// built.</param>
        /// <param name="semanticElementId">The entity id of the semantic element that will be referred to as 
        /// SemanticLink in GraphEdgeViewModel.</param>
        /// <returns>The created context actor link.</returns>
        /// <exception cref="Ixtevo.RiaFramework.RiaDiagram.ContextBuilderException">Thrown, if directionName is an unknown direction name.</exception>
        public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram,
           GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
        {
            // "Clients" treats the other node as the source and the context node as the target;
            // "Servers" reverses this, and FindContextNodes must use the same orientation for its
            // duplicate check.
            switch (directionName)
            {
                case "Clients":
                    return BuildContextActorLink(diagram, otherNode, contextNode, semanticElementId);
                case "Servers":
                    return BuildContextActorLink(diagram, contextNode, otherNode, semanticElementId);
                default:
                    throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
            }
        }


        /// <summary>
        /// Reads a diagram collection by property name through reflection, because the system
        /// context diagram type is not referenced here. A missing property or a null collection
        /// yields an empty sequence rather than an error.
        /// </summary>
        private static IEnumerable<T> GetItemsOfTypeFromCollection<T>(DiagramViewModel diagram, string collectionName, string nodeFullName) where T : class
        {
            var property = diagram.GetType().GetProperty(collectionName);
            if (property != null)
            {
                var items = (IEnumerable)property.GetValue(diagram);
                if (items != null)
                {
                    foreach (var item in items)
                    {
                        // Matches the exact runtime type name, so subclasses of the named node
                        // type are not returned.
                        if (item.GetType().FullName == nodeFullName)
                        {
                            // The cast throws if a matching item is not assignable to T; callers
                            // pass a T that the named type derives from.
                            yield return (T)item;
                        }
                    }
                }
            }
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
            string directionName, EntityId relationshipId, EntityId contextElementEntityId, 
            GraphNodeViewModel contextNode)
        {
            // Unlike the use case builder, this compares contextElementEntityId against each node,
            // so a null contextElementEntityId would throw here before any node is checked.
            switch (directionName)
            {
                // Candidate client nodes are the actor nodes in the system context diagram's
                // additional nodes, with the context node as the link target.
                case "Clients":
                    return GetItemsOfTypeFromCollection<GraphNodeViewModel>(diagram, "AdditionalNodes", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramActorNodeViewModel")
                        .Where(sourceNode => contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId) &&  
                            !DoesContextActorLinkExist(diagram, relationshipId, sourceNode, contextNode))
                        .OfType<GraphNodeViewModel>();
                // Candidate server nodes are planned system nodes, with the context node as the
                // link source.
                case "Servers":
                    return GetItemsOfTypeFromCollection<GraphNodeViewModel>(diagram, "PlannedSystemNodes", "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.PlannedSystemNodeViewModel")
                       .Where(targetNode => contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId) &&
                            !DoesContextActorLinkExist(diagram, relationshipId, contextNode, targetNode))
                       .OfType<GraphNodeViewModel>();
                default:
                    throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
            }
            
        }

        /// <summary>
        /// Checks whether the context actor link already exists in the diagram.
        /// </summary>
        /// <param name="diagram">The diagram thet is added.</param>
        /// <param name="relationshipId">The entity is of the context actor relationship that is being added.</param>
        /// <param name="sourceNode">The source node of the context actor relationship.</param>
        /// <param name="targetNode">The target node of the context actor relationship.</param>
        /// <returns>True, if such a context actor link exists in the diagram.</returns>
        private static bool DoesContextActorLinkExist(DiagramViewModel diagram, EntityId relationshipId,
            GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
        {
            // Duplicates are looked up among the diagram's additional edges by exact type name,
            // the same collection that this builder is registered to add edges to.
            return GetItemsOfTypeFromCollection<ContextActorLinkViewModel>(diagram, "AdditionalEdges", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.ContextActorLinkViewModel")
                .Any(link => link.ContextActorRelationship.EntityId.EqualsIgnoreVersion(relationshipId) &&
                    link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) &&
                    link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
        }

        /// <summary>
        /// Gets a context actor link.
        /// </summary>
        /// <param name="diagram">The diagram to check.</param>
        /// <param name="sourceNode">The source node of the context actor relationship.</param>
        /// <param name="targetNode">The target node of the context actor relationship.</param>
        /// <param name="semantidElementId">The entity id of the semantic context actor relationship element.</param>
        /// <returns>Context actor link.</returns>
        private ContextActorLinkViewModel BuildContextActorLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, 
            GraphNodeViewModel targetNode, EntityId semantidElementId)
        {
            // The link is created and added to the diagram before its relationship and ends are
            // set, which is the same order the node builders use.
            var contextActorLinkViewModel = new ContextActorLinkViewModel();
            contextActorLinkViewModel.InitNew(diagram.EntityId);
            AddEdgeToDiagram(diagram, contextActorLinkViewModel);
            contextActorLinkViewModel.ContextActorRelationship = new ContextActorRelationshipViewModel();
            contextActorLinkViewModel.ContextActorRelationship.Init(semantidElementId);
            contextActorLinkViewModel.ContextActorRelationship.IsQueryOnly = true;
            // Unsaved nodes have no entity id, so each end falls back to the node's intermediary
            // id.
            if (sourceNode.EntityId != null)
            {
                contextActorLinkViewModel.SourceNodeId = sourceNode.EntityId;
            }
            else
            {
                contextActorLinkViewModel.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
            }
            if (targetNode.EntityId != null)
            {
                contextActorLinkViewModel.TargetNodeId = targetNode.EntityId;
            }
            else
            {
                contextActorLinkViewModel.TargetNodeIntermediaryId = targetNode.IntermediaryId;
            }
            contextActorLinkViewModel.IsSourceLabelVisible = true;
            contextActorLinkViewModel.IsTargetLabelVisible = true;
            contextActorLinkViewModel.IsEdgeLabelVisible = true;
            return contextActorLinkViewModel;
        }
    }
}
