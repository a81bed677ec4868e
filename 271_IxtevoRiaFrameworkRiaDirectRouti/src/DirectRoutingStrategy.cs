/*
 * Implements IRoutingStrategy with straight edges: a new edge gets two waypoints on the outlines
 * of its source and target nodes, and moving or resizing a node recomputes the endpoints at that
 * node. Node moves go through ConnectionInfoList, which is built before the node changes, and then
 * through EdgeModifier, which rewrites endpoints and labels afterwards. Interior waypoints can
 * still be dragged, inserted and removed, and requested drag deltas are passed through unchanged.
 * Multi-edge and sub-node operations either throw NotImplementedException or do nothing, and
 * region, lane and node placement is handed to CommonRouting.
 */
namespace Ixtevo.RiaFramework.RiaDirectRouting
{
    using CommonLabelUtilities = Ixtevo.RiaFramework.RiaCommonRouting.CommonLabelUtilities;
    using CommonRouting = Ixtevo.RiaFramework.RiaCommonRouting.CommonRouting;
    using Position = Ixtevo.RiaFramework.RiaDiagram.Position;

    using System.Collections.Generic;
    using System;
    using Ixtevo.RiaFramework.RiaDiagram;
    using RiaDiagram.CommonRouting;

    public class DirectRoutingStrategy : IRoutingStrategy
    {
        public void RouteNewEdge(GraphEdgeViewModel edge)
        {
            if (edge == null)
            {
                throw new ArgumentNullException(nameof(edge));
            }

            if (edge.IsMultiEdge) // multi edges can not be directly routed
            {
                return;
            }

            // Replaces any existing waypoints with the two endpoints from EdgeBuilder.
            edge.WaypointsAsArray = EdgeBuilder.GetDirectWaypoints(edge.GetSourceNode(), edge.GetTargetNode());
        }

        /// <summary>
        /// Throws on every call, as do MoveEdgeSegment, RouteSubNode and MergeTwoEdgeParts.
        /// </summary>
        public void RouteNewEdgePart(GraphEdgePartViewModel edgePart,
                                     int waypointIndex,
                                     bool isWaypointClicked,
                                     GraphNodeViewModel node,
                                     GraphEdgePartViewModel edgePartToRoot,
                                     bool startAtNode)
        {
            throw new NotImplementedException("MultiEdges not supported by DirectRouting.");
        }

        public void ForceEdgeConstraints(GraphEdgePartViewModel edgePart)
        {
            // not used by Direct Routing
        }

        public void ForceEdgeConstraints(GraphEdgePartViewModel edgePart, bool considerOnlyCornerMarginConstraint)
        {
            // not used by Direct Routing
        }

        public void MoveEdgeSegment(GraphEdgePartViewModel edgePart, int segmentIndex, double dx, double dy, bool resolveCrossedWaypoints)
        {
            throw new NotImplementedException("MoveEdgeSegment not supported by DirectRouting.");
        }

        /// <summary>
        /// Drags one interior waypoint; the endpoints at index 0 and at the last index stay bound
        /// to node outlines and are rejected by the index check.
        /// </summary>
        public void MoveWaypoint(GraphEdgePartViewModel edgePart, int waypointIndex, double dx, double dy, bool resolveCrossedWaypoints)
        {
            if (edgePart == null)
            {
                return;
            }

            GraphEdgeViewModel graphEdge = edgePart.Edge;
            if (graphEdge?.WaypointsAsArray == null || graphEdge.WaypointsAsArray.Length < 2)
            {
                return;
            }

            // The bounds come from the owning edge's waypoints; with 3 waypoints, only index 1
            // passes.
            if (waypointIndex <= 0 || waypointIndex >= graphEdge.WaypointsAsArray.Length - 1)
            {
                return;
            }

            // ConnectionInfo needs a node to know which end is attached, so without one the move
            // is dropped.
            GraphNodeViewModel node = CommonRouting.GetDefaultNodeForConnectionInfo(edgePart);

            if (node == null)
            {
                return;
            }

            // A fresh ConnectionInfo captures the label snapshots from the waypoints before the
            // drag; RoutingParam is null here.
            EdgeModifier.MoveWaypoint(new ConnectionInfo(edgePart, node, null), waypointIndex, dx, dy);
        }

