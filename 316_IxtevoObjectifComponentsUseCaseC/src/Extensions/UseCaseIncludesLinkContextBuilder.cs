/*
 * Produces and looks up diagram edges for use case includes relationships. FindContextNodes
 * returns use case nodes that show the given element and have no link yet for that relationship to
 * the context node in the direction asked for. BuildEdgeForSemanticElementId makes the link, and
 * the direction name decides its source and target. Both methods cast the diagram to
 * UseCaseDiagramWindowModel and use its UseCaseIncludesLinks. Both methods order the ends the same
 * way, so a link built for a found node is the one the later existence check finds.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
	[AddEdgeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel")]
	public class UseCaseIncludesLinkContextBuilder : DiagramEdgeContextBuilder<UseCaseIncludesLinkSingleSemanticViewModel>
	{
		public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram,
			GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
		{
			// "IncludingRelationships" puts the other node at the source and the context node at
			// the target; "IncludedRelationships" puts the context node at the source. Context M
			// with other N under "IncludingRelationships" thus gives a link from N to M.
			switch(directionName)
			{
				case "IncludingRelationships":
					return BuildUseCaseIncludesLink(diagram, otherNode, contextNode,
														  semanticElementId);
				case "IncludedRelationships":
					return BuildUseCaseIncludesLink(diagram, contextNode, otherNode,
														  semanticElementId);
				// A name outside these two, null included, throws ContextBuilderException.
				default:
					throw new ContextBuilderException(
						$"Unknown direction name '{directionName}'.");
			}
		}


		private GraphEdgeViewModel BuildUseCaseIncludesLink(DiagramViewModel diagram,
																  GraphNodeViewModel sourceNode,
																  GraphNodeViewModel targetNode,
																  EntityId semanticElementId)
		{
			// This cast throws InvalidCastException for a diagram of any other type.
			var link = ((UseCaseDiagramWindowModel)diagram).CreateItemInUseCaseIncludesLinks(true);
			link.IncludesRelationship = new UseCaseIncludesLinkSingleSemanticViewModel();
			link.IncludesRelationship.Init(semanticElementId, null);
			// The relationship view model is set to query-only after it is bound to the semantic
			// id.
			link.IncludesRelationship.IsQueryOnly = true;
			// Each end uses the node's entity id when present, else its intermediary id.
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
		/// The filter runs lazily on enumeration, against the diagram's links at that time, and
		/// yields nothing when no node qualifies.
		/// </summary>
		public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram,
			string directionName, EntityId relationshipId, EntityId contextElementEntityId,
			GraphNodeViewModel contextNode)
		{
			var usecaseDiagram = (UseCaseDiagramWindowModel)diagram;
			switch(directionName)
			{
				case "IncludingRelationships":
					return
						usecaseDiagram.UseCaseNodes.Where(
							   useCaseNode =>
								   useCaseNode.UseCase.EntityId.EqualsIgnoreVersion(
									   contextElementEntityId) &&
								   !UseCaseIncludesLinkExists(diagram,
																	relationshipId,
																	useCaseNode,
																	contextNode))
									   .OfType<GraphNodeViewModel>();
				case "IncludedRelationships":
					return
						usecaseDiagram.UseCaseNodes.Where(
							   useCaseNode =>
								   useCaseNode.UseCase.EntityId.EqualsIgnoreVersion(
									   contextElementEntityId) &&
								   !UseCaseIncludesLinkExists(diagram,
																	relationshipId, contextNode,
																	useCaseNode))
									   .OfType<GraphNodeViewModel>();
				// Unknown names throw here too, so both methods accept the same two direction
				// names.
				default:
					throw new ContextBuilderException(
						$"Unknown direction name '{directionName}'.");
			}
		}


		/// <summary>
		/// True only for a link with the same relationship, ignoring version, running from
		/// sourceNode to targetNode.
		/// </summary>
		private bool UseCaseIncludesLinkExists(DiagramViewModel diagram,
													 EntityId relationshipEntityId,
													 GraphNodeViewModel sourceNode,
													 GraphNodeViewModel targetNode)
		{
			return ((UseCaseDiagramWindowModel)diagram).UseCaseIncludesLinks.Any(
				link =>
					link.IncludesRelationship.EntityId.EqualsIgnoreVersion(
						relationshipEntityId) && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(
						sourceNode.EntityId) &&
					link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
		}
	}
}
