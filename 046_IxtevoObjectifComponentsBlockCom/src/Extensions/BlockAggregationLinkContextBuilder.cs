/*
 * Builds aggregation-link edges for a block diagram when context is expanded from a node, and
 * finds the existing nodes that such an edge could join. The direction name sets the orientation:
 * "Clients" puts the other node at the source end and the context node at the target end, and
 * "Servers" does the reverse. Any other name throws ContextBuilderException. Each built edge
 * carries a query-only semantic view model and has all three labels shown. FindContextNodes leaves
 * out nodes already joined by a link with the same relationship in that orientation, so it does
 * not offer a duplicate edge.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
	[AddEdgeDiagramContext("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")]
	public class BlockAggregationLinkContextBuilder : DiagramEdgeContextBuilder<BlockAggregationLinkSemanticViewModel>
	{
		/// <summary>
		/// Example: context node A, other node B and "Clients" give an edge from B to A; "Servers"
		/// gives A to B.
		/// </summary>
		public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
		{
			switch (directionName)
			{
				case "Clients":
					return BuildBlockAggregationLink(diagram, otherNode, contextNode, semanticElementId);

				case "Servers":
					return BuildBlockAggregationLink(diagram, contextNode, otherNode, semanticElementId);

				default:
					throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
			}
		}

		private GraphEdgeViewModel BuildBlockAggregationLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semanticElementId)
		{
			// The diagram must be a BlockDiagramWindowModel, the only context the attribute
			// registers; any other type fails this cast with InvalidCastException.
			var edge = ((BlockDiagramWindowModel)diagram).CreateItemInBlockAggregationLinks(true);
			edge.BlockAggregation = new BlockAggregationLinkSemanticViewModel();
			edge.BlockAggregation.Init(semanticElementId, null);
			edge.BlockAggregation.IsQueryOnly = true;

			// Each end is set by exactly one property. It uses the entity id when the node has one
			// and falls back to the intermediary id otherwise, which is the same pairing
			// BlockAggregationLinkExists checks.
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

			edge.IsEdgeLabelVisible = true;
			edge.IsSourceLabelVisible = true;
			edge.IsTargetLabelVisible = true;
			return edge;
		}

		/// <summary>
		/// Where is deferred, so the filter runs only when the caller enumerates the result. It
		/// checks against the links the diagram holds at that moment.
		/// </summary>
		public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId, GraphNodeViewModel contextNode)
		{
			var windowModel = (BlockDiagramWindowModel)diagram;

			switch (directionName)
			{
				case "Clients":
					// A block node qualifies when its block id matches the context element
					// regardless of version and no link with this relationship already runs from
					// it to the context node.
					return windowModel.BlockNodes.Where(sourceNode => (sourceNode.Block.EntityId.EqualsIgnoreVersion(contextElementEntityId) && !BlockAggregationLinkExists(diagram, relationshipId, sourceNode, contextNode))).OfType<GraphNodeViewModel>();

				case "Servers":
					// Same test with the context node as source and the candidate as target.
					return windowModel.BlockNodes.Where(targetNode => (targetNode.Block.EntityId.EqualsIgnoreVersion(contextElementEntityId) && !BlockAggregationLinkExists(diagram, relationshipId, contextNode, targetNode))).OfType<GraphNodeViewModel>();

				default:
					throw new ContextBuilderException(string.Format("Unknown direction name '{0}'.", directionName));
			}
		}

		private bool BlockAggregationLinkExists(DiagramViewModel diagram, EntityId relationshipEntityId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
		{
			// A match needs the same relationship and both endpoints, by entity id ignoring
			// version, or by intermediary id for a node that has no entity id.
			return ((BlockDiagramWindowModel)diagram).BlockAggregationLinks.Any(link => (link.BlockAggregation.EntityId.EqualsIgnoreVersion(relationshipEntityId) && LinkEndMatches(link.SourceNodeId, link.SourceNodeIntermediaryId, sourceNode) && LinkEndMatches(link.TargetNodeId, link.TargetNodeIntermediaryId, targetNode)));
		}
	}
}