        /// <summary>
        /// Moves or resizes each node in NodesToMove and reconnects the edges at it, then shifts
        /// EdgePartsToMove by DX and DY.
        /// </summary>
        public void RouteEdgesAndMoveNodes(RoutingParam routingRoutingParameter)
        {
            // Nothing to do when there is no offset and the node shape did not change.
            if (routingRoutingParameter.DX == 0 && routingRoutingParameter.DY == 0 && !routingRoutingParameter.NodeShapeChanged)
            {
                return;
            }

            foreach (GraphNodeViewModel node in routingRoutingParameter.NodesToMove)
            {
                // Built before the node changes, so the label constraints and invariants describe
                // the old geometry that EdgeModifier uses to place labels along the new endpoints.
                ConnectionInfoList cList = new ConnectionInfoList(node, routingRoutingParameter);

                // The ResizeMode signs choose which sides of the node follow the delta. For
                // example, with SignDX 1 and SignDWidth 0, a DX of 10 moves X by 10 and keeps the
                // width; with SignDX 0 and SignDWidth 1, the width grows by 10 and X stays.
                node.X += routingRoutingParameter.ResizeMode.SignDX * routingRoutingParameter.DX;
                node.Width += routingRoutingParameter.ResizeMode.SignDWidth * routingRoutingParameter.DX;
                node.Y += routingRoutingParameter.ResizeMode.SignDY * routingRoutingParameter.DY;

                // On an expand or collapse the height is not driven by DY; the expanded state is
                // set instead.
                if (!routingRoutingParameter.NodeExpansionChanged)
                {
                    node.Height += routingRoutingParameter.ResizeMode.SignDHeight * routingRoutingParameter.DY;
                }
                else
                {
                    node.IsExpanded = routingRoutingParameter.NodeExpanded;
                }
                // Runs after the node's geometry is final, because endpoints are intersected with
                // the node's new outline.
                EdgeModifier.RouteAllEdges(cList, routingRoutingParameter.DX, routingRoutingParameter.DY);
            }
            // Edge parts listed to move are shifted once by the same delta, after all nodes have
            // been handled.
            CommonRouting.MoveEdges(routingRoutingParameter.EdgePartsToMove, routingRoutingParameter.DX, routingRoutingParameter.DY);
        }

        public void RouteSubNode(RoutingParam routingParameter)
        {
            throw new NotImplementedException("RouteSubNode not supported by DirectRouting.");
        }

        public void CalculateEdgeLabelIndex(GraphEdgeViewModel edge)
        {
            CommonLabelUtilities.CalculateEdgeLabelIndexAndReturnEdgeLabelDistance(edge, LabelUtilities.GetLabelDistance);
        }

        public void ForceLabelConstraints(GraphEdgePartViewModel edgePart, LabelType labelType, bool setToDefaultPosition)
        {
            LabelUtilities.ForceLabelConstraints(edgePart, labelType, setToDefaultPosition);
        }

        public void InitAllLabels(GraphEdgePartViewModel edgePart)
        {
            // Passes true for the third argument, where RemoveWaypoint passes false.
            CommonLabelUtilities.ForceAllLabelConstraints(edgePart, this, true);
        }

        public void MergeTwoEdgeParts(MultiEdgeSharedPartViewModel parentSharedPart, GraphEdgePartViewModel childPartToUpdate)
        {
            throw new NotImplementedException("MultiEdges not supported by DirectRouting.");
        }

        public void PlaceNodeRelativeToFixedNode(GraphNodeViewModel fixedNode, GraphNodeViewModel nodeToPlace, Direction nodeDirection)
        {
            CommonRouting.PlaceNodeRelativeToFixedNode(fixedNode, nodeToPlace, nodeDirection);
        }

        public void MoveResizeRegion(RegionViewModel region, double dx, double dy, ResizeMode resizeMode)
        {
            CommonRouting.MoveResizeRegion(region, dx, dy, resizeMode);
        }

