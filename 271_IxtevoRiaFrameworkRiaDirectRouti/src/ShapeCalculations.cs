/*
 * Finds where an edge meets a node's outline and keeps edge endpoints on those outlines after a
 * waypoint moves. GetIntersectionPoint casts a line from the node's center toward a reference
 * point and hands it to the rectangle or ellipse solver. The rectangle solver falls back to a
 * circle solver for rounded corners. CorrectEndPoints decides, through the two IsXWaypointAtNode
 * checks, which endpoint is attached to which node, recomputes it with GetIntersectionPoint, and
 * writes the waypoint array back once.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.RiaFramework.RiaDirectRouting
{
    internal static class ShapeCalculations
    {
        /// <summary>
        /// Returns the rounded point where the line from the node's center toward nextPoint crosses
        /// the node's outline.
        /// </summary>
        internal static Position GetIntersectionPoint(GraphNodeViewModel node, Position nextPoint)
        {
            double horizontalRadius = node.Width / 2;
            double verticalRadius = node.VisibleHeight / 2;

            Position middle = new Position(node.X + horizontalRadius, node.Y + verticalRadius);

            // This is the result when nextPoint counts as the center or the shape is neither
            // RECTANGLE nor ELLIPSE.
            Position floored = middle.RoundedClone();

            if (nextPoint != middle)
            {
                // A zero X difference gives an infinite slope, which both solvers accept: Atan
                // gives ±π/2, and dividing by it adds nothing to X.
                double slope = (nextPoint.Y - middle.Y) / (nextPoint.X - middle.X);
                // The slope alone cannot tell the two opposite directions apart, so the side is
                // passed on separately.
                bool isNextPointLeft = nextPoint.X < middle.X;

                switch (node.Shape)
                {
                    case ShapeKind.RECTANGLE:
                        floored = GetIntersectionPointForRectangle(middle, horizontalRadius, verticalRadius, slope, isNextPointLeft, node.CornerMargin);
                        break;

                    case ShapeKind.ELLIPSE:
                        floored = GetIntersectionPointForEllipse(middle, horizontalRadius, verticalRadius, slope, isNextPointLeft);
                        break;
                }
            }

            return floored;
        }

        /// <summary>
        /// Worked example: radii 20 and 10, slope 0.5, to the right gives tan(angle) = 2·0.5 = 1,
        /// so angle = π/4 and the offset is (14.14, 7.07), rounded to (14, 7).
        /// </summary>
        private static Position GetIntersectionPointForEllipse(Position middle, double horizontalRadius, double verticalRadius, double slope, bool isNextPointLeft)
        {
            double offsetAngle = isNextPointLeft ? Math.PI : 0;
            // A point (hr·cos t, vr·sin t) lies on the slope line when vr·sin t / (hr·cos t) =
            // slope, so tan t = slope·hr/vr. Atan covers only the right half, so π is added for
            // points on the left.
            double angle = Math.Atan((horizontalRadius / verticalRadius) * slope) + offsetAngle;

            double x = middle.X + horizontalRadius * Math.Cos(angle);
            double y = middle.Y + verticalRadius * Math.Sin(angle);

            return new Position(Math.Round(x), Math.Round(y));


        }

        /// <summary>
        /// Worked example: middle (50,30), radii 50 and 30, corner 10, slope 0.2, to the right. The
        /// bottom edge gives X = 200, past innerRight 90. The right edge then gives Y = 40, between
        /// 10 and 50, so the result is (100,40).
        /// </summary>
        private static Position GetIntersectionPointForRectangle(Position middle, double horizontalRadius, double verticalRadius, double slope, bool isNextPointLeft, double cornerRadius)
        {
            Position intersectionPoint = new Position();

            double top = middle.Y - verticalRadius;
            double bottom = middle.Y + verticalRadius;
            double left = middle.X - horizontalRadius;
            double right = middle.X + horizontalRadius;

            // These bound the straight stretch of each edge; outside them the outline follows a
            // corner arc of radius cornerRadius.
            double innerTop = top + cornerRadius;
            double innerBottom = bottom - cornerRadius;
            double innerLeft = left + cornerRadius;
            double innerRight = right - cornerRadius;

            if (slope == 0)
            {
                intersectionPoint.X = isNextPointLeft ? left : right;
                intersectionPoint.Y = middle.Y;
            }
            else if (isNextPointLeft)
            {
                // Going left with a positive slope, Y decreases, so the smaller-Y edge (top) is
                // tried first; a negative slope points to the bottom edge.
                intersectionPoint.Y = slope > 0 ? top : bottom;
                intersectionPoint.X = ((intersectionPoint.Y - middle.Y) / slope) + middle.X;

                // If the hit lies left of the straight part of the horizontal edge, the line
                // leaves through the left side or a corner instead.
                if (intersectionPoint.X < innerLeft)
                {
                    intersectionPoint.X = left;
                    intersectionPoint.Y = (slope * (intersectionPoint.X - middle.X)) + middle.Y;

                    // If the hit on the vertical side is above innerTop or below innerBottom, the
                    // point lies on a corner arc, found against the circle centered at that inner
                    // corner.
                    if (intersectionPoint.Y < innerTop)
                        intersectionPoint = GetIntersectionPointAtCorner(middle, slope, new Position(innerLeft, innerTop), cornerRadius);
                    else if (intersectionPoint.Y > innerBottom)
                        intersectionPoint = GetIntersectionPointAtCorner(middle, slope, new Position(innerLeft, innerBottom), cornerRadius);
                }

            }
            else
            {
                // Going right, a positive slope means Y increases, so the bottom edge is tried
                // first.
                intersectionPoint.Y = slope > 0 ? bottom : top;
                intersectionPoint.X = ((intersectionPoint.Y - middle.Y) / slope) + middle.X;

                if (intersectionPoint.X > innerRight)
                {
                    intersectionPoint.X = right;
                    intersectionPoint.Y = (slope * (intersectionPoint.X - middle.X)) + middle.Y;

                    if (intersectionPoint.Y < innerTop)
                        intersectionPoint = GetIntersectionPointAtCorner(middle, slope, new Position(innerRight, innerTop), cornerRadius);
                    else if (intersectionPoint.Y > innerBottom)
                        intersectionPoint = GetIntersectionPointAtCorner(middle, slope, new Position(innerRight, innerBottom), cornerRadius);
                }
            }

            // Corner results arrive unrounded, so all branches are rounded here.
            return new Position(Math.Round(intersectionPoint.X), Math.Round(intersectionPoint.Y));
        }

        /// <summary>
        /// Solves the line y = m(x − P.X) + P.Y against the circle (x − Q.X)² + (y − Q.Y)² = r²,
        /// reduced to x² + a·x + b = 0. Example: P (0,0), Q (5,5), r 5, m 1 gives a = −10 and b =
        /// 12.5, so x = 5 ± 3.54; the right root gives (8.54, 8.54).
        /// </summary>
        private static Position GetIntersectionPointAtCorner(Position middle, double slope, Position cornerCircleCenter, double cornerRadius)
        {
            Position intersectionPoint = new Position();

            Position P = middle;
            Position Q = cornerCircleCenter;
            double r = cornerRadius;
            double m = slope;

            // Of the two roots, the one farther from the center on the corner's side is the outer
            // arc point.
            bool isNextPointLeft = Q.X < P.X;

            var a = (2 * m * (P.Y - Q.Y) - (2 * Q.X + 2 * P.X * m * m)) / (1 + m * m);
            var b = (Q.X * Q.X + m * m * P.X * P.X - 2 * m * (P.Y - Q.Y) * P.X + (P.Y - Q.Y) * (P.Y - Q.Y) - r * r) / (1 + m * m);

            intersectionPoint.X = isNextPointLeft ? -(a / 2) - Math.Sqrt(a * a / 4 - b) : -(a / 2) + Math.Sqrt(a * a / 4 - b);
            intersectionPoint.Y = m * (intersectionPoint.X - middle.X) + middle.Y;

            return intersectionPoint;
        }

        /// <summary>
        /// Copies the waypoints, moves the endpoint next to changedWaypointIndex onto the node it
        /// attaches to, and assigns the array back once at the end. With three waypoints and index
        /// 1 on a plain edge, both endpoints 0 and 2 are recomputed.
        /// </summary>
        internal static void CorrectEndPoints(GraphEdgePartViewModel edgePart, int changedWaypointIndex)
        {
            List<Position> waypoints = new List<Position>(edgePart.WaypointsAsArray);
            GraphNodeViewModel nodeAtNextWaypoint;
            GraphNodeViewModel nodeAtThisWaypoint;

            if (IsNextWaypointAtNode(edgePart, changedWaypointIndex, out nodeAtNextWaypoint, out nodeAtThisWaypoint))
            {
                Position refPoint = waypoints[changedWaypointIndex];
                // When the part has only two waypoints, the changed waypoint is itself the other
                // endpoint, so the other node's center is aimed at instead.
                if (nodeAtThisWaypoint != null)
                {
                    refPoint = new Position(nodeAtThisWaypoint.X + nodeAtThisWaypoint.Width / 2, nodeAtThisWaypoint.Y + nodeAtThisWaypoint.VisibleHeight / 2);
                }
                waypoints[changedWaypointIndex + 1] = GetIntersectionPoint(nodeAtNextWaypoint, refPoint);
            }

            if (IsPreviousWaypointAtNode(edgePart, changedWaypointIndex, out nodeAtNextWaypoint, out nodeAtThisWaypoint))
            {
                // Index 1 is the changed waypoint here, since this branch requires
                // changedWaypointIndex == 1.
                Position refPoint = waypoints[1];
                if (nodeAtThisWaypoint != null)
                {
                    refPoint = new Position(nodeAtThisWaypoint.X + nodeAtThisWaypoint.Width / 2, nodeAtThisWaypoint.Y + nodeAtThisWaypoint.VisibleHeight / 2);
                }
                waypoints[0] = GetIntersectionPoint(nodeAtNextWaypoint, refPoint);
            }

            edgePart.WaypointsAsArray = waypoints.ToArray();
        }

        /// <summary>
        /// Reports whether the last waypoint sits on a node once the waypoint before it changes.
        /// The branches are tested in order and the first match wins.
        /// </summary>
        private static bool IsNextWaypointAtNode(GraphEdgePartViewModel edgePart, int waypointIndex,
            out GraphNodeViewModel nodeAtNextWaypoint, out GraphNodeViewModel nodeAtThisWaypoint)
        {
            nodeAtNextWaypoint = null;
            nodeAtThisWaypoint = null;
            bool nextWaypointIsAtNode = false;
            var waypointsCount = edgePart.WaypointsAsArray.Length;
            var edge = edgePart.Edge;

            if (edgePart is GraphEdgeViewModel && waypointIndex == waypointsCount - 2)
            {
                nextWaypointIsAtNode = true;
                nodeAtNextWaypoint = edge.GetTargetNode();
                if (waypointsCount == 2)
                {
                    nodeAtThisWaypoint = edge.GetSourceNode();
                }
            }
            else if (edgePart.IsTopmostSharedPart && waypointIndex == waypointsCount - 2 && edge.CurrentEdgeJoinKind == EdgeJoinKind.COMMON_NODE)
            {
                // A topmost shared part with COMMON_NODE joining ends at the common node.
                nextWaypointIsAtNode = true;
                nodeAtNextWaypoint = edge.GetCommonNode();
            }
            else if (edgePart is MultiEdgeUniquePartViewModel && waypointIndex == waypointsCount - 2 && edge.CurrentEdgeJoinKind == EdgeJoinKind.UNIQUE_NODE)
            {
                // A unique part ends at its own node when the join kind is UNIQUE_NODE.
                nextWaypointIsAtNode = true;
                nodeAtNextWaypoint = (edgePart as MultiEdgeUniquePartViewModel).GetUniqueNode();
            }

            return nextWaypointIsAtNode;
        }

        /// <summary>
        /// Mirror of IsNextWaypointAtNode for the first waypoint, with the join kinds swapped: a
        /// shared part starts at the common node under UNIQUE_NODE, and a unique part starts at its
        /// unique node under COMMON_NODE.
        /// </summary>
        private static bool IsPreviousWaypointAtNode(GraphEdgePartViewModel edgePart, int waypointIndex,
            out GraphNodeViewModel nodeAtNextWaypoint, out GraphNodeViewModel nodeAtThisWaypoint)
        {
            nodeAtNextWaypoint = null;
            nodeAtThisWaypoint = null;
            var prevWaypointIsAtNode = false;
            var edge = edgePart.Edge;

            if (edgePart is GraphEdgeViewModel && waypointIndex == 1)
            {
                prevWaypointIsAtNode = true;
                nodeAtNextWaypoint = edge.GetSourceNode();
                // With two waypoints, the target node's center becomes the reference for aiming at
                // the source node.
                if (edgePart.WaypointsAsArray.Length == 2)
                {
                    nodeAtThisWaypoint = edge.GetTargetNode();
                }
            }
            else if (edgePart.IsTopmostSharedPart && waypointIndex == 1 && edge.CurrentEdgeJoinKind == EdgeJoinKind.UNIQUE_NODE)
            {
                prevWaypointIsAtNode = true;
                nodeAtNextWaypoint = edge.GetCommonNode();
            }
            else if (edgePart is MultiEdgeUniquePartViewModel && waypointIndex == 1 && edge.CurrentEdgeJoinKind == EdgeJoinKind.COMMON_NODE)
            {
                prevWaypointIsAtNode = true;
                nodeAtNextWaypoint = (edgePart as MultiEdgeUniquePartViewModel).GetUniqueNode();
            }

            return prevWaypointIsAtNode;
        }

    }
}
