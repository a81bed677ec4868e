using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaCommonRouting
{
    /// <summary>
    /// Provides common routines needed by most of the routing strategies.
    /// </summary>
    public static class CommonEdgeUtilities
    {
        /// <summary>
        /// Retrieves the node on the opposite side of <paramref name="node"/>, looking through
        /// <paramref name="edgePart"/>.
        /// </summary>
        /// <param name="edgePart">The edge part to look through.</param>
        /// <param name="node">The node to start start looking from.</param>
        /// <param name="routingParam">The routing parameters object to access all nodes in diagram.</param>
        /// <returns>The node on the opposite side of <paramref name="node"/>.</returns>
        public static GraphNodeViewModel GetOtherNode(GraphEdgePartViewModel edgePart, GraphNodeViewModel node, RoutingParam routingParam)
        {
            // case a) recursive links
            if (edgePart.IsRecursiveLink)
            {
                // A self-loop starts and ends at the same node, so the opposite side is the
                // starting node itself.
                return node;
            }

            // AllNodes is read null-safely, so a null routingParam reaches the lookups below as a
            // null node list.
            var listOfAllNodes = routingParam?.AllNodes;

            switch (edgePart)
            {
                // case b) default edge ends in actual node at opposite side
                case GraphEdgeViewModel _:
                    var edge = edgePart.Edge;
                    // A plain edge is tried from the source side first. If neither end matches
                    // node, the switch breaks and the method returns null.
                    if (CommonNodeUtilities.AreEqual(edge.GetSourceNode(listOfAllNodes, null), node))
                    {
                        return edge.GetTargetNode(listOfAllNodes, null);
                    }

                    if (CommonNodeUtilities.AreEqual(edge.GetTargetNode(listOfAllNodes, null), node))
                    {
                        return edge.GetSourceNode(listOfAllNodes, null);
                    }

                    break;

                // case c) shared part may end in actual node or multi edge pseudo node at opposite side
                case MultiEdgeSharedPartViewModel sharedPart:
                    // The topmost shared part runs between the common node and the first fork.
                    // Starting from any pseudo node leads to the common node, and starting from a
                    // real node leads to this part's pseudo node.
                    if (sharedPart.IsTopmostSharedPart)
                    {
                        if (node is MultiEdgePseudoNode)
                        {
                            return sharedPart.Edge.GetCommonNode(listOfAllNodes);
                        }

                        return new MultiEdgePseudoNode(sharedPart);
                    }

                    // A lower shared part lies between two fork points. If node is the fork owned
                    // by this part, the other end is the previous shared part's fork. Otherwise it
                    // is this part's fork.
                    if (node is MultiEdgePseudoNode multiEdgePseudoNode)
                    {
                        if (IsForkPoint(multiEdgePseudoNode, sharedPart))
                        {
                            // Every call creates a new pseudo node, and
                            // CommonNodeUtilities.AreEqual compares pseudo nodes by reference. Two
                            // results of this method therefore never compare equal, even for the
                            // same fork.
                            return new MultiEdgePseudoNode(sharedPart.PreviousSharedPart);
                        }

                        return new MultiEdgePseudoNode(sharedPart);
                    }

                    // A lower shared part reached from a real node has no defined opposite side,
                    // so the method returns null.
                    break;

                // case d) unique part must end in multi edge pseudo node at opposite side
                case MultiEdgeUniquePartViewModel uniquePart:
                    // A unique part links the fork of its previous shared part to the part's own
                    // unique node, so the opposite side follows from which of the two node is.
                    if (node is MultiEdgePseudoNode)
                    {
                        return uniquePart.GetUniqueNode(listOfAllNodes);
                    }

                    return new MultiEdgePseudoNode(uniquePart.PreviousSharedPart);
            }

            return null;
        }

        /// <summary>
        /// Compares two graph edges.
        /// </summary>
        /// <param name="edge1">First edge.</param>
        /// <param name="edge2">Second edge.</param>
        /// <returns>True if entity IDs are identical, excluding version,
        /// or if instance IDs are identical if no entity ID is set,
        /// false otherwise.</returns>
        public static bool AreEqual(GraphEdgePartViewModel edge1, GraphEdgePartViewModel edge2)
        {
            if (edge1 == null)
            {
                throw new ArgumentNullException(nameof(edge1));
            }

            if (edge2 == null)
            {
                throw new ArgumentNullException(nameof(edge2));
            }

            // Only edge1's EntityId decides which identity is compared. If edge1 has none,
            // instance IDs are compared even when edge2 has an entity ID.
            if (edge1.EntityId == null)
            {
                return edge1.InstanceId == edge2.InstanceId;
            }

            return edge1.EntityId.EqualsIgnoreVersion(edge2.EntityId);
        }

        /// <summary>
        /// Determines whether the point of <paramref name="pseudoNode"/>
        /// is on <paramref name="sharedPart"/>.
        /// </summary>
        /// <param name="pseudoNode">Pseudo node.</param>
        /// <param name="sharedPart">Shared part.</param>
        /// <returns>True if point of pseudo node is on shared part.</returns>
        public static bool IsForkPoint(MultiEdgePseudoNode pseudoNode, MultiEdgeSharedPartViewModel sharedPart)
        {
            if (pseudoNode == null)
            {
                throw new ArgumentNullException(nameof(pseudoNode));
            }

            // The fork point is identified by the shared part that owns it. pseudoNode is checked
            // here because AreEqual would report a null ParentSharedPart as edge1.
            return AreEqual(pseudoNode.ParentSharedPart, sharedPart);
        }

        /// <summary>
        /// Returns the reversed array of waypoints, including first and last waypoint.
        /// </summary>
        /// <param name="waypoints">Array of waypoints.</param>
        /// <returns>Reversed array of waypoints, including first and last waypoint.</returns>
        public static Position[] GetReverseArray(this Position[] waypoints)
        {
            // This returns a new array and leaves the input untouched. For example, [a, b, c]
            // becomes [c, b, a]. A null array throws.
            var revWaypoints = new Position[waypoints.Length];
            for (var j = 0; j < waypoints.Length; j++)
            {
                revWaypoints[j] = waypoints[waypoints.Length - (j + 1)];
            }

            return revWaypoints;
        }

        /// <summary>
        /// Returns the segment of waypoints referred to by <paramref name="index"/>.
        /// </summary>
        /// <param name="waypoints">Array of waypoints.</param>
        /// <returns>Segment of waypoints consisting of two points, or null if no such
        /// index exists.</returns>
        public static Position[] GetSegment(Position[] waypoints, int index)
        {
            Position[] segmentWaypoints = null;

            // For n waypoints there are n - 1 segments, and segment i runs from waypoint i to i +
            // 1. For example, index 1 of [p0, p1, p2, p3] gives [p1, p2], and index 3 gives null.
            // A negative index is not guarded and throws.
            if (index < waypoints.Length - 1)
            {
                segmentWaypoints = new Position[2];
                segmentWaypoints[0] = waypoints[index];
                segmentWaypoints[1] = waypoints[index + 1];
            }

            return segmentWaypoints;
        }

        /// <summary>
        /// Determines if a waypoint at position k is the start or end point
        /// of an actual connection.
        /// </summary>
        /// <param name="edgePart">Graph edge part containing waypoint.</param>
        /// <param name="waypointIndex">Index of point.</param>
        /// <returns>Returns true if the point is the first or last waypoint,
        /// and the edge end concerned actually connects to a node at this point.
        /// </returns>
        public static bool DoesWaypointConnectToNode(GraphEdgePartViewModel edgePart, int waypointIndex)
        {
            var doesConnect = false;
            // In a one-point array index 0 is both the first and the last waypoint.
            if (waypointIndex == 0 || waypointIndex == edgePart.WaypointsAsArray.Length - 1)
            {
                if (edgePart is GraphEdgeViewModel)
                {
                    doesConnect = true;
                }
                else if (edgePart.IsTopmostSharedPart)
                {
                    // The topmost shared part touches a real node only at its common-node end.
                    // That end is the start when the join kind is SourceToEdge and the end
                    // otherwise. The other end is a fork.
                    doesConnect = (waypointIndex == 0) == (edgePart.Edge.CurrentEdgeJoinKind == EdgeJoinKind.SourceToEdge);
                }
                else if (edgePart is MultiEdgeUniquePartViewModel)
                {
                    // A unique part touches its unique node at the end opposite to where the
                    // topmost shared part touches the common node. Its start is the real node only
                    // for EdgeToTarget.
                    doesConnect = (waypointIndex == 0) == (edgePart.Edge.CurrentEdgeJoinKind == EdgeJoinKind.EdgeToTarget);
                }
            }

            // Shared parts below the topmost one connect two forks, so they always report false.
            return doesConnect;
        }

        [DebuggerNonUserCode]
        internal static bool NoNaNs(IEnumerable<Position> array)
        {
            // An empty sequence counts as having no NaNs.
            return array.ToList().All(p => !double.IsNaN(p.X) && !double.IsNaN(p.Y));
        }

        internal static bool IsOrthogonal(Position[] waypoints)
        {
            var orthogonal = true;

            // Each consecutive pair must share X or Y. Repeated points pass, and fewer than two
            // points count as orthogonal. Coordinates are compared exactly, with no tolerance.
            for (var i = 1; i < waypoints.Length; i++)
            {
                if (waypoints[i].X != waypoints[i - 1].X && waypoints[i].Y != waypoints[i - 1].Y)
                {
                    orthogonal = false;
                    break;
                }
            }

            return orthogonal;
        }

        /// <summary>
        /// Returns the index of the longest segment.
        /// </summary>
        /// <param name="waypoints">List of waypoints.</param>
        /// <param name="specificGetSegmentLengthFunc">Function that calculates the length of a segment.</param>
        /// <returns>Index of the longest segment.</returns>
        public static int GetLongestSegmentIndex(Position[] waypoints, Func<Position[], int, double> specificGetSegmentLengthFunc)
        {
            var longestIndex = -1;
            var longestLen = -1.0;
            // A strict comparison keeps the first of equally long segments. With fewer than two
            // waypoints, -1 is returned. A NaN length never wins because NaN > x is false.
            for (var i = 0; i < waypoints.Length - 1; i++)
            {
                var len = specificGetSegmentLengthFunc(waypoints, i);
                if (len > longestLen)
                {
                    longestLen = len;
                    longestIndex = i;
                }
            }
            return longestIndex;
        }
    }
}