        public void MoveResizeLanes(IEnumerable<LaneResizeParam> parameters)
        {
            CommonRouting.MoveResizeLanes(parameters);
        }

        public void MoveResizeLane(LaneResizeParam param)
        {
            CommonRouting.MoveResizeLane(param);
        }

        public bool LiesWithinSomeNode(MultiEdgePseudoNode pseudoNode)
        {
            return CommonRouting.LiesWithinSomeNode(pseudoNode);
        }

        public bool RecursiveLinkLiesWithinSomeNode(GraphEdgePartViewModel recursiveLinkCandidate)
        {
            // not used by Direct Routing
            // because MultiEdges and SubNodes not supported by Direct Routing
            return false;
        }

        /// <summary>
        /// Inserts a waypoint at the start of the next segment, with coordinates rounded to whole
        /// numbers. For example, segment 0 of [A, B] with position (10.4, 7.6) gives [A, (10, 8),
        /// B]. The endpoints around the new index are then corrected, and the middle label's
        /// segment index is recomputed because segment numbers after the insert have shifted.
        /// </summary>
        public void InsertWaypoint(GraphEdgePartViewModel edgePart, int segmentIndex, Position position)
        {
            var waypointList = new List<Position>(edgePart.WaypointsAsArray);
            int newIndex = segmentIndex + 1;
            waypointList.Insert(newIndex, new Position(Math.Round(position.X), Math.Round(position.Y)));
            edgePart.WaypointsAsArray = waypointList.ToArray();
            ShapeCalculations.CorrectEndPoints(edgePart, newIndex);
            CommonLabelUtilities.CalculateEdgeLabelIndexAndReturnEdgeLabelDistance(edgePart, LabelUtilities.GetLabelDistance);
        }

        /// <summary>
        /// Removes one waypoint, then corrects the endpoints on both sides of the gap:
        /// waypointIndex - 1 is the point before it, and waypointIndex now holds the point that
        /// followed it.
        /// </summary>
        public void RemoveWaypoint(GraphEdgePartViewModel edgePart, int waypointIndex)
        {
            var waypointList = new List<Position>(edgePart.WaypointsAsArray);
            waypointList.RemoveAt(waypointIndex);
            edgePart.WaypointsAsArray = waypointList.ToArray();
            ShapeCalculations.CorrectEndPoints(edgePart, waypointIndex - 1);
            ShapeCalculations.CorrectEndPoints(edgePart, waypointIndex);
            // All labels are fitted again because removing a point merges two segments into one.
            CommonLabelUtilities.ForceAllLabelConstraints(edgePart, this, false);
        }

        /// <summary>
        /// True makes EdgeModifier.MoveWaypoint drop nearby waypoints during a drag when this is
        /// the diagram's strategy.
        /// </summary>
        public bool DoesSupportInsertingAndRemovingSingleWaypoints
        {
            get
            {
                return true;
            }
        }

        public bool DoesSupportSubNodeConstraints
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// No axis is constrained, so the full requested delta is applied on both axes; the
        /// waypoint variant below does the same.
        /// </summary>
        public void CalculateActualDeltaOfSegmentMove(GraphEdgePartViewModel contextEdge,
                                                      double deltaX,
                                                      double deltaY,
                                                      int segmentIndex,
                                                      ref double actualDeltaX,
                                                      ref double actualDeltaY,
                                                      ref bool isHorizontalRelevant,
                                                      ref bool isVerticalRelevant)
        {
            actualDeltaX = deltaX;
            isHorizontalRelevant = true;

            actualDeltaY = deltaY;
            isVerticalRelevant = true;
        }

        public void CalculateActualDeltaOfWaypointMove(GraphEdgePartViewModel contextEdge,
                                                       double deltaX,
                                                       double deltaY,
                                                       int waypointIndex,
                                                       ref double actualDeltaX,
                                                       ref double actualDeltaY,
                                                       ref bool isHorizontalRelevant,
                                                       ref bool isVerticalRelevant)
        {
            actualDeltaX = deltaX;
            isHorizontalRelevant = true;

            actualDeltaY = deltaY;
            isVerticalRelevant = true;
        }
    }
}
