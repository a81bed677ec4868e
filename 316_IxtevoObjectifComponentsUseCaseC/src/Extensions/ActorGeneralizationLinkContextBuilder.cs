/*
 * Creates and locates diagram edges for actor generalization relationships on a use case diagram.
 * FindContextNodes returns the actor nodes that show a given element and are not yet joined to the
 * context node by a link for the same relationship. BuildEdgeForSemanticElementId then creates
 * such a link and uses the direction name to decide which node is the source and which is the
 * target. Both methods cast the diagram to UseCaseDiagramWindowModel and work over its
 * ActorGeneralizationLinks. Each direction name puts the nodes in the same order in both methods,
 * so a link built from a found node is the one the existence check would later match.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
	[AddEdgeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel")]
	public class ActorGeneralizationLinkContextBuilder : DiagramEdgeContextBuilder<ActorGeneralizationLinkSingleSemanticViewModel>
	{
		public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram,
			GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
		{
			// For "Generalizations" the other node becomes the source and the context node the
			// target, so context A with other B gives a link from B to A. "Specializations" swaps
			// the two.
			switch(directionName)
			{
				case "Generalizations":
					return BuildActorGeneralizationLink(diagram, otherNode, contextNode,
														  semanticElementId);
				case "Specializations":
					return BuildActorGeneralizationLink(diagram, contextNode, otherNode,
														  semanticElementId);
				// Any other name, null included, throws instead of returning no edge.
				default:
					throw new ContextBuilderException(
						$"Unknown direction name '{directionName}'.");
			}
		}


		private GraphEdgeViewModel BuildActorGeneralizationLink(DiagramViewModel diagram,
																  GraphNodeViewModel sourceNode,
																  GraphNodeViewModel targetNode,
																  EntityId semanticElementId)
		{
			// The cast throws InvalidCastException for any diagram that is not a
			// UseCaseDiagramWindowModel, the type named in the class attribute.
			var link = ((UseCaseDiagramWindowModel)diagram).CreateItemInActorGeneralizationLinks(true);
			link.ActorGeneralization = new ActorGeneralizationLinkSingleSemanticViewModel();
			link.ActorGeneralization.Init(semanticElementId, null);
			link.ActorGeneralization.IsQueryOnly = true;
			// Each end is set by entity id when the node has one and by intermediary id otherwise,
			// so this method fills only one of the two id fields per end.
			if(sourceNode.EntityId != null)
			{
				link.SourceNodeId = sourceNode.EntityId;
			}
			else
			{
				link.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
			}

			if(targetNode.EntityId != null)
			{
				link.TargetNodeId = targetNode.EntityId;
			}
			else
			{
				link.TargetNodeIntermediaryId = targetNode.IntermediaryId;
			}

			link.IsEdgeLabelVisible = true;
			link.IsSourceLabelVisible = true;
			link.IsTargetLabelVisible = true;
			return link;
		}


		/// <summary>
		/// The result is a deferred LINQ query, so the existence checks run only when the caller
		/// enumerates it, against the links present at that moment.
		/// </summary>
		public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram,
			string directionName, EntityId relationshipId, EntityId contextElementEntityId,
			GraphNodeViewModel contextNode)
		{
			var usecaseDiagram = (UseCaseDiagramWindowModel)diagram;
			switch(directionName)
			{
				case "Generalizations":
					return
						usecaseDiagram.ActorNodes.Where(
							   actorNode =>
								   actorNode.Actor.EntityId.EqualsIgnoreVersion(
									   contextElementEntityId) &&
								   !ActorGeneralizationLinkExists(diagram,
																	relationshipId,
																	actorNode,
																	contextNode))
									   .OfType<GraphNodeViewModel>();
				case "Specializations":
					return
						usecaseDiagram.ActorNodes.Where(
							   actorNode =>
								   actorNode.Actor.EntityId.EqualsIgnoreVersion(
									   contextElementEntityId) &&
								   !ActorGeneralizationLinkExists(diagram,
																	relationshipId, contextNode,
																	actorNode))
									   .OfType<GraphNodeViewModel>();
				default:
					throw new ContextBuilderException(
						$"Unknown direction name '{directionName}'.");
			}
		}


		/// <summary>
		/// True when some link already has the same relationship and runs from sourceNode to
		/// targetNode. A link in the reverse direction does not count.
		/// </summary>
		private bool ActorGeneralizationLinkExists(DiagramViewModel diagram,
													 EntityId relationshipEntityId,
													 GraphNodeViewModel sourceNode,
													 GraphNodeViewModel targetNode)
		{
			return ((UseCaseDiagramWindowModel)diagram).ActorGeneralizationLinks.Any(
				link =>
					link.ActorGeneralization.EntityId.EqualsIgnoreVersion(
						relationshipEntityId) && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(
						sourceNode.EntityId) &&
					link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
		}
	}
}
