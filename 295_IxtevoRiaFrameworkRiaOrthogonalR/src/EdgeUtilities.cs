/*
 * Provides the geometry rules used when orthogonal edges are routed, moved or resized around
 * diagram nodes: which side of a node an edge end attaches to, the orientation and length of
 * segments, and yes/no tests of whether a segment points at, crosses or is covered by a node's
 * bounds. The public GetEdgeDirection overloads first work out which end of the waypoint array
 * touches the node and then pass to one private overload that classifies the end against the node
 * rectangle. Orientation lookups fall back to neighbouring segments when a segment has zero
 * length. No state is kept between calls, but some paths write snapped coordinates back into the
 * waypoint arrays they are given.
 */
using Ixtevo.RiaFramework.RiaCommonRouting;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Holds no fields; every method works only on its arguments, so the order of calls matters
    /// only through the waypoint arrays that IsSegmentOrthogonal and the corrected GetEdgeDirection
    /// path change in place.
    /// </summary>
    internal static class EdgeUtilities
    {
        /// <summary>
        /// Tests the segment from waypoints[segmentIndex] to waypoints[segmentIndex + 1], so
        /// segmentIndex + 1 must be a valid index. Nearly axis-aligned segments are snapped first,
        /// so the caller's array can change. Example: (0,0) to (100,0.5) has slope 0.005, which is
        /// below 0.01, so the first point's Y becomes 0 and the method returns true.
        /// </summary>
        internal static bool IsSegmentOrthogonal(Position[] waypoints, int segmentIndex)
        {
            //These two steps are to handle sketchy edges where the direction might be slightly tilted
            //which would pop them to another direction when they hit another edge
            //by computing the slope of the edge we can tell how far tilted the edge is
            //If the angle is less than about 0.6 degrees we correct the waypoints
            if (waypoints[segmentIndex].X != waypoints[segmentIndex + 1].X
                &&
                Math.Abs((waypoints[segmentIndex].Y - waypoints[segmentIndex + 1].Y)
                         /
                         (waypoints[segmentIndex].X - waypoints[segmentIndex + 1].X)) < 0.01)
            {
                // Only the first endpoint is moved; the second one is the anchor that the segment
                // is aligned to.
                waypoints[segmentIndex].Y = waypoints[segmentIndex + 1].Y;
            }

            // If the first block already snapped the segment, the Y values are now equal and this
            // test is skipped, so a segment is never snapped on both axes.
            if (waypoints[segmentIndex].Y != waypoints[segmentIndex + 1].Y
                &&
                Math.Abs((waypoints[segmentIndex].X - waypoints[segmentIndex + 1].X)
                         /
                         (waypoints[segmentIndex].Y - waypoints[segmentIndex + 1].Y)) < 0.01)
            {
                waypoints[segmentIndex].X = waypoints[segmentIndex + 1].X;
            }

            // A zero-length segment passes both equality checks and is reported as orthogonal.
            return waypoints[segmentIndex].X == waypoints[segmentIndex + 1].X
                   || waypoints[segmentIndex].Y == waypoints[segmentIndex + 1].Y;
        }

        /// <summary>
        /// Maps each side to the opposite side. Any value other than the four sides leaves the
        /// default value of Direction in place.
        /// </summary>
        internal static Direction GetInverseEdgeDirection(Direction direction)
        {
            Direction inverse = 0;
            switch (direction)
            {
                case Direction.Left:
                    inverse = Direction.Right;
                    break;
                case Direction.Right:
                    inverse = Direction.Left;
                    break;
                case Direction.Top:
                    inverse = Direction.Bottom;
                    break;
                case Direction.Bottom:
                    inverse = Direction.Top;
                    break;
            }

            return inverse;
        }

        /// <summary>
        /// Finds which end of the edge part's waypoint list touches node, then reverses a copy when
        /// needed so that index 0 is always at the node. The private overload then classifies that
        /// end with waypoint correction on, using the node's VisibleHeight. For shared multi-edge
        /// parts the end is chosen by comparing two flags. For example, a topmost shared part of a
        /// Fork edge counts as starting at a MultiEdgePseudoNode (true == true), but as ending at a
        /// real node (false == true).
        /// </summary>
        internal static Direction GetEdgeDirection(GraphEdgePartViewModel edgePart, GraphNodeViewModel node,
                                                   bool atStartIfRecursiveLink,
                                                   List<GraphNodeViewModel> allNodes)
        {
            // The array is cloned, so reversing it below does not reorder the edge part's own
            // waypoint array.
            var copy = (Position[])edgePart.WaypointsAsArray.Clone();
            var atStart = true;
            if (edgePart.IsRecursiveLink)
            {
                // A recursive link starts and ends at the same node, so the side cannot be
                // inferred from the node and the caller's flag decides.
                atStart = atStartIfRecursiveLink;
            }
            else if (edgePart is GraphEdgeViewModel || edgePart.IsTopmostSharedPart)
            {
                var edge = edgePart.Edge;
                // For a plain edge, the waypoint list runs from source to target, so a node equal
                // to the target means the connection is at the last waypoint. allNodes is passed
                // through to GetTargetNode and is null when called through the extension overload.
                if (!edgePart.IsTopmostSharedPart && CommonNodeUtilities.AreEqual(edge.GetTargetNode(allNodes, null), node))
                {
                    atStart = false;
                }
                if (edgePart.IsTopmostSharedPart)
                {
                    // Start when the node is the pseudo node of a fork, or a real node of a join;
                    // in both other combinations the comparison is false and the end is used.
                    atStart = (node is MultiEdgePseudoNode) == (edge.CurrentEdgeJoinKind == EdgeJoinKind.Fork);
                }
            }
            else if (edgePart.IsInnerSharedPart)
            {
                var sharedInnerPart = (MultiEdgeSharedPartViewModel)edgePart;
                var nodePos = new Position(node.DiagramRelativeX, node.DiagramRelativeY);
                // The node's top-left position is compared with the part's fork waypoint. With a
                // Fork, matching it means the part starts there; with a Join, not matching it
                // means it starts there.
                atStart = (sharedInnerPart.ForkWaypoint == nodePos) == (edgePart.Edge.CurrentEdgeJoinKind == EdgeJoinKind.Fork);
            }
            else if (edgePart is MultiEdgeUniquePartViewModel)
            {
                // The flag test is reversed from the topmost shared part: a unique part starts at
                // the pseudo node only for Join edges.
                atStart = (node is MultiEdgePseudoNode) == (edgePart.Edge.CurrentEdgeJoinKind == EdgeJoinKind.Join);
            }

            if (!atStart)
            {
                // After this reversal, the private overload can always read the node end at index
                // 0 with atStart true.
                copy = copy.GetReverseArray();
            }
            // The node rectangle here uses VisibleHeight, whereas the resize overload below uses
            // Height.
            return GetEdgeDirection(copy, true, true, node.DiagramRelativeX,
                                    node.DiagramRelativeY, node.Width, node.VisibleHeight);
        }

        /// <summary>
        /// Extension shortcut for callers without a node list; null is passed on as allNodes.
        /// </summary>
        internal static Direction GetEdgeDirection(this GraphEdgePartViewModel edgePart, GraphNodeViewModel node,
                                                   bool atStartIfRecursiveLink = false)
        {
            return GetEdgeDirection(edgePart, node, atStartIfRecursiveLink, null);
        }

        /// <summary>
        /// Classifies an edge end against the node rectangle as it would be after a move or resize.
        /// Each coordinate delta is scaled by the mode's sign factors. For example, with delta X
        /// 10, a mode whose SignDX is 1 and SignDWidth is -1 moves the left border right by 10 and
        /// narrows the node by 10. Waypoints are not corrected on this path.
        /// </summary>
        internal static Direction GetEdgeDirection(Position[] waypoints, bool atStart, GraphNodeViewModel node,
                                                   Position nodeDelta, ResizeMode mode)
        {
            if (nodeDelta == null)
            {
                // A missing delta is replaced by a default-constructed Position, so the delta
                // arithmetic below never dereferences null.
                nodeDelta = new Position();
            }
            if (mode == null)
            {
                // With no mode given, the delta is applied as a plain move.
                mode = ResizeMode.SimpleMove;
            }
            double nodeX = node.DiagramRelativeX + nodeDelta.X * mode.SignDX;
            double nodeY = node.DiagramRelativeY + nodeDelta.Y * mode.SignDY;
            double nodeWidth = node.Width + nodeDelta.X * mode.SignDWidth;
            double nodeHeight = node.Height + nodeDelta.Y * mode.SignDHeight;
            return GetEdgeDirection(waypoints, atStart, false, nodeX, nodeY,
                                    nodeWidth, nodeHeight);
        }

        /// <summary>
        /// Used only for links from a node back to itself. The caller picks the source or target
        /// end, because the shape of the edge alone cannot tell which end is meant. The edge part's
        /// own array is used without cloning, and correction is off, so it is only read.
        /// </summary>
        internal static Direction GetDirectionOfRecursiveLink(GraphEdgePartViewModel edgePart, GraphNodeViewModel node,
                                                              bool atSourceEnd)
        {
            if (!edgePart.IsRecursiveLink)
            {
                throw new ArgumentException("Must be recursive link.", "edgePart");
            }

            var waypoints = edgePart.WaypointsAsArray;
            return GetEdgeDirection(waypoints, atSourceEnd, false, node.DiagramRelativeX, node.DiagramRelativeY,
                                    node.Width, node.VisibleHeight);
        }

        /// <summary>
        /// Core classifier. atStart chooses the first point and segment 0, or the last point and
        /// segment Length - 2. Border matches use exact double equality, so an endpoint must lie
        /// exactly on the node outline to match Left, Right or Top. When performWaypointsCorrection
        /// is true, the array may be written to.
        /// </summary>
        private static Direction GetEdgeDirection(Position[] waypoints, bool atStart, bool performWaypointsCorrection,
                                                  double nodeX, double nodeY, double nodeWidth, double nodeHeight)
        {
            Direction direction;
            int waypointIndex = atStart ? 0 : waypoints.Length - 1;
            int next = atStart ? 1 : waypoints.Length - 2;
            int orientationIndex = atStart ? 0 : waypoints.Length - 2;
            // A two-point edge whose points coincide has no segment direction, so the side is
            // found from which border the point sits on.
            if (waypoints.Length == 2 && waypoints[waypointIndex] == waypoints[next])
            {
                //The edgePart is hidden behind a node. 
                if (waypoints[waypointIndex].Y == nodeY || waypoints[waypointIndex].Y == nodeY + nodeHeight)
                {
                    // Example: a node at Y = 50 with height 40 and a point at Y = 90 gives Bottom;
                    // a point at Y = 50 gives Top.
                    direction = (waypoints[waypointIndex].Y == nodeY) ? Direction.Top : Direction.Bottom;
                }
                else
                {
                    // A point on neither horizontal border is read as Left only when X matches the
                    // node's X exactly; every other X gives Right.
                    direction = (waypoints[waypointIndex].X == nodeX) ? Direction.Left : Direction.Right;
                }
            }
            else
            {
                // Orientation is worked out before the zero-size check. It can throw when the
                // relevant segments all have zero length and no neighbour settles it.
                var orientation = GetOrientation(waypoints, orientationIndex);
                if (nodeHeight == 0 && nodeWidth == 0)
                {
                    //this node is actually a waypoint => this connection is attached to its input node
                    if (performWaypointsCorrection)
                    {
                        // Pulls the endpoint onto the zero-size node's position, so the direction
                        // below is measured from the node itself.
                        waypoints[waypointIndex].X = nodeX;
                        waypoints[waypointIndex].Y = nodeY;
                    }
                    if (waypoints[waypointIndex].X != waypoints[next].X)
                    {
                        // For a zero-size node the side is the direction of travel toward the next
                        // point. For example, (10,5) to (30,5) gives Right, and (10,5) to (10,2)
                        // gives Top.
                        direction = waypoints[waypointIndex].X < waypoints[next].X ? Direction.Right : Direction.Left;
                    }
                    else
                    {
                        direction = waypoints[waypointIndex].Y < waypoints[next].Y ? Direction.Bottom : Direction.Top;
                    }
                }
                else if (waypoints[waypointIndex].X == nodeX && orientation == Orientation.Horizontal)
                {
                    // An endpoint on the left border only counts as Left if its segment runs
                    // horizontally; a vertical segment touching that corner falls through to the
                    // later checks.
                    direction = Direction.Left;
                }
                else if (waypoints[waypointIndex].X == nodeX + nodeWidth && orientation == Orientation.Horizontal)
                {
                    direction = Direction.Right;
                }
                else if (waypoints[waypointIndex].Y == nodeY && orientation == Orientation.Vertical)
                {
                    direction = Direction.Top;
                }
                else
                {
                    // Any endpoint that matches none of the three checks above is reported as
                    // Bottom, including one that lies on no border at all.
                    direction = Direction.Bottom;
                }
            }
            return direction;
        }

        /// <summary>
        /// Turns a side into the perpendicular side that a shift moves toward. Top/Bottom become
        /// Right for a positive shift and Left otherwise; Left/Right become Bottom or Top. For
        /// example, Top with deltaShift 5 gives Right, and with 0 gives Left.
        /// </summary>
        internal static Direction GetRedirectedEdgeDirection(Direction oldDirection, double deltaShift)
        {
            Direction newDirect = 0;
            switch (oldDirection)
            {
                case Direction.Top:
                case Direction.Bottom:
                    newDirect = deltaShift > 0 ? Direction.Right : Direction.Left;
                    break;
                case Direction.Left:
                case Direction.Right:
                    newDirect = deltaShift > 0 ? Direction.Bottom : Direction.Top;
                    break;
            }
            return newDirect;
        }

        internal static Orientation GetOrientation(Position[] positions, int segmentIndex)
        {
            // The search starts toward lower segment indices; the private overload switches
            // direction if it reaches the start of the array.
            bool searchUp = false;
            return GetOrientation(positions, segmentIndex, ref searchUp);
        }

        /// <summary>
        /// A zero-length segment takes the inverse of a neighbour's orientation, because
        /// consecutive orthogonal segments alternate. The search looks backwards first. At segment
        /// 0 it sets searchUp through the ref, and from then on every nested call moves forward.
        /// Each step inverts once, so the parity stays right across runs of coincident points.
        /// Example: (0,0),(10,0),(10,0),(10,20): segment 1 is empty and segment 0 is horizontal, so
        /// Vertical is returned.
        /// </summary>
        private static Orientation GetOrientation(Position[] positions, int segmentIndex, ref bool searchUp)
        {
            if (positions[segmentIndex] == positions[segmentIndex + 1])
            {
                if (positions.Length == 2)
                {
                    // Two coincident points give no neighbour to consult.
                    throw new Exception("Couldn't determine orientation.");
                }
                if (!searchUp)
                {
                    if (segmentIndex > 0)
                    {
                        return
                            CommonUtilities.GetInverseOrientation(GetOrientation(positions, segmentIndex - 1, ref searchUp));
                    }
                    searchUp = true;
                    return
                        CommonUtilities.GetInverseOrientation(GetOrientation(positions, segmentIndex + 1, ref searchUp));
                }
                if (segmentIndex < positions.Length - 2)
                {
                    return
                        CommonUtilities.GetInverseOrientation(GetOrientation(positions, segmentIndex + 1, ref searchUp));
                }
                // The forward search reached the last segment without finding one of non-zero
                // length.
                throw new Exception("Couldn't determine orientation.");
            }

            //positions are orthogonal
            return positions[segmentIndex].Y != positions[segmentIndex + 1].Y ? Orientation.Vertical : Orientation.Horizontal;
        }

        /// <summary>
        /// segmentIndex counts from the node's end of the connection. When the connection ends at
        /// the node, it is mirrored onto the array: with 5 directed waypoints, segment 0 becomes
        /// array segment 3. A zero-length segment gets its orientation from parity: even array
        /// segments follow IsHorizontal and odd ones the other axis. For example, IsHorizontal true
        /// makes array segment 2 Horizontal and segment 3 Vertical.
        /// </summary>
        internal static Orientation GetOrientation(this ConnectionInfo connectionInfo, int segmentIndex)
        {
            var positions = connectionInfo.DirectedWaypoints;
            int positionIndex = connectionInfo.DoesConnectionStartAtNode
                ? segmentIndex
                : (connectionInfo.DirectedWaypoints.Length - 2) - segmentIndex;

            var p1 = positions[positionIndex];
            var p2 = positions[positionIndex + 1];

            bool horizontal;

            if (p1 != p2)
            {
                // For distinct points only equal Y means horizontal; differing Y on both axes is
                // treated as vertical.
                horizontal = p1.Y == p2.Y;
            }
            else
            {
                bool straightSegment = positionIndex % 2 == 0;
                horizontal = connectionInfo.IsHorizontal == straightSegment;
            }
            return horizontal
                ? Orientation.Horizontal
                : Orientation.Vertical;
        }

        /// <summary>
        /// Left and Right map to Horizontal; every other value, including an unset direction, maps
        /// to Vertical.
        /// </summary>
        internal static Orientation GetOrientation(Direction direction)
        {
            switch (direction)
            {
                case Direction.Left:
                case Direction.Right:
                    return Orientation.Horizontal;
                default:
                    return Orientation.Vertical;
            }
        }

        /// <summary>
        /// Starts from Horizontal and changes only when the points show otherwise. A degenerate
        /// two-point edge uses the start node's border, with VisibleHeight as in the edge-part
        /// direction lookup. When the first segment is empty and a third point exists, the result
        /// is the inverse of the second segment's orientation. For example, (0,0),(0,0),(0,10)
        /// gives Horizontal.
        /// </summary>
        internal static Orientation GetOrientationOfFirstSegment(Position[] waypoints, GraphNodeViewModel startNode)
        {
            Orientation orientation = Orientation.Horizontal;
            if (waypoints.Length == 2 && waypoints[0] == waypoints[1])
            {
                if (waypoints[0].Y == startNode.DiagramRelativeY ||
                    waypoints[0].Y == startNode.DiagramRelativeY + startNode.VisibleHeight)
                {
                    // A point on the top or bottom border leaves the node vertically; anywhere
                    // else on the outline is treated as horizontal.
                    orientation = Orientation.Vertical;
                }
            }
            else
            {
                if (waypoints[0].X == waypoints[1].X)
                {
                    // Coincident first points also match here; the block below then replaces the
                    // result when a third point exists.
                    orientation = Orientation.Vertical;
                }
                if (waypoints[0] == waypoints[1] && waypoints.Length > 2)
                {
                    if (waypoints[1].X == waypoints[2].X)
                    {
                        orientation = Orientation.Horizontal;
                    }
                    if (waypoints[1].Y == waypoints[2].Y)
                    {
                        // This check runs last, so when the second segment is also empty (both
                        // axes equal) the result ends up Vertical.
                        orientation = Orientation.Vertical;
                    }
                }
            }
            return orientation;
        }

        /// <summary>
        /// Returns the sum of the X and Y distances, which equals the true length for an
        /// axis-aligned segment. For example, (0,0) to (3,4) gives 7.
        /// </summary>
        internal static double GetSegmentLength(Position[] waypoints, int index)
        {
            return Math.Abs(waypoints[index].X - waypoints[index + 1].X)
                   + Math.Abs(waypoints[index].Y - waypoints[index + 1].Y);
        }

        /// <summary>
        /// Total path length as the sum of all segment lengths; an array with fewer than two points
        /// gives 0.
        /// </summary>
        internal static double GetOrthogonalLength(Position[] waypoints)
        {
            var len = 0d;
            for (int i = 0; i < waypoints.Length - 1; i++)
            {
                len += GetSegmentLength(waypoints, i);
            }
            return len;
        }

        /// <summary>
        /// Checks whether the segment's start, after moving by edgeDeltaShift along the shift axis,
        /// stays within the node's extent on that axis. The node parameters are first aligned to
        /// the segment's orientation. With ignoreCornerMargin the bare node bounds are used instead
        /// of the margin bounds. The 0.01 tolerance makes the accepted range [shiftMin + 0.01,
        /// shiftMax + 0.01]; for bounds 100..200 that accepts 100.01 through 200.01.
        /// </summary>
        internal static bool DoesSegmentPointAtNode(Position[] waypoints, NodeParameters nodeParams, int segmentIndex,
                                                    Orientation orientation, double edgeDeltaShift, bool ignoreCornerMargin = false)
        {
            if (nodeParams.Orientation != orientation)
            {
                // Inverse swaps the parameter set's axes, so the _Shift bounds below are measured
                // on the same axis as the point's shift coordinate.
                nodeParams = nodeParams.Inverse;
            }

            var deltaShift = (waypoints[segmentIndex].GetShiftCoordinate(Orientation.Horizontal == orientation)
                              + edgeDeltaShift);
            var shiftMin = (ignoreCornerMargin
                                ? nodeParams.TopOrLeftBound_Shift
                                : nodeParams.TopOrLeftMarginBound_Shift);
            var shiftMax = (ignoreCornerMargin
                                ? nodeParams.BottomOrRightBound_Shift
                                : nodeParams.BottomOrRightMarginBound_Shift);
            var cost = 0.01;
            return shiftMin + cost <= deltaShift && deltaShift - cost <= shiftMax;
        }

        /// <summary>
        /// The segment index counts from the connection node. The method reports true when moving
        /// the segment's first point by deltaOfConnectionInfo along its stretch axis would either
        /// leave it shorter than min while moving toward the other end, or make the first point
        /// reach or pass the second. Example with stretch 10 and 30 and min 5: delta 18 leaves a
        /// gap of 2 (true), delta 25 crosses (true), and delta -5 lengthens it (false).
        /// </summary>
        internal static bool DoesSegmentAtConnectionNodeShrinkBelowMin(ConnectionInfo connectionInfo,
                                                                       int segmentIndexSeenFromConnectionNode, double min,
                                                                       double deltaOfConnectionInfo)
        {
            bool abolute = false;
            var waypoints = connectionInfo.DirectedWaypoints;
            var maxSegmentIndex = waypoints.Length - 1;
            // An index with no following point cannot name a segment, so the result stays false.
            if (segmentIndexSeenFromConnectionNode < maxSegmentIndex)
            {
                var adaptedSegmentIndex = segmentIndexSeenFromConnectionNode;
                if (!connectionInfo.DoesConnectionStartAtNode)
                {
                    // Mirrors the index when the connection ends at the node, the same way the
                    // ConnectionInfo orientation overload does.
                    adaptedSegmentIndex = (maxSegmentIndex - 1) - segmentIndexSeenFromConnectionNode;
                }
                var orientation = GetOrientation(connectionInfo, adaptedSegmentIndex);

                var stretch1 = waypoints[segmentIndexSeenFromConnectionNode]
                    .GetStretchCoordinate(orientation == Orientation.Horizontal);
                var stretch2 = waypoints[segmentIndexSeenFromConnectionNode + 1]
                    .GetStretchCoordinate(orientation == Orientation.Horizontal);

                // The first clause catches shrinking below min, where the delta points toward the
                // second point. The second clause catches the sign of the difference flipping or
                // reaching zero, which means the points met or passed.
                abolute = (Math.Abs(stretch1 + deltaOfConnectionInfo - stretch2) < min
                           && (deltaOfConnectionInfo * (stretch1 - stretch2)) <= 0)
                          || (stretch1 - stretch2) * (stretch1 + deltaOfConnectionInfo - stretch2) <= 0;
            }
            return abolute;
        }

        /// <summary>
        /// Reads waypoint 1, the join between the first and second segments. If the first segment
        /// is horizontal it takes X, otherwise Y. After moving it by deltaStretch, it tests whether
        /// that point passes the fixed node's margin bound on the side it moves toward. Example: X
        /// 150, delta 30 and a right margin bound of 170 give 180 &gt; 170, so true.
        /// </summary>
        internal static bool DoesSecondSegmentCrossFixedNodeBorder(Position[] waypoints, NodeParameters fixedNodeParams,
                                                                   Orientation orientationOfFirstSegment, double deltaStretch)
        {
            if (fixedNodeParams.Orientation != orientationOfFirstSegment)
            {
                fixedNodeParams = fixedNodeParams.Inverse;
            }

            bool crosses;
            var deltaShift = waypoints[1].Y;
            if (Orientation.Horizontal == orientationOfFirstSegment)
            {
                deltaShift = waypoints[1].X;
            }
            if (deltaStretch > 0f)
            {
                // A positive delta only needs checking against the bottom/right bound; a zero or
                // negative delta is tested against the top/left bound.
                crosses = deltaShift + deltaStretch > fixedNodeParams.BottomOrRightMarginBound_Stretch;
            }
            else
            {
                crosses = deltaShift + deltaStretch < fixedNodeParams.TopOrLeftMarginBound_Stretch;
            }
            return crosses;
        }

        /// <summary>
        /// Uses waypoint 1's coordinate across the first segment (Y for a horizontal segment, X
        /// otherwise). It compares it with the moved node's margin bounds on the side that leads in
        /// the move. Unlike the other border tests, it does not invert the parameters, so they are
        /// used in whatever orientation the caller built them.
        /// </summary>
        internal static bool DoesFirstSegmentCrossMovingNodeBorder(Position[] waypoints,
                                                                   NodeParameters movingNodeParamsAfterMove,
                                                                   Orientation orientationOfFirstSegment, double deltaShift)
        {
            bool crosses;
            var shift = waypoints[1].X;
            if (Orientation.Horizontal == orientationOfFirstSegment)
            {
                shift = waypoints[1].Y;
            }
            if (deltaShift > 0f)
            {
                // A positive shift means the node's leading top/left margin has passed the point
                // when that bound is greater than the point's coordinate.
                crosses = movingNodeParamsAfterMove.TopOrLeftMarginBound_Shift > shift;
            }
            else
            {
                crosses = movingNodeParamsAfterMove.BottomOrRightMarginBound_Shift < shift;
            }
            return crosses;
        }

        /// <summary>
        /// Reports whether shifting the start of segmentIndex by deltaShift makes its shift
        /// coordinate reach or pass that of another waypoint. A zero or negative product means the
        /// two are on the same spot or have swapped sides. For example, c1 50, c2 60 and shift 10
        /// give (-10)(0) = 0, so true. Points that already share the coordinate always count as
        /// crossed.
        /// </summary>
        internal static bool IsWaypointCrossed(ConnectionInfo connectionInfo, int segmentIndex, int waypointIndex,
                                               double deltaShift)
        {
            var waypoints = connectionInfo.EdgePart.WaypointsAsArray;

            bool horizontal = (GetOrientation(connectionInfo, segmentIndex) == Orientation.Horizontal);
            var c1 = waypoints[segmentIndex].GetShiftCoordinate(horizontal);
            var c2 = waypoints[waypointIndex].GetShiftCoordinate(horizontal);
            return ((c1 - c2)*((c1 + (double) deltaShift) - c2)) <= 0;
        }

        /// <summary>
        /// The segment at segmentIndex is shifted. If it reaches the start of the previous segment,
        /// that previous segment would shrink to nothing or fold back. It is then treated as
        /// dispensable: for segment 2 only if the shifted segment still points at the previous node
        /// (bare bounds), and for later segments only if the shift does not also pass waypoint
        /// segmentIndex - 3. Indices outside 2..Length-2 return false.
        /// </summary>
        internal static bool IsPreviousSegmentDispensable(this ConnectionInfo connectionInfo,
                                                          NodeParameters previousNodeParams, int segmentIndex,
                                                          double deltaShift)
        {
            bool dispensable = false;
            Position[] waypoints = connectionInfo.EdgePart.WaypointsAsArray;
            if (segmentIndex > 1 && segmentIndex < waypoints.Length - 1 &&
                IsWaypointCrossed(connectionInfo, segmentIndex, segmentIndex - 1, deltaShift))
            {
                var orientationOfSegment = GetOrientation(connectionInfo, segmentIndex);
                if (segmentIndex == 2)
                {
                    // At segment 2 the previous segment is the one attached to the node's first
                    // segment, so removing it is allowed only if the route can still reach that
                    // node.
                    dispensable =
                        DoesSegmentPointAtNode(waypoints, previousNodeParams, segmentIndex,
                                               orientationOfSegment, deltaShift, true);
                }
                else
                {
                    // Also passing the point two segments further back would fold the route again,
                    // so the previous segment is not dropped in that case.
                    dispensable = (!IsWaypointCrossed(connectionInfo, segmentIndex, segmentIndex - 3, deltaShift));
                }
            }
            return dispensable;
        }

        /// <summary>
        /// Mirror of IsPreviousSegmentDispensable toward the far end. It tests crossing waypoint
        /// segmentIndex + 2, the end of the next segment. It requires segmentIndex &lt; Length - 3,
        /// so index segmentIndex + 4 exists whenever the last branch runs.
        /// </summary>
        internal static bool IsNextSegmentDispensable(this ConnectionInfo connectionInfo,
                                                      NodeParameters nextNodeParams, int segmentIndex, double deltaShift)
        {
            bool dispensable = false;
            Position[] waypoints = connectionInfo.EdgePart.WaypointsAsArray;
            if (segmentIndex < waypoints.Length - 3 &&
                IsWaypointCrossed(connectionInfo, segmentIndex, segmentIndex + 2, deltaShift))
            {
                var orientationOfSegment = GetOrientation(connectionInfo, segmentIndex);
                if (segmentIndex == waypoints.Length - 4)
                {
                    // When segmentIndex is Length - 4, the next segment leads to the last segment
                    // at the next node, so the shifted segment must still point at that node.
                    dispensable = DoesSegmentPointAtNode(waypoints, nextNodeParams, segmentIndex,
                                                         orientationOfSegment, deltaShift, true);
                }
                else
                {
                    dispensable =
                        (!IsWaypointCrossed(connectionInfo, segmentIndex, segmentIndex + 4, deltaShift));
                }
            }
            return dispensable;
        }

        /// <summary>
        /// True when an orthogonal segment lies inside the node's shift range and overlaps its
        /// stretch range by more than 0.01 on both sides. For node stretch 100..200, a segment over
        /// 150..300 is covered, but one over 200..300 is not, because 200 &gt; 200.01 fails.
        /// IsSegmentOrthogonal can snap the segment in the caller's array before the test.
        /// </summary>
        internal static bool DoesNodeCoverSegment(NodeParameters nodeParams, Position[] waypoints, int segmentIndex,
                                                  Orientation orientationOfSegment, bool ignoreCornerMargin)
        {
            var horizontal = orientationOfSegment == Orientation.Horizontal;
            if (nodeParams.Orientation != orientationOfSegment)
            {
                nodeParams = nodeParams.Inverse;
            }
            var covers = false;
            if (IsSegmentOrthogonal(waypoints, segmentIndex))
            {
                var stretchMin = (ignoreCornerMargin
                                      ? nodeParams.TopOrLeftBound_Stretch
                                      : nodeParams.TopOrLeftMarginBound_Stretch);
                var stretchMax = (ignoreCornerMargin
                                      ? nodeParams.BottomOrRightBound_Stretch
                                      : nodeParams.BottomOrRightMarginBound_Stretch);
                var edgeStretchMin = Math.Min(
                    waypoints[segmentIndex].GetStretchCoordinate(horizontal),
                    waypoints[segmentIndex + 1].GetStretchCoordinate(horizontal));
                var edgeStretchMax = Math.Max(
                    waypoints[segmentIndex].GetStretchCoordinate(horizontal),
                    waypoints[segmentIndex + 1].GetStretchCoordinate(horizontal));
                // edgeDeltaShift 0 tests the segment where it is. The shift check and the overlap
                // check together require the node to lie across the segment, not just level with
                // it.
                covers = DoesSegmentPointAtNode(waypoints, nodeParams, segmentIndex, orientationOfSegment, 0,
                                                ignoreCornerMargin)
                         && edgeStretchMax > stretchMin + 0.01 && stretchMax > edgeStretchMin + 0.01;
            }
            return covers;
        }

        /// <summary>
        /// Inclusive point-in-rectangle test on both axes, using the parameters' own orientation to
        /// decide which coordinate is stretch and which is shift. A MultiEdgePseudoNode never
        /// covers a waypoint. The stretch variables are reused below to hold the shift bounds.
        /// </summary>
        internal static bool DoesNodeCoverWaypoint(this NodeParameters nodeParams, Position[] waypoints, int wayointIndex, bool ignoreCornerMargin)
        {
            if (nodeParams.Node is MultiEdgePseudoNode)
            {
                return false;
            }
            var horizontal = nodeParams.Orientation == Orientation.Horizontal;
            var stretchMin = ignoreCornerMargin
                                 ? nodeParams.TopOrLeftBound_Stretch
                                 : nodeParams.TopOrLeftMarginBound_Stretch;
            var stretchMax = ignoreCornerMargin
                                 ? nodeParams.BottomOrRightBound_Stretch
                                 : nodeParams.BottomOrRightMarginBound_Stretch;

            double waypointStretch = waypoints[wayointIndex].GetStretchCoordinate(horizontal);
            bool coversStretch = stretchMin <= waypointStretch && waypointStretch <= stretchMax;

            stretchMin = ignoreCornerMargin
                             ? nodeParams.TopOrLeftBound_Shift
                             : nodeParams.TopOrLeftMarginBound_Shift;
            stretchMax = ignoreCornerMargin
                             ? nodeParams.BottomOrRightBound_Shift
                             : nodeParams.BottomOrRightMarginBound_Shift;

            waypointStretch = waypoints[wayointIndex].GetShiftCoordinate(horizontal);
            bool coversShift = stretchMin <= waypointStretch && waypointStretch <= stretchMax;

            return coversStretch && coversShift;
        }

        /// <summary>
        /// Tests only the stretch axis: both endpoints' stretch coordinates must lie within the
        /// node's bare bounds, inclusive, whatever their shift coordinates are. The first endpoint
        /// outside is reported through notCoveredIndex, checking the segment's start before its
        /// end. It stays -1 when the segment is covered.
        /// </summary>
        internal static bool DoesNodeProjectionCoverEdgeSegment(GraphEdgePartViewModel edgePart, int segmentIndex, Orientation orientation,
                                                                GraphNodeViewModel node, out int notCoveredIndex)
        {
            notCoveredIndex = -1;
            bool horizontal = orientation == Orientation.Horizontal;
            // Parameters are built for a plain move, so the node's current bounds are used without
            // resize adjustment.
            var nodeParams = new NodeParameters(node, orientation, ResizeMode.SimpleMove);
            Position[] waypoints = edgePart.WaypointsAsArray;
            var wayIndex = segmentIndex;
            var nextIndex = segmentIndex + 1;
            var wayStretch = waypoints[wayIndex].GetStretchCoordinate(horizontal);
            var nextStretch = waypoints[nextIndex].GetStretchCoordinate(horizontal);
            if (wayStretch < nodeParams.TopOrLeftBound_Stretch ||
                wayStretch > nodeParams.BottomOrRightBound_Stretch)
            {
                notCoveredIndex = wayIndex;
                return false;
            }
            if (nextStretch < nodeParams.TopOrLeftBound_Stretch ||
                nextStretch > nodeParams.BottomOrRightBound_Stretch)
            {
                notCoveredIndex = nextIndex;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Classifies how a resize on one side affects an edge attached to the side edgeDirection,
        /// for movement along movementOrientation. Corner modes are rejected. A plain move affects
        /// every edge, and isShrinking stays false. Example: an edge on Left, vertical movement and
        /// a Top resize with delta 5 give OnlyAffectedIfShrinking with isShrinking true.
        /// </summary>
        internal static EdgeRelevance GetEdgeRelevance(Direction edgeDirection, ResizeMode simpleResizeMode,
                                                       Orientation movementOrientation, double delta, out bool isShrinking)
        {
            if (simpleResizeMode == ResizeMode.TopLeft || simpleResizeMode == ResizeMode.TopRight
                || simpleResizeMode == ResizeMode.BottomLeft || simpleResizeMode == ResizeMode.BottomRight)
            {
                throw new ArgumentException("ResizeMode not simple.");
            }
            var edgeRelevance = EdgeRelevance.AlwaysAffected;
            isShrinking = false;

            bool horizontal = movementOrientation == Orientation.Horizontal;

            // Every branch below starts from AlwaysAffected and only lowers the relevance.
            if (simpleResizeMode != ResizeMode.SimpleMove)
            {
                switch (edgeDirection)
                {
                    case Direction.Left:
                        // Movement across the edge's own axis: resizing the top or bottom matters
                        // only when it shrinks the node toward the edge, and resizing the opposite
                        // side never does. A Left resize keeps AlwaysAffected.
                        if (!horizontal)
                        {
                            if (simpleResizeMode == ResizeMode.Top || simpleResizeMode == ResizeMode.Bottom)
                            {
                                edgeRelevance = EdgeRelevance.OnlyAffectedIfShrinking;
                                // Moving the top border down (positive delta) or the bottom border
                                // up (negative delta) is what counts as shrinking.
                                isShrinking = simpleResizeMode == ResizeMode.Top ? delta > 0 : delta < 0;
                            }
                            if (simpleResizeMode == ResizeMode.Right)
                            {
                                edgeRelevance = EdgeRelevance.NeverAffeceted;
                            }
                        }
                        else
                        {
                            // Movement along the edge's axis: only a resize of the edge's own side
                            // can move it.
                            if (simpleResizeMode == ResizeMode.Left)
                            {
                                //this edge might be affected
                            }
                            else
                            {
                                edgeRelevance = EdgeRelevance.NeverAffeceted;
                            }
                        }
                        break;

                    case Direction.Right:
                        if (!horizontal)
                        {
                            if (simpleResizeMode == ResizeMode.Top || simpleResizeMode == ResizeMode.Bottom)
                            {
                                edgeRelevance = EdgeRelevance.OnlyAffectedIfShrinking;
                                isShrinking = simpleResizeMode == ResizeMode.Top ? delta > 0 : delta < 0;
                            }
                            if (simpleResizeMode == ResizeMode.Left)
                            {
                                edgeRelevance = EdgeRelevance.NeverAffeceted;
                            }
                        }
                        else
                        {
                            if (simpleResizeMode == ResizeMode.Right)
                            {
                                //this edge might be affected
                            }
                            else
                            {
                                edgeRelevance = EdgeRelevance.NeverAffeceted;
                            }
                        }
                        break;

                    case Direction.Top:
                        if (horizontal)
                        {
                            if (simpleResizeMode == ResizeMode.Left || simpleResizeMode == ResizeMode.Right)
                            {
                                edgeRelevance = EdgeRelevance.OnlyAffectedIfShrinking;
                                // The same rule on the other axis: moving the left border right or
                                // the right border left counts as shrinking.
                                isShrinking = simpleResizeMode == ResizeMode.Left ? delta > 0 : delta < 0;
                            }
                            if (simpleResizeMode == ResizeMode.Bottom)
                            {
                                edgeRelevance = EdgeRelevance.NeverAffeceted;
                            }
                        }
                        else
                        {
                            if (simpleResizeMode == ResizeMode.Top)
                            {
                                //this edge might be affected
                            }
                            else
                            {
                                edgeRelevance = EdgeRelevance.NeverAffeceted;
                            }
                        }
                        break;

                    case Direction.Bottom:
                        if (horizontal)
                        {
                            if (simpleResizeMode == ResizeMode.Left || simpleResizeMode == ResizeMode.Right)
                            {
                                edgeRelevance = EdgeRelevance.OnlyAffectedIfShrinking;
                                isShrinking = simpleResizeMode == ResizeMode.Left ? delta > 0 : delta < 0;
                            }
                            if (simpleResizeMode == ResizeMode.Top)
                            {
                                edgeRelevance = EdgeRelevance.NeverAffeceted;
                            }
                        }
                        else
                        {
                            // Same result as the other sides' branches written the other way: only
                            // a Bottom resize keeps a Bottom edge affected under vertical
                            // movement.
                            if (simpleResizeMode != ResizeMode.Bottom)
                            {
                                edgeRelevance = EdgeRelevance.NeverAffeceted;
                            }
                        }
                        break;
                }
            }
            return edgeRelevance;
        }

        /// <summary>
        /// True when the resize handle is on the side opposite the edge, counting the corner
        /// handles that include that side. For example, a Left edge with BottomRight gives true.
        /// SimpleMove and any unlisted direction give false.
        /// </summary>
        internal static bool DoesEdgeOpposeResizeThumb(Direction edgeDirection, ResizeMode resizeMode)
        {
            bool opposes = false;
            switch (edgeDirection)
            {
                case Direction.Left:
                    opposes = (resizeMode == ResizeMode.TopRight || resizeMode == ResizeMode.Right ||
                               resizeMode == ResizeMode.BottomRight);
                    break;
                case Direction.Top:
                    opposes = (resizeMode == ResizeMode.BottomLeft || resizeMode == ResizeMode.Bottom ||
                               resizeMode == ResizeMode.BottomRight);
                    break;
                case Direction.Right:
                    opposes = (resizeMode == ResizeMode.TopLeft || resizeMode == ResizeMode.Left ||
                               resizeMode == ResizeMode.BottomLeft);
                    break;
                case Direction.Bottom:
                    opposes = (resizeMode == ResizeMode.TopLeft || resizeMode == ResizeMode.Top ||
                               resizeMode == ResizeMode.TopRight);
                    break;
            }
            return opposes;
        }

        internal static List<Direction> GetUsedDirections(GraphEdgePartViewModel edgePart, int waypointIndex)
        {
           return new List<Direction>();
        }

        internal static Direction GetDirection(GraphEdgePartViewModel edgePart, int waypointIndex, int segmentIndex)
        {
            return Direction.Top;
        }

        /// <summary>
        /// True when the last segment of firstPart, the gap to secondPart and secondPart's first
        /// segment all lie on one vertical line (equal X) or one horizontal line (equal Y). The two
        /// parts then continue straight through the join. The joint points need not coincide:
        /// (0,0),(0,10) followed by (0,30),(0,40) gives true. Null parts or parts with fewer than
        /// two points give false.
        /// </summary>
        internal static bool DoWaypointsMeetWithSameOrientation(IList<Position> firstPart, IList<Position> secondPart)
        {
            if ((firstPart == null) || (secondPart == null) || (firstPart.Count < 2) || (secondPart.Count < 2))
            {
                return false;
            }

            int last = firstPart.Count;
            Position p1 = firstPart[last - 2];
            Position p2 = firstPart[last - 1];
            Position p3 = secondPart[0];
            Position p4 = secondPart[1];
            return (((((p1.X == p2.X) && (p2.X == p3.X)) && (p3.X == p4.X)) || (((p1.Y == p2.Y) && (p2.Y == p3.Y)) && (p3.Y == p4.Y))));
        }
    }
}
