/*
 * Rewrites edge waypoints after a node move or a waypoint drag, then repositions only the labels
 * whose segments changed. Both paths start from a ConnectionInfo, copy its waypoints through
 * GetParameters, edit the copy and assign it back to the edge part. They then call SetAllLabels
 * with the index that moved, so the affected labels are placed using the constraints and
 * invariants the ConnectionInfo captured earlier. A drag can also drop waypoints that the dragged
 * point comes near, when the diagram's strategy allows removing single waypoints.
 */
namespace Ixtevo.RiaFramework.RiaDirectRouting
{
    using System.Linq;
    using System;
    using Ixtevo.RiaFramework.RiaDiagram;
    using CommonEdgeUtilities = Ixtevo.RiaFramework.RiaCommonRouting.CommonEdgeUtilities;
    using CommonLabelUtilities = Ixtevo.RiaFramework.RiaCommonRouting.CommonLabelUtilities;
    using Position = Ixtevo.RiaFramework.RiaDiagram.Position;

    internal static class EdgeModifier
    {
        #region RouteAllEdges part
        /// <summary>
        /// Node's end index is 0 for an outgoing part and the last index otherwise, and the next
        /// point is its neighbour. considerOtherNode marks a full edge with exactly two waypoints,
        /// where both ends sit on nodes. For example, an incoming part with 4 waypoints gives
        /// indexAtNode 3 and indexAtNextPoint 2.
        /// </summary>
        private static void GetParameters(ConnectionInfo ci,
                                          out GraphEdgePartViewModel edgePart,
                                          out bool isOutgoing,
                                          out Position[] waypoints,
                                          out int indexAtNode,
                                          out bool considerOtherNode,
                                          out int indexAtNextPoint)
        {
            edgePart = ci.EdgePart;
            // Works on a copy, so the edge part's waypoints change only when the edited array is
            // assigned back.
            waypoints = (Position[])edgePart.WaypointsAsArray.Clone();
            isOutgoing = EdgeUtilities.IsOutgoingEdgePart(ci.Node, edgePart);
            indexAtNode = isOutgoing ? 0 : waypoints.Length - 1;
            indexAtNextPoint = isOutgoing ? 1 : indexAtNode - 1;
            considerOtherNode = waypoints.Length == 2 && edgePart is GraphEdgeViewModel;
        }

        /// <summary>
        /// For each connection, puts Node's endpoint on the node's outline along the line toward
        /// its neighbouring waypoint; for a straight two-point edge, the far end is recomputed as
        /// well.
        /// </summary>
        internal static void RouteAllEdges(ConnectionInfoList cil, double dx, double dy)
        {
            foreach (ConnectionInfo ci in cil)
            {
                GraphEdgePartViewModel edgePart;
                bool isOutgoing;
                Position[] waypoints;
                int indexAtNode;
                bool considerOtherNode;
                int indexAtNextPoint;
                GetParameters(ci, out edgePart, out isOutgoing, out waypoints, out indexAtNode, out considerOtherNode, out indexAtNextPoint);

                Position positionForIntersectionCalculationAtNextNode;

                if (considerOtherNode)
                {
                    // A straight edge has no inner waypoint to aim at, and its far endpoint is
                    // about to move too, so the other node's centre is used.
                    positionForIntersectionCalculationAtNextNode = ci.OtherNode.Middle;
                }
                else
                {
                    positionForIntersectionCalculationAtNextNode = waypoints[indexAtNextPoint];
                }
                waypoints[indexAtNode] = ShapeCalculations.GetIntersectionPoint(ci.Node,
                                                                                positionForIntersectionCalculationAtNextNode);
                if (considerOtherNode)
                {
                    // The far end is aimed at Node's middle, so the edge stays on the line between
                    // the two centres.
                    waypoints[indexAtNextPoint] = ShapeCalculations.GetIntersectionPoint(CommonEdgeUtilities.GetOtherNode(edgePart, ci.Node, ci.RoutingParam),
                                                                                         ci.Node.Middle);
                }
                edgePart.WaypointsAsArray = waypoints;
                // Labels are updated with Node's end as the moved index.
                SetAllLabels(ci, waypoints, indexAtNode, considerOtherNode);
            }
        }
        #endregion

