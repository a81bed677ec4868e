/*
 * Supports use case generalization edges on a use case diagram in two steps. FindContextNodes
 * narrows the diagram's use case nodes to those showing a given element that are not already
 * connected to the context node by that relationship in the given direction.
 * BuildEdgeForSemanticElementId creates the link and orders its ends by the direction name. Both
 * methods cast the diagram to UseCaseDiagramWindowModel and read or extend its
 * UseCaseGeneralizationLinks. The two methods use the same pairing of direction name and end
 * order, which keeps a link built for a found node consistent with the existence check.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
	[AddEdgeDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel")]
	public class UseCaseGeneralizationLinkContextBuilder : DiagramEdgeContextBuilder<UseCaseGeneralizationLinkSingleSemanticViewModel>
	{
		public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram,
			GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
		{
			// "Generalizations" makes the other node the source and the context node the target;
			// "Specializations" reverses this. So context P with other Q under "Specializations"
			// yields a link from P to Q.
			switch(directionName)
			{
				case "Generalizations":
					return BuildUseCaseGeneralizationLink(diagram, otherNode, contextNode,
														  semanticElementId);
				case "Specializations":
					return BuildUseCaseGeneralizationLink(diagram, contextNode, otherNode,
														  semanticElementId);
				// Any unrecognized direction, null included, ends in ContextBuilderException.
				default:
					throw new ContextBuilderException(
						$"Unknown direction name '{directionName}'.");
			}
		}


		private GraphEdgeViewModel BuildUseCaseGeneralizationLink(DiagramViewModel diagram,
																  GraphNodeViewModel sourceNode,
																  GraphNodeViewModel targetNode,
																  EntityId semanticElementId)
		{
			// The link comes from the diagram, so a diagram of another type fails here with
			// InvalidCastException.
			var link = ((UseCaseDiagramWindowModel)diagram).CreateItemInUseCaseGeneralizationLinks(true);
			link.UseCaseGeneralization = new UseCaseGeneralizationLinkSingleSemanticViewModel();
			link.UseCaseGeneralization.Init(semanticElementId, null);
			link.UseCaseGeneralization.IsQueryOnly = true;
			// Entity id is preferred for each end; the intermediary id is used only when the node
			// has no entity id.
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
		/// The returned sequence is lazy, so existence is checked when it is enumerated, not when
		/// this method returns.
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
						usecaseDiagram.UseCaseNodes.Where(
							   useCaseNode =>
								   useCaseNode.UseCase.EntityId.EqualsIgnoreVersion(
									   contextElementEntityId) &&
								   !UseCaseGeneralizationLinkExists(diagram,
																	relationshipId,
																	useCaseNode,
																	contextNode))
									   .OfType<GraphNodeViewModel>();
				case "Specializations":
					return
						usecaseDiagram.UseCaseNodes.Where(
							   useCaseNode =>
								   useCaseNode.UseCase.EntityId.EqualsIgnoreVersion(
									   contextElementEntityId) &&
								   !UseCaseGeneralizationLinkExists(diagram,
																	relationshipId, contextNode,
																	useCaseNode))
									   .OfType<GraphNodeViewModel>();
				default:
					throw new ContextBuilderException(
						$"Unknown direction name '{directionName}'.");
			}
		}


		/// <summary>
		/// Direction matters here: a link from targetNode to sourceNode with the same relationship
		/// returns false.
		/// </summary>
		private bool UseCaseGeneralizationLinkExists(DiagramViewModel diagram,
													 EntityId relationshipEntityId,
													 GraphNodeViewModel sourceNode,
													 GraphNodeViewModel targetNode)
		{
			return ((UseCaseDiagramWindowModel)diagram).UseCaseGeneralizationLinks.Any(
				link =>
					link.UseCaseGeneralization.EntityId.EqualsIgnoreVersion(
						relationshipEntityId) && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(
						sourceNode.EntityId) &&
					link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
		}
	}
}
