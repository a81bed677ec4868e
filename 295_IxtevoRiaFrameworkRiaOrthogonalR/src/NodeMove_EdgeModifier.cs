/*
 * Reroutes the orthogonal edges and sub-nodes attached to a node after it moves or is resized
 * along one orientation, using geometry already gathered per side in NodeConnectionInfos. The two
 * public entry points choose, for each side, a shift pass or a stretch pass. A shift pass slides
 * the connection point along a side that runs parallel to the movement. A stretch pass lengthens
 * or shortens the segment that leaves the node along the movement. Each per-edge handler edits a
 * clone of the connection's directed waypoints, picks a strategy from flags on ConnectionInfo,
 * moves labels to match, and hands the result to CleanAndUpdateEdge, which stores it on the edge
 * part. Sub-nodes are not edited here: a derived RoutingParam is built for each one and given to
 * the routing strategy.
 */
using Ixtevo.RiaFramework.RiaCommonRouting;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
    /// <summary>
    /// Holds no state of its own; every method is static, and all data flows through the
    /// ConnectionInfo objects, the edge parts they reference and the RoutingParam passed in.
    /// </summary>
    internal static class NodeMove_EdgeModifier
    {
        /// <summary>
        /// Runs the edge passes for one orientation of movement. For horizontal movement, the Top
        /// and Bottom sides run parallel to the motion, so their edges are shifted; Left and Right
        /// edges leave the node along the motion, so they are stretched. Vertical movement swaps
        /// the roles. In both branches the shift passes run before the stretch passes. Each pass
        /// reads DX or DY from routingParam and changes edge parts in place; nothing is returned.
        /// </summary>
        public static void RouteAllEdges(IRoutingStrategy routingStrategy, NodeConnectionInfos nodeConnectionInfos, Orientation movementOrientation, RoutingParam routingParam)
        {
            if (movementOrientation == Orientation.Horizontal)
            {
                ShiftAllEdgesOfDirection(routingStrategy, nodeConnectionInfos, Direction.Top, movementOrientation, routingParam);
                ShiftAllEdgesOfDirection(routingStrategy, nodeConnectionInfos, Direction.Bottom, movementOrientation, routingParam);
                StretchAllEdgesOfDirection(routingStrategy, nodeConnectionInfos, Direction.Left, movementOrientation, routingParam);
                StretchAllEdgesOfDirection(routingStrategy, nodeConnectionInfos, Direction.Right, movementOrientation, routingParam);
            }
            else
            {
                StretchAllEdgesOfDirection(routingStrategy, nodeConnectionInfos, Direction.Top, movementOrientation, routingParam);
                StretchAllEdgesOfDirection(routingStrategy, nodeConnectionInfos, Direction.Bottom, movementOrientation, routingParam);
                ShiftAllEdgesOfDirection(routingStrategy, nodeConnectionInfos, Direction.Left, movementOrientation, routingParam);
                ShiftAllEdgesOfDirection(routingStrategy, nodeConnectionInfos, Direction.Right, movementOrientation, routingParam);
            }
        }

        /// <summary>
        /// Mirrors RouteAllEdges for the sub-nodes listed on each side of the node: the sides
        /// parallel to the motion take the shift pass and the other two the stretch pass. Both
        /// passes end in InvokeSubNodeRouting, so they differ only in the relevance check the shift
        /// pass makes before touching a side.
        /// </summary>
        public static void RouteAllSubNodes(IRoutingStrategy routingStrategy, NodeConnectionInfos nodeConnectionInfos, Orientation movementOrientation, RoutingParam routingParam)
        {
            if (movementOrientation == Orientation.Horizontal)
            {
                ShiftAllSubNodesOfDirection(routingStrategy, nodeConnectionInfos, Direction.Top, movementOrientation, routingParam);
                ShiftAllSubNodesOfDirection(routingStrategy, nodeConnectionInfos, Direction.Bottom, movementOrientation, routingParam);
                StretchAllSubNodesOfDirection(routingStrategy, nodeConnectionInfos, Direction.Left, movementOrientation, routingParam);
                StretchAllSubNodesOfDirection(routingStrategy, nodeConnectionInfos, Direction.Right, movementOrientation, routingParam);
            }
            else
            {
                StretchAllSubNodesOfDirection(routingStrategy, nodeConnectionInfos, Direction.Top, movementOrientation, routingParam);
                StretchAllSubNodesOfDirection(routingStrategy, nodeConnectionInfos, Direction.Bottom, movementOrientation, routingParam);
                ShiftAllSubNodesOfDirection(routingStrategy, nodeConnectionInfos, Direction.Left, movementOrientation, routingParam);
                ShiftAllSubNodesOfDirection(routingStrategy, nodeConnectionInfos, Direction.Right, movementOrientation, routingParam);
            }
        }

        /// <summary>
        /// Shift pass for one side. A side whose list is marked NeverAffeceted is left untouched.
        /// Otherwise the list's EdgesShallSlide flag picks one handler for the whole side:
        /// ShiftSlidingEdge or ShiftFixedEdge. The handler runs only while shrinkAffected holds;
        /// when it is false, the loop finishes without changing any edge.
        /// </summary>
        private static void ShiftAllEdgesOfDirection(IRoutingStrategy routingStrategy, NodeConnectionInfos nodeConnectionInfos, Direction edgeDirection, Orientation movementOrientation, RoutingParam routingParam)
        {
            // deltaShift is the node's movement on the chosen axis, for example DX = -12 for a
            // move of 12 units toward smaller X.
            var deltaShift = movementOrientation == Orientation.Horizontal ? routingParam.DX : routingParam.DY;
            var connectionInfoList = nodeConnectionInfos.GetConnectionInfoList(edgeDirection);
            if (connectionInfoList.Relevance == EdgeRelevance.NeverAffeceted)
            {
                return;
            }
            // SimpleMove always counts as shrink-affected. Under any other mode the list's
            // IsShrinkAffected flag decides, and when it is false every edge of the side keeps its
            // current route.
            var shrinkAffected = nodeConnectionInfos.SimplifiedResizeMode == ResizeMode.SimpleMove || connectionInfoList.IsShrinkAffected;
            if (connectionInfoList.EdgesShallSlide)
            {
                foreach (var connectionInfo in connectionInfoList)
                {
                    // A sliding edge whose ActualShift is 0 keeps its connection point and is
                    // skipped entirely, including the cleanup inside ShiftSlidingEdge. The value
                    // -1 passes this test and leads to waypoint insertion there.
                    if (connectionInfo.ActualShift != 0 && shrinkAffected)
                    {
                        ShiftSlidingEdge(connectionInfo, nodeConnectionInfos.SimplifiedResizeMode, deltaShift);
                    }
                }
            }
            else
            {
                foreach (var connectionInfo in connectionInfoList)
                {
                    // Fixed edges are handed over whatever their ActualShift; ShiftFixedEdge works
                    // out by itself how far the connection moves.
                    if (shrinkAffected)
                    {
                        ShiftFixedEdge(connectionInfo, nodeConnectionInfos.SimplifiedResizeMode, deltaShift);
                    }
                }
            }
        }

        /// <summary>
        /// Shift pass for the sub-nodes on one side of the parent. Like the edge shift pass, it
        /// returns early for a NeverAffeceted side. Otherwise each sub-node is routed with the full
        /// movement delta, and InvokeSubNodeRouting derives the sub-node's own offsets from it.
        /// </summary>
        private static void ShiftAllSubNodesOfDirection(IRoutingStrategy routingStrategy, NodeConnectionInfos nodeConnectionInfos, Direction directionOnParentNode, Orientation movementOrientation, RoutingParam routingParam)
        {
            var deltaShift = movementOrientation == Orientation.Horizontal ? routingParam.DX : routingParam.DY;
            var subNodeInfoList = nodeConnectionInfos.GetSubNodeInfoList(directionOnParentNode);
            if (subNodeInfoList.Relevance == EdgeRelevance.NeverAffeceted)
            {
                return;
            }
            foreach (var subNodeConnectionInfo in subNodeInfoList)
            {
                InvokeSubNodeRouting(routingStrategy, subNodeConnectionInfo, movementOrientation, deltaShift, routingParam);
            }
        }

        /// <summary>
        /// Stretch pass for sub-nodes. Unlike the shift variant it makes no relevance check, so
        /// every sub-node listed for the side is passed to InvokeSubNodeRouting with the movement
        /// delta.
        /// </summary>
        private static void StretchAllSubNodesOfDirection(IRoutingStrategy routingStrategy, NodeConnectionInfos nodeConnectionInfos, Direction directionOnParentNode, Orientation movementOrientation, RoutingParam routingParam)
        {
            var deltaStretch = movementOrientation == Orientation.Horizontal ? routingParam.DX : routingParam.DY;
            var subNodeConnectionInfos = nodeConnectionInfos.GetSubNodeInfoList(directionOnParentNode);
            foreach (var subNodeConnectionInfo in subNodeConnectionInfos)
            {
                InvokeSubNodeRouting(routingStrategy, subNodeConnectionInfo, movementOrientation, deltaStretch, routingParam);
            }
        }

        /// <summary>
        /// Stretch pass for the edges on one side. The resize-thumb test depends only on the side
        /// and the simplified resize mode, so it gives the same answer for every connection in the
        /// list: either all edges of the side are stretched by the movement delta or none is.
        /// </summary>
        private static void StretchAllEdgesOfDirection(IRoutingStrategy routingStrategy, NodeConnectionInfos nodeConnectionInfos, Direction edgeDirection, Orientation movementOrientation, RoutingParam routingParam)
        {
            var deltaStretch = movementOrientation == Orientation.Horizontal ? routingParam.DX : routingParam.DY;
            var connectionInfoList = nodeConnectionInfos.GetConnectionInfoList(edgeDirection);
            foreach (var connectionInfo in connectionInfoList)
            {
                if (!EdgeUtilities.DoesEdgeOpposeResizeThumb(edgeDirection, nodeConnectionInfos.SimplifiedResizeMode))
                {
                    StretchFixedEdge(connectionInfo, nodeConnectionInfos.SimplifiedResizeMode, deltaStretch);
                }
            }
        }

        /// <summary>
        /// Moves the node end of a sliding edge along the side it is attached to; edges not marked
        /// ToRoute are left alone. ConnectionInfo selects one of three cases. A resolvable second
        /// segment collapses the edge to two waypoints. A positive ActualShift offsets the first
        /// two waypoints by that amount. An ActualShift of -1 inserts waypoints through a helper.
        /// Every call that passes the first return ends in CleanAndUpdateEdge, including
        /// ActualShift values that match no case; those keep the cloned waypoints unchanged.
        /// </summary>
        private static void ShiftSlidingEdge(ConnectionInfo connectionInfo, ResizeMode resizeMode, double deltaShift)
        {
            if (connectionInfo.EdgeRoutingMode != EdgeRoutingMode.ToRoute)
            {
                return;
            }
            // Recursive links refresh their directed waypoints first, so the clone taken below
            // starts from the edge part's current geometry.
            if (connectionInfo.IsRecursiveLink)
            {
                connectionInfo.UpdateDirectedWaypoints();
            }
            var edgePart = connectionInfo.EdgePart;
            var movingNode = connectionInfo.Node;
            // All edits go to this clone; they reach the edge part only through CleanAndUpdateEdge
            // at the end.
            var waypoints = (Position[])connectionInfo.DirectedWaypoints.Clone();
            // The connection's orientation, not the movement's, decides which coordinate counts as
            // the shift coordinate for both sets of node parameters.
            var orientation = connectionInfo.IsHorizontal ? Orientation.Horizontal : Orientation.Vertical;
            var fixedNodeParams = new NodeParameters(connectionInfo.OtherNode, orientation, resizeMode);
            var nodeToMoveParams = new NodeParameters(movingNode, orientation, resizeMode);
            // The first argument is the shift delta and the second the stretch delta, so here the
            // node is displaced only along the side. The stretch handler calls the same method
            // with the pair reversed.
            var movingNodeParamsAfterMove = nodeToMoveParams.GetNodeParametersAfterMove(deltaShift, 0);
            Position nodeDelta;
            if (connectionInfo.CanResolveSecondSegment)
            {
                waypoints = ResolveSecondSegment(connectionInfo, movingNodeParamsAfterMove, deltaShift, waypoints);
            }
            else if (connectionInfo.ActualShift > 0)
            {
                // The connection moves by ActualShift, with the sign taken from the movement.
                // ActualShift 5 with deltaShift -12 gives -5, so the connection point and the next
                // waypoint both move 5 units toward smaller coordinates and the first segment
                // stays straight.
                var modifyCoordinate = connectionInfo.ActualShift * Math.Sign(deltaShift);
                waypoints[0].OffsetShiftCoordinate(modifyCoordinate, connectionInfo.IsHorizontal);
                waypoints[1].OffsetShiftCoordinate(modifyCoordinate, connectionInfo.IsHorizontal);
                // Three conditions must hold together: ConnectionInfo has a usable fixed-end
                // coordinate (not NaN), the edge wants its second segment resolved, and a trivial
                // edge is not possible. Then the last waypoint, at the other node, is moved to
                // that coordinate as well.
                var needSnewDefault = !double.IsNaN(connectionInfo.NewCoordinateAtFixedNode) && connectionInfo.WantsToResolveSecondSegment && connectionInfo.TrivialEdgeNotPossible;
                if (needSnewDefault)
                {
                    waypoints[waypoints.Length - 1].SetShiftCoordinate(connectionInfo.NewCoordinateAtFixedNode, connectionInfo.IsHorizontal);
                }
                var isConnectionAtTheStartNode = connectionInfo.DoesConnectionStartAtNode;
                // The edge label follows only when it sits on the segment touching the moving
                // node. That is segment 0 when the connection starts at the node, and otherwise
                // the last segment, whose index is the waypoint count minus two (3 for five
                // waypoints).
                if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Edge))
                {
                    var segIndex = edgePart.Edge.EdgeLabelSegmentIndex;
                    if ((isConnectionAtTheStartNode && segIndex == 0) ||
                        (!isConnectionAtTheStartNode && segIndex == waypoints.Length - 2))
                    {
                        CommonLabelUtilities.OffsetLabelShiftCoordinate(edgePart, LabelType.Edge, modifyCoordinate,
                            connectionInfo.IsHorizontal);
                    }
                }
                // When the connection starts at the node, the target cardinality sits at the far
                // end. If that end was just moved to the new fixed coordinate, the label is reset
                // to its default. Otherwise it is offset only when it belongs to the moving end,
                // or when the edge has just two waypoints, since both of those were offset.
                if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.TargetCardinality))
                {
                    if (isConnectionAtTheStartNode && needSnewDefault)
                    {
                        LabelUtilties.SetLabelToDefaultPosition(waypoints, connectionInfo, LabelType.TargetCardinality);
                    }
                    else
                    {
                        if (!isConnectionAtTheStartNode || waypoints.Length == 2)
                        {
                            CommonLabelUtilities.OffsetLabelShiftCoordinate(edgePart, LabelType.TargetCardinality,
                                modifyCoordinate, connectionInfo.IsHorizontal);
                        }
                    }
                }
                // Same rule as for the target cardinality, with the two ends swapped.
                if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.SourceCardinality))
                {
                    if (!isConnectionAtTheStartNode && needSnewDefault)
                    {
                        LabelUtilties.SetLabelToDefaultPosition(waypoints, connectionInfo, LabelType.SourceCardinality);
                    }
                    else
                    {
                        if (isConnectionAtTheStartNode || waypoints.Length == 2)
                        {
                            CommonLabelUtilities.OffsetLabelShiftCoordinate(edgePart, LabelType.SourceCardinality,
                                modifyCoordinate, connectionInfo.IsHorizontal);
                        }
                    }
                }
                // Source and Target labels are offset by the same amount whichever end moved.
                if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Source))
                {
                    CommonLabelUtilities.OffsetLabelShiftCoordinate(edgePart, LabelType.Source, modifyCoordinate,
                        connectionInfo.IsHorizontal);
                }
                if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Target))
                {
                    CommonLabelUtilities.OffsetLabelShiftCoordinate(edgePart, LabelType.Target, modifyCoordinate,
                        connectionInfo.IsHorizontal);
                }
            }
            else if (connectionInfo.ActualShift == -1)
            {
                // An ActualShift of -1 selects waypoint insertion instead of an offset.
                // Constrained shifts go to the two sub-node helpers. A trivial edge to a
                // multi-edge pseudo node gets a third waypoint. Connections where either node is
                // tiny use the tiny-node helpers. Everything else, including a non-trivial edge to
                // a pseudo node that is not constrained, gets a fillet from AddWaypointAtNode.
                if (connectionInfo.IsShiftConstrained)
                {
                    if (connectionInfo.IsTrivial)
                    {
                        // A trivial edge has no bend to move, so two waypoints are inserted to
                        // form a step; a non-trivial edge only has its first segment moved
                        // sideways.
                        waypoints = AddWaypointsAtSubNode(connectionInfo, deltaShift);
                    }
                    else
                    {
                        waypoints = ShiftAtSubNode(connectionInfo, deltaShift);
                    }
                }
                else if (connectionInfo.OtherNode is MultiEdgePseudoNode && connectionInfo.IsTrivial)
                {
                    waypoints = AddWaypointAtPseudoNode(connectionInfo, deltaShift);
                }
                else if (connectionInfo.Node.IsTinyNode || connectionInfo.OtherNode.IsTinyNode)
                {
                    if (connectionInfo.IsTrivial)
                    {
                        waypoints = AddWaypointsAtTinyNode(connectionInfo, movingNodeParamsAfterMove, deltaShift);
                    }
                    else
                    {
                        waypoints = AddWaypointAtNode(connectionInfo, movingNodeParamsAfterMove, deltaShift, resizeMode);
                    }
                }
                else
                {
                    waypoints = AddWaypointAtNode(connectionInfo, movingNodeParamsAfterMove, deltaShift, resizeMode);
                }
            }
            // nodeDelta carries the movement as a shift along the connection's orientation;
            // CleanAndUpdateEdge passes it to the cleaner together with the node's parameters
            // after the move.
            nodeDelta = new Position();
            nodeDelta.SetShiftCoordinate(deltaShift, connectionInfo.IsHorizontal);
            CleanAndUpdateEdge(waypoints, connectionInfo,
                nodeToMoveParams, movingNodeParamsAfterMove, resizeMode,
                nodeDelta, fixedNodeParams);
        }

        /// <summary>
        /// Builds a stepped route for a constrained, trivial connection at a sub-node. The waypoint
        /// at the node is duplicated twice at the front. The first two entries get the new shift
        /// coordinate ConnectCoordinate + deltaShift. The two middle entries share a stretch
        /// coordinate halfway between the new first waypoint and the old far waypoint. A two-point
        /// edge thus becomes a four-point Z shape.
        /// </summary>
        private static Position[] AddWaypointsAtSubNode(ConnectionInfo connectionInfo, double deltaShift)
        {
            var sc = connectionInfo.ConnectCoordinate + deltaShift;
            var waypointsClone = connectionInfo.DirectedWaypoints;
            var result = new List<Position>(waypointsClone);
            // The orientation comes from the segment at the node: index 0 when the connection
            // starts there, otherwise the last segment (count minus two).
            var isHorizontal =
                EdgeUtilities.GetOrientation(connectionInfo,
                    connectionInfo.DoesConnectionStartAtNode ? 0 : waypointsClone.Length - 2) ==
                Orientation.Horizontal;
            // After both inserts the list reads copy, copy, old first, old second, so index 3
            // below is the original second waypoint.
            result.Insert(0, result[0].Clone());
            result.Insert(0, result[0].Clone());
            result[0].SetShiftCoordinate(sc, isHorizontal);
            result[1].SetShiftCoordinate(sc, isHorizontal);
            var sh0 = result[0].GetStretchCoordinate(isHorizontal);
            var sh3 = result[3].GetStretchCoordinate(isHorizontal);
            // Math.Round defaults to rounding half to even, so stretch coordinates 10 and 31 give
            // a midpoint of 20.5 and a jog at 20, not 21.
            var st1 = Math.Round((sh0 + sh3) / 2);
            result[1].SetStretchCoordinate(st1, isHorizontal);
            result[2].SetStretchCoordinate(st1, isHorizontal);
            return result.ToArray();
        }

        /// <summary>
        /// For a constrained, non-trivial connection, the waypoint at the node and the next one
        /// both move to ConnectCoordinate + deltaShift. The first segment shifts sideways and the
        /// waypoint count stays the same. The orientation is read from the segment at the node, as
        /// in AddWaypointsAtSubNode.
        /// </summary>
        private static Position[] ShiftAtSubNode(ConnectionInfo connectionInfo, double deltaShift)
        {
            var sc = connectionInfo.ConnectCoordinate + deltaShift;
            var waypointsClone = connectionInfo.DirectedWaypoints;
            var result = new List<Position>(waypointsClone);
            var isHorizontal =
                EdgeUtilities.GetOrientation(connectionInfo,
                    connectionInfo.DoesConnectionStartAtNode ? 0 : waypointsClone.Length - 2) ==
                Orientation.Horizontal;
            result[0].SetShiftCoordinate(sc, isHorizontal);
            result[1].SetShiftCoordinate(sc, isHorizontal);
            return result.ToArray();
        }

        /// <summary>
        /// Stores new directed waypoints on the edge part. The cleaner first trims parts made
        /// obsolete by the node's new position. The handlers treat index 0 as the node end, so a
        /// connection that does not start at the node is reversed before storing.
        /// UpdateDirectedWaypoints then rebuilds the directed view, so any later read of
        /// DirectedWaypoints sees the stored result.
        /// </summary>
        private static void CleanAndUpdateEdge(Position[] directedWaypoints, ConnectionInfo connectionInfo,
            NodeParameters nodeToMoveParams, NodeParameters movingNodeParamsAfterMove, ResizeMode resizeMode,
            Position nodeDelta, NodeParameters fixedNodeParams)
        {
            var shouldSkip = connectionInfo.IsRecursiveLink && connectionInfo.DoesConnectionStartAtNode;
            directedWaypoints = Cleaner.RemoveObsoleteEdgePart(directedWaypoints, movingNodeParamsAfterMove, connectionInfo, shouldSkip, null, false,
                nodeDelta, resizeMode);
            // A second trim runs only when the nodes overlapped before the move and no longer do.
            // The array is reversed so the cleaner works from the fixed node's end, with the
            // opposite skip flag, and is then reversed back. Nodes that still overlap, or never
            // did, keep the result of the first trim.
            if (NodeUtilities.DoNodesOverlap(nodeToMoveParams, fixedNodeParams) &&
                !NodeUtilities.DoNodesOverlap(movingNodeParamsAfterMove, fixedNodeParams))
            {
                directedWaypoints = directedWaypoints.GetReverseArray();
                directedWaypoints = Cleaner.RemoveObsoleteEdgePart(directedWaypoints, fixedNodeParams, connectionInfo, !shouldSkip, null);
                directedWaypoints = directedWaypoints.GetReverseArray();
            }
            if (!connectionInfo.DoesConnectionStartAtNode)
            {
                directedWaypoints = directedWaypoints.GetReverseArray();
            }
            connectionInfo.EdgePart.WaypointsAsArray = directedWaypoints;
            connectionInfo.UpdateDirectedWaypoints();
            // When a regular node connects to a multi-edge pseudo node, the stored edge part is
            // pruned once more.
            if (!(nodeToMoveParams.Node is MultiEdgePseudoNode) &&
                fixedNodeParams.Node is MultiEdgePseudoNode)
            {
                Cleaner.RemoveObsoleteWaypoints(connectionInfo.EdgePart);
            }
        }

        /// <summary>
        /// Moves the node end of an edge whose side does not slide; edges not marked ToRoute are
        /// skipped. A moving pseudo node, and a tiny node whose second segment cannot be resolved,
        /// hand the segment at the node to EdgeMove_EdgeModifier.ShiftEdgeSegment and return
        /// without reaching CleanAndUpdateEdge. Other nodes get their first two waypoints offset by
        /// a clamped or ActualShift-based amount. Labels follow, and the result is cleaned and
        /// stored.
        /// </summary>
        private static void ShiftFixedEdge(ConnectionInfo connectionInfo, ResizeMode resizeMode, double deltaShift)
        {
            if (connectionInfo.EdgeRoutingMode != EdgeRoutingMode.ToRoute)
            {
                return;
            }
            if (connectionInfo.IsRecursiveLink)
            {
                connectionInfo.UpdateDirectedWaypoints();
            }
            var edgePart = connectionInfo.EdgePart;
            var movingNode = connectionInfo.Node;
            var waypoints = (Position[])connectionInfo.DirectedWaypoints.Clone();
            int waypointsLength = waypoints.Length;
            var isNodeStartingPoint = connectionInfo.DoesConnectionStartAtNode;
            if (movingNode is MultiEdgePseudoNode)
            {
                // When the connection starts at the node, the node end is the first waypoint and
                // first segment. Otherwise it is the last waypoint (count minus one) and the last
                // segment (count minus two).
                var fixedSegmentIndex = isNodeStartingPoint ? 0 : waypointsLength - 1;
                var movingSegmentIndex = isNodeStartingPoint ? 0 : waypointsLength - 2;
                EdgeMove_EdgeModifier.ShiftEdgeSegment(connectionInfo, movingSegmentIndex, deltaShift, false, fixedSegmentIndex,
                    true, false);
                return;
            }
            var orientation = connectionInfo.IsHorizontal ? Orientation.Horizontal : Orientation.Vertical;

            var fixedNodeParams = new NodeParameters(connectionInfo.OtherNode, orientation, resizeMode);
            var nodeToMoveParams = new NodeParameters(movingNode, orientation, resizeMode);
            var movingNodeParamsAfterMove = nodeToMoveParams.GetNodeParametersAfterMove(deltaShift, 0);

            // A resolvable second segment takes precedence over the tiny-node delegation below.
            if (connectionInfo.CanResolveSecondSegment)
            {
                waypoints = ResolveSecondSegment(connectionInfo, movingNodeParamsAfterMove, deltaShift, waypoints);
            }
            else
            {
                if (movingNode.IsTinyNode)
                {
                    var fixedSegmentIndex = isNodeStartingPoint ? 0 : waypointsLength - 1;
                    var movingSegmentIndex = isNodeStartingPoint ? 0 : waypointsLength - 2;
                    EdgeMove_EdgeModifier.ShiftEdgeSegment(connectionInfo, movingSegmentIndex, deltaShift, false, fixedSegmentIndex,
                        false, true, false);
                    return;
                }
                double modifyCoordinate;
                // When the edge wants its second segment resolved but cannot become trivial, the
                // full deltaShift is used, clamped so the connection stays within the moving
                // node's margin bounds after the move. The third waypoint is then set to
                // NewCoordinateAtFixedNode, so this path needs at least three waypoints.
                if (connectionInfo.WantsToResolveSecondSegment &&
                    connectionInfo.TrivialEdgeNotPossible)
                {
                    modifyCoordinate = deltaShift;
                    if (!connectionInfo.IsNodeTinyNode && !connectionInfo.IsOtherNodeTinyNode)
                    {
                        var fixedSideCoordinate = waypoints[0].GetShiftCoordinate(connectionInfo.IsHorizontal);
                        var newMovingSideCoordinate = waypoints[0].GetShiftCoordinate(connectionInfo.IsHorizontal) + deltaShift;
                        // Example: a connection at 100, deltaShift 30 and a bottom or right margin
                        // bound of 120 after the move give 130, past the bound, so
                        // modifyCoordinate becomes 20 and the waypoint lands on 120.
                        if (newMovingSideCoordinate > movingNodeParamsAfterMove.BottomOrRightMarginBound_Shift)
                        {
                            modifyCoordinate = movingNodeParamsAfterMove.BottomOrRightMarginBound_Shift - fixedSideCoordinate;
                        }
                        else if (newMovingSideCoordinate < movingNodeParamsAfterMove.TopOrLeftMarginBound_Shift)
                        {
                            modifyCoordinate = -(fixedSideCoordinate - movingNodeParamsAfterMove.TopOrLeftMarginBound_Shift);
                        }
                    }
                    waypoints[0].OffsetShiftCoordinate(modifyCoordinate, connectionInfo.IsHorizontal);
                    waypoints[1].OffsetShiftCoordinate(modifyCoordinate, connectionInfo.IsHorizontal);
                    waypoints[2].SetShiftCoordinate(connectionInfo.NewCoordinateAtFixedNode, connectionInfo.IsHorizontal);
                }
                else
                {
                    // Otherwise the move is ActualShift in the direction of deltaShift when the
                    // edge wants its second segment resolved, and the whole deltaShift when it
                    // does not.
                    modifyCoordinate = connectionInfo.WantsToResolveSecondSegment ? connectionInfo.ActualShift * Math.Sign(deltaShift) : deltaShift;
                    waypoints[0].OffsetShiftCoordinate(modifyCoordinate, connectionInfo.IsHorizontal);
                    waypoints[1].OffsetShiftCoordinate(modifyCoordinate, connectionInfo.IsHorizontal);
                }
                // Labels at the node end move as far as the waypoints did. The edge label moves
                // only when it is visible on the segment at the node, and each cardinality only at
                // its own end.
                if (LabelUtilties.IsEdgeLabelVisibleAtSegment(connectionInfo, isNodeStartingPoint ? 0 : waypointsLength - 2))
                {
                    CommonLabelUtilities.OffsetLabelShiftCoordinate(edgePart, LabelType.Edge, modifyCoordinate, connectionInfo.IsHorizontal);
                }
                if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.SourceCardinality) && isNodeStartingPoint)
                {
                    CommonLabelUtilities.OffsetLabelShiftCoordinate(edgePart, LabelType.SourceCardinality, modifyCoordinate, connectionInfo.IsHorizontal);
                }
                if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.TargetCardinality) && !isNodeStartingPoint)
                {
                    CommonLabelUtilities.OffsetLabelShiftCoordinate(edgePart, LabelType.TargetCardinality, modifyCoordinate, connectionInfo.IsHorizontal);
                }
                // Source and Target labels are skipped only when the moving node is a multi-edge
                // pseudo node and the edge is not trivial.
                var isMultiEdgeLabel = !(connectionInfo.Node is MultiEdgePseudoNode) || connectionInfo.IsTrivial;
                if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Source) && isMultiEdgeLabel)
                {
                    CommonLabelUtilities.OffsetLabelShiftCoordinate(edgePart, LabelType.Source, modifyCoordinate, connectionInfo.IsHorizontal);
                }
                if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Target) && isMultiEdgeLabel)
                {
                    CommonLabelUtilities.OffsetLabelShiftCoordinate(edgePart, LabelType.Target, modifyCoordinate, connectionInfo.IsHorizontal);
                }
                // MoveEdgeLabelIfNecessary is given the segment next to the one at the node: index
                // 1 from the start, or the count minus three from the end.
                LabelUtilties.MoveEdgeLabelIfNecessary(waypoints, connectionInfo, deltaShift, isNodeStartingPoint ? 1 : waypoints.Length - 3, true);
            }
            var nodeDelta = new Position();
            nodeDelta.SetShiftCoordinate(deltaShift, connectionInfo.IsHorizontal);
            CleanAndUpdateEdge(waypoints, connectionInfo, nodeToMoveParams, movingNodeParamsAfterMove, resizeMode, nodeDelta, fixedNodeParams);
        }

        /// <summary>
        /// Reduces the edge to its first two waypoints, producing a straight two-point edge. Both
        /// move by ActualShift in the direction of deltaShift, limited by a stop coordinate taken
        /// from the moving node's margin bounds after the move. The second waypoint takes
        /// NewCoordinateAtFixedNode as its stretch coordinate. The edge label and the far-end
        /// cardinality are reset to defaults for the new shape. The node-end cardinality is offset
        /// by the same amount as the waypoints.
        /// </summary>
        private static Position[] ResolveSecondSegment(ConnectionInfo ci, NodeParameters movingNodeParamsAfterMove, double deltaShift, Position[] waypointsClone)
        {
            var edge = ci.EdgePart.Edge;
            var modifyCoordinate = ci.ActualShift * Math.Sign(deltaShift);
            var waypoints = new Position[2];
            waypoints[0] = new Position(waypointsClone[0].X, waypointsClone[0].Y);
            waypoints[1] = new Position(waypointsClone[1].X, waypointsClone[1].Y);
            var currentCoordinate = waypoints[0].GetShiftCoordinate(ci.IsHorizontal);
            var nextCoordinate = currentCoordinate + modifyCoordinate;
            // For a positive move the stop is the larger of the target and the top or left margin
            // bound. For a negative move it is the smaller of the target and the bottom or right
            // margin bound. Example: current 50, ActualShift 10, deltaShift +8 and a top or left
            // margin bound of 65 give a target of 60, a stop of 65 and a final move of 15.
            var coordinateToStop = Math.Sign(deltaShift) > 0
                ? Math.Max(nextCoordinate, movingNodeParamsAfterMove.TopOrLeftMarginBound_Shift)
                : Math.Min(nextCoordinate, movingNodeParamsAfterMove.BottomOrRightMarginBound_Shift);
            if (nextCoordinate != coordinateToStop)
            {
                modifyCoordinate = coordinateToStop - currentCoordinate;
            }
            waypoints[0].OffsetShiftCoordinate(modifyCoordinate, ci.IsHorizontal);
            waypoints[1].OffsetShiftCoordinate(modifyCoordinate, ci.IsHorizontal);
            waypoints[1].SetStretchCoordinate(ci.NewCoordinateAtFixedNode, ci.IsHorizontal);
            var labelDelta = new Position();
            labelDelta.SetShiftCoordinate(deltaShift, ci.IsHorizontal);
            LabelUtilties.SetLabelToDefaultPosition(waypoints, ci, LabelType.Edge);
            if (ci.DoesConnectionStartAtNode)
            {
                CommonLabelUtilities.OffsetLabelShiftCoordinate(edge, LabelType.SourceCardinality, modifyCoordinate, ci.IsHorizontal);
            }
            else
            {
                LabelUtilties.SetLabelToDefaultPosition(waypoints, ci, LabelType.SourceCardinality);
            }
            if (!ci.DoesConnectionStartAtNode)
            {
                CommonLabelUtilities.OffsetLabelShiftCoordinate(edge, LabelType.TargetCardinality, modifyCoordinate, ci.IsHorizontal);
            }
            else
            {
                LabelUtilties.SetLabelToDefaultPosition(waypoints, ci, LabelType.TargetCardinality);
            }
            return waypoints;
        }

        /// <summary>
        /// Rebuilds the first segment of a stretched edge from coordinates precomputed on the
        /// ConnectionInfo, read with the connection's orientation inverted. With ResolveBothEnds
        /// the edge becomes two fresh waypoints, and the far one gets NewCoordinateAtFixedNode.
        /// Otherwise the existing waypoints are kept, usually minus the first, and the new first
        /// waypoint is aligned with its neighbour. Labels are then reset or offset to fit the new
        /// shape.
        /// </summary>
        private static Position[] ResolveFirstSegment(Position[] directedWaypoints, ConnectionInfo connectionInfo, double deltaStretch, ResizeMode resizeMode)
        {
            var edgePart = connectionInfo.EdgePart;
            var edge = edgePart.Edge;
            // diffFromDefault is taken before any change. A new shift coordinate of 40 against 34
            // on the second waypoint gives 6, which later offsets a far-end cardinality on a
            // two-point result.
            var diffFromDefault = connectionInfo.ResolveFirstSegment_NewShiftCoordinate - directedWaypoints[1].GetShiftCoordinate(!connectionInfo.IsHorizontal);
            // A three-waypoint edge to a multi-edge pseudo node keeps its first waypoint and moves
            // it instead of dropping it.
            var ignoreFirstWaypoint = connectionInfo.OtherNode is MultiEdgePseudoNode && directedWaypoints.Length == 3;
            var resultList = !connectionInfo.ResolveBothEnds
                ? new List<Position>(directedWaypoints)
                : new List<Position> { new Position(), new Position() };
            // Dropping the first waypoint makes the old second waypoint the new connection point,
            // which takes both precomputed coordinates below.
            if (!connectionInfo.ResolveBothEnds && !ignoreFirstWaypoint)
            {
                resultList.RemoveAt(0);
            }
            resultList[0].SetStretchCoordinate(connectionInfo.ResolveFirstSegment_NewStretchCoordinate, !connectionInfo.IsHorizontal);
            resultList[0].SetShiftCoordinate(connectionInfo.ResolveFirstSegment_NewShiftCoordinate, !connectionInfo.IsHorizontal);
            // When the first waypoint was kept, the second also copies the third's stretch
            // coordinate, so the second and third points stay aligned on that axis.
            if (ignoreFirstWaypoint)
            {
                resultList[1].SetShiftCoordinate(connectionInfo.ResolveFirstSegment_NewShiftCoordinate, !connectionInfo.IsHorizontal);
                resultList[1].SetStretchCoordinate(resultList[2].GetStretchCoordinate(!connectionInfo.IsHorizontal), !connectionInfo.IsHorizontal);
            }
            else
            {
                resultList[1].SetShiftCoordinate(connectionInfo.ResolveFirstSegment_NewShiftCoordinate, !connectionInfo.IsHorizontal);
            }

            // For ResolveBothEnds the second fresh point has no earlier geometry, so its stretch
            // coordinate comes from NewCoordinateAtFixedNode.
            if (connectionInfo.ResolveBothEnds)
            {
                resultList[1].SetStretchCoordinate(connectionInfo.NewCoordinateAtFixedNode, !connectionInfo.IsHorizontal);
            }

            var labelDelta = new Position();
            labelDelta.SetStretchCoordinate(deltaStretch, connectionInfo.IsHorizontal);

            var outputWaypoints = resultList.ToArray();
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Edge))
            {
                LabelUtilties.SetLabelToDefaultPosition(outputWaypoints, connectionInfo, LabelType.Edge);
            }
            // A cardinality at the node end is reset using the stretch delta and the resize mode.
            // A cardinality at the far end is reset when both ends were rebuilt, or offset by
            // diffFromDefault when only two waypoints remain; otherwise it stays where it is.
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.SourceCardinality))
            {
                if (connectionInfo.DoesConnectionStartAtNode)
                {
                    LabelUtilties.SetLabelToDefaultPosition(outputWaypoints, connectionInfo, LabelType.SourceCardinality, labelDelta, resizeMode);
                }
                else if (connectionInfo.ResolveBothEnds)
                {
                    LabelUtilties.SetLabelToDefaultPosition(outputWaypoints, connectionInfo, LabelType.SourceCardinality);
                }
                else if (outputWaypoints.Length == 2)
                {
                    CommonLabelUtilities.OffsetLabelShiftCoordinate(edge, LabelType.SourceCardinality, diffFromDefault, !connectionInfo.IsHorizontal);
                }
            }
            // Same rule as for the source cardinality, with the ends swapped.
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.TargetCardinality))
            {
                if (!connectionInfo.DoesConnectionStartAtNode)
                {
                    LabelUtilties.SetLabelToDefaultPosition(outputWaypoints, connectionInfo, LabelType.TargetCardinality, labelDelta, resizeMode);
                }
                else if (connectionInfo.ResolveBothEnds)
                {
                    LabelUtilties.SetLabelToDefaultPosition(outputWaypoints, connectionInfo, LabelType.TargetCardinality);
                }
                else if (outputWaypoints.Length == 2)
                {
                    CommonLabelUtilities.OffsetLabelShiftCoordinate(edge, LabelType.TargetCardinality, diffFromDefault, !connectionInfo.IsHorizontal);
                }
            }
            // Source and Target labels are always reset to their defaults on the new waypoints.
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Source))
            {
                LabelUtilties.SetLabelToDefaultPosition(outputWaypoints, connectionInfo, LabelType.Source, labelDelta, resizeMode);
            }
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Target))
            {
                LabelUtilties.SetLabelToDefaultPosition(outputWaypoints, connectionInfo, LabelType.Target, labelDelta, resizeMode);
            }
            return outputWaypoints;
        }

        /// <summary>
        /// Stretches or shrinks the segment at the node along the movement; edges not marked
        /// ToRoute are skipped. A resolvable first segment is rebuilt by ResolveFirstSegment. A
        /// tiny moving node goes through StretchFirstSegmentAtTinyNode. Every other edge just has
        /// its first waypoint moved by StretchFirstSegment. The result is stored through
        /// CleanAndUpdateEdge. For a multi-edge pseudo node, a last pass removes waypoints the
        /// stretch may have paired unnecessarily.
        /// </summary>
        private static void StretchFixedEdge(ConnectionInfo connectionInfo, ResizeMode resizeMode, double deltaStretch)
        {
            if (connectionInfo.EdgeRoutingMode != EdgeRoutingMode.ToRoute)
            {
                return;
            }
            if (connectionInfo.IsRecursiveLink)
            {
                connectionInfo.UpdateDirectedWaypoints();
            }

            var edgePart = connectionInfo.EdgePart;
            var movingNode = connectionInfo.Node;
            var waypoints = (Position[])connectionInfo.DirectedWaypoints.Clone();
            var orientation = connectionInfo.IsHorizontal ? Orientation.Horizontal : Orientation.Vertical;
            var fixedNodeParams = new NodeParameters(connectionInfo.OtherNode, orientation, resizeMode);
            var nodeToMoveParams = new NodeParameters(movingNode, orientation, resizeMode);
            // The node is displaced along the stretch coordinate only, the reverse of the pair
            // used by the shift handlers.
            var movingNodeParamsAfterMove = nodeToMoveParams.GetNodeParametersAfterMove(0, deltaStretch);

            if (connectionInfo.CanResolveFirstSegment)
            {
                waypoints = ResolveFirstSegment(waypoints, connectionInfo, deltaStretch, resizeMode);
            }
            else if (connectionInfo.Node.IsTinyNode)
            {
                waypoints = StretchFirstSegmentAtTinyNode(waypoints, connectionInfo, fixedNodeParams, movingNodeParamsAfterMove, deltaStretch);
            }
            else
            {
                waypoints = StretchFirstSegment(waypoints, connectionInfo, deltaStretch);
            }

            var nodeDelta = new Position();
            nodeDelta.SetStretchCoordinate(deltaStretch, connectionInfo.IsHorizontal);
            CleanAndUpdateEdge(waypoints, connectionInfo,
                nodeToMoveParams, movingNodeParamsAfterMove, resizeMode,
                nodeDelta, fixedNodeParams);

            // Only a moving multi-edge pseudo node reaches the fork cleanup. It works on the edge
            // part as stored by CleanAndUpdateEdge.
            var pseudoNode = movingNode as MultiEdgePseudoNode;
            if (pseudoNode == null)
            {
                return;
            }
            // forkIndex stays -1 unless this edge part is the pseudo node's shared part. A fork at
            // 0 marks the first waypoint as undesired, and a positive fork marks the start of the
            // last segment. With -1, both indices go to the cleaner as -1.
            var sharedPart = pseudoNode.ParentSharedPart;
            var forkIndex = -1;
            if (edgePart == sharedPart)
            {
                forkIndex = sharedPart.ForkIndex;
            }
            var undesiredWaypoint = -1;
            if (forkIndex == 0)
            {
                undesiredWaypoint = 0;
            }
            else if (forkIndex > 0)
            {
                undesiredWaypoint = edgePart.WaypointsAsArray.Length - 2; //NOTE:last segment
            }
            //NOTE: In the case of stretching the first segment waypoints can be paired unnecessarily
            Cleaner.RemoveObsoleteWaypoints(edgePart, undesiredWaypoint, forkIndex);
        }

        /// <summary>
        /// Default stretch: the first waypoint, at the node, moves by deltaStretch along the
        /// stretch coordinate, which lengthens or shortens the first segment without adding bends.
        /// For a recursive link, the next two waypoints move with it when the connection starts at
        /// the node or the edge has more than four waypoints. Node-end cardinalities and, for
        /// regular nodes, Source and Target labels move by the same delta.
        /// </summary>
        private static Position[] StretchFirstSegment(Position[] directedWaypoints, ConnectionInfo connectionInfo, double deltaStretch)
        {
            var edgePart = connectionInfo.EdgePart;
            var waypointsClone = (Position[])directedWaypoints.Clone();
            waypointsClone[0].OffsetStretchCoordinate(deltaStretch, connectionInfo.IsHorizontal);
            if (connectionInfo.IsRecursiveLink)
            {
                if (connectionInfo.DoesConnectionStartAtNode || directedWaypoints.Length > 4)
                {
                    waypointsClone[1].OffsetStretchCoordinate(deltaStretch, connectionInfo.IsHorizontal);
                    waypointsClone[2].OffsetStretchCoordinate(deltaStretch, connectionInfo.IsHorizontal);
                }
            }
            var isNodeStartingPoint = connectionInfo.DoesConnectionStartAtNode;
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.SourceCardinality) && isNodeStartingPoint)
            {
                CommonLabelUtilities.OffsetLabelStretchCoordinate(edgePart, LabelType.SourceCardinality, deltaStretch, connectionInfo.IsHorizontal);
            }
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.TargetCardinality) && !isNodeStartingPoint)
            {
                CommonLabelUtilities.OffsetLabelStretchCoordinate(edgePart, LabelType.TargetCardinality, deltaStretch, connectionInfo.IsHorizontal);
            }
            var isMultiEdgeLabel = !(connectionInfo.Node is MultiEdgePseudoNode);
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Source) && isMultiEdgeLabel)
            {
                CommonLabelUtilities.OffsetLabelStretchCoordinate(edgePart, LabelType.Source, deltaStretch, connectionInfo.IsHorizontal);
            }
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Target) && isMultiEdgeLabel)
            {
                CommonLabelUtilities.OffsetLabelStretchCoordinate(edgePart, LabelType.Target, deltaStretch, connectionInfo.IsHorizontal);
            }
            // The edge label is checked against the segment at the node: index 0 from the start,
            // or the count minus two from the end.
            LabelUtilties.MoveEdgeLabelIfNecessary(waypointsClone, connectionInfo, deltaStretch, isNodeStartingPoint ? 0 : waypointsClone.Length - 2, true);
            return waypointsClone;
        }

        /// <summary>
        /// Adds a fillet waypoint at the moving node, so a connection that cannot slide leaves the
        /// node around a corner. The fillet sits on the node's bound on the side away from the
        /// movement, at NewCoordinateAtMovingNode on the stretch axis. The old connection point is
        /// aligned with it, and the next bend moves to nextPosition, so the edge gains one
        /// waypoint. Labels then shift by the distance the bend moved, or are reset when they
        /// belong to the moving end.
        /// </summary>
        public static Position[] AddWaypointAtNode(ConnectionInfo shiftedConnectionInfo, NodeParameters nodeParams, double deltaShift, ResizeMode resizeMode)
        {
            var waypointsClone = shiftedConnectionInfo.DirectedWaypoints;
            var waypoints = new List<Position>(waypointsClone);
            var orientation = EdgeUtilities.GetOrientation(shiftedConnectionInfo, shiftedConnectionInfo.DoesConnectionStartAtNode ? 0 : waypointsClone.Length - 2);
            var isHorizontal = orientation == Orientation.Horizontal;
            var currentPosition = waypointsClone[0].GetShiftCoordinate(isHorizontal);

            // Node parameters built for the other orientation are flipped, so the Shift bounds
            // refer to the same axis as the segment at the node.
            if (nodeParams.Orientation != orientation)
            {
                nodeParams = nodeParams.Inverse;
            }
            // With deltaShift 0 the fillet goes on the top or left bound. Math.Sign then gives 0,
            // so the bend starts exactly on that bound, and Math.Max is used as the limit.
            var filletBasePosition = deltaShift < 0 ? nodeParams.BottomOrRightBound_Shift : nodeParams.TopOrLeftBound_Shift;
            var movingNodePosition = shiftedConnectionInfo.NewCoordinateAtMovingNode;
            var fillet1 = new Position();
            fillet1.SetShiftCoordinate(filletBasePosition, isHorizontal);
            fillet1.SetStretchCoordinate(movingNodePosition, isHorizontal);

            // After the insert, index 1 is the old connection point and index 2 the old second
            // waypoint; both are moved below.
            waypoints.Insert(0, fillet1);
            waypoints[1].SetStretchCoordinate(waypoints[0].GetStretchCoordinate(isHorizontal), isHorizontal);
            double nextPosition;
            // A trivial edge bends straight to NewCoordinateAtFixedNode. Otherwise the bend sits
            // one ArrowMargin outside the fillet's bound, but never past the old connection
            // coordinate in the direction of the move. Example: deltaShift +10, a top or left
            // bound of 200 and ArrowMargin 15 give 185. With the old connection at 190, Math.Min
            // keeps 185 and arrow2MoveCoord is -5.
            if (shiftedConnectionInfo.IsTrivial)
            {
                nextPosition = shiftedConnectionInfo.NewCoordinateAtFixedNode;
            }
            else
            {
                nextPosition = filletBasePosition - shiftedConnectionInfo.EdgePart.ArrowMargin * Math.Sign(deltaShift);
                var compareLambda = new Func<double, double, double>(Math.Max);
                if (deltaShift > 0)
                {
                    compareLambda = Math.Min;
                }
                nextPosition = compareLambda(nextPosition, currentPosition);
            }
            waypoints[1].SetShiftCoordinate(nextPosition, isHorizontal);
            waypoints[2].SetShiftCoordinate(nextPosition, isHorizontal);
            // arrow2MoveCoord is how far the bend moved from the old connection coordinate; the
            // edge label and far-end cardinalities shift by it.
            var arrow2MoveCoord = nextPosition - currentPosition;

            //Labels
            var edgePart = shiftedConnectionInfo.EdgePart;
            var edge = edgePart.Edge;
            var labelDelta = new Position();
            labelDelta.SetShiftCoordinate(deltaShift, isHorizontal);
            var outputWaypoints = waypoints.ToArray();
            //NOTE: In this case, the edge label always relocates on the tail end of the arrow
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Edge))
            {
                CommonLabelUtilities.OffsetLabelShiftCoordinate(edge, LabelType.Edge, arrow2MoveCoord, isHorizontal);
                // When the connection starts at the node, the prepended fillet pushes the old
                // first segment to index 1, and the edge label is placed there.
                if (shiftedConnectionInfo.DoesConnectionStartAtNode)
                {
                    edge.EdgeLabelSegmentIndex = 1;
                }
            }
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.SourceCardinality))
            {
                // A cardinality is touched only when the moving node is that end of the edge, or
                // when the edge had two waypoints. At the node end it is reset with labelDelta; at
                // the far end it follows the bend.
                if (CommonNodeUtilities.AreEqual(edge.GetSourceNode(), nodeParams.Node) || waypointsClone.Length == 2)
                {
                    if (shiftedConnectionInfo.DoesConnectionStartAtNode)
                    {
                        LabelUtilties.SetLabelToDefaultPosition(outputWaypoints, shiftedConnectionInfo, LabelType.SourceCardinality, labelDelta, resizeMode);
                    }
                    else
                    {
                        CommonLabelUtilities.OffsetLabelShiftCoordinate(edge, LabelType.SourceCardinality, arrow2MoveCoord, isHorizontal);
                    }
                }
            }
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.TargetCardinality))
            {
                if (CommonNodeUtilities.AreEqual(edge.GetTargetNode(shiftedConnectionInfo.RoutingParam != null ? shiftedConnectionInfo.RoutingParam.AllNodes : null), nodeParams.Node) || waypointsClone.Length == 2)
                {
                    if (!shiftedConnectionInfo.DoesConnectionStartAtNode)
                    {
                        LabelUtilties.SetLabelToDefaultPosition(outputWaypoints, shiftedConnectionInfo, LabelType.TargetCardinality, labelDelta, resizeMode);
                    }
                    else
                    {
                        CommonLabelUtilities.OffsetLabelShiftCoordinate(edge, LabelType.TargetCardinality, arrow2MoveCoord, isHorizontal);
                    }
                }
            }
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Source))
            {
                LabelUtilties.SetLabelToDefaultPosition(outputWaypoints, shiftedConnectionInfo, LabelType.Source, labelDelta, resizeMode);
            }
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Target))
            {
                LabelUtilties.SetLabelToDefaultPosition(outputWaypoints, shiftedConnectionInfo, LabelType.Target, labelDelta, resizeMode);
            }
            return outputWaypoints;
        }

        /// <summary>
        /// Only trivial edges change. The far waypoint is duplicated at the end and the first two
        /// move by deltaShift, so a two-point edge becomes three points whose last one stays at the
        /// pseudo node. A non-trivial edge comes back as an unchanged list copy.
        /// </summary>
        private static Position[] AddWaypointAtPseudoNode(ConnectionInfo shiftedConnectionInfo, double deltaShift)
        {
            var waypointsClone = shiftedConnectionInfo.DirectedWaypoints;
            var waypoints = new List<Position>(waypointsClone);
            if (shiftedConnectionInfo.IsTrivial)
            {
                var isHorizontal =
                EdgeUtilities.GetOrientation(shiftedConnectionInfo,
                    shiftedConnectionInfo.DoesConnectionStartAtNode ? 0 : waypointsClone.Length - 2) ==
                Orientation.Horizontal;
                waypoints.Add(waypointsClone[1].Clone());
                waypoints[0].OffsetShiftCoordinate(deltaShift, isHorizontal);
                waypoints[1].OffsetShiftCoordinate(deltaShift, isHorizontal);
            }
            return waypoints.ToArray();
        }

        /// <summary>
        /// Handles a stretch at a tiny moving node where the connection end overtakes its
        /// neighbour. It falls back to StretchFirstSegment unless three things hold: the edge has
        /// three or four waypoints, the stretch runs toward the edge's own side (positive for Right
        /// or Bottom, zero or negative for Left or Top), and the first waypoint would pass the
        /// second. A three-point edge is rerouted along a margin or given a fourth point around the
        /// fixed node's corner. A four-point edge loses its first waypoint.
        /// </summary>
        private static Position[] StretchFirstSegmentAtTinyNode(Position[] directedWaypoints, ConnectionInfo connectionInfo, NodeParameters fixedNodeParams, NodeParameters movingNodeParamsAfterMove, double deltaStretch)
        {
            var edgePart = connectionInfo.EdgePart;
            var waypoints = (Position[])directedWaypoints.Clone();
            int currentWaypointsAmount = waypoints.Length;
            if (currentWaypointsAmount != 3 && currentWaypointsAmount != 4)
            {
                return StretchFirstSegment(directedWaypoints, connectionInfo, deltaStretch);
            }
            if (!((deltaStretch > 0 && (connectionInfo.EdgeDirection == Direction.Right || connectionInfo.EdgeDirection == Direction.Bottom)) ||
                (deltaStretch <= 0 && (connectionInfo.EdgeDirection == Direction.Left || connectionInfo.EdgeDirection == Direction.Top))))
            {
                return StretchFirstSegment(directedWaypoints, connectionInfo, deltaStretch);
            }
            var movingNodeStretchCoord = deltaStretch > 0 ? movingNodeParamsAfterMove.BottomOrRightBound_Stretch : movingNodeParamsAfterMove.TopOrLeftBound_Stretch;
            var movingNodeMarginStretchCoord = deltaStretch > 0 ? movingNodeParamsAfterMove.BottomOrRightMarginBound_Stretch : movingNodeParamsAfterMove.TopOrLeftMarginBound_Stretch;
            var firstWaypointStretchAfterMove = waypoints[0].GetStretchCoordinate(connectionInfo.IsHorizontal) + deltaStretch;
            var secondWaypointStretch = waypoints[1].GetStretchCoordinate(connectionInfo.IsHorizontal);
            //check if it's stretching in favor to fixed node, not to margin
            var isMovingAgainstFixedNode = deltaStretch > 0 ? firstWaypointStretchAfterMove > secondWaypointStretch : firstWaypointStretchAfterMove < secondWaypointStretch;
            if (!isMovingAgainstFixedNode)
            {
                return StretchFirstSegment(directedWaypoints, connectionInfo, deltaStretch);
            }
            var isHorizontal = connectionInfo.IsHorizontal;
            var arrowMargin = connectionInfo.EdgePart.ArrowMargin;
            var resultList = new List<Position>(waypoints);
            // The fixed node's bound in the direction of the stretch gives the stretch coordinate
            // of the corner the route turns at.
            var cornerStretchCoordAtFixedNode = deltaStretch > 0 ? fixedNodeParams.BottomOrRightBound_Stretch : fixedNodeParams.TopOrLeftBound_Stretch;

            double moveCoord = deltaStretch;
            if (directedWaypoints.Length == 3)
            {
                bool isMovingToMargin;
                var distanceOfCornerToMargin = 0d;
                if (deltaStretch > 0)
                {
                    //moving down
                    isMovingToMargin = movingNodeMarginStretchCoord > cornerStretchCoordAtFixedNode;
                    // The moving node's margin may not have passed that corner while the node
                    // still lies before the fixed node's top or left margin. In that case the bend
                    // goes one ArrowMargin beyond the moving node, capped at the fixed node's
                    // bottom or right margin bound, and the margin route is taken anyway.
                    if (!isMovingToMargin &&
                        movingNodeParamsAfterMove.BottomOrRightMarginBound_Stretch < fixedNodeParams.TopOrLeftMarginBound_Stretch &&
                        movingNodeParamsAfterMove.BottomOrRightBound_Stretch < fixedNodeParams.BottomOrRightMarginBound_Stretch)
                    {
                        distanceOfCornerToMargin = Math.Min(movingNodeParamsAfterMove.BottomOrRightBound_Stretch + arrowMargin, fixedNodeParams.BottomOrRightMarginBound_Stretch);
                        isMovingToMargin |= true;
                    }
                }
                else
                {
                    //moving up
                    isMovingToMargin = movingNodeMarginStretchCoord < cornerStretchCoordAtFixedNode;
                    // Mirror of the downward case: the bend goes one ArrowMargin before the moving
                    // node's top or left bound, but no further than the fixed node's top or left
                    // margin bound.
                    if (!isMovingToMargin &&
                        movingNodeParamsAfterMove.TopOrLeftMarginBound_Stretch > fixedNodeParams.TopOrLeftMarginBound_Stretch &&
                        movingNodeParamsAfterMove.TopOrLeftBound_Stretch > fixedNodeParams.TopOrLeftMarginBound_Stretch)
                    {
                        distanceOfCornerToMargin = Math.Max(movingNodeParamsAfterMove.TopOrLeftBound_Stretch - arrowMargin, fixedNodeParams.TopOrLeftMarginBound_Stretch);
                        isMovingToMargin |= true;
                    }
                }
                if (isMovingToMargin)
                {
                    var cornerShiftCoordinate = resultList[2].GetShiftCoordinate(isHorizontal);
                    // A distanceOfCornerToMargin of 0 counts as not computed. When it was
                    // computed, the first waypoint goes to the moving node's bound and the next
                    // two to that coordinate. moveCoord becomes that coordinate minus the corner's
                    // shift coordinate.
                    if (distanceOfCornerToMargin != 0)
                    {
                        resultList[0].SetStretchCoordinate(movingNodeStretchCoord, isHorizontal);
                        resultList[1].SetStretchCoordinate(distanceOfCornerToMargin, isHorizontal);
                        resultList[2].SetStretchCoordinate(distanceOfCornerToMargin, isHorizontal);
                        moveCoord = distanceOfCornerToMargin - cornerShiftCoordinate;
                    }
                    else
                    {
                        // Otherwise the route is rebuilt at the fixed node. The corner moves out
                        // to the fixed node's margin on the side it sat on. The first waypoint
                        // goes to the moving node's margin, on the moving node's bound toward the
                        // third waypoint. moveCoord becomes the distance from the old first
                        // waypoint to the moving node's bound, signed like deltaStretch.
                        cornerShiftCoordinate = fixedNodeParams.TopOrLeftBound_Shift == cornerShiftCoordinate ? fixedNodeParams.TopOrLeftMarginBound_Shift : fixedNodeParams.BottomOrRightMarginBound_Shift;
                        var waypointClockwiseShift = resultList[2].GetShiftCoordinate(isHorizontal) > resultList[1].GetShiftCoordinate(isHorizontal) ? movingNodeParamsAfterMove.BottomOrRightBound_Shift : movingNodeParamsAfterMove.TopOrLeftBound_Shift;
                        moveCoord = Math.Abs(movingNodeStretchCoord - resultList[0].GetStretchCoordinate(isHorizontal)) * Math.Sign(deltaStretch);

                        resultList[0].SetStretchCoordinate(movingNodeMarginStretchCoord, isHorizontal);
                        resultList[0].SetShiftCoordinate(waypointClockwiseShift, isHorizontal);

                        resultList[1].SetStretchCoordinate(movingNodeMarginStretchCoord, isHorizontal);
                        resultList[1].SetShiftCoordinate(cornerShiftCoordinate, isHorizontal);

                        resultList[2].SetStretchCoordinate(cornerStretchCoordAtFixedNode, isHorizontal);
                        resultList[2].SetShiftCoordinate(cornerShiftCoordinate, isHorizontal);
                    }
                }
                else
                {
                    // When the moving node stays short of the corner, a fourth waypoint is added.
                    // The two middle points run one ArrowMargin beyond the farther of the moving
                    // node's bound and the corner, and the last point takes the corner's stretch
                    // coordinate. Example: deltaStretch +10, moving bound 200, corner 180 and
                    // ArrowMargin 15 put the middle points at 215.
                    resultList.Add(resultList[2].Clone());
                    var resultMarginStretchCoord = deltaStretch > 0 ? Math.Max(movingNodeStretchCoord, cornerStretchCoordAtFixedNode) + arrowMargin : Math.Min(movingNodeStretchCoord, cornerStretchCoordAtFixedNode) - arrowMargin;
                    resultList[0].OffsetStretchCoordinate(deltaStretch, isHorizontal);
                    resultList[1].SetStretchCoordinate(resultMarginStretchCoord, isHorizontal);
                    resultList[2].SetStretchCoordinate(resultMarginStretchCoord, isHorizontal);
                    resultList[3].SetStretchCoordinate(cornerStretchCoordAtFixedNode, isHorizontal);
                    var filletShiftCoord = resultList[2].GetShiftCoordinate(isHorizontal);
                    // The sign is +1 when the corner point lies on the fixed node's top or left
                    // shift bound, else -1, so the CornerMargin offset pulls the last two points
                    // in from that bound.
                    var filletMoveDirection = fixedNodeParams.TopOrLeftBound_Shift == filletShiftCoord ? 1 : -1;

                    resultList[2].OffsetShiftCoordinate(fixedNodeParams.CornerMargin * filletMoveDirection, isHorizontal);
                    resultList[3].OffsetShiftCoordinate(fixedNodeParams.CornerMargin * filletMoveDirection, isHorizontal);
                    waypoints = resultList.ToArray();
                }
            }
            else
            {
                // A four-waypoint edge drops its first waypoint. The second moves onto the moving
                // node's shift bound on the side of the third, and both middle points go to the
                // moving node's margin, leaving three waypoints.
                var waypointClockwiseShift = resultList[2].GetShiftCoordinate(isHorizontal) < resultList[1].GetShiftCoordinate(isHorizontal) ? movingNodeParamsAfterMove.TopOrLeftBound_Shift : movingNodeParamsAfterMove.BottomOrRightBound_Shift;
                resultList[1].SetShiftCoordinate(waypointClockwiseShift, isHorizontal);

                resultList[1].SetStretchCoordinate(movingNodeMarginStretchCoord, isHorizontal);
                resultList[2].SetStretchCoordinate(movingNodeMarginStretchCoord, isHorizontal);
                resultList.RemoveAt(0);
                waypoints = resultList.ToArray();
                var highLevelEdge = connectionInfo.EdgePart as GraphEdgeViewModel;
                // With one waypoint fewer, the edge label's segment index is clamped into 0 to
                // count minus two, which is done only for a GraphEdgeViewModel.
                if (highLevelEdge != null)
                {
                    if (highLevelEdge.EdgeLabelSegmentIndex < 0)
                    {
                        highLevelEdge.EdgeLabelSegmentIndex = 0;
                    }
                    else if (highLevelEdge.EdgeLabelSegmentIndex > waypoints.Length - 2)
                    {
                        highLevelEdge.EdgeLabelSegmentIndex = waypoints.Length - 2;
                    }
                }

            }

            // Node-end cardinalities and, for regular nodes, Source and Target labels move by
            // moveCoord, which only the three-waypoint margin route changes from deltaStretch.
            var isNodeStartingPoint = connectionInfo.DoesConnectionStartAtNode;
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.SourceCardinality) && isNodeStartingPoint)
            {
                CommonLabelUtilities.OffsetLabelStretchCoordinate(edgePart, LabelType.SourceCardinality, moveCoord, isHorizontal);
            }
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.TargetCardinality) && !isNodeStartingPoint)
            {
                CommonLabelUtilities.OffsetLabelStretchCoordinate(edgePart, LabelType.TargetCardinality, moveCoord, isHorizontal);
            }

            var noMarksOnPseudoNodes = !(connectionInfo.Node is MultiEdgePseudoNode);
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Source) && noMarksOnPseudoNodes)
            {
                CommonLabelUtilities.OffsetLabelStretchCoordinate(edgePart, LabelType.Source, moveCoord, isHorizontal);
            }
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Target) && noMarksOnPseudoNodes)
            {
                CommonLabelUtilities.OffsetLabelStretchCoordinate(edgePart, LabelType.Target, moveCoord, isHorizontal);
            }

            // The edge label check uses the segment at the node in the final waypoint array, so it
            // reflects any waypoint added or removed above.
            LabelUtilties.MoveEdgeLabelIfNecessary(waypoints, connectionInfo, moveCoord, isNodeStartingPoint ? 0 : waypoints.Length - 2, true);

            return waypoints;
        }

        /// <summary>
        /// Plans how a trivial edge at a tiny node gets out of the way when its connection slides
        /// by deltaShift. It computes totalShift, the distance the connection and its bend move. It
        /// also decides whether one bend (three waypoints) is enough or the route must go around a
        /// node (four). InsertTinyNodeWaypoints then builds the waypoints. Non-trivial edges come
        /// back with their directed waypoints unchanged.
        /// </summary>
        private static Position[] AddWaypointsAtTinyNode(ConnectionInfo shiftedConnectionInfo, NodeParameters movingNodeParams, double deltaShift)
        {
            if (!shiftedConnectionInfo.IsTrivial)
            {
                return shiftedConnectionInfo.DirectedWaypoints;
            }
            var segmentShiftCoordinateAtNode = shiftedConnectionInfo.ConnectCoordinate;
            var newShiftCoordinateAtNode = segmentShiftCoordinateAtNode + deltaShift;
            // Holds the edge's ArrowMargin, the clearance added beyond a node's bound in the
            // formulas below.
            var newMarginShiftCoordinateAtFixedNode = shiftedConnectionInfo.EdgePart.ArrowMargin;
            // The fixed node's parameters use the moving node's orientation and no resize mode.
            var fixedNodeParams = new NodeParameters(shiftedConnectionInfo.OtherNode, movingNodeParams.Orientation, null);
            var isMovingNodeTiny = movingNodeParams.Node.IsTinyNode;
            var isFixedNodeTiny = fixedNodeParams.Node.IsTinyNode;
            var isThreeWaypointsRequired = true;
            double totalShift = deltaShift;
            // Both tiny: if the slide leaves the connection short of the fixed node's far bound,
            // the edge goes around both nodes. Example: connection at 50, deltaShift 5, bottom or
            // right bounds of 60 (fixed) and 70 (moving) and ArrowMargin 10 give 55 < 60. That
            // means four waypoints and totalShift = max(60, 70) + 10 - 50 = 30. Otherwise
            // totalShift stays deltaShift with one bend.
            if (isMovingNodeTiny && isFixedNodeTiny)
            {
                if (deltaShift > 0 && newShiftCoordinateAtNode < fixedNodeParams.BottomOrRightBound_Shift)
                {
                    isThreeWaypointsRequired = false;
                    totalShift = Math.Max(fixedNodeParams.BottomOrRightBound_Shift, movingNodeParams.BottomOrRightBound_Shift) + newMarginShiftCoordinateAtFixedNode - segmentShiftCoordinateAtNode;
                }
                else if (deltaShift < 0 && newShiftCoordinateAtNode > fixedNodeParams.TopOrLeftBound_Shift)
                {
                    isThreeWaypointsRequired = false;
                    totalShift = Math.Min(fixedNodeParams.TopOrLeftBound_Shift, movingNodeParams.TopOrLeftBound_Shift) - newMarginShiftCoordinateAtFixedNode - segmentShiftCoordinateAtNode;
                }
            }
            else if (isFixedNodeTiny)
            {
                // Only the fixed node tiny: while its bound lies before the moving node's margin
                // bound on that side, one bend is enough and the target is clamped into the moving
                // node's margin bounds. Otherwise the route goes around both nodes. A deltaShift
                // of 0 matches neither inner branch and keeps totalShift 0 with three waypoints.
                if (deltaShift > 0)
                {
                    if (fixedNodeParams.BottomOrRightBound_Shift < movingNodeParams.BottomOrRightMarginBound_Shift)
                    {
                        totalShift = Math.Max(Math.Min(fixedNodeParams.BottomOrRightBound_Shift + newMarginShiftCoordinateAtFixedNode, movingNodeParams.BottomOrRightMarginBound_Shift), movingNodeParams.TopOrLeftMarginBound_Shift) - segmentShiftCoordinateAtNode;
                    }
                    else
                    {
                        isThreeWaypointsRequired = false;
                        totalShift = Math.Max(fixedNodeParams.BottomOrRightBound_Shift, movingNodeParams.BottomOrRightBound_Shift) + newMarginShiftCoordinateAtFixedNode - segmentShiftCoordinateAtNode;
                    }
                }
                else if (deltaShift < 0)
                {
                    if (fixedNodeParams.TopOrLeftBound_Shift > movingNodeParams.TopOrLeftMarginBound_Shift)
                    {
                        totalShift = Math.Min(Math.Max(fixedNodeParams.TopOrLeftBound_Shift - newMarginShiftCoordinateAtFixedNode, movingNodeParams.TopOrLeftMarginBound_Shift), movingNodeParams.BottomOrRightMarginBound_Shift) - segmentShiftCoordinateAtNode;
                    }
                    else
                    {
                        isThreeWaypointsRequired = false;
                        totalShift = Math.Min(fixedNodeParams.TopOrLeftBound_Shift, movingNodeParams.TopOrLeftBound_Shift) - newMarginShiftCoordinateAtFixedNode - segmentShiftCoordinateAtNode;
                    }
                }
            }
            else
            {
                // Fixed node not tiny. A positive slide past its bottom or right bound keeps
                // deltaShift. A landing between that margin bound and that bound goes around with
                // four waypoints. Otherwise the top or left side is used: one bend at the moving
                // node's bound minus ArrowMargin, not above the fixed node's margin bound, or four
                // waypoints when the moving node already reaches that margin. Negative slides
                // mirror this.
                if (deltaShift > 0)
                {
                    if (newShiftCoordinateAtNode > fixedNodeParams.BottomOrRightBound_Shift)
                    {
                        totalShift = deltaShift;
                    }
                    else if (newShiftCoordinateAtNode > fixedNodeParams.BottomOrRightMarginBound_Shift &&
                             newShiftCoordinateAtNode <= fixedNodeParams.BottomOrRightBound_Shift)
                    {
                        isThreeWaypointsRequired = false;
                        totalShift = Math.Max(fixedNodeParams.BottomOrRightBound_Shift, movingNodeParams.BottomOrRightBound_Shift) + newMarginShiftCoordinateAtFixedNode - segmentShiftCoordinateAtNode;
                    }
                    else if (movingNodeParams.TopOrLeftBound_Shift > fixedNodeParams.TopOrLeftMarginBound_Shift)
                    {
                        totalShift = Math.Max(fixedNodeParams.TopOrLeftMarginBound_Shift, movingNodeParams.TopOrLeftBound_Shift - newMarginShiftCoordinateAtFixedNode) - segmentShiftCoordinateAtNode;
                    }
                    else if (movingNodeParams.TopOrLeftBound_Shift <= fixedNodeParams.TopOrLeftMarginBound_Shift)
                    {
                        isThreeWaypointsRequired = false;
                        totalShift = Math.Min(fixedNodeParams.TopOrLeftBound_Shift, movingNodeParams.TopOrLeftBound_Shift) - newMarginShiftCoordinateAtFixedNode - segmentShiftCoordinateAtNode;
                    }
                }
                else
                {
                    if (newShiftCoordinateAtNode < fixedNodeParams.TopOrLeftBound_Shift)
                    {
                        totalShift = deltaShift;
                    }
                    else if (newShiftCoordinateAtNode < fixedNodeParams.TopOrLeftMarginBound_Shift &&
                             newShiftCoordinateAtNode >= fixedNodeParams.TopOrLeftBound_Shift)
                    {
                        isThreeWaypointsRequired = false;
                        totalShift = Math.Min(fixedNodeParams.TopOrLeftBound_Shift, movingNodeParams.TopOrLeftBound_Shift) - newMarginShiftCoordinateAtFixedNode - segmentShiftCoordinateAtNode;
                    }
                    else if (movingNodeParams.BottomOrRightBound_Shift < fixedNodeParams.BottomOrRightMarginBound_Shift)
                    {
                        totalShift = Math.Min(fixedNodeParams.BottomOrRightMarginBound_Shift, movingNodeParams.BottomOrRightBound_Shift + newMarginShiftCoordinateAtFixedNode) - segmentShiftCoordinateAtNode;
                    }
                    else if (movingNodeParams.BottomOrRightBound_Shift <= fixedNodeParams.BottomOrRightMarginBound_Shift)
                    {
                        isThreeWaypointsRequired = false;
                        totalShift = Math.Max(fixedNodeParams.BottomOrRightBound_Shift, movingNodeParams.BottomOrRightBound_Shift) + newMarginShiftCoordinateAtFixedNode - segmentShiftCoordinateAtNode;
                    }
                }
            }

            // totalShift carries the planned distance; deltaShift, the raw node movement, is used
            // only for the label reset delta.
            return InsertTinyNodeWaypoints(shiftedConnectionInfo, movingNodeParams, fixedNodeParams, totalShift, isThreeWaypointsRequired, deltaShift);
        }

        /// <summary>
        /// Builds the waypoints planned by AddWaypointsAtTinyNode from a two-point edge, first
        /// appending a copy of the far waypoint. With one bend, either the bend and far end move
        /// into the fixed node's margin band while the node end goes to the moving node's bound, or
        /// the near pair moves by delta and the copy goes to the fixed node's bound. With two
        /// bends, a copy of the first waypoint is also prepended and each end goes to its node's
        /// bound. Labels follow as in AddWaypointAtNode.
        /// </summary>
        private static Position[] InsertTinyNodeWaypoints(ConnectionInfo connectionInfo, NodeParameters nodeParams, NodeParameters otherNodeParams, double delta, bool threeWaypoints, double nodeDelta)
        {
            var waypointsClone = connectionInfo.DirectedWaypoints;
            var waypoints = new List<Position>(waypointsClone);
            var orientation = EdgeUtilities.GetOrientation(connectionInfo, connectionInfo.DoesConnectionStartAtNode ? 0 : waypointsClone.Length - 2);
            var isHorizontal = orientation == Orientation.Horizontal;
            var directionSign = Math.Sign(delta);
            // This is a copy of the far waypoint; the original pair stays at indices 0 and 1.
            waypoints.Add(waypoints[1].Clone());

            if (threeWaypoints)
            {
                //check if the turning point is inside the fixed node and align with margins of the non pseudo node
                var waypoint1S = waypoints[0].GetShiftCoordinate(isHorizontal) + delta;
                // Example: a new coordinate of 130 between margin bounds 100 and 150 of a non-tiny
                // fixed node lies inside its band. The bend and the far end both take 130, and the
                // node end goes to the moving node's bound on the side of the move.
                if (!otherNodeParams.Node.IsTinyNode &&
                    waypoint1S > otherNodeParams.TopOrLeftMarginBound_Shift &&
                    waypoint1S < otherNodeParams.BottomOrRightMarginBound_Shift)
                {
                    waypoints[0].SetShiftCoordinate(directionSign > 0 ? nodeParams.BottomOrRightBound_Shift : nodeParams.TopOrLeftBound_Shift, isHorizontal);
                    waypoints[1].SetShiftCoordinate(waypoint1S, isHorizontal);
                    waypoints[2].SetShiftCoordinate(waypoint1S, isHorizontal);
                    var cornerCoord = waypoints[0].GetStretchCoordinate(isHorizontal);
                    // The sign is +1 when the point lies on the node's top or left stretch bound,
                    // else -1. A point on either stretch bound is thus moved toward the node's
                    // middle by CornerMargin.
                    var waypointMovingDirection = nodeParams.TopOrLeftBound_Stretch == cornerCoord ? 1 : -1;
                    waypoints[0].OffsetStretchCoordinate(nodeParams.CornerMargin * waypointMovingDirection, isHorizontal);
                    waypoints[1].SetStretchCoordinate(waypoints[0].GetStretchCoordinate(isHorizontal), isHorizontal);
                }
                else
                {
                    waypoints[0].OffsetShiftCoordinate(delta, isHorizontal);
                    waypoints[1].OffsetShiftCoordinate(delta, isHorizontal);
                    var shiftCoordinateAtTinyNode = waypoints[2].GetShiftCoordinate(isHorizontal);
                    // deltaCoordinate is the absolute distance from the copy to the other node's
                    // bound on the side of the move, applied in the move's direction. For example,
                    // a copy at 40 with a bottom or right bound at 55 and a positive delta lands
                    // on 55.
                    var deltaCoordinate = directionSign < 0 ? Math.Abs(otherNodeParams.TopOrLeftBound_Shift - shiftCoordinateAtTinyNode) : Math.Abs(otherNodeParams.BottomOrRightBound_Shift - shiftCoordinateAtTinyNode);
                    waypoints[2].OffsetShiftCoordinate(directionSign * deltaCoordinate, isHorizontal);
                    var tinyNodeStretchCoordinate = waypoints[2].GetStretchCoordinate(isHorizontal);
                    var moveVerticalDirection = otherNodeParams.TopOrLeftBound_Stretch == tinyNodeStretchCoordinate ? 1 : -1;
                    waypoints[1].OffsetStretchCoordinate(otherNodeParams.CornerMargin * moveVerticalDirection, isHorizontal);
                    waypoints[2].OffsetStretchCoordinate(otherNodeParams.CornerMargin * moveVerticalDirection, isHorizontal);
                }
            }
            else
            {
                // Four-waypoint route: the list becomes a copy of the first, the first, the
                // second, and a copy of the second, before the offsets below.
                waypoints.Insert(0, waypoints[0].Clone());
                waypoints[1].OffsetShiftCoordinate(delta, isHorizontal);
                waypoints[2].OffsetShiftCoordinate(delta, isHorizontal);
                var coord1 = waypoints[0].GetShiftCoordinate(isHorizontal);
                // Each end is moved the same way onto its own node's bound on the side of the
                // move.
                var deltaCoordinate1 = directionSign < 0 ? Math.Abs(nodeParams.TopOrLeftBound_Shift - coord1) : Math.Abs(nodeParams.BottomOrRightBound_Shift - coord1);
                waypoints[0].OffsetShiftCoordinate(directionSign * deltaCoordinate1, isHorizontal);

                var coord4 = waypoints[3].GetShiftCoordinate(isHorizontal);
                var deltaCoordinate2 = directionSign < 0 ? Math.Abs(otherNodeParams.TopOrLeftBound_Shift - coord4) : Math.Abs(otherNodeParams.BottomOrRightBound_Shift - coord4);
                waypoints[3].OffsetShiftCoordinate(directionSign * deltaCoordinate2, isHorizontal);

                var coordSt0 = waypoints[0].GetStretchCoordinate(isHorizontal);
                // The moving node's CornerMargin pulls in the first two points and the other
                // node's CornerMargin the last two. Each offset is signed by which stretch bound
                // that end lies on.
                var moveVerticalDirection = nodeParams.TopOrLeftBound_Stretch == coordSt0 ? 1 : -1;
                waypoints[0].OffsetStretchCoordinate(nodeParams.CornerMargin * moveVerticalDirection, isHorizontal);
                waypoints[1].OffsetStretchCoordinate(nodeParams.CornerMargin * moveVerticalDirection, isHorizontal);
                var coordSt3 = waypoints[3].GetStretchCoordinate(isHorizontal);
                moveVerticalDirection = otherNodeParams.TopOrLeftBound_Stretch == coordSt3 ? 1 : -1;
                waypoints[2].OffsetStretchCoordinate(otherNodeParams.CornerMargin * moveVerticalDirection, isHorizontal);
                waypoints[3].OffsetStretchCoordinate(otherNodeParams.CornerMargin * moveVerticalDirection, isHorizontal);
            }
            //NOTE: In this case, the edge label always relocates on the tail end of the arrow
            var edgePart = connectionInfo.EdgePart;
            var edge = edgePart.Edge;
            var labelDelta = new Position();
            labelDelta.SetShiftCoordinate(nodeDelta, isHorizontal);
            var outputWaypoints = waypoints.ToArray();
            // When the connection starts at the node, a bend now precedes the old segment, so the
            // edge label, offset by delta, is assigned to segment index 1.
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Edge))
            {
                CommonLabelUtilities.OffsetLabelShiftCoordinate(edge, LabelType.Edge, delta, isHorizontal);
                if (connectionInfo.DoesConnectionStartAtNode)
                {
                    edge.EdgeLabelSegmentIndex = 1;
                }
            }
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.SourceCardinality))
            {
                if (CommonNodeUtilities.AreEqual(edge.GetSourceNode(), nodeParams.Node) || waypointsClone.Length == 2)
                {
                    if (connectionInfo.DoesConnectionStartAtNode)
                    {
                        LabelUtilties.SetLabelToDefaultPosition(outputWaypoints, connectionInfo, LabelType.SourceCardinality, labelDelta, nodeParams.ResizeMode);
                    }
                    else
                    {
                        CommonLabelUtilities.OffsetLabelShiftCoordinate(edge, LabelType.SourceCardinality, delta, isHorizontal);
                    }
                }
            }
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.TargetCardinality))
            {
                if (CommonNodeUtilities.AreEqual(edge.GetTargetNode(connectionInfo.RoutingParam != null ? connectionInfo.RoutingParam.AllNodes : null), nodeParams.Node) || waypointsClone.Length == 2)
                {
                    if (!connectionInfo.DoesConnectionStartAtNode)
                    {
                        LabelUtilties.SetLabelToDefaultPosition(outputWaypoints, connectionInfo, LabelType.TargetCardinality, labelDelta, nodeParams.ResizeMode);
                    }
                    else
                    {
                        CommonLabelUtilities.OffsetLabelShiftCoordinate(edge, LabelType.TargetCardinality, delta, isHorizontal);
                    }
                }
            }
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Source))
            {
                LabelUtilties.SetLabelToDefaultPosition(outputWaypoints, connectionInfo, LabelType.Source, labelDelta, nodeParams.ResizeMode);
            }
            if (CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Target))
            {
                LabelUtilties.SetLabelToDefaultPosition(outputWaypoints, connectionInfo, LabelType.Target, labelDelta, nodeParams.ResizeMode);
            }
            return waypoints.ToArray();
        }

        /// <summary>
        /// Turns the parent's move into a RoutingParam for one sub-node and passes it to the
        /// routing strategy. The outcome depends on the parent's simplified resize mode and on the
        /// side the sub-node sits on. Sides perpendicular to the resized bound get ActualShift. The
        /// resized side follows the parent delta. Under Left and Top resizing, the opposite side is
        /// routed with zero deltas; under Right and Bottom resizing it is not routed at all.
        /// </summary>
        private static void InvokeSubNodeRouting(IRoutingStrategy routingStrategy, ConnectionInfo subNodeConnectionInfo, Orientation movementOrientation, double parentDelta, RoutingParam parentRoutingParam)
        {
            var subNode = subNodeConnectionInfo.SubNode;
            // The sub-node is always routed as a SimpleMove; the parent's mode only decides the
            // position and deltas set below.
            var subNodeRoutingParam = GetSubNodeRoutingParam(subNode, ResizeMode.SimpleMove, parentRoutingParam);
            var edgeDirection = subNodeConnectionInfo.EdgeDirection;
            // The parent's resize mode is reduced to the one that applies on the movement axis
            // before the cases are matched.
            var simplifiedResizeMode = parentRoutingParam.ResizeMode.GetSimplifiedResizeMode(movementOrientation);
            if (simplifiedResizeMode == ResizeMode.Left)
            {
                if (edgeDirection == Direction.Top || edgeDirection == Direction.Bottom)
                {
                    // Example: X = 100, ActualShift 6 and parentDelta -20 give NewNodeX 126 and DX
                    // 6.
                    subNodeRoutingParam.NewNodeX = subNode.X + subNodeConnectionInfo.ActualShift - parentDelta;
                    subNodeRoutingParam.NewNodeY = subNode.Y;
                    subNodeRoutingParam.DX = subNodeConnectionInfo.ActualShift;
                    subNodeRoutingParam.DY = 0;
                }
                else if (edgeDirection == Direction.Left)
                {
                    subNodeRoutingParam.NewNodeX = subNode.X;
                    subNodeRoutingParam.NewNodeY = subNode.Y;
                    subNodeRoutingParam.DX = parentDelta;
                    subNodeRoutingParam.DY = 0;
                }
                else
                {
                    // The opposite side gets its X offset by the negated parent delta and is
                    // routed with DX and DY both 0.
                    subNodeRoutingParam.NewNodeX = subNode.X - parentDelta;
                    subNodeRoutingParam.NewNodeY = subNode.Y;
                    subNodeRoutingParam.DX = 0;
                    subNodeRoutingParam.DY = 0;
                }
            }
            else if (simplifiedResizeMode == ResizeMode.Right)
            {
                if (edgeDirection == Direction.Top || edgeDirection == Direction.Bottom)
                {
                    subNodeRoutingParam.NewNodeX = subNode.X - subNodeConnectionInfo.ActualShift;
                    subNodeRoutingParam.NewNodeY = subNode.Y;
                    subNodeRoutingParam.DX = -subNodeConnectionInfo.ActualShift;
                    subNodeRoutingParam.DY = 0;
                }
                else if (edgeDirection == Direction.Right)
                {
                    subNodeRoutingParam.NewNodeX = subNode.X + parentDelta;
                    subNodeRoutingParam.NewNodeY = subNode.Y;
                    subNodeRoutingParam.DX = parentDelta;
                    subNodeRoutingParam.DY = 0;
                }
                else
                {
                    // A sub-node on the Left side returns here without reaching RouteSubNode.
                    return;
                }
            }
            else if (simplifiedResizeMode == ResizeMode.Top)
            {
                if (edgeDirection == Direction.Left || edgeDirection == Direction.Right)
                {
                    subNodeRoutingParam.NewNodeX = subNode.X;
                    subNodeRoutingParam.NewNodeY = subNode.Y + subNodeConnectionInfo.ActualShift - parentDelta;
                    subNodeRoutingParam.DX = 0;
                    subNodeRoutingParam.DY = subNodeConnectionInfo.ActualShift;
                }
                else if (edgeDirection == Direction.Top)
                {
                    subNodeRoutingParam.NewNodeX = subNode.X;
                    subNodeRoutingParam.NewNodeY = subNode.Y;
                    subNodeRoutingParam.DX = 0;
                    subNodeRoutingParam.DY = parentDelta;
                }
                else
                {
                    subNodeRoutingParam.NewNodeX = subNode.X;
                    subNodeRoutingParam.NewNodeY = subNode.Y - parentDelta;
                    subNodeRoutingParam.DX = 0;
                    subNodeRoutingParam.DY = 0;
                }
            }
            else if (simplifiedResizeMode == ResizeMode.Bottom)
            {
                if (edgeDirection == Direction.Left || edgeDirection == Direction.Right)
                {
                    subNodeRoutingParam.NewNodeX = subNode.X;
                    subNodeRoutingParam.NewNodeY = subNode.Y - subNodeConnectionInfo.ActualShift;
                    subNodeRoutingParam.DX = 0;
                    subNodeRoutingParam.DY = -subNodeConnectionInfo.ActualShift;
                }
                else if (edgeDirection == Direction.Bottom)
                {
                    subNodeRoutingParam.NewNodeX = subNode.X;
                    subNodeRoutingParam.NewNodeY = subNode.Y + parentDelta;
                    subNodeRoutingParam.DX = 0;
                    subNodeRoutingParam.DY = parentDelta;
                }
                else
                {
                    // Likewise, under Bottom resizing a sub-node on the Top side is not routed.
                    return;
                }
            }
            else if (simplifiedResizeMode == ResizeMode.SimpleMove)
            {
                // SimpleMove keeps the stored position and puts the whole delta on the axis of
                // movement. Any other simplified mode reaches RouteSubNode with only the fields
                // set by GetSubNodeRoutingParam.
                subNodeRoutingParam.NewNodeX = subNode.X;
                subNodeRoutingParam.NewNodeY = subNode.Y;
                subNodeRoutingParam.DX = movementOrientation == Orientation.Horizontal ? parentDelta : 0;
                subNodeRoutingParam.DY = movementOrientation == Orientation.Vertical ? parentDelta : 0;
            }
            // Every case that does not return ends in this single RouteSubNode call with the
            // sub-node's own parameters.
            routingStrategy.RouteSubNode(subNodeRoutingParam);
        }

        /// <summary>
        /// Builds the sub-node's RoutingParam from the parent's collections, with the sub-node as
        /// the only node to move. Both EdgePartsToMove and ParentEdgePartsToMove take the parent's
        /// EdgePartsToMove. The only caller passes SimpleMove as the resize mode. DX, DY and the
        /// new position are left for InvokeSubNodeRouting to fill.
        /// </summary>
        private static RoutingParam GetSubNodeRoutingParam(GraphNodeViewModel subNode, ResizeMode resizeMode, RoutingParam parentRoutingParam)
        {
            var parentEdgePartsToMove = parentRoutingParam.EdgePartsToMove;
            var allEdges = parentRoutingParam.AllEdges;
            var regionsToMove = parentRoutingParam.RegionsToMove;
            var nodesToMove = new List<GraphNodeViewModel> { subNode };
            var edgePartsToMove = parentRoutingParam.EdgePartsToMove;
            var fixedRegions = parentRoutingParam.FixedRegions;
            var subNodesToMove = parentRoutingParam.SubNodesToMove;
            var fixedNodes = parentRoutingParam.FixedNodes;
            var fixedEdgeParts = parentRoutingParam.FixedEdgeParts;
            // EdgePartsToRoute is every entry of AllEdges that is neither fixed nor listed to
            // move. Enumerable.Except also removes duplicates from the result.
            var edgePartsToRoute =
                allEdges.Except(fixedEdgeParts.Concat(edgePartsToMove).Concat(parentEdgePartsToMove)).ToList();
            var subNodeRoutingParam = new RoutingParam
            {
                SubNodesToMove = subNodesToMove,
                ParentEdgePartsToMove = parentEdgePartsToMove,
                FixedNodes = fixedNodes,
                FixedEdgeParts = fixedEdgeParts,
                NodesToMove = nodesToMove,
                EdgePartsToMove = edgePartsToMove,
                EdgePartsToRoute = edgePartsToRoute,
                FixedRegions = fixedRegions,
                RegionsToMove = regionsToMove,
                ResizeMode = resizeMode
            };
            return subNodeRoutingParam;
        }
    }
}
