using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaCommonRouting;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
    /// <summary>
    /// Static helper class for edge layout modifications.
    /// </summary>
    /// <remarks>
    /// It is hierarchically hidden in the corresponding method class EdgeMove.
    /// </remarks>
    internal static class EdgeMove_EdgeModifier
    {
        #region public methods

        /// <summary>
        /// Shift the edge segment.
        /// </summary>
        /// <param name = "connectionInfo" > The connection info.</param>
        /// <param name = "segmentIndex" > The segment index.</param>
        /// <param name = "deltaShift" > The amount to shift the segment.</param>
        /// <param name="resolveCrossedWaypoints">Whether to remove obsolete waypoints when new waypoints are added.</param>
        /// <param name="capturedWaypointIndex">Waypoint index of captured waypoint or null.</param>
        /// <param name="isPseudoNodeMove">Whether the segment of an ordinary pseudo node move (_only during node move_) should be
        /// moved or resized.</param>
        /// <param name = "checkSubNodeConstraints" >Whether on sub nodes only <see cref="RiaDiagramEnums.Constraint.P"/> edges should be created.</param>
        public static void ShiftEdgeSegment(ConnectionInfo connectionInfo, int segmentIndex, double deltaShift, bool resolveCrossedWaypoints,
            int? capturedWaypointIndex, bool isPseudoNodeMove = false, bool checkSubNodeConstraints = false)
        {
            ShiftEdgeSegment(connectionInfo, segmentIndex, deltaShift, resolveCrossedWaypoints, capturedWaypointIndex, isPseudoNodeMove,
                false, checkSubNodeConstraints);
        }

        /// <summary>
        /// Shift the edge segment.
        /// </summary>
        /// <param name = "connectionInfo" > The connection info.</param>
        /// <param name = "segmentIndex" > The segment index.</param>
        /// <param name = "deltaShift" > The amount to shift the segment.</param>
        /// <param name="resolveCrossedWaypoints">Whether to remove obsolete waypoints when new waypoints are added.</param>
        /// <param name="capturedWaypointIndex">Waypoint index of captured waypoint or null.</param>
        /// <param name="isPseudoNodeMove">Whether the segment of an ordinary pseudo node move (_only during node move_) should be
        /// moved or resized.</param>
        /// <param name="isTinyNodeMove">Whether the segment of a tiny node move _only during node move_) should be moved or resized.</param>
        /// <param name = "checkSubNodeConstraints" >Whether on sub nodes only <see cref="RiaDiagramEnums.Constraint.P"/> edges should be created.</param>
        public static void ShiftEdgeSegment(ConnectionInfo connectionInfo, int segmentIndex, double deltaShift, bool resolveCrossedWaypoints,
            int? capturedWaypointIndex, bool isPseudoNodeMove, bool isTinyNodeMove, bool checkSubNodeConstraints)
        {
            // A zero shift leaves the line unchanged, so no bends, label moves or cleanup are
            // needed.
            if (deltaShift == 0)
            {
                return;
            }

            var moveCausedByNodeMove = isPseudoNodeMove || isTinyNodeMove;

            // get information
            var edgePart = connectionInfo.EdgePart;
            var edge = edgePart.Edge;
            var considerEdgeLabel = edgePart.ConsiderLabel(LabelType.Edge);
            var considerStartLabel = edgePart.ConsiderLabel(LabelType.Source);
            var considerEndLabel = edgePart.ConsiderLabel(LabelType.Target);
            var considerRouteStartLabel = edgePart.ConsiderLabel(LabelType.Common);
            var considerRouteEndLabel = edgePart.ConsiderLabel(LabelType.Unique);
            var waypointArray = (Position[])edgePart.WaypointsAsArray.Clone();
            var orientation = connectionInfo.GetOrientation(segmentIndex);
            var topOrLeft = orientation == Orientation.Vertical;
            var theNode = new NodeParameters(connectionInfo.Node, orientation);
            var otherNode = new NodeParameters(connectionInfo.OtherNode, orientation);
            // Index of the moved segment counted from this node's end of the line. If the line
            // ends at the node, it is mirrored. Example: with 6 waypoints (5 segments), segment 4
            // becomes 6 - 2 - 4 = 0, the segment touching the node.
            var shiftedSegmentIndex = connectionInfo.DoesConnectionStartAtNode ? segmentIndex : waypointArray.Length - 2 - segmentIndex;

            // check if sub-segment is necessary
            var isNodeWaypointAddedAtThisNode = false;
            var isNodeWaypointAddedAtOtherNode = false;
            // Only a user move of the segment touching this node can pull it off the node's side.
            // Moves caused by a node move skip this check.
            if (!moveCausedByNodeMove && shiftedSegmentIndex == 0 &&
                !EdgeUtilities.DoesSegmentPointAtNode(waypointArray, theNode, segmentIndex, orientation, deltaShift, ignoreCornerMargin: true))
            {
                // at node
                if (checkSubNodeConstraints && theNode.IsSubNode)
                {
                    // redraw sub node edges as p edge
                    connectionInfo.EdgePart.ParentDiagram.RoutingStrategy.RouteNewEdge(connectionInfo.EdgePart.Edge);
                    return;
                }
                // A waypoint inserted before the moved segment pushes every later index up by one.
                // So the segment index, the captured waypoint and the label segment all move up
                // when the line starts at this node.
                waypointArray = AddWaypointAtNode(connectionInfo, true, segmentIndex, deltaShift);
                shiftedSegmentIndex++;
                if (connectionInfo.DoesConnectionStartAtNode)
                {
                    segmentIndex++;
                    if (capturedWaypointIndex != null)
                    {
                        capturedWaypointIndex = capturedWaypointIndex + 1;
                    }
                    if (considerEdgeLabel)
                    {
                        edge.EdgeLabelSegmentIndex = edge.EdgeLabelSegmentIndex + 1;
                    }
                }
                isNodeWaypointAddedAtThisNode = true;
            }
            // This check runs even during node moves and after a bend was added at this node. The
            // moved segment may be both the first and the last segment of the line.
            if (shiftedSegmentIndex == waypointArray.Length - 2 &&
                !EdgeUtilities.DoesSegmentPointAtNode(waypointArray, otherNode, segmentIndex, orientation, deltaShift, ignoreCornerMargin: true))
            {
                // at other node
                if (checkSubNodeConstraints && otherNode.IsSubNode)
                {
                    // redraw sub node edges as p edge
                    connectionInfo.EdgePart.ParentDiagram.RoutingStrategy.RouteNewEdge(connectionInfo.EdgePart.Edge);
                    return;
                }
                waypointArray = AddWaypointAtNode(connectionInfo, false, segmentIndex, deltaShift);
                // Appending at the end only moves indices up when the line runs from the other
                // node. In that case the moved segment is counted from the far end.
                if (!connectionInfo.DoesConnectionStartAtNode)
                {
                    segmentIndex++;
                    if (capturedWaypointIndex != null)
                    {
                        capturedWaypointIndex = capturedWaypointIndex + 1;
                    }
                    if (considerEdgeLabel)
                    {
                        edge.EdgeLabelSegmentIndex = edge.EdgeLabelSegmentIndex + 1;
                    }
                }
                isNodeWaypointAddedAtOtherNode = true;
            }
            // Translate this and other into first and last in waypoint order, so that the previous
            // and next deletion checks match the array direction.
            var isNodeWaypointAddedAtFirstNode = connectionInfo.DoesConnectionStartAtNode ? isNodeWaypointAddedAtThisNode : isNodeWaypointAddedAtOtherNode;
            var isNodeWaypointAddedAtSecondNode = connectionInfo.DoesConnectionStartAtNode ? isNodeWaypointAddedAtOtherNode : isNodeWaypointAddedAtThisNode;
            var isNodeWaypointAddedAtAnyNode = isNodeWaypointAddedAtThisNode || isNodeWaypointAddedAtOtherNode;

            // resolve crossed waypoints if desired
            if (resolveCrossedWaypoints)
            {
                // A recursive link with exactly 4 waypoints is left alone. Deleting a segment pair
                // would shrink it below a usable loop.
                if (!connectionInfo.IsRecursiveLink || waypointArray.Length != 4)
                {
                    var firstNodeParameters = connectionInfo.DoesConnectionStartAtNode ? theNode : otherNode;
                    var secondNodeParameters = connectionInfo.DoesConnectionStartAtNode ? otherNode : theNode;
                    // Never delete right next to a bend that was just added at that end. Also skip
                    // deletion at a pseudo node once any bend was added.
                    if (!isNodeWaypointAddedAtFirstNode &&
                        !(isNodeWaypointAddedAtAnyNode && firstNodeParameters.Node is MultiEdgePseudoNode) &&
                        connectionInfo.IsPreviousSegmentDispensable(firstNodeParameters, segmentIndex, deltaShift))
                    {
                        waypointArray = DeletePreviousSegment(connectionInfo, segmentIndex);
                        if (capturedWaypointIndex != null)
                        {
                            // Deleting the previous segment removes two waypoints before the moved
                            // segment. So every index at or after it drops by 2. Example: segment
                            // 5 becomes segment 3.
                            capturedWaypointIndex = capturedWaypointIndex - 2;
                        }
                        if (considerEdgeLabel && segmentIndex <= edge.EdgeLabelSegmentIndex)
                        {
                            edge.EdgeLabelSegmentIndex = edge.EdgeLabelSegmentIndex - 2;
                        }
                        segmentIndex = segmentIndex - 2;
                    }
                    if (!isNodeWaypointAddedAtSecondNode &&
                        !(isNodeWaypointAddedAtAnyNode && secondNodeParameters.Node is MultiEdgePseudoNode) &&
                        connectionInfo.IsNextSegmentDispensable(secondNodeParameters, segmentIndex, deltaShift))
                    {
                        waypointArray = DeleteNextSegment(connectionInfo, segmentIndex);
                        // Deleting the next segment removes waypoints after the moved segment.
                        // The segment right after it keeps its index, so only label indices
                        // beyond that segment shift.
                        if (considerEdgeLabel && segmentIndex + 1 < edge.EdgeLabelSegmentIndex)
                        {
                            edge.EdgeLabelSegmentIndex = edge.EdgeLabelSegmentIndex - 2;
                        }
                    }
                    // Keep the label segment index within range after deletions. The last valid
                    // segment is Length - 2.
                    if (waypointArray.Length - 2 < edge.EdgeLabelSegmentIndex)
                    {
                        edge.EdgeLabelSegmentIndex = waypointArray.Length - 2;
                    }
                }
            }

            // shift edge waypoints
            waypointArray[segmentIndex].OffsetShiftCoordinate(deltaShift, topOrLeft);
            // Both end points of the segment move along the shift axis, so the neighbouring
            // segments stretch while staying at right angles.
            waypointArray[segmentIndex + 1].OffsetShiftCoordinate(deltaShift, topOrLeft);
            edgePart.WaypointsAsArray = waypointArray;
            // Directed waypoints are derived from the edge part. They must be refreshed before the
            // label helpers below read them.
            connectionInfo.UpdateDirectedWaypoints();

            // update labels
            if (isNodeWaypointAddedAtThisNode || (moveCausedByNodeMove && isNodeWaypointAddedAtOtherNode))
            {
                // labels at first node
                if (considerStartLabel)
                {
                    LabelUtilties.SetLabelToDefaultPosition(null, connectionInfo, LabelType.Source, null, null);
                }
                if (considerRouteEndLabel)
                {
                    LabelUtilties.SetLabelToDefaultPosition(null, connectionInfo, LabelType.Unique, null, null);
                }
                if (considerRouteStartLabel)
                {
                    LabelUtilties.SetLabelToDefaultPosition(null, connectionInfo, LabelType.Common, null, null);
                }
            }
            if (isNodeWaypointAddedAtOtherNode && considerEndLabel)
            {
                // labels at second node
                LabelUtilties.SetLabelToDefaultPosition(null, connectionInfo, LabelType.Target, null, null);
            }
            // A label on the moved segment moves along with it. A label on a neighbouring segment
            // only moves if the stretched segment now needs it to.
            if (considerEdgeLabel && segmentIndex == edge.EdgeLabelSegmentIndex)
            {
                edgePart.OffsetLabelShiftCoordinate(LabelType.Edge, deltaShift, topOrLeft);
            }
            if (considerEdgeLabel && segmentIndex + 1 == edge.EdgeLabelSegmentIndex)
            {
                LabelUtilties.MoveEdgeLabelIfNecessary(null, connectionInfo, deltaShift, segmentIndex + 1, true);
            }
            if (considerEdgeLabel && segmentIndex - 1 == edge.EdgeLabelSegmentIndex)
            {
                LabelUtilties.MoveEdgeLabelIfNecessary(null, connectionInfo, deltaShift, segmentIndex - 1, false);
            }
            // The segment touching the first node carries the start labels. During node moves that
            // segment is counted from the far end, hence Length - 2.
            if (shiftedSegmentIndex == (moveCausedByNodeMove ? waypointArray.Length - 2 : 0))
            {
                // first or last segment
                if (considerRouteStartLabel)
                {
                    edgePart.OffsetLabelShiftCoordinate(LabelType.Common,deltaShift, topOrLeft);
                }
                if (considerRouteEndLabel)
                {
                    edgePart.OffsetLabelShiftCoordinate(LabelType.Unique, deltaShift, topOrLeft);
                }
                if (considerStartLabel)
                {
                    edgePart.OffsetLabelShiftCoordinate(LabelType.Source, deltaShift, topOrLeft);
                }
            }
            // Here the raw index is compared, not the mirrored one. So the end label follows the
            // last segment in array order.
            if (considerEndLabel && segmentIndex == waypointArray.Length - 2)
            {
                edgePart.OffsetLabelShiftCoordinate(LabelType.Target, deltaShift, topOrLeft);
            }

            // remove obsolete waypoints
            Cleaner.RemoveObsoleteWaypoints(edgePart, segmentIndex, capturedWaypointIndex);

            // remove obsolete edge parts at nodes
            if (capturedWaypointIndex == null ||
                !theNode.DoesNodeCoverWaypoint(waypointArray, capturedWaypointIndex.Value, ignoreCornerMargin: true))
            {
                // Only the result for this node is kept for the second check. The other node's
                // result is written back through the edge part.
                waypointArray = Cleaner.RemoveObsoleteEdgePart(waypointArray, theNode, connectionInfo, true, capturedWaypointIndex, true);
            }
            if (capturedWaypointIndex == null ||
                !otherNode.DoesNodeCoverWaypoint(waypointArray, capturedWaypointIndex.Value, ignoreCornerMargin: true))
            {
                Cleaner.RemoveObsoleteEdgePart(waypointArray, otherNode, connectionInfo, false, capturedWaypointIndex);
            }
            // Refresh directed waypoints after the cleanup changed the edge part.
            connectionInfo.UpdateDirectedWaypoints();
        }
        #endregion public methods
        #region private methods
        /// <summary>
        /// Adds the waypoint at node (shifts also third waypoint).
        /// </summary>
        /// <param name="connectionInfo">Connection information for which to add the waypoint.</param>
        /// <param name="atThisNode">if set to <c>true</c> a waypoint is added
        /// at the current node of the <paramref name="connectionInfo"/>, otherwise
        /// a waypoint is added at the other node of the <paramref name="connectionInfo"/>.</param>
        /// <param name="shiftedSegmentIndex">Index of segment at edge, which is shifted.</param>
        /// <param name="delta">
        /// Delta by which the segment numbered <paramref name="shiftedSegmentIndex"/> is shifted.</param>
        public static Position[] AddWaypointAtNode(ConnectionInfo connectionInfo, bool atThisNode, int shiftedSegmentIndex, double delta)
        {
            var edgePart = connectionInfo.EdgePart;
            var edge = edgePart.Edge;
            var waypointList = new List<Position>(edgePart.WaypointsAsArray);
            var orientation = connectionInfo.GetOrientation(shiftedSegmentIndex);
            var topOrLeft = orientation == Orientation.Vertical;
            var node = new NodeParameters(atThisNode ? connectionInfo.Node : connectionInfo.OtherNode, orientation);

            // calculate stretch coordinate of waypoint to add
            var edgeDirection = edgePart.GetEdgeDirection(node.Node, atThisNode);
            // The line leaves the node on the side the shift points to, so the new bend's stretch
            // coordinate comes from the connections on that side.
            var redirectedEdgeDirection = EdgeUtilities.GetRedirectedEdgeDirection(edgeDirection, delta);
            var connectionList = new ConnectionInfoList(node.Node, redirectedEdgeDirection, false);
            var atLeft = edgeDirection == Direction.Left || edgeDirection == Direction.Right;
            var topOrLeftIndex = atLeft ? 1 : 0;
            var bottomOrRightIndex = 1 - topOrLeftIndex;
            var otherConnectedNode = atThisNode ? connectionInfo.OtherNode : connectionInfo.Node;
            var otherConnectedNodeAtTopOrLeft = atLeft ? otherConnectedNode : null;
            var otherConnectedNodeAtBottomOrRight = atLeft ? null : otherConnectedNode;
            // Pseudo nodes have no size, so their lines get no spacing between each other.
            var edgeMargin = node.Node is MultiEdgePseudoNode ? 0 : edge.ParentDiagram.InterEdgeMargin;
            var newStretchCoordinate = connectionList.CalculateNewCoordinatesAtNodeWhereWaypointIsAdded(otherConnectedNodeAtTopOrLeft,
                otherConnectedNodeAtBottomOrRight, topOrLeftIndex, bottomOrRightIndex, edgeMargin).First();

            // calculate shift coordinate of waypoint to add
            var newShiftCoordinate = delta > 0 ? node.BottomOrRightBound_Shift : node.TopOrLeftBound_Shift;
            // add waypoint
            var waypointToAdd = new Position();
            waypointToAdd.SetShiftCoordinate(newShiftCoordinate, topOrLeft);
            waypointToAdd.SetStretchCoordinate(newStretchCoordinate, topOrLeft);
            if (connectionInfo.DoesConnectionStartAtNode == atThisNode)
            {
                // insert at beginning
                waypointList.Insert(0, waypointToAdd);
                // The edge part is written before the next waypoint is adjusted, and again after,
                // so the stored array always matches the list.
                edgePart.WaypointsAsArray = waypointList.ToArray();
                // shift third waypoint
                waypointList[1].SetStretchCoordinate(waypointList[0].GetStretchCoordinate(topOrLeft), topOrLeft);
                edgePart.WaypointsAsArray = waypointList.ToArray();
            }
            else
            {
                // insert at end
                waypointList.Add(waypointToAdd);
                edgePart.WaypointsAsArray = waypointList.ToArray();
                // shift third waypoint
                waypointList[shiftedSegmentIndex + 1].SetStretchCoordinate(
                    waypointList[shiftedSegmentIndex + 2].GetStretchCoordinate(topOrLeft), topOrLeft);
                edgePart.WaypointsAsArray = waypointList.ToArray();
            }
            connectionInfo.UpdateDirectedWaypoints();
            return waypointList.ToArray();
        }

        /// <summary>
        /// Deletes the previous segment (shifting the first 3 segments).
        /// </summary>
        /// <param name="connectionInfo">Connection informatoin for which the segment is to be deleted.</param>
        /// <param name="segmentIndex">Index of the segment after the segment to be deleted.</param>
        /// <returns>New way point array.</returns>
        public static Position[] DeletePreviousSegment(ConnectionInfo connectionInfo, int segmentIndex)
        {
            var edgePart = connectionInfo.EdgePart;
            var wayPointArray = edgePart.WaypointsAsArray;
            var newWayPointArray = wayPointArray;
            // Segments 0 and 1 have no pair of waypoints before them to remove. The array is
            // returned unchanged, the same instance as the edge part's.
            if (segmentIndex > 1)
            {
                var wayPointList = new List<Position>();
                var topOrLeft = connectionInfo.GetOrientation(segmentIndex) == Orientation.Vertical;
                for (var i = 0; i < wayPointArray.Length; i++)
                {
                    // Drops the two waypoints before the moved segment. The moved segment then
                    // joins the segment two places earlier.
                    if (i != segmentIndex - 1 && i != segmentIndex - 2)
                    {
                        wayPointList.Add(wayPointArray[i]);
                    }
                }
                edgePart.WaypointsAsArray = wayPointList.ToArray();
                // shift third waypoint
                wayPointList[segmentIndex - 2].SetStretchCoordinate(wayPointArray[segmentIndex - 2].GetStretchCoordinate(topOrLeft), topOrLeft);
                edgePart.WaypointsAsArray = wayPointList.ToArray();
                newWayPointArray = wayPointList.ToArray();
            }
            return newWayPointArray;
        }

        /// <summary>
        /// Deletes the next segment.
        /// </summary>
        /// <param name="connectionInfo">Connection information for which the segment is to be deleted.</param>
        /// <param name="segmentIndex">Index of the segment before the segment to be deleted.</param>
        /// <returns>New way point array.</returns>
        public static Position[] DeleteNextSegment(ConnectionInfo connectionInfo, int segmentIndex)
        {
            var edgePart = connectionInfo.EdgePart;
            var wayPointArray = edgePart.WaypointsAsArray;
            var newWayPointArray = wayPointArray;
            // At least one segment must remain after the moved segment plus the pair being
            // removed. Otherwise the array stays as it is.
            if (segmentIndex < wayPointArray.Length - 3)
            {
                var wayPointList = new List<Position>();
                var topOrLeft = connectionInfo.GetOrientation(segmentIndex) == Orientation.Vertical;
                for (var i = 0; i < wayPointArray.Length; i++)
                {
                    if (i != segmentIndex + 2 && i != segmentIndex + 3)
                    {
                        wayPointList.Add(wayPointArray[i]);
                    }
                }
                edgePart.WaypointsAsArray = wayPointList.ToArray();
                // shift third waypoint
                wayPointList[segmentIndex + 1].SetStretchCoordinate(wayPointArray[segmentIndex + 3].GetStretchCoordinate(topOrLeft), topOrLeft);
                edgePart.WaypointsAsArray = wayPointList.ToArray();
                newWayPointArray = wayPointList.ToArray();
            }
            return newWayPointArray;
        }

        /// <summary>
        /// Forces the specified edge to extend the minimal arrow margin into the area
        /// of the specified node.
        /// </summary>
        /// <param name="connectionInfo">Connection information of edge for which to ensure margin constraint.</param>
        /// <param name="nodeParams">Node at which margin constraint is to be applied.</param>
        /// <param name="atStartIfRecursiveLink">If <i>true</i> the segment at the start of a continuous recursive edge will be modified,
        /// otherwise the segment at the end of a continuous recursive edge will be modified.</param>
        /// <param name="firstSegmentDeltaSign">Delta sign ('-1' for +3#Mo, '1' for -3#Mo, '0' for undefined) if waypointIndex
        /// is '0'. Gets reset in this case!
        /// Use only in context of <see cref="EdgeMove.ModifyEdgeLayout"/>.</param> 
        /// <param name="secondSegmentDeltaSign">Delta sign ('-1' for +3#Mo, '1' for -3#Mo, '0' for undefined) if waypointIndex
        /// is '1'. Gets reset in this case!
        /// Use only in context of <see cref="EdgeMove.ModifyEdgeLayout"/>.</param>
        public static void ForceArrowMarginConstraint(ConnectionInfo connectionInfo, NodeParameters nodeParams, bool atStartIfRecursiveLink,
            ref int firstSegmentDeltaSign, ref int secondSegmentDeltaSign)
        {
            // pseudo node has no dimension but special constraints
            var isPseudoNode = nodeParams.Node is MultiEdgePseudoNode;
            // Pseudo nodes have no area to keep an arrow margin inside.
            if (isPseudoNode)
            {
                return;
            }
            var edgePart = connectionInfo.EdgePart;
            var wayPointArray = (Position[])edgePart.WaypointsAsArray.Clone();
            var pointCount = wayPointArray.Length;
            bool atStart;
            int waypointIndex;
            if (connectionInfo.IsRecursiveLink)
            {
                atStart = atStartIfRecursiveLink;
                waypointIndex = atStartIfRecursiveLink ? 0 : pointCount - 2;
            }
            else
            {
                // A line is at its start here when the node matches connectionInfo.Node exactly
                // when the connection starts at that node.
                atStart = connectionInfo.DoesConnectionStartAtNode == CommonNodeUtilities.AreEqual(nodeParams.Node, connectionInfo.Node);
                waypointIndex = CommonNodeUtilities.AreEqual(nodeParams.Node, connectionInfo.Node) ? 0 : pointCount - 2;
            }
            // Lines with only one segment, or whose node segment is already at least ArrowMargin
            // long, need no change.
            if (pointCount <= 2 ||
                !EdgeUtilities.DoesSegmentAtConnectionNodeShrinkBelowMin(connectionInfo, waypointIndex, edgePart.ArrowMargin, 0))
            {
                return;
            }

            // prepare information
            var nextWaypointIndex = atStart ? 0 : pointCount - 2;
            var nextNextWaypointIndex = atStart ? 1 : pointCount - 3;
            var nextNextSegmentOrientation = EdgeUtilities.GetOrientation(connectionInfo, nextWaypointIndex);
            var vertical = nextNextSegmentOrientation == Orientation.Vertical;
            var stretchCoordinateOfWaypointToConnect = wayPointArray[atStart ? 0 : nextWaypointIndex + 1].GetStretchCoordinate(vertical);
            var stretchCoordinateOfOtherWaypoint = wayPointArray[atStart ? 1 : nextWaypointIndex].GetStretchCoordinate(vertical);
            if (nodeParams.Orientation != nextNextSegmentOrientation)
            {
                // Bring the node parameters into the orientation of the segment that gets shifted,
                // so their bounds refer to the right axis.
                nodeParams = nodeParams.Inverse;
            }
            double delta;


            // determine if node coordinates need to be updated
            var updateDeltaSign = false;
            // A sub node whose allowed sides include the affected segment's direction clears the
            // remembered sign and leaves the constraint unenforced.
            if (nextNextWaypointIndex == 0)
            {
                var firstWaypointNode = connectionInfo.Node;
                if (firstWaypointNode.IsSubNode())
                {
                    var orientation = connectionInfo.GetOrientation(nextNextWaypointIndex);
                    var firstWaypointNodeParameters = new NodeParameters(firstWaypointNode, orientation);
                    updateDeltaSign = orientation != Orientation.Vertical ?
                        firstWaypointNodeParameters.IsTopOrBottomAllowedOnSubNode() : firstWaypointNodeParameters.IsLeftOrRightAllowedOnSubNode();
                    if (updateDeltaSign)
                    {
                        firstSegmentDeltaSign = 0;
                    }
                }
            }
            else if (nextNextWaypointIndex == pointCount - 2)
            {
                var lastWaypointNode = connectionInfo.OtherNode;
                if (lastWaypointNode.IsSubNode())
                {
                    var orientation = connectionInfo.GetOrientation(nextNextWaypointIndex);
                    var lastWaypointNodeParameters = new NodeParameters(lastWaypointNode, orientation);
                    updateDeltaSign = orientation != Orientation.Vertical ?
                        lastWaypointNodeParameters.IsTopOrBottomAllowedOnSubNode() : lastWaypointNodeParameters.IsLeftOrRightAllowedOnSubNode();
                    if (updateDeltaSign)
                    {
                        secondSegmentDeltaSign = 0;
                    }
                }
            }
            // node is a sub node with regard to the affected segment -> constraint cannot
            // or won't be enforced 
            if (updateDeltaSign)
            {
                return;
            }

            // calculate delta
            if (nextNextWaypointIndex == 1 && secondSegmentDeltaSign != 0 &&
                (stretchCoordinateOfOtherWaypoint - stretchCoordinateOfWaypointToConnect) * secondSegmentDeltaSign < 0)
            {
                delta = (Math.Abs(stretchCoordinateOfOtherWaypoint - stretchCoordinateOfWaypointToConnect) + nodeParams.CornerMargin)
                    * secondSegmentDeltaSign;
            }
            else if (nextNextWaypointIndex == 0 && firstSegmentDeltaSign != 0 &&
                (stretchCoordinateOfOtherWaypoint - stretchCoordinateOfWaypointToConnect) * firstSegmentDeltaSign < 0)
            {
                delta = (Math.Abs(stretchCoordinateOfOtherWaypoint - stretchCoordinateOfWaypointToConnect) + nodeParams.CornerMargin)
                    * firstSegmentDeltaSign;
            }
            else
            {
                // Without a remembered direction, shift just enough that the node segment becomes
                // ArrowMargin long. Example: distance 3 with ArrowMargin 10 gives a shift of 7.
                if (stretchCoordinateOfOtherWaypoint - stretchCoordinateOfWaypointToConnect > 0)
                {
                    delta = edgePart.ArrowMargin - (stretchCoordinateOfOtherWaypoint - stretchCoordinateOfWaypointToConnect);
                }
                else
                {
                    delta = stretchCoordinateOfWaypointToConnect - stretchCoordinateOfOtherWaypoint - edgePart.ArrowMargin;
                }
                // remember direction of delta by assigning sign of delta to possibly existing value                
                if (nextNextWaypointIndex == 1)
                {
                    secondSegmentDeltaSign = Math.Sign(delta);
                }
                if (nextNextWaypointIndex == 0)
                {
                    firstSegmentDeltaSign = Math.Sign(delta);
                }
            }

            // shift segment by calculated margins
            ShiftEdgeSegment(connectionInfo, nextNextWaypointIndex, delta, false, default(int?), false, false);
        }

        /// <summary>
        /// Forces the specified edge to enforce margin constraints of connection node.
        /// </summary>
        /// <param name="connectionInfo">Connection information of constraint to enforce.</param>
        /// <param name="nodeParams">Node at which margin constraint is to be enforced.</param>
        /// <param name="atStartIfRecursiveLink">If <i>true</i> the segment at the start of a continuous recursive edge will be modified,
        /// otherwise the segment at the end of a continuous recursive edge will be modified.</param>
        /// <param name="firstSegmentDeltaSign">Delta sign ('-1' for +Mo, '1' for -Mo, '0' for undefined) if waypointIndex
        /// is '0'. Gets reset in this case! Use only in context of <see cref="EdgeMove.ModifyEdgeLayout"/>.</param> 
        /// <param name="secondSegmentDeltaSign">Delta sign ('-1' for +Mo, '1' for -Mo, '0' for undefined) if waypointIndex
        /// is '1'. Gets reset in this case! Use only in context of <see cref="EdgeMove.ModifyEdgeLayout"/>.</param>
        public static void ForceCornerMarginConstraint(ConnectionInfo connectionInfo, NodeParameters nodeParams, bool atStartIfRecursiveLink,
            ref int firstSegmentDeltaSign, ref int secondSegmentDeltaSign)
        {
            // pseudo node has no dimension but special constraints
            if (nodeParams.Node is MultiEdgePseudoNode)
            {
                return;
            }
            var edgePart = connectionInfo.EdgePart;
            var waypointArray = (Position[])edgePart.WaypointsAsArray.Clone();
            var atStart = connectionInfo.IsRecursiveLink ? atStartIfRecursiveLink :
                connectionInfo.DoesConnectionStartAtNode == CommonNodeUtilities.AreEqual(nodeParams.Node, connectionInfo.Node);
            var pointCount = waypointArray.Length;
            var waypointIndex = atStart ? 0 : pointCount - 2;
            var orientation = connectionInfo.GetOrientation(waypointIndex);
            var vertical = orientation == Orientation.Vertical;
            if (nodeParams.Orientation != orientation)
            {
                nodeParams = nodeParams.Inverse;
            }
            // A line that already meets the node within its corner margins needs no change. Corner
            // points do not count as inside.
            if (EdgeUtilities.DoesSegmentPointAtNode(waypointArray, nodeParams,
                waypointIndex, orientation, 0, ignoreCornerMargin: false))
            {
                return;
            }

            // prepare information
            var shiftCoordinateOfWaypointToConnect = waypointArray[atStart ? 0 : pointCount - 1].GetShiftCoordinate(vertical);
            double delta;

            // calculate delta
            if (waypointIndex == 0 && firstSegmentDeltaSign == 1 &&
                shiftCoordinateOfWaypointToConnect > nodeParams.BottomOrRightMarginBound_Shift)
            {
                delta = nodeParams.BottomOrRightBound_Shift - shiftCoordinateOfWaypointToConnect + edgePart.ArrowMargin;
            }
            else if (waypointIndex == 0 && firstSegmentDeltaSign == -1 &&
                shiftCoordinateOfWaypointToConnect < nodeParams.TopOrLeftMarginBound_Shift)
            {
                delta = -(shiftCoordinateOfWaypointToConnect - nodeParams.TopOrLeftBound_Shift + edgePart.ArrowMargin);
            }
            else if (waypointIndex == 1 && secondSegmentDeltaSign == 1 &&
                shiftCoordinateOfWaypointToConnect > nodeParams.BottomOrRightMarginBound_Shift)
            {
                delta = nodeParams.BottomOrRightBound_Shift - shiftCoordinateOfWaypointToConnect + edgePart.ArrowMargin;
            }
            else if (waypointIndex == 1 && secondSegmentDeltaSign == -1 &&
                shiftCoordinateOfWaypointToConnect < nodeParams.TopOrLeftMarginBound_Shift)
            {
                delta = -(shiftCoordinateOfWaypointToConnect - nodeParams.TopOrLeftBound_Shift + edgePart.ArrowMargin);
            }
            else
            {
                // Otherwise pull the connection point back to the nearest corner margin bound and
                // record that direction.
                if (shiftCoordinateOfWaypointToConnect > nodeParams.BottomOrRightMarginBound_Shift)
                {
                    delta = nodeParams.BottomOrRightMarginBound_Shift - shiftCoordinateOfWaypointToConnect;
                }
                else
                {
                    delta = nodeParams.TopOrLeftMarginBound_Shift - shiftCoordinateOfWaypointToConnect;
                }
                // remember direction of delta by assigning sign of delta to first/second corner margin constraint value
                if (waypointIndex == 1)
                {
                    secondSegmentDeltaSign = Math.Sign(delta);
                }
                if (waypointIndex == 0)
                {
                    firstSegmentDeltaSign = Math.Sign(delta);
                }
            }
            // shift segment by calculated margins
            ShiftEdgeSegment(connectionInfo, waypointIndex, delta, resolveCrossedWaypoints: false,
                capturedWaypointIndex: null, isPseudoNodeMove: false, checkSubNodeConstraints: true);
        }
        #endregion private methods
    }
}
