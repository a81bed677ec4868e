using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaCommonRouting;

namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
    /// <summary>
    /// Rectangle utility class.
    /// </summary>
    static class NodeUtilities
    {
        /// <summary>
        /// Determines whether trivial egde between the given nodes is possible in the given orientation.
        /// </summary>
        public static bool IsTrivialEdgePossible(NodeParameters thisNode, NodeParameters thatNode, Orientation orientation)
        {
            // Both nodes are brought into the requested orientation first, so that the Shift
            // bounds compared below lie across the line.
            if (thisNode.Orientation != orientation)
                thisNode = thisNode.Inverse;
            if (thatNode.Orientation != orientation)
                thatNode = thatNode.Inverse;

            // A sub-node adds a side restriction on top of the plain overlap test.
            if (!thisNode.IsSubNode && !thatNode.IsSubNode)
                return IsTrivialEdgeBetweenNodesPossible(thisNode, thatNode);
            else
                return IsTrivialEdgeBetweenSubNodesPossible(thisNode, thatNode, orientation);
        }

        /// <summary>
        /// Determines if trivial edge between two nodes is possible.
        /// </summary>
        static bool IsTrivialEdgeBetweenNodesPossible(NodeParameters thisNode, NodeParameters thatNode)
        {
            // A straight edge fits when the two margin ranges share at least one coordinate. The
            // test is inclusive, so ranges that only touch still count.
            return thatNode.BottomOrRightMarginBound_Shift >= thisNode.TopOrLeftMarginBound_Shift &&
                   thisNode.BottomOrRightMarginBound_Shift >= thatNode.TopOrLeftMarginBound_Shift;
        }

        /// <summary>
        /// Determines if a trivial edge between two sub nodes is possible in the given orientation.
        /// </summary>
        static bool IsTrivialEdgeBetweenSubNodesPossible(NodeParameters thisNode, NodeParameters thatNode, Orientation orientation)
        {
            // This guard means only IsTrivialEdgePossible may route plain-node pairs here.
            if (!thisNode.IsSubNode && !thatNode.IsSubNode)
                throw new ArgumentException("Neither of node paramaters is sub node.");

            if (thisNode.IsSubNode)
            {
                if (!IsConnectionOnSubNodePossible(thisNode.Node.GetSubNodeDirection(), orientation))
                    return false;
            }
            if (thatNode.IsSubNode)
            {
                if (!IsConnectionOnSubNodePossible(thatNode.Node.GetSubNodeDirection(), orientation))
                    return false;
            }

            return IsTrivialEdgeBetweenNodesPossible(thisNode, thatNode);
        }

        /// <summary>
        /// Determines if sun node connection with the given direction is possible in the given orientation.
        /// </summary>
        static bool IsConnectionOnSubNodePossible(Direction subNodeDirection, Orientation linkOrientation)
        {
            // A vertical line may attach only to sub-nodes on the left or right, and a horizontal
            // line only to those on the top or bottom. Any other orientation accepts only the
            // middle.
            if (linkOrientation == Orientation.Vertical)
                return subNodeDirection == Direction.Left || subNodeDirection == Direction.Right;
            else if (linkOrientation == Orientation.Horizontal)
                return subNodeDirection == Direction.Top || subNodeDirection == Direction.Bottom;
            else
                return subNodeDirection == Direction.Undetermined;
        }

        /// <summary>
        /// Determines whether trivial egde between the given node and waypoint of the given edge part is possible in the given orientation.
        /// </summary>
        public static bool IsTrivialEdgePossible(GraphEdgePartViewModel edgePart, int waypointIndex, bool isWaypointClicked, NodeParameters node, Orientation orientation)
        {
            // Joining a sub-node to a bend point is never treated as trivial.
            if (node.IsSubNode)
                return false;

            if (node.Orientation != orientation)
                node = node.Inverse;

            bool orientationHorizontal = orientation == Orientation.Horizontal;

            var waypoints = edgePart.WaypointsAsArray;
            // A missing or too-short waypoint list yields false rather than an index error.
            if (waypoints == null || waypoints.Length <= waypointIndex)
                return false;

            // When a waypoint is clicked, the edge must pass through that single point, so its
            // cross coordinate has to lie inside the node's margin range.
            if (isWaypointClicked)
            {
                double waypointShiftCoordinate = edgePart.WaypointsAsArray[waypointIndex].GetShiftCoordinate(orientationHorizontal);
                return node.BottomOrRightMarginBound_Shift >= waypointShiftCoordinate && waypointShiftCoordinate >= node.TopOrLeftMarginBound_Shift;
            }
            else
            {
                // Equal X values mean the segment from the previous waypoint is vertical. Any
                // other pair counts as horizontal.
                var segmentOrientation =
                    waypoints[waypointIndex - 1].X == waypoints[waypointIndex].X
                    ? Orientation.Vertical
                    : Orientation.Horizontal;

                // A segment that already runs in the requested orientation cannot be met by a
                // perpendicular straight edge here.
                if (orientation == segmentOrientation)
                    return false;

                double previousWaypointShiftCoordinate = edgePart.WaypointsAsArray[waypointIndex - 1].GetShiftCoordinate(orientationHorizontal);
                double waypointShiftCoordinate = edgePart.WaypointsAsArray[waypointIndex].GetShiftCoordinate(orientationHorizontal);

                // The segment's cross extent can run in either direction, so it is normalised
                // before the overlap test.
                double minShiftCoordinate = Math.Min(previousWaypointShiftCoordinate, waypointShiftCoordinate);
                double maxShiftCoordinate = Math.Max(previousWaypointShiftCoordinate, waypointShiftCoordinate);

                // The test is inclusive: the edge is possible when the segment's span and the
                // node's margin range share a coordinate.
                return node.BottomOrRightMarginBound_Shift >= minShiftCoordinate && maxShiftCoordinate >= node.TopOrLeftMarginBound_Shift;
            }
        }

        /// <summary>
        /// Determines whether two node's projections on the axis in the given orientation overlaps
        /// </summary>
        public static bool DoNodeProjectionsOverlap(NodeParameters node1, NodeParameters node2, Orientation orientation)
        {
            if (node1.Orientation != orientation)
                node1 = node1.Inverse;
            if (node2.Orientation != orientation)
                node2 = node2.Inverse;

            // Unlike the edge tests, this uses the raw bounds without corner margins, so nodes
            // that only touch still overlap.
            return node2.BottomOrRightBound_Shift >= node1.TopOrLeftBound_Shift && node1.BottomOrRightBound_Shift >= node2.TopOrLeftBound_Shift;
        }

        /// <summary>
        /// Determines whether nodes overlap in horizontal and vertical orientation.
        /// </summary>
        public static bool DoNodesOverlap(NodeParameters movingNodeParamsAfterMove, NodeParameters fixedNodeParams)
        {
            // The rectangles overlap only when their projections overlap on both axes.
            return DoNodeProjectionsOverlap(movingNodeParamsAfterMove, fixedNodeParams, Orientation.Horizontal) &&
                   DoNodeProjectionsOverlap(movingNodeParamsAfterMove, fixedNodeParams, Orientation.Vertical);
        }
    }
}
