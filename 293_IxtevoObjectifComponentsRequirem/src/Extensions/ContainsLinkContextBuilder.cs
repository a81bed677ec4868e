/*
 * Creates and finds "contains" requirement links as edges on block and requirements diagrams.
 * FindContextNodes returns the requirement nodes that show the context element and are not yet
 * joined to the context node by this relationship. BuildEdgeForSemanticElementId then builds a
 * link between the context node and the other node. The direction name decides which of the two is
 * the source. Only "Clients" and "Servers" are accepted; any other name throws.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
	/// <summary>
	/// Contains link context builder for UI diagrams (e.g. block diagrams and requirements diagrams).
	/// </summary>
	[AddEdgeDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel")]
	[AddEdgeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "AdditionalEdges")]
	public class ContainsLinkContextBuilder : DiagramEdgeContextBuilder<RequirementContainsLinkSingleSemanticViewModel>
	{
		/// <inheritdoc />
		public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode,
			GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
		{
			// With "Clients" the other node becomes the source and the context node the target.
			// "Servers" swaps them, so the context node is the source.
			switch (directionName)
			{
				case "Clients":
					return BuildContainsLink(diagram, otherNode, contextNode, semanticElementId);
				case "Servers":
					return BuildContainsLink(diagram, contextNode, otherNode, semanticElementId);
				default:
					throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
			}
		}

		/// <inheritdoc />
		public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram,
			string directionName, EntityId relationshipId, EntityId contextElementEntityId,
			GraphNodeViewModel contextNode)
		{
			// Only requirement nodes can be candidates. Matching ignores version, so several nodes
			// showing the same element can all be returned.
			IEnumerable<RequirementNodeViewModel> nodes = diagram.GetNodes<RequirementNodeViewModel>();
			switch (directionName)
			{
				case "Clients":
					// Here the candidate is the source and the context node the target. A
					// candidate is dropped when a link for this relationship already joins them,
					// so no duplicate edge is offered.
					return nodes.Where(sourceNode => contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId)
						&& !DoesContainsRelationshipLinkExist(diagram, relationshipId, sourceNode, contextNode))
						.OfType<GraphNodeViewModel>();
				case "Servers":
					return nodes.Where(targetNode => contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId)
						&& !DoesContainsRelationshipLinkExist(diagram, relationshipId, contextNode, targetNode))
						.OfType<GraphNodeViewModel>();
				default:
					throw new ContextBuilderException($"Unknown direction name '{directionName}'.");
			}
		}

		/// <summary>
		/// True when any contains link carries the same relationship id and joins exactly these
		/// source and target ids, ignoring versions. A link end that has a null node id never
		/// matches, even if its intermediary id points to the node.
		/// </summary>
		private bool DoesContainsRelationshipLinkExist(DiagramViewModel diagram, EntityId relationshipId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
		{
			return GetContainsLinks(diagram).Any(link => link.ContainsReqRship.EntityId.EqualsIgnoreVersion(relationshipId)
														&& link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId)
														&& link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
		}

		private IEnumerable<RequirementContainsLinkViewModel> GetContainsLinks(DiagramViewModel diagram)
		{
			return diagram.GetEdges<RequirementContainsLinkViewModel>();
		}

		/// <summary>
		/// A requirements diagram creates the link through its own factory. Any other diagram gets
		/// a new link initialised with the diagram's id and added through AddEdgeToDiagram.
		/// </summary>
		private RequirementContainsLinkViewModel BuildContainsLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semantidElementId)
		{
			RequirementContainsLinkViewModel containsLink;
			if (diagram is RequirementsDiagramWindowModel requirementsDiagram) // [Obj-8227]
			{
				containsLink = requirementsDiagram.CreateItemInRequirementContainsLinks(true);
			}
			else
			{
				containsLink = new RequirementContainsLinkViewModel();
				containsLink.InitNew(diagram.EntityId);

				AddEdgeToDiagram(diagram, containsLink);
			}

			// The semantic part is replaced with a new wrapper holding the given relationship id
			// and is flagged query-only.
			containsLink.ContainsReqRship = new RequirementContainsLinkSingleSemanticViewModel();
			containsLink.ContainsReqRship.Init(semantidElementId, null);
			containsLink.ContainsReqRship.IsQueryOnly = true;

			// A node without an EntityId is referenced by its IntermediaryId instead. This method
			// sets only one of the two id fields for each end.
			if (sourceNode.EntityId != null)
			{
				containsLink.SourceNodeId = sourceNode.EntityId;
			}
			else
			{
				containsLink.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
			}


			if (targetNode.EntityId != null)
			{
				containsLink.TargetNodeId = targetNode.EntityId;
			}
			else
			{
				containsLink.TargetNodeIntermediaryId = targetNode.IntermediaryId;
			}

			containsLink.IsSourceLabelVisible = true;
			containsLink.IsTargetLabelVisible = true;
			containsLink.IsEdgeLabelVisible = true;

			return containsLink;
		}
	}
}
