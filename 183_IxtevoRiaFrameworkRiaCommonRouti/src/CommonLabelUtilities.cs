using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.CommonRouting;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.RiaFramework.RiaCommonRouting
{
    /// <summary>
    /// Provides common routines needed by most of the routing strategies.
    /// </summary>
    public static class CommonLabelUtilities
    {
        /// <summary>
        /// Delegate type to be used in calculating the distance of a label to a segment,
        /// outputs nearestLabelAnchor.
        /// </summary>
        /// <param name="segmentStart">Starting point of said segment.</param>
        /// <param name="segmentEnd">End point of said segment.</param>
        /// <param name="labelUpperLeftCorner">Upper left corner of label.</param>
        /// <param name="labelLowerRightCorner">Lower right corner of label.</param>
        /// <param name="nearestLabelAnchor">Returns the nearest anchor of the label that allows reaching the segment 
        /// by orthogonal movements.</param>
        /// <returns>The distance of the label to the segment along the closest allowed orthogonal connection
        /// line.</returns>
        public delegate double LabelToEdgeDistanceCalculator(
            Position segmentStart,
            Position segmentEnd,
            Position labelUpperLeftCorner,
            Position labelLowerRightCorner,
            out LabelAnchorKind nearestLabelAnchor);

        /// <summary>
        /// Determines whether to consider <paramref name="labelType"/> on
        /// <paramref name="edgePart"/> for default label place-finding and accommodation.
        /// </summary>
        /// <param name="edgePart">Shared or unique part of an edge.</param>
        /// <param name="labelType">Type of label to consider.</param>
        /// <returns>True, if <paramref name="labelType"/> should be considered, false otherwise.</returns>
        public static bool ConsiderLabel(this GraphEdgePartViewModel edgePart, LabelType labelType)
        {
            // This acts as a filter over IsValidLabelType. Only the types listed below take part
            // in default placement, even when another type is valid.
            if (!IsValidLabelType(edgePart, labelType))
            {
                return false;
            }

            switch (labelType)
            {
                case LabelType.Edge:
                case LabelType.Source:
                case LabelType.Target:
                case LabelType.Common:
                case LabelType.Unique:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines whether <paramref name="labelType"/> may be shown on <paramref name="edgePart"/>.
        /// </summary>
        /// <param name="edgePart">Shared or unique part of an edge.</param>
        /// <param name="labelType">Type of label.</param>
        /// <returns>True if <paramref name="labelType"/> may be shown, false otherwise.</returns>
        public static bool IsValidLabelType(GraphEdgePartViewModel edgePart, LabelType labelType)
        {
            switch (labelType)
            {
                case LabelType.Edge:
                    // The edge label sits on a plain edge or on the topmost shared part of a
                    // multi-edge. Any other shared or unique part has no edge label.
                    return edgePart is GraphEdgeViewModel || edgePart.IsTopmostSharedPart;
                case LabelType.Source:
                    return edgePart is GraphEdgeViewModel;
                case LabelType.Target:
                    return edgePart is GraphEdgeViewModel;
                case LabelType.Unique:
                    return edgePart is MultiEdgeUniquePartViewModel;
                case LabelType.Common:
                    // The combined label exists only on the topmost part of a multi-edge, or on
                    // its edge object.
                    return (edgePart is GraphEdgeViewModel || edgePart.IsTopmostSharedPart) && edgePart.Edge.IsMultiEdge;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Offsets the coordinates of the specified label by the offset values specified in
        /// <paramref name="dx"/> and <paramref name="dy"/>.
        /// </summary>
        /// <param name="edgePart">Edge part on which the label is displayed.</param>
        /// <param name="labelType">The type of label to offset.</param>
        /// <param name="dx">The horizontal offset.</param>
        /// <param name="dy">The vertical offset.</param>
        public static void OffsetLabel(GraphEdgePartViewModel edgePart, LabelType labelType, double dx, double dy)
        {
            // The stretch coordinate with isHorizontal true is X, and the shift coordinate with
            // isHorizontal true is Y. So dx moves X and dy moves Y.
            OffsetLabelStretchCoordinate(edgePart, labelType, dx, true);
            OffsetLabelShiftCoordinate(edgePart, labelType, dy, true);
        }

        /// <summary>
        /// Sets the horizontal or vertical coordinate of the specified edge
        /// label according to <paramref name="value"/> and <paramref name="isHorizontal"/>.
        /// </summary>
        /// <param name="edgePart">Edge part on which the label is displayed.</param>
        /// <param name="labelType">The type of label to set.</param>
        /// <param name="value">The value for the coordinate.</param>
        /// <param name="isHorizontal">True, if the horizontal coordinate is to be set, otherwise false.</param>
        public static void SetLabelShiftCoordinate(GraphEdgePartViewModel edgePart, LabelType labelType, double value, bool isHorizontal)
        {
            OffsetOrSetLabelShiftOrStretchCoordinate(edgePart, labelType, value, false, true, isHorizontal);
        }

        /// <summary>
        /// Sets the horizontal or vertical stretch coordinate of the specified edge
        /// label according to <paramref name="value"/> and <paramref name="isHorizontal"/>.
        /// </summary>
        /// <param name="edgePart">Edge part on which the label is displayed.</param>
        /// <param name="labelType">The type of label to set.</param>
        /// <param name="value">The value for the coordinate.</param>
        /// <param name="isHorizontal">True, if the horizontal coordinate is to be set, otherwise false.</param>
        public static void SetLabelStretchCoordinate(GraphEdgePartViewModel edgePart, LabelType labelType, double value, bool isHorizontal)
        {
            OffsetOrSetLabelShiftOrStretchCoordinate(edgePart, labelType, value, false, false, isHorizontal);
        }

        /// <summary>
        /// Increments or decrements the horizontal or vertical coordinate of the specified edge
        /// label by the value specified in <paramref name="value"/> according to
        /// <paramref name="isHorizontal"/>.
        /// </summary>
        /// <param name="edgePart">Edge part on which the label is displayed.</param>
        /// <param name="labelType">The type of label to offset.</param>
        /// <param name="value">The horizontal or vertical offset.</param>
        /// <param name="isHorizontal">True, if the horizontal coordinate is to be offset, otherwise false.</param>
        public static void OffsetLabelShiftCoordinate(this GraphEdgePartViewModel edgePart, LabelType labelType, double value, bool isHorizontal)
        {
            OffsetOrSetLabelShiftOrStretchCoordinate(edgePart, labelType, value, true, true, isHorizontal);
        }

        /// <summary>
        /// Increments or decrements the horizontal or vertical stretch coordinate of the specified edge
        /// label by the value specified in <paramref name="value"/> according to
        /// <paramref name="isHorizontal"/>.
        /// </summary>
        /// <param name="edgePart">Edge part on which the label is displayed.</param>
        /// <param name="labelType">The type of label to offset.</param>
        /// <param name="value">The horizontal or vertical offset.</param>
        /// <param name="isHorizontal">True, if the horizontal coordinate is to be offset, otherwise false.</param>
        public static void OffsetLabelStretchCoordinate(GraphEdgePartViewModel edgePart, LabelType labelType, double value, bool isHorizontal)
        {
            OffsetOrSetLabelShiftOrStretchCoordinate(edgePart, labelType, value, true, false, isHorizontal);
        }

        /// <summary>
        /// Forces all constraints that apply to all labels of the specified
        /// edge part.
        /// </summary>
        /// <param name="edgePart">Edge part whose labels' constraints are
        /// to be forced.</param>
        /// <param name="rs">The routing strategy to use for forcing.</param>
        /// <param name="setToDefaultPosition">True, to set the labels to their default position,
        /// false, to adjust the labels to their current position.</param>
        public static void ForceAllLabelConstraints(GraphEdgePartViewModel edgePart, IRoutingStrategy rs, bool setToDefaultPosition)
        {
            // The cases follow the same part rules as IsValidLabelType, and each part forces only
            // the label types it may carry. Shared parts below the topmost one carry none and are
            // skipped.
            if (edgePart is GraphEdgeViewModel)
            {
                rs.ForceLabelConstraints(edgePart, LabelType.Edge, setToDefaultPosition);
                rs.ForceLabelConstraints(edgePart, LabelType.Source, setToDefaultPosition);
                rs.ForceLabelConstraints(edgePart, LabelType.Target, setToDefaultPosition);
            }
            else if (edgePart.IsTopmostSharedPart)
            {
                rs.ForceLabelConstraints(edgePart, LabelType.Edge, setToDefaultPosition);
                rs.ForceLabelConstraints(edgePart, LabelType.Common, setToDefaultPosition);
            }
            else if (edgePart is MultiEdgeUniquePartViewModel)
            {
                rs.ForceLabelConstraints(edgePart, LabelType.Unique, setToDefaultPosition);
            }
        }

        /// <summary>
        /// Calculates and assigns the edge label's segment index and anchor.
        /// </summary>
        /// <param name="edgePart">Graph edge part.</param>
        /// <param name="labelToEdgeDistance">Function to calculate label to segment distance.</param>
        /// <returns>Edge label to segment distance.</returns>
        public static double CalculateEdgeLabelIndexAndReturnEdgeLabelDistance(GraphEdgePartViewModel edgePart, LabelToEdgeDistanceCalculator labelToEdgeDistance)
        {
            // Parts that cannot carry the edge label report infinite distance, so any comparing
            // caller never picks them.
            if (!(edgePart is GraphEdgeViewModel) && !edgePart.IsTopmostSharedPart)
            {
                return double.PositiveInfinity;
            }

            var edge = edgePart.Edge;
            // For a multi-edge, the edge label is measured against the topmost shared part even
            // when it is called on the edge object, so both callers get the same segments.
            var waypoints = edgePart is GraphEdgeViewModel && edge.IsMultiEdge ?
                edge.TopmostSharedPart.WaypointsAsArray :
                edgePart.WaypointsAsArray;

            var minDistance = double.PositiveInfinity;
            var minDistanceSegmentIndex = -1;

            // The current anchor is the starting value. If every segment is degenerate, the anchor
            // stays unchanged, the index becomes -1 and infinity is returned.
            var minDistanceLabelAnchor = edge.EdgeLabelAnchor;
            for (var i = 0; i < waypoints.Length - 1; i++)
            {
                // For the edge label, GetLabelDistance does not switch the anchor. Every segment
                // is therefore measured against the box at its current anchor, and only the
                // winning anchor is applied afterwards.
                var distance = GetLabelDistance(edgePart, LabelType.Edge, i, labelToEdgeDistance, out var labelAnchor);

                if (distance < minDistance)
                {
                    minDistance = distance;
                    minDistanceSegmentIndex = i;
                    minDistanceLabelAnchor = labelAnchor;
                }
            }

            // The anchor is switched before the index is stored. Switching moves the stored
            // position so that the box stays put, which keeps the returned distance valid.
            SwitchLabelAnchor(edge, LabelType.Edge, minDistanceLabelAnchor);

            // set index to calculated best segment
            edgePart.Edge.EdgeLabelSegmentIndex = minDistanceSegmentIndex;

            return minDistance;
        }

        /// <summary>
        /// Returns the label ditance to the specified segment and sets the
        /// nearest label anchor.
        /// </summary>
        /// <param name="edgePart">Relevant edge part.</param>
        /// <param name="labelType">Relevant edge part label type.</param>
        /// <param name="segmentIndex">Segment to calculate distance to.</param>
        /// <param name="labelToEdgeDistance">Distance to segment calculating delegate.</param>
        /// <param name="nearestLabelAnchor">Nearest label anchor to calculated best segment.</param>
        /// <returns>Label distance to specified segment.</returns>
        public static double GetLabelDistance(GraphEdgePartViewModel edgePart, LabelType labelType, int segmentIndex, LabelToEdgeDistanceCalculator labelToEdgeDistance, out LabelAnchorKind nearestLabelAnchor)
        {
            var edgeJoinKind = edgePart.Edge.CurrentEdgeJoinKind;
            var edge = edgePart.Edge;
            var waypoints = edgePart is GraphEdgeViewModel && edge.IsMultiEdge ?
                edge.TopmostSharedPart.WaypointsAsArray :
                edgePart.WaypointsAsArray;

            // End labels ignore the requested segment and use the segment at their own end.
            // Source-side labels use the first segment. The part's start is the source side when
            // the join kind is SourceToEdge for the combined label, and when it is EdgeToTarget
            // for the unique label.
            if (labelType == LabelType.Source ||
                labelType == LabelType.Common && edgeJoinKind == EdgeJoinKind.SourceToEdge ||
                labelType == LabelType.Unique && edgeJoinKind == EdgeJoinKind.EdgeToTarget)
            {
                segmentIndex = 0;
            }

            // Target-side labels use the last segment, index Length - 2. For example, 4 waypoints
            // give segment 2.
            if (labelType == LabelType.Target ||
                labelType == LabelType.Common && edgeJoinKind == EdgeJoinKind.EdgeToTarget ||
                labelType == LabelType.Unique && edgeJoinKind == EdgeJoinKind.SourceToEdge)
            {
                segmentIndex = waypoints.Length - 2;
            }

            // Out-of-range and zero-length segments yield infinity with a TopLeft anchor and leave
            // the label unchanged. A negative index, including -1 from a forced end with fewer
            // than two waypoints, is not caught here and throws.
            if (segmentIndex > waypoints.Length - 2 || waypoints[segmentIndex] == waypoints[segmentIndex + 1])
            {
                nearestLabelAnchor = LabelAnchorKind.TopLeft;
                return double.PositiveInfinity;
            }

            GetLabelCorners(edgePart, labelType, out var labelUpperLeftCorner, out var labelLowerRightCorner);

            var retVal = labelToEdgeDistance(
                waypoints[segmentIndex],
                waypoints[segmentIndex + 1],
                labelUpperLeftCorner,
                labelLowerRightCorner,
                out nearestLabelAnchor);

            // Labels other than the edge label take the nearest anchor at once, as a side effect
            // of measuring. The edge label is switched only by the caller, after all segments have
            // been compared.
            if (labelType != LabelType.Edge)
            {
                SwitchLabelAnchor(edgePart, labelType, nearestLabelAnchor);
            }

            return retVal;
        }

        /// <summary>
        /// Calculates the bounding box of the specified label.
        /// </summary>
        /// <param name="edgePart">Edge part to retrieve label information from.</param>
        /// <param name="labelType">Specific label.</param>
        /// <param name="labelUpperLeftCorner">Top-left corner of label.</param>
        /// <param name="labelLowerRightCorner">Bottom-right corner of label.</param>
        public static void GetLabelCorners(GraphEdgePartViewModel edgePart, LabelType labelType, out Position labelUpperLeftCorner, out Position labelLowerRightCorner)
        {
            // Label types the part cannot carry leave both corners at default Positions.
            labelUpperLeftCorner = new Position();
            labelLowerRightCorner = new Position();

            if (edgePart is GraphEdgeViewModel || edgePart.IsTopmostSharedPart)
            {
                var edge = edgePart.Edge;
                double offsetX, offsetY;
                switch (labelType)
                {
                    case LabelType.Edge:
                        GetLabelOffsetFactors(edge.EdgeLabelAnchor, out offsetX, out offsetY);
                        // The stored X and Y are the anchor point, and the box is found from the
                        // anchor factors. For example, a CenterRight anchor at (100, 50) with size
                        // 40 by 20 gives corners (60, 40) and (100, 60).
                        labelUpperLeftCorner = new Position(
                            edge.EdgeLabelX - offsetX * edge.EdgeLabelWidth,
                            edge.EdgeLabelY - offsetY * edge.EdgeLabelHeight);
                        labelLowerRightCorner = new Position(
                            edge.EdgeLabelX + (1.0 - offsetX) * edge.EdgeLabelWidth,
                            edge.EdgeLabelY + (1.0 - offsetY) * edge.EdgeLabelHeight);
                        break;
                    case LabelType.Source:
                        GetLabelOffsetFactors(edge.SourceLabelAnchor, out offsetX, out offsetY);
                        labelUpperLeftCorner = new Position(
                            edge.SourceLabelX - offsetX * edge.SourceLabelWidth,
                            edge.SourceLabelY - offsetY * edge.SourceLabelHeight);
                        labelLowerRightCorner = new Position(
                            edge.SourceLabelX + (1.0 - offsetX) * edge.SourceLabelWidth,
                            edge.SourceLabelY + (1.0 - offsetY) * edge.SourceLabelHeight);
                        break;
                    case LabelType.Target:
                        GetLabelOffsetFactors(edge.TargetLabelAnchor, out offsetX, out offsetY);
                        labelUpperLeftCorner = new Position(
                            edge.TargetLabelX - offsetX * edge.TargetLabelWidth,
                            edge.TargetLabelY - offsetY * edge.TargetLabelHeight);
                        labelLowerRightCorner = new Position(
                            edge.TargetLabelX + (1.0 - offsetX) * edge.TargetLabelWidth,
                            edge.TargetLabelY + (1.0 - offsetY) * edge.TargetLabelHeight);
                        break;
                    case LabelType.Common:
                        GetLabelOffsetFactors(edge.CommonLabelAnchor, out offsetX, out offsetY);
                        labelUpperLeftCorner = new Position(
                            edge.CommonLabelX - offsetX * edge.CommonLabelWidth,
                            edge.CommonLabelY - offsetY * edge.CommonLabelHeight);
                        labelLowerRightCorner = new Position(
                            edge.CommonLabelX + (1.0 - offsetX) * edge.CommonLabelWidth,
                            edge.CommonLabelY + (1.0 - offsetY) * edge.CommonLabelHeight);
                        break;
                    default:
                        break;
                }
            }
            else if (edgePart is MultiEdgeUniquePartViewModel &&
                     labelType == LabelType.Unique)
            {
                var uniquePart = edgePart as MultiEdgeUniquePartViewModel;
                GetLabelOffsetFactors(uniquePart.UniqueLabelAnchor, out var offsetX, out var offsetY);
                labelUpperLeftCorner = new Position(
                    uniquePart.UniqueLabelX - offsetX * uniquePart.UniqueLabelWidth,
                    uniquePart.UniqueLabelY - offsetY * uniquePart.UniqueLabelHeight);
                labelLowerRightCorner = new Position(
                    uniquePart.UniqueLabelX + (1.0 - offsetX) * uniquePart.UniqueLabelWidth,
                    uniquePart.UniqueLabelY + (1.0 - offsetY) * uniquePart.UniqueLabelHeight);
            }
        }

        /// <summary>
        /// Returns the value to multiply with a label's width and height to get the X
        /// and Y offset given the specified anchor.
        /// </summary>
        /// <param name="anchor">Anchor of the label.</param>
        /// <param name="offsetX">Factor for the label width.</param>
        /// <param name="offsetY">Factor for the label height.</param>
        public static void GetLabelOffsetFactors(LabelAnchorKind anchor, out double offsetX, out double offsetY)
        {
            switch (anchor)
            {
                case LabelAnchorKind.TopLeft:
                    offsetX = 0.0;
                    offsetY = 0.0;
                    break;
                case LabelAnchorKind.TopCenter:
                    offsetX = 0.5;
                    offsetY = 0.0;
                    break;
                case LabelAnchorKind.TopRight:
                    offsetX = 1.0;
                    offsetY = 0.0;
                    break;
                case LabelAnchorKind.CenterRight:
                    offsetX = 1.0;
                    offsetY = 0.5;
                    break;
                case LabelAnchorKind.BottomRight:
                    offsetX = 1.0;
                    offsetY = 1.0;
                    break;
                case LabelAnchorKind.BottomCenter:
                    offsetX = 0.5;
                    offsetY = 1.0;
                    break;
                case LabelAnchorKind.BottomLeft:
                    offsetX = 0.0;
                    offsetY = 1.0;
                    break;
                default:
                    // Any anchor not listed, including an undefined value, is treated as the
                    // middle of the left side.
                    offsetX = 0.0;
                    offsetY = 0.5;
                    break;
            }
        }

        /// <summary>
        /// Offsets or sets to shift coordinate or stretch coordinate of the element referred to
        /// by <paramref name="labelType"/>.
        /// </summary>
        /// <param name="edgePart">Edge part to retrieve label information from.</param>
        /// <param name="labelType">Specific label.</param>
        /// <param name="value">Value to be offset by, or to be set to.</param>
        /// <param name="offset">True, to offset, false, to set.</param>
        /// <param name="setShiftCoordinate">True, to modify shift coordinate,
        /// false, to modify stretch coordinate.</param>
        /// <param name="isHorizontal">True, if we adjust the horizontal coordinate,
        /// false otherwise.</param>
        private static void OffsetOrSetLabelShiftOrStretchCoordinate(GraphEdgePartViewModel edgePart, LabelType labelType, double value, bool offset, bool setShiftCoordinate, bool isHorizontal)
        {
            // Unlike GetLabelCorners, this also accepts a temporary shared part, so labels can be
            // moved on a part while it is temporary.
            if (edgePart is GraphEdgeViewModel || edgePart.IsTopmostSharedPart || (edgePart.IsTemporary && edgePart is MultiEdgeSharedPartViewModel))
            {
                var edge = edgePart.Edge;
                switch (labelType)
                {
                    case LabelType.Edge:
                        // The shift coordinate is Y when horizontal and X when vertical. The
                        // stretch coordinate is the reverse. Equal flags therefore select Y.
                        if (isHorizontal == setShiftCoordinate)
                        {
                            edge.EdgeLabelY = offset ? edge.EdgeLabelY + value : value;
                        }
                        else
                        {
                            edge.EdgeLabelX = offset ? edge.EdgeLabelX + value : value;
                        }

                        break;

                    case LabelType.Source:
                        if (isHorizontal == setShiftCoordinate)
                        {
                            edge.SourceLabelY = offset ? edge.SourceLabelY + value : value;
                        }
                        else
                        {
                            edge.SourceLabelX = offset ? edge.SourceLabelX + value : value;
                        }

                        break;

                    case LabelType.Target:
                        if (isHorizontal == setShiftCoordinate)
                        {
                            edge.TargetLabelY = offset ? edge.TargetLabelY + value : value;
                        }
                        else
                        {
                            edge.TargetLabelX = offset ? edge.TargetLabelX + value : value;
                        }

                        break;

                    case LabelType.Common:
                        if (isHorizontal == setShiftCoordinate)
                        {
                            edge.CommonLabelY = offset ? edge.CommonLabelY + value : value;
                        }
                        else
                        {
                            edge.CommonLabelX = offset ? edge.CommonLabelX + value : value;
                        }

                        break;
                    default:
                        break;
                }
            }
            else if (edgePart is MultiEdgeUniquePartViewModel && labelType == LabelType.Unique)
            {
                var uniquePart = edgePart as MultiEdgeUniquePartViewModel;
                if (isHorizontal == setShiftCoordinate)
                {
                    uniquePart.UniqueLabelY = offset ? uniquePart.UniqueLabelY + value : value;
                }
                else
                {
                    uniquePart.UniqueLabelX = offset ? uniquePart.UniqueLabelX + value : value;
                }
            }
        }

        /// <summary>
        /// Assicgns the specified label anchor and repositions the
        /// label so that the upper left corner of the box around it
        /// remains stationary.
        /// </summary>
        /// <param name="edgePart">Edge part containing label info.</param>
        /// <param name="labelType">Label to examine.</param>
        /// <param name="newAnchor">Label anchor to assign.</param>
        private static void SwitchLabelAnchor(GraphEdgePartViewModel edgePart, LabelType labelType, LabelAnchorKind newAnchor)
        {
            var labelInfo = LabelInfo.GetLabelInfo(edgePart, labelType);

            // Reassigning the same anchor is skipped, which avoids a write-back.
            if (newAnchor != labelInfo.LabelAnchor)
            {
                GetLabelOffsetFactors(labelInfo.LabelAnchor, out var offsetX, out var offsetY);
                GetLabelOffsetFactors(newAnchor, out var newOffsetX, out var newOffsetY);

                // The position moves by the change in anchor factors times the label size, so the
                // box does not move. For example, going from TopLeft to BottomRight with size 40
                // by 20 moves the position by (+40, +20).
                labelInfo.LabelPosition.Offset(
                    (newOffsetX - offsetX) * labelInfo.Width,
                    (newOffsetY - offsetY) * labelInfo.Height);

                labelInfo.LabelAnchor = newAnchor;

                // The changed label info is written back through SetLabelInfo so that the move and
                // the new anchor reach the edge part.
                LabelInfo.SetLabelInfo(edgePart, labelType, labelInfo);
            }
        }
    }
}