        #region MoveWaypoint part
        /// <summary>
        /// Moves an interior waypoint by dx and dy. When the strategy supports removing waypoints,
        /// nearby waypoints are dropped and the index may shift; otherwise the point is only offset
        /// and its end points corrected.
        /// </summary>
        public static void MoveWaypoint(ConnectionInfo ci, int waypointIndex, double dx, double dy)
        {
            GraphEdgePartViewModel edgePart;
            bool isOutgoing;
            Position[] waypoints;
            int indexAtNode;
            bool considerOtherNode;
            int indexAtNextPoint;
            GetParameters(ci, out edgePart, out isOutgoing, out waypoints, out indexAtNode, out considerOtherNode, out indexAtNextPoint);


            // The diagram's strategy chooses the path; a null strategy takes the plain offset
            // path.
            IRoutingStrategy parentStrategy = edgePart.ParentDiagram.RoutingStrategy;
            bool routingStrategySupportsRemovingOfWaypoints = parentStrategy != null && parentStrategy.DoesSupportInsertingAndRemovingSingleWaypoints;

            int indexOfMovedWaypoint = waypointIndex;
            if (routingStrategySupportsRemovingOfWaypoints)
            {
                MoveWaypointWithRemovingOfObsoleteWaypoints(edgePart, waypoints, dx, dy, ref indexOfMovedWaypoint);
            }
            else
            {
                waypoints[indexOfMovedWaypoint].Offset(dx, dy);
                edgePart.WaypointsAsArray = waypoints.ToArray();
                ShapeCalculations.CorrectEndPoints(edgePart, indexOfMovedWaypoint);
            }

            // Uses the index after any removals, so the labels follow the dragged point's final
            // position in the list.
            SetAllLabels(ci, edgePart.WaypointsAsArray, indexOfMovedWaypoint, considerOtherNode);
        }

        /// <summary>
        /// Looks from the start side for the first waypoint within reach of the new position and
        /// removes it along with every waypoint between it and the dragged one, then does the same
        /// from the end side. Index 0 and the last index are never candidates. For example,
        /// dragging w3 of [w0..w4] onto w1 removes w1 and w2, leaving [w0, moved, w4] with index 1.
        /// </summary>
        private static void MoveWaypointWithRemovingOfObsoleteWaypoints(GraphEdgePartViewModel edgePart,
                                                                        Position[] waypoints,
                                                                        double dx,
                                                                        double dy,
                                                                        ref int waypointIndexToPreserve)
        {
            var tempList = new System.Collections.Generic.List<Position>(waypoints);
            Position newMovedWaypointPosition = waypoints[waypointIndexToPreserve].Clone();
            newMovedWaypointPosition.Offset(dx, dy);

            bool waypointsRemoved = false;

            // remove before dragged waypoint
            if (waypointIndexToPreserve > 1)
            {
                // The scan runs forward, so the earliest close waypoint is chosen and the most
                // waypoints are removed.
                int removeStartIndex = -1;
                for (int i = 1; i < waypointIndexToPreserve; i++)
                {
                    if (CanRemoveOtherWaypoint(newMovedWaypointPosition, tempList[i], 1))
                    {
                        removeStartIndex = i;
                        break;
                    }
                }
                if (removeStartIndex > -1)
                {
                    int numberOfWaypointsToRemove = waypointIndexToPreserve - removeStartIndex;
                    tempList.RemoveRange(removeStartIndex, numberOfWaypointsToRemove);
                    // The dragged point now takes the slot of the first removed waypoint.
                    waypointIndexToPreserve = waypointIndexToPreserve - numberOfWaypointsToRemove;
                    waypoints = tempList.ToArray();
                    edgePart.WaypointsAsArray = waypoints;
                    waypointsRemoved = true;
                }
            }

            // remove after dragged waypoint
            if (waypointIndexToPreserve < tempList.Count - 2)
            {
                // The check above uses the count after any removal on the start side. This scan
                // runs backward from the second-to-last index, so the farthest close waypoint is
                // chosen. For example, dragging w1 of [w0..w4] onto w3 removes w2 and w3, giving
                // [w0, moved, w4].
                int lastIndex = -1;
                for (int i = tempList.Count - 2; i > waypointIndexToPreserve; i--)
                {
                    if (CanRemoveOtherWaypoint(newMovedWaypointPosition, tempList[i], 1))
                    {
                        lastIndex = i;
                        break;
                    }
                }
                if (lastIndex > -1)
                {
                    int numberOfWaypointsToRemove = lastIndex - waypointIndexToPreserve;
                    tempList.RemoveRange(waypointIndexToPreserve + 1, numberOfWaypointsToRemove);
                    waypoints = tempList.ToArray();
                    edgePart.WaypointsAsArray = waypoints;
                    waypointsRemoved = true;
                }
            }

            // move waypoint
            waypoints[waypointIndexToPreserve] = newMovedWaypointPosition;
            // If nothing was removed, waypoints is still the copy from GetParameters; the moved
            // point is written into whichever array is current, and that array is assigned back.
            edgePart.WaypointsAsArray = waypoints;
            ShapeCalculations.CorrectEndPoints(edgePart, waypointIndexToPreserve);
            // Labels are refitted here only when segments were merged; in every case the caller's
            // SetAllLabels runs afterwards.
            if (waypointsRemoved)
            {
                CommonLabelUtilities.ForceAllLabelConstraints(edgePart, edgePart.ParentDiagram.RoutingStrategy, false);
            }
        }

