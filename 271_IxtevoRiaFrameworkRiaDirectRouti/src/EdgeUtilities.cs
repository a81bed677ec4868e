/*
 * Static helpers for direct edge routing: they build default label constraints for end and middle
 * labels, measure distances between points and between waypoints, classify a segment by compass
 * direction, decide whether an edge part leaves a given node, and intersect two lines. The methods
 * share no state and can be called in any order.
 */
using System;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaCommonRouting;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.RiaFramework.RiaDirectRouting
{
    internal static class EdgeUtilities
    {
        internal static LabelInvariant GetDefaultEndLabelInvariant(GraphEdgeViewModel edge)
        {
            // The end label takes the edge's default node and edge distances unchanged, because
            // with isMiddleLabel false the InvariantNodeDistance setter keeps any value.
            return new LabelInvariant(edge.DefaultLabelNodeDistance, edge.DefaultLabelEdgeDistance, isMiddleLabel: false);
        }

        internal static LabelInvariant GetDefaultMiddleLabelInvariant(GraphEdgeViewModel edge)
        {
            // 0.5 lies inside the open range (0, 1) that the setter requires for middle labels, so
            // it is kept as given.
            return new LabelInvariant(0.5, edge.DefaultLabelEdgeDistance, isMiddleLabel: true);
        }

        internal static double GetDistance(Position p1, Position p2)
        {
            // https://stackoverflow.com/questions/9621753/how-to-calculate-the-distance-between-points-without-using-gpu-coordinates
            var dX = p1.X - p2.X;
            var dY = p1.Y - p2.Y;

            return Math.Sqrt(dX * dX + dY * dY);
        }

        internal static double GetSegmentLength(Position[] waypoints, int index)
        {
            var segmentStart = waypoints[index];
            // The index must be at most waypoints.Length - 2, or this read goes past the end of
            // the array.
            var segmentEnd = waypoints[index + 1];
            var distance = GetDistance(segmentStart, segmentEnd);

            return distance;
        }


        // This method returns the eight directions (+ one undetermined direction) "within" a segment.
        // This means that vertical and horizontal directions face the source node.
        internal static SegmentDirection GetSegmentDirection(Position segmentStart, Position segmentEnd)
        {
            if (segmentStart == segmentEnd)
                return SegmentDirection.Undetermined;

            SegmentDirection result;
            // For a vertical segment, dividing doubles by zero gives ±infinity instead of
            // throwing. For example, (0,0) to (0,3) gives +infinity, which maps to Bottom, so Y
            // grows downward. Start (0,0) and end (-2,-2) gives slope 1 going left, which maps to
            // TopLeft.
            var slope = (segmentEnd.Y - segmentStart.Y) / (segmentEnd.X - segmentStart.X);
            var towardsSourceNode = segmentEnd.X < segmentStart.X;

            if (double.IsNegativeInfinity(slope)) result = SegmentDirection.Top;
            else if (double.IsPositiveInfinity(slope)) result = SegmentDirection.Bottom;
            else if (slope > 0) result = towardsSourceNode ? SegmentDirection.TopLeft : SegmentDirection.BottomRight;
            else if (slope < 0) result = towardsSourceNode ? SegmentDirection.BottomLeft : SegmentDirection.TopRight;
            else result = towardsSourceNode ? SegmentDirection.Left : SegmentDirection.Right;
            return result;
        }

        internal static bool IsOutgoingEdgePart(GraphNodeViewModel node, GraphEdgePartViewModel edgePart)
        {
            var isOutgoingEdgePart = false;
            var edgeJoinKind = edgePart.Edge.CurrentEdgeJoinKind;

            if (edgePart is GraphEdgeViewModel)
            {
                isOutgoingEdgePart = edgePart.Edge.SourceNodeId.EqualsIgnoreVersion(node.EntityId);
            }
            else if (edgePart.IsTopmostSharedPart)
            {
                // A topmost shared part counts as outgoing when the node is the common node and
                // the join kind is InEdge, or when neither of these holds.
                isOutgoingEdgePart = edgePart.Edge.CommonNodeId.EqualsIgnoreVersion(node.EntityId) == (edgeJoinKind == EdgeJoinKind.InEdge);
            }
            else if (edgePart is MultiEdgeUniquePartViewModel)
            {
                // A unique part counts as outgoing when the node is its unique node and the join
                // kind is CommonIsSource, or when neither of these holds.
                isOutgoingEdgePart = (edgePart as MultiEdgeUniquePartViewModel).UniqueNodeId.EqualsIgnoreVersion(node.EntityId) == (edgeJoinKind == EdgeJoinKind.CommonIsSource);
            }
            return isOutgoingEdgePart;
        }

        internal static Position GetIntersectionPoint(Line l1, Line l2)
        {
            //https://wikimedia.org/api/rest_v1/media/math/render/svg/16b2fc6143d634bdcc0250d2dbae290142f45b58

            var denominator = l1.DY * l2.DX - l1.DX * l2.DY;
            // The denominator is the cross product of the two direction vectors. It is zero for
            // parallel or coincident lines, which have no single intersection.
            if (denominator == 0) throw new ArgumentException("Lines are parallel.");

            // Calculate the factor multiplied by the direction vector of the first line.
            var factor = ((l1.X0 - l2.X0) * l2.DY + (l2.Y0 - l1.Y0) * l2.DX) / denominator;

            // Translate the start position of the first segment along the direction of the line.
            var intersectionPoint = l1.Start.Clone();
            // The offset is applied to the clone, so it moves the result from l1.Start by factor
            // times l1's direction rather than changing l1.Start itself.
            intersectionPoint.Offset(factor * l1.DX, factor * l1.DY);

            return intersectionPoint;
        }
    }
}
