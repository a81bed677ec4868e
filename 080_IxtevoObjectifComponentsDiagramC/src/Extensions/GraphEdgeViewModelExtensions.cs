using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions
{
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Defines diagram specific extension methods to handle instances of <see cref="GraphEdgeViewModel"/>.
    /// </summary>
    public static class GraphEdgeViewModelExtensions
    {
        /// <summary>
        /// Evaluates whether there exists any simple edge ( <see cref="GraphEdgeViewModel.IsMultiEdge"/> == false) between the specified nodes.
        /// The source and target nodes will be checked in both directions.
        /// </summary>
        /// <param name="edges">The edges to evaluate.</param>
        /// <param name="sourceNodeCandidate">The node that must be either the source node or the target node to the first edge found.</param>
        /// <param name="targetNodeCandidate">The node that determins what node must be the opposite of <paramref name="sourceNodeCandidate"/> for an edge</param>
        /// <returns><em><c>true</c></em> if there exists any simple edge between the specified nodes; otherwise <em><c>false</c></em>.</returns>
        public static bool ExistsSimpleEdgeBetweenNodes<TEdgeViewModel>(this IList<TEdgeViewModel> edges, GraphNodeViewModel sourceNodeCandidate, GraphNodeViewModel targetNodeCandidate)
            where TEdgeViewModel : GraphEdgeViewModel
        {
            if (edges == null)
            {
                throw new ArgumentNullException(nameof(edges));
            }
            // Multi-edges are skipped here and again inside the single-edge check, so they never
            // count.
            for (var index = 0; index < edges.Count; ++index)
            {
                var edge = edges[index];
                if (edge.IsMultiEdge)
                {
                    continue;
                }
                // The node arguments are null-checked only inside this call, so an empty list
                // returns false even for null nodes.
                if (edge.IsSimpleEdgeBetweenNodes(sourceNodeCandidate, targetNodeCandidate))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Evaluates whether the specified graph edge is a simple edge ( <see cref="GraphEdgeViewModel.IsMultiEdge"/> == false)
        /// between the specified nodes. The source and target nodes will be checked in both directions.
        /// </summary>
        /// <param name="edge">The edge to evaluate.</param>
        /// <param name="sourceNodeCandidate">The node that is either the source node or the target node to the given edge.</param>
        /// <param name="targetNodeCandidate">The node thatis the opposite of <paramref name="sourceNodeCandidate"/>.</param>
        /// <returns><em><c>true</c></em> if there the specified edge is a simple edge between the specified nodes; otherwise <em><c>false</c></em>.</returns>
        public static bool IsSimpleEdgeBetweenNodes<TEdgeViewModel>(this TEdgeViewModel edge, GraphNodeViewModel sourceNodeCandidate, GraphNodeViewModel targetNodeCandidate)
            where TEdgeViewModel : GraphEdgeViewModel
        {
            if (edge == null)
            {
                throw new ArgumentNullException(nameof(edge));
            }
            if (sourceNodeCandidate == null)
            {
                throw new ArgumentNullException(nameof(sourceNodeCandidate));
            }
            if (targetNodeCandidate == null)
            {
                throw new ArgumentNullException(nameof(targetNodeCandidate));
            }

            if (edge.IsMultiEdge)
            {
                return false;
            }

            // Node ids are compared ignoring version, so an edge stays matched after either node
            // gets a new version.
            if (edge.SourceNodeId.EqualsIgnoreVersion(sourceNodeCandidate.EntityId) && edge.TargetNodeId.EqualsIgnoreVersion(targetNodeCandidate.EntityId))
            {
                return true;
            }

            // The reverse direction is checked as well, making the test independent of which node
            // is passed as source.
            if (edge.SourceNodeId.EqualsIgnoreVersion(targetNodeCandidate.EntityId) && edge.TargetNodeId.EqualsIgnoreVersion(sourceNodeCandidate.EntityId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Evaluates whether there exists any simple edge ( <see cref="GraphEdgeViewModel.IsMultiEdge"/> == false) <u><em>to</em></u> the specified target node.
        /// </summary>
        /// <param name="edges">The edges to evaluate.</param>
        /// <param name="sourceNodeCandidate">The node that must be the source node to the first edge found.</param>
        /// <param name="targetNodeCandidate">The node that must be the target node to the first edge found.</param>
        /// <returns><em><c>true</c></em> if there exists any simple edge between the specified nodes; otherwise <em><c>false</c></em>.</returns>
        public static bool ExistsSimpleEdgeToTargetNode<TEdgeViewModel>(this IList<TEdgeViewModel> edges, GraphNodeViewModel sourceNodeCandidate, GraphNodeViewModel targetNodeCandidate)
            where TEdgeViewModel : GraphEdgeViewModel
        {
            if (edges == null)
            {
                throw new ArgumentNullException(nameof(edges));
            }
            for (var index = 0; index < edges.Count; ++index)
            {
                var edge = edges[index];
                if (edge.IsMultiEdge)
                {
                    continue;
                }
                if (edge.IsSimpleEdgeToTargetNode(sourceNodeCandidate, targetNodeCandidate))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Evaluates whether the specified graph edge is a simple edge ( <see cref="GraphEdgeViewModel.IsMultiEdge"/> == false)
        /// <u><em>to</em></u> the specified target node.
        /// </summary>
        /// <param name="edge">The edge to evaluate.</param>
        /// <param name="sourceNodeCandidate">The node that must be the source node to the given edge.</param>
        /// <param name="targetNodeCandidate">The node that must be the target node to the given edge.</param>
        /// <returns><em><c>true</c></em> if there the specified edge is a simple edge between the specified nodes; otherwise <em><c>false</c></em>.</returns>
        public static bool IsSimpleEdgeToTargetNode<TEdgeViewModel>(this TEdgeViewModel edge, GraphNodeViewModel sourceNodeCandidate, GraphNodeViewModel targetNodeCandidate)
            where TEdgeViewModel : GraphEdgeViewModel
        {
            if (edge == null)
            {
                throw new ArgumentNullException(nameof(edge));
            }
            if (sourceNodeCandidate == null)
            {
                throw new ArgumentNullException(nameof(sourceNodeCandidate));
            }
            if (targetNodeCandidate == null)
            {
                throw new ArgumentNullException(nameof(targetNodeCandidate));
            }

            if (edge.IsMultiEdge)
            {
                return false;
            }

            // Only the given direction counts; an edge from the target to the source returns
            // false.
            if (edge.SourceNodeId.EqualsIgnoreVersion(sourceNodeCandidate.EntityId) && edge.TargetNodeId.EqualsIgnoreVersion(targetNodeCandidate.EntityId))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Evaluates whether the specified list of diagram edges contains any diagram edge with a semantic relationship
        /// ( <see cref="GraphNodeViewModel.SemanticElementId"/>) between the specified diagram nodes.
        /// The source and target nodes will be checked in both directions.
        /// </summary>
        /// <param name="edges">The edges to evaluate.</param>
        /// <param name="sourceNodeCandidate">The node that is either the source node or the target node to the first diagram edge with a semantic relationship.</param>
        /// <param name="targetNodeCandidate">The node thatis the opposite of <paramref name="sourceNodeCandidate"/>.</param>
        /// <param name="allDiagramNodes">All diagram nodes of the diagram view model the edges are contained in.</param>
        /// <param name="nodeCache">All nodes of the diagram view model.</param>
        /// <returns><em><c>true</c></em> if there exists a diagram edge with a semantic relationship between the specified diagram nodes; otherwise <em><c>false</c></em>.</returns>
        public static bool ContainsEdgeWithSemanticRelationshipBetweenNodes<TEdgeViewModel>(
            this IList<TEdgeViewModel> edges,
            GraphNodeViewModel sourceNodeCandidate,
            GraphNodeViewModel targetNodeCandidate,
            IList<GraphNodeViewModel> allDiagramNodes,
            IDictionary<object, GraphNodeViewModel> nodeCache)
            where TEdgeViewModel : GraphEdgeViewModel
        {
            if (edges == null)
            {
                throw new ArgumentNullException(nameof(edges));
            }
            for (var index = 0; index < edges.Count; ++index)
            {
                var edge = edges[index];
                // Multi-edges are skipped before the semantic check, so only simple edges are
                // considered here.
                if (edge.IsMultiEdge)
                {
                    continue;
                }
                if (edge.HasEdgeSemanticRelationshipBetweenNodes(sourceNodeCandidate, targetNodeCandidate, allDiagramNodes, nodeCache))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Evaluates whether the specified list of diagram edges contains any diagram edge with a semantic relationship
        /// ( <see cref="GraphNodeViewModel.SemanticElementId"/>)
        /// <u><em>to</em></u> the specified target diagram node.
        /// </summary>
        /// <param name="edges">The edges to evaluate.</param>
        /// <param name="sourceNodeCandidate">The node that must be the source node to the first diagram edge with a semantic relationship.</param>
        /// <param name="targetNodeCandidate">The node that must be the target node to the first diagram edge with a semantic relationship.</param>
        /// <param name="allDiagramNodes">All diagram nodes of the diagram view model the edges are contained in.</param>
        /// <param name="nodeCache">All nodes of the diagram view model.</param>
        /// <returns><em><c>true</c></em> if there the specified edge has a semantic relationship between the specified diagram edges; otherwise <em><c>false</c></em>.</returns>
        public static bool ContainsEdgeWithSemanticRelationshipToTargetNode<TEdgeViewModel>(
            this IList<TEdgeViewModel> edges,
            GraphNodeViewModel sourceNodeCandidate,
            GraphNodeViewModel targetNodeCandidate,
            IList<GraphNodeViewModel> allDiagramNodes,
            IDictionary<object, GraphNodeViewModel> nodeCache)
            where TEdgeViewModel : GraphEdgeViewModel
        {
            if (edges == null)
            {
                throw new ArgumentNullException(nameof(edges));
            }
            for (var index = 0; index < edges.Count; ++index)
            {
                var edge = edges[index];
                if (edge.IsMultiEdge)
                {
                    continue;
                }
                if (edge.HasEdgeSemanticRelationshipToTargetNode(sourceNodeCandidate, targetNodeCandidate, allDiagramNodes, nodeCache))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Evaluates whether the specified graph edge has a semantic relationship ( <see cref="GraphNodeViewModel.SemanticElementId"/>)
        /// between the specified diagram nodes.
        /// The source and target nodes will be checked in both directions to see whether there exists any edge between the specified nodes.
        /// </summary>
        /// <param name="edge">The edge to evaluate.</param>
        /// <param name="sourceNodeCandidate">The node that must be either the source node or the target node.</param>
        /// <param name="targetNodeCandidate">The node thatis the opposite of <paramref name="sourceNodeCandidate"/>.</param>
        /// <param name="allDiagramNodes">All diagram nodes of the diagram view model the edges are contained in.</param>
        /// <param name="nodeCache">All nodes of the diagram view model.</param>
        /// <returns><em><c>true</c></em> if there the specified edge has a semantic relationship between the specified diagram edges; otherwise <em><c>false</c></em>.</returns>
        public static bool HasEdgeSemanticRelationshipBetweenNodes<TEdgeViewModel>(
            this TEdgeViewModel edge,
            GraphNodeViewModel sourceNodeCandidate,
            GraphNodeViewModel targetNodeCandidate,
            IList<GraphNodeViewModel> allDiagramNodes = null,
            IDictionary<object, GraphNodeViewModel> nodeCache = null)
            where TEdgeViewModel : GraphEdgeViewModel
        {
            if (edge == null)
            {
                throw new ArgumentNullException(nameof(edge));
            }
            if (sourceNodeCandidate == null)
            {
                throw new ArgumentNullException(nameof(sourceNodeCandidate));
            }
            if (targetNodeCandidate == null)
            {
                throw new ArgumentNullException(nameof(targetNodeCandidate));
            }

            // The optional node list and cache are passed through for resolving the edge's end
            // nodes; this code does not use them itself.
            GraphNodeViewModel edgeSourceNode = edge.GetSourceNode(allDiagramNodes, nodeCache);
            GraphNodeViewModel edgeTargetNode = edge.GetTargetNode(allDiagramNodes, nodeCache);
            // The match is on the semantic elements behind the nodes, not on the diagram nodes, so
            // two diagram nodes showing the same element count as the same end.
            if (edgeSourceNode.SemanticElementEquals(sourceNodeCandidate.SemanticElementId) && edgeTargetNode.SemanticElementEquals(targetNodeCandidate.SemanticElementId))
            {
                return true;
            }

            // The swapped comparison makes the result the same whichever candidate is given as
            // source.
            if (edgeSourceNode.SemanticElementEquals(targetNodeCandidate.SemanticElementId) && edgeTargetNode.SemanticElementEquals(sourceNodeCandidate.SemanticElementId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Evaluates whether the specified graph edge has a semantic relationship ( <see cref="GraphNodeViewModel.SemanticElementId"/>)
        /// <u><em>to</em></u> the specified target diagram node.
        /// </summary>
        /// <param name="edge">The edge to evaluate.</param>
        /// <param name="sourceNodeCandidate">The node that must be the source node to the given edge.</param>
        /// <param name="targetNodeCandidate">The node that must be the target node to the given edge.</param>
        /// <param name="allDiagramNodes">All diagram nodes of the diagram view model the edges are contained in.</param>
        /// <param name="nodeCache">All nodes of the diagram view model.</param>
        /// <returns><em><c>true</c></em> if there the specified edge has a semantic relationship between the specified diagram edges; otherwise <em><c>false</c></em>.</returns>
        public static bool HasEdgeSemanticRelationshipToTargetNode<TEdgeViewModel>(
            this TEdgeViewModel edge,
            GraphNodeViewModel sourceNodeCandidate,
            GraphNodeViewModel targetNodeCandidate,
            IList<GraphNodeViewModel> allDiagramNodes = null,
            IDictionary<object, GraphNodeViewModel> nodeCache = null)
            where TEdgeViewModel : GraphEdgeViewModel
        {
            if (edge == null)
            {
                throw new ArgumentNullException(nameof(edge));
            }
            if (sourceNodeCandidate == null)
            {
                throw new ArgumentNullException(nameof(sourceNodeCandidate));
            }
            if (targetNodeCandidate == null)
            {
                throw new ArgumentNullException(nameof(targetNodeCandidate));
            }

            GraphNodeViewModel edgeSourceNode = edge.GetSourceNode(allDiagramNodes, nodeCache);
            GraphNodeViewModel edgeTargetNode = edge.GetTargetNode(allDiagramNodes, nodeCache);
            // Only source-to-target direction is accepted, unlike the between-nodes variant.
            if (edgeSourceNode.SemanticElementEquals(sourceNodeCandidate.SemanticElementId) && edgeTargetNode.SemanticElementEquals(targetNodeCandidate.SemanticElementId))
            {
                return true;
            }
            return false;
        }
    }
}