        /// <summary>
        /// Returns true when the straight distance between the points is at most radius * radius;
        /// with the radius of 1 passed here, that means within 1 unit.
        /// </summary>
        private static bool CanRemoveOtherWaypoint(Position movedWaypointPosition, Position otherWaypointPosition, double radius)
        {
            double dx = movedWaypointPosition.X - otherWaypointPosition.X;
            double dy = movedWaypointPosition.Y - otherWaypointPosition.Y;
            return Math.Sqrt(dx * dx + dy * dy) <= (radius * radius);
        }
        #endregion
        /// <summary>
        /// Repositions only the labels whose segment includes movedIndex: the source label when
        /// index 0 or 1 moved, the target label when the last or second-to-last index moved, and
        /// the middle label when movedIndex is the start or end of its segment.
        /// </summary>
        private static void SetAllLabels(ConnectionInfo ci,
                                         Position[] updatedWaypoints,
                                         int movedIndex,
                                         bool considerOtherNode)
        {
            GraphEdgePartViewModel edgePart = ci.EdgePart;
            int waypointCountMinusOne = updatedWaypoints.Length - 1;

            // ConsiderLabel decides for each label type whether that label takes part.
            bool considerSourceNodeLabel = CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Source);
            bool considerTargetNodeLabel = CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Target);
            bool considerMiddleLabel = CommonLabelUtilities.ConsiderLabel(edgePart, LabelType.Edge);
            if (considerSourceNodeLabel)
            {
                if (movedIndex == 0 || movedIndex == 1)
                {
                    LabelUtilities.SetLabelPosition(edgePart, updatedWaypoints[0], updatedWaypoints[1], LabelType.Source, ci.NodeLabelConstraint, ci.NodeLabelInvariant);
                }
            }
            if (considerTargetNodeLabel)
            {
                if (movedIndex == waypointCountMinusOne || movedIndex == waypointCountMinusOne - 1)
                {
                    LabelUtilities.SetLabelPosition(edgePart, updatedWaypoints[waypointCountMinusOne], updatedWaypoints[waypointCountMinusOne - 1], LabelType.Target, ci.NodeLabelConstraint, ci.NodeLabelInvariant);
                }
            }
            if (considerMiddleLabel)
            {
                // For example, with EdgeLabelSegmentIndex 2, moving waypoint 2 or waypoint 3
                // places the middle label along waypoints 2 to 3.
                if (movedIndex == edgePart.Edge.EdgeLabelSegmentIndex)
                {
                    LabelUtilities.SetLabelPosition(edgePart, updatedWaypoints[movedIndex], updatedWaypoints[movedIndex + 1], LabelType.Edge, ci.EdgeLabelConstraint, ci.EdgeLabelInvariant);
                }
                if (movedIndex == edgePart.Edge.EdgeLabelSegmentIndex + 1)
                {
                    LabelUtilities.SetLabelPosition(edgePart, updatedWaypoints[movedIndex - 1], updatedWaypoints[movedIndex], LabelType.Edge, ci.EdgeLabelConstraint, ci.EdgeLabelInvariant);
                }
            }

            // On a straight two-waypoint edge both end labels sit on the single segment, so the
            // far end's label is placed again using the other node's snapshot, after the calls
            // above. An outgoing edge moves index 0, so the target label at waypoint 1 is set; an
            // incoming edge moves index 1, so the source label at waypoint 0 is set.
            if (considerOtherNode)
            {
                if (considerTargetNodeLabel && movedIndex == 0)
                {
                    LabelUtilities.SetLabelPosition(edgePart, updatedWaypoints[1], updatedWaypoints[0], LabelType.Target, ci.OtherNodeLabelConstraint, ci.OtherNodeLabelInvariant);
                }
                if (considerSourceNodeLabel && movedIndex == 1)
                {
                    LabelUtilities.SetLabelPosition(edgePart, updatedWaypoints[0], updatedWaypoints[1], LabelType.Source, ci.OtherNodeLabelConstraint, ci.OtherNodeLabelInvariant);
                }
            }
        }
    }
}
