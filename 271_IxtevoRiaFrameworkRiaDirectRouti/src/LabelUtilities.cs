/*
 * Places and constrains the labels of a routed diagram edge: the middle (Edge) label on one
 * segment and the end labels beside the source or target. A label position is expressed as an
 * invariant: a distance along a segment from its start plus a distance off it along a
 * perpendicular. SetLabelPosition turns an invariant into a stored anchor corner and position, and
 * GetEndLabelInvariant and GetMiddleLabelInvariant convert a stored position back into an
 * invariant. ForceLabelConstraints measures how far an existing label sits from its segment and
 * either leaves it alone, pulls it back to MaxLabelDistance, or resets it to a default invariant.
 * GetLabelAnchor and GetLabelConstraint translate between a segment direction with a rotation side
 * and the label corner used as anchor.
 */
using System;

using Ixtevo.RiaFramework.RiaCommonRouting;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.RiaFramework.RiaDirectRouting
{
  /// <summary>
  /// Utility class for handling labels in the diagram. Provides funcionality
  /// for setting/getting/saving label data.
  /// </summary>
  internal static class LabelUtilities
  {
    /// <summary>
    /// Keeps a label of the given type within MaxLabelDistance of its segment. With
    /// setToDefaultPosition true nothing is measured and the label is rebuilt by
    /// SetLabelToDefaultPosition. Otherwise a label that is too far away is moved onto the limit by
    /// ForceMaxLabelDistance, and a label inside the limit is left untouched.
    /// </summary>
    public static void ForceLabelConstraints(GraphEdgePartViewModel edgePart, LabelType labelType,
                                              bool setToDefaultPosition)
    {
      var waypoints = edgePart.WaypointsAsArray;
      // If label is within normal range then leave it alone
      var labelDistance = 0.0;
      if (labelType == LabelType.Edge)
      {
        if (!setToDefaultPosition)
        {
          // The shared helper gets GetLabelDistance as its measuring callback.
          // EdgeLabelSegmentIndex is read only after this call returns.
          labelDistance = CommonLabelUtilities.CalculateEdgeLabelIndexAndReturnEdgeLabelDistance(edgePart, GetLabelDistance);
        }      
        var edgeSegmentIndex = edgePart.Edge.EdgeLabelSegmentIndex;
        // The stored index is later used with waypoints[index + 1], so -1 or anything past
        // waypoints.Length - 2 forces a rebuild. Example: 4 waypoints give segments 0 to 2, so a
        // stored index of 3 resets the label.
        if (setToDefaultPosition || edgeSegmentIndex == -1 || edgeSegmentIndex > waypoints.Length - 2)
        {
          SetLabelToDefaultPosition(edgePart, labelType);
          return;
        }
        if (labelDistance > edgePart.MaxLabelDistance)
        {
          ForceMaxLabelDistance(edgePart, labelType, edgeSegmentIndex);
          return;
        }
      }
      else
      {
        var labelAnchor = default(LabelAnchorKind);
        // Source labels, Common labels on Curved joins and Unique labels on Direct joins are
        // measured against the first segment. Target labels, Common on Direct and Unique on Curved
        // use the last segment. Any other combination keeps the first segment.
        var edgeSegmentIndex = 0;
        var edgeJoinKind = edgePart.Edge.CurrentEdgeJoinKind;
        if (labelType == LabelType.Source ||
            (labelType == LabelType.Common && edgeJoinKind == EdgeJoinKind.Curved) ||
            (labelType == LabelType.Unique && edgeJoinKind == EdgeJoinKind.Direct))
        {
          // segment connected to source is used for determining label anchor if source label is specified
          // if available segments are used for displaying end label when jump it placed at target
          edgeSegmentIndex = 0;
        }
        if (labelType == LabelType.Target ||
            (labelType == LabelType.Common && edgeJoinKind == EdgeJoinKind.Direct) ||
            (labelType == LabelType.Unique && edgeJoinKind == EdgeJoinKind.Curved))
        {
          // segment connected to target is used for determining label anchor if target label is specified
          // if available segments are used for displaying end label when jump it placed at source
          edgeSegmentIndex = waypoints.Length - 2;
        }
        if (!setToDefaultPosition)
        {
          labelDistance = CommonLabelUtilities.GetLabelDistance(edgePart, labelType,
                                                      edgeSegmentIndex,
                                                      GetLabelDistance, out labelAnchor);
        }
        // PositiveInfinity, which GetLabelDistance returns when no tested corner projects onto the
        // segment, is treated as the label having left its segment and triggers a rebuild.
        if (setToDefaultPosition || double.IsPositiveInfinity(labelDistance))
        {
          SetLabelToDefaultPosition(edgePart, labelType);
          return;
        }
        if (labelDistance > edgePart.MaxLabelDistance)
        {
          // For end labels the segment passed on is the end segment chosen above.
          ForceMaxLabelDistance(edgePart, labelType, edgeSegmentIndex);
        }
      }
    }

    /// <summary>
    /// Gets the distance between label anchor edge and edge.
    /// </summary>
    /// <param name="segmentStart">Start of the segment</param>
    /// <param name="segmentEnd">End of the segment</param>
    /// <param name="labelUpperLeftCorner">Upper left corner of the label</param>
    /// <param name="labelLowerRightCorner">Lower right corner of the label</param>
    /// <param name="nearestAnchor">Label anchor that is nearest to the edge</param>
    /// <returns>Distance from label to edge</returns>
    /// <remarks>If distance is infinity that means that label is not near this edge.</remarks>
    internal static double GetLabelDistance(Position segmentStart, Position segmentEnd,
                                             Position labelUpperLeftCorner, Position labelLowerRightCorner,
                                             out LabelAnchorKind nearestAnchor)
    {
      var segment = new Line(segmentStart, segmentEnd);
      // DX and DY with the same sign make the product positive. A horizontal or vertical segment
      // gives 0 and counts as not growing.
      var isGrowingSegment = segment.DX * segment.DY > 0;
      var labelAnchor1 = labelUpperLeftCorner;
      var labelAnchor2 = labelLowerRightCorner;
      // For a growing segment the other diagonal pair of corners is tested. Y stays and only X is
      // swapped, so anchor1 becomes top-right and anchor2 becomes bottom-left.
      if (isGrowingSegment)
      {
        labelAnchor1.X = labelLowerRightCorner.X;
        labelAnchor2.X = labelUpperLeftCorner.X;
      }
      var segmentDirection = segment.NormalizedDirectionVector;
      // Turning the unit direction a quarter turn gives the perpendicular. Each tested corner is
      // dropped onto the segment's line along it.
      var perpendicularDirection = new Position(-segmentDirection.Y, segmentDirection.X);
      var perpendicular1 = new Line(labelAnchor1, perpendicularDirection, true);
      var perpendicular2 = new Line(labelAnchor2, perpendicularDirection, true);
      var intersection1 = EdgeUtilities.GetIntersectionPoint(segment, perpendicular1);
      var intersection2 = EdgeUtilities.GetIntersectionPoint(segment, perpendicular2);
      // A foot point counts only inside the segment's bounding box. Otherwise that corner's
      // distance is infinity, so it can never win the minimum.
      var intersection1Exists = IsBetween(segmentStart, segmentEnd, intersection1);
      var intersection2Exists = IsBetween(segmentStart, segmentEnd, intersection2);
      var distance1 = intersection1Exists ? EdgeUtilities.GetDistance(labelAnchor1, intersection1) : double.PositiveInfinity;
      var distance2 = intersection2Exists ? EdgeUtilities.GetDistance(labelAnchor2, intersection2) : double.PositiveInfinity;
      var minDistance = Math.Min(distance1, distance2);
      // When both distances are infinite, the method returns infinity with TopLeft as the anchor.
      nearestAnchor = LabelAnchorKind.TopLeft;
      if (minDistance < double.PositiveInfinity)
      {
        // Ties go to anchor1. The reported corner is the one actually tested: TopRight or
        // BottomLeft for growing segments, TopLeft or BottomRight otherwise.
        if (distance1 <= distance2)
        {
          nearestAnchor = isGrowingSegment ? LabelAnchorKind.TopRight : LabelAnchorKind.TopLeft;
        }
        else
        {
          nearestAnchor = isGrowingSegment ? LabelAnchorKind.BottomLeft : LabelAnchorKind.BottomRight;
        }
      }
      return minDistance;
    }

    /// <summary>
    /// Determines if candidate is between segment start and segment end
    /// </summary>
    /// <param name="segmentStart">Segment start</param>
    /// <param name="segmentEnd">Segment end</param>
    /// <param name="candidate">Candidate that must be positioned between segment end and segment start</param>
    /// <returns>True if it is between otherwise false</returns>
    private static bool IsBetween(Position segmentStart, Position segmentEnd, Position candidate)
    {
      // On each axis the candidate passes if it equals an endpoint coordinate exactly, or if its
      // differences to the two endpoints have opposite signs, which puts it strictly between them.
      // Both axes must pass. Example: start (0,0), end (10,0) and candidate (5,0): 5 > 0 and -5 >
      // 0 differ, and Y equals the start, so true. A candidate at (12,0) fails on X.
      return (candidate.X == segmentStart.X || candidate.X == segmentEnd.X ||
              (((candidate.X - segmentStart.X) > 0) != ((candidate.X - segmentEnd.X) > 0)))
             && (candidate.Y == segmentStart.Y || candidate.Y == segmentEnd.Y || 
              !(((candidate.Y - segmentStart.Y) > 0) == ((candidate.Y - segmentEnd.Y) > 0)));
    }

    /// <summary>
    /// Moves the stored label position to exactly MaxLabelDistance from the segment's line and
    /// keeps its projection along the segment. The side comes from the constraint derived from the
    /// segment direction and the label's current anchor. Clockwise uses (-ny, nx). Anything else
    /// uses (ny, -nx), including None when the anchor is not one of the two that GetLabelConstraint
    /// recognises for that direction. The label's position is projected, not its nearest corner.
    /// </summary>
    private static void ForceMaxLabelDistance(GraphEdgePartViewModel edgePart, LabelType labelType, int segmentIndex)
    {
      var waypoints = edgePart.WaypointsAsArray;
      var segmentStart = waypoints[segmentIndex];
      var segmentEnd = waypoints[segmentIndex + 1];
      var segmentDirection = EdgeUtilities.GetSegmentDirection(segmentStart, segmentEnd);
      var labelInfo = LabelInfo.GetLabelInfo(edgePart, labelType);
      var labelAnchor = labelInfo.LabelAnchor;
      var labelConstraint = GetLabelConstraint(segmentDirection, labelAnchor);
      var segment = new Line(segmentStart, segmentEnd);
      var segmentNormal = segment.NormalizedDirectionVector;
      var perpendicularDirection = labelConstraint == LabelConstraint.Clockwise
                                  ? new Position(-segmentNormal.Y, segmentNormal.X)
                                  : new Position(segmentNormal.Y, -segmentNormal.X);
      var perpendicularFromLabel = new Line(labelInfo.LabelPosition, perpendicularDirection, true);
      var intersection = EdgeUtilities.GetIntersectionPoint(segment, perpendicularFromLabel);
      // Worked example: segment (0,0)-(10,0) with Clockwise perpendicular (0,1), label at (4,30)
      // and MaxLabelDistance 20. The foot is (4,0), so the new position is (4,20).
      labelInfo.LabelPosition.X = intersection.X + edgePart.MaxLabelDistance * perpendicularDirection.X;
      labelInfo.LabelPosition.Y = intersection.Y + edgePart.MaxLabelDistance * perpendicularDirection.Y;
      // Only LabelPosition has changed; the anchor and visibility are written back as they were
      // read.
      LabelInfo.SetLabelInfo(edgePart, labelType, labelInfo);
    }

    /// <summary>
    /// Rebuilds a label from the edge's default invariant. It indexes waypoints[0] and
    /// waypoints[1], so the route needs at least two waypoints.
    /// </summary>
    private static void SetLabelToDefaultPosition(GraphEdgePartViewModel edgePart, LabelType labelType)
    {
      // Labels that CommonLabelUtilities does not consider are left exactly as they are.
      if (!CommonLabelUtilities.ConsiderLabel(edgePart, labelType))
      {
        return;
      }

      var waypoints = edgePart.WaypointsAsArray;
      var edge = edgePart.Edge;

      // Same source-side classification as in ForceLabelConstraints.
      var considerSource = labelType == LabelType.Source ||
                         (labelType == LabelType.Common &&
                          edge.CurrentEdgeJoinKind == EdgeJoinKind.Curved) ||
                         (labelType == LabelType.Unique &&
                          edge.CurrentEdgeJoinKind == EdgeJoinKind.Direct);

      int edgeSegmentIndex;
      Position segmentStart, segmentEnd;


      if (considerSource)
      {
        // get first segment
        edgeSegmentIndex = 0;
        segmentStart = waypoints[0];
        segmentEnd = waypoints[1];
      }
      else if (labelType != LabelType.Edge)
      {
        // get last segment
        edgeSegmentIndex = waypoints.Length - 2;
        // Every remaining non-Edge label uses the last segment, walked backwards from the final
        // waypoint, so its node distance is measured inward from the target end. This includes
        // Common and Unique labels whose join kind is neither Curved nor Direct.
        segmentStart = waypoints[edgeSegmentIndex + 1];
        segmentEnd = waypoints[edgeSegmentIndex];
      }
      else
      {
        // The middle label defaults to the longest segment of the route.
        edgeSegmentIndex = CommonEdgeUtilities.GetLongestSegmentIndex(waypoints, EdgeUtilities.GetSegmentLength);
        segmentStart = waypoints[edgeSegmentIndex];
        segmentEnd = waypoints[edgeSegmentIndex + 1];
      }

      // Middle labels store their along-segment distance as a fraction of segment length, end
      // labels as an absolute distance.
      var labelInvariant = labelType == LabelType.Edge
                             ? EdgeUtilities.GetDefaultMiddleLabelInvariant(edge)
                             : EdgeUtilities.GetDefaultEndLabelInvariant(edge);
      // Passing None lets SetLabelPosition pick both the anchor and the rotation side from the
      // segment direction alone.
      SetLabelPosition(edgePart, segmentStart, segmentEnd, labelType, LabelConstraint.None, labelInvariant);
      if (labelType == LabelType.Edge)
      {
        // Only the middle label records its segment; ForceLabelConstraints later checks this index
        // against the waypoint count.
        edge.EdgeLabelSegmentIndex = edgeSegmentIndex;
      }
    }

    /// <summary>
    /// Converts an invariant into a stored LabelInfo. It starts at segmentStart, moves nodeDistance
    /// along the unit segment direction and edgeDistance along the chosen perpendicular.
    /// nodeDistance is first corrected by the label's width and height so that the anchor corner
    /// lands where the label box belongs.
    /// </summary>
    internal static void SetLabelPosition(GraphEdgePartViewModel edgePart, Position segmentStart, Position segmentEnd,
                                          LabelType labelType, LabelConstraint labelConstraint,
                                          LabelInvariant labelInvariant)
    {
      var segmentDirection = EdgeUtilities.GetSegmentDirection(segmentStart, segmentEnd);
      // With None, the default table in GetLabelAnchor picks the corner from the direction alone.
      var labelAnchor = GetLabelAnchor(segmentDirection, labelConstraint);

      #region Calculate offset
      Position topLeft, bottomRight;
      CommonLabelUtilities.GetLabelCorners(edgePart, labelType, out topLeft, out bottomRight);
      var height = bottomRight.Y - topLeft.Y;
      var width = bottomRight.X - topLeft.X;

      var segment = new Line(segmentStart, segmentEnd);
      var segmentNormal = segment.NormalizedDirectionVector;

      // This is a fix for case when angle is not between -pi/2 and pi/2
      if (labelConstraint == LabelConstraint.None)
      {
        // For each of the eight directions, the corner from that default table maps here to
        // Clockwise or Counterclockwise, so for those directions the constraint is no longer None.
        labelConstraint = GetLabelConstraint(segmentDirection, labelAnchor);
      }

      var perpendicularDirection = labelConstraint == LabelConstraint.Clockwise
                                  ? new Position(-segmentNormal.Y, segmentNormal.X)
                                  : new Position(segmentNormal.Y, -segmentNormal.X);
      // Slope of the segment. A vertical segment has X = 0 and gives positive or negative
      // infinity, which Atan turns into plus or minus pi/2.
      var segmentAngle = segmentNormal.Y / segmentNormal.X;

      if (labelType == LabelType.Edge)
      {
        // For middle labels, flipping these two cases means a vertical segment always ends at
        // +pi/2 for Clockwise and -pi/2 for Counterclockwise, whichever way it runs.
        if ((labelConstraint == LabelConstraint.Clockwise && double.IsNegativeInfinity(segmentAngle)) ||
            (labelConstraint == LabelConstraint.Counterclockwise && double.IsPositiveInfinity(segmentAngle)))
        {
          segmentAngle *= -1;
        }
      }

      var angle = Math.Atan(segmentAngle);
      // angle is between -pi/2 and pi/2

      var labelPosition = segmentStart.Clone();
      // Example: a middle-label fraction of 0.5 on a 100-long segment gives 50. An end-label value
      // is used as it stands.
      var nodeDistance = labelType == LabelType.Edge
                           ? labelInvariant.InvariantNodeDistance * EdgeUtilities.GetDistance(segmentStart, segmentEnd)
                           : labelInvariant.InvariantNodeDistance;
      // angle will be between -PI/2 and PI/2
      if (labelType == LabelType.Edge)
      {
        nodeDistance = CorrectNodeDistanceForMiddleLabel(labelAnchor, labelConstraint, nodeDistance, angle, height, width);
      }
      else
      {
        nodeDistance = CorrectNodeDistanceForEndLabel(labelAnchor, labelConstraint, nodeDistance, angle, height, width);
      }
      var edgeDistance = labelInvariant.EdgeDistance;
      // Example: an Edge label on (0,0)-(100,0), taken as direction Right, with constraint None,
      // width 20, fraction 0.5 and edge distance 10. The anchor is BottomLeft, the constraint
      // Counterclockwise, the perpendicular (0,-1) and the angle 0. nodeDistance becomes 50 - 20/2
      // = 40, so the bottom-left corner goes to (40,-10) and the box is centred over x = 50. Both
      // offsets are rounded to four decimals.
      labelPosition.Offset(Math.Round(nodeDistance * segmentNormal.X + edgeDistance * perpendicularDirection.X, 4),
                           Math.Round(nodeDistance * segmentNormal.Y + edgeDistance * perpendicularDirection.Y, 4));
      #endregion

      // Common and Unique labels are stored as not visible.
      var isLabelVisible = labelType == LabelType.Source ? edgePart.Edge.IsSourceLabelVisible :
                           labelType == LabelType.Target ? edgePart.Edge.IsTargetLabelVisible :
                           labelType == LabelType.Edge ? edgePart.Edge.IsEdgeLabelVisible : 
                           false;

      var labelInfo = new LabelInfo(isLabelVisible, labelAnchor, labelPosition);
      LabelInfo.SetLabelInfo(edgePart, labelType, labelInfo);
    }

    /// <summary>
    /// Shifts the along-segment distance by half of the label's extent projected onto the segment,
    /// so the middle label is centred on the invariant point instead of starting at it. The two
    /// rotation sides shift in opposite directions, and the width term changes sign between the two
    /// anchor pairs. Anchors outside these cases leave the distance unchanged. Example: angle 0,
    /// Clockwise, TopLeft gives a shift of -width/2. GetMiddleLabelInvariant applies the opposite
    /// shift.
    /// </summary>
    private static double CorrectNodeDistanceForMiddleLabel(LabelAnchorKind labelAnchor, LabelConstraint labelConstraint, double nodeDistance, double angle, double height, double width)
    {
      if (labelConstraint == LabelConstraint.Clockwise) // clockwise
      {
        switch (labelAnchor)
        {
          case LabelAnchorKind.TopRight:
          case LabelAnchorKind.BottomLeft:
            nodeDistance -= (Math.Sin(angle) * height - Math.Cos(angle) * width) / 2;
            break;
          case LabelAnchorKind.TopLeft:
          case LabelAnchorKind.BottomRight:
            nodeDistance -= (Math.Sin(angle) * height + Math.Cos(angle) * width) / 2;
            break;
        }
      }
      else // anti-clockwise
      {
        switch (labelAnchor)
        {
          case LabelAnchorKind.TopRight:
          case LabelAnchorKind.BottomLeft:
            nodeDistance += (Math.Sin(angle) * height - Math.Cos(angle) * width) / 2;
            break;
          case LabelAnchorKind.TopLeft:
          case LabelAnchorKind.BottomRight:
            nodeDistance += (Math.Sin(angle) * height + Math.Cos(angle) * width) / 2;
            break;
        }
      }
      return nodeDistance;
    }
    /// <summary>
    /// cos(2a)/2 + 0.5 equals cos²a and cos(2a)/2 - 0.5 equals -sin²a, so every case adds either
    /// cos²a times the width or sin²a times the height. At a = 0, a Clockwise TopRight or
    /// BottomLeft label moves forward its full width, while a Clockwise TopLeft or BottomRight
    /// label does not move. At plus or minus pi/2 the roles swap. GetEndLabelInvariant subtracts
    /// the same amounts.
    /// </summary>
    private static double CorrectNodeDistanceForEndLabel(LabelAnchorKind labelAnchor, LabelConstraint labelConstraint, double nodeDistance, double angle, double height, double width)
    {
      if (labelConstraint == LabelConstraint.Clockwise)
      {
        switch (labelAnchor)
        {
          case LabelAnchorKind.TopRight:
          case LabelAnchorKind.BottomLeft:
            nodeDistance += (Math.Cos(2 * angle) / 2 + 0.5) * width;
            break;
          case LabelAnchorKind.TopLeft:
          case LabelAnchorKind.BottomRight:
            nodeDistance -= (Math.Cos(2 * angle) / 2 - 0.5) * height;
            break;
        }
      }
      else
      {
        switch (labelAnchor)
        {
          case LabelAnchorKind.TopRight:
          case LabelAnchorKind.BottomLeft:
            nodeDistance -= (Math.Cos(2 * angle) / 2 - 0.5) * height;
            break;
          case LabelAnchorKind.TopLeft:
          case LabelAnchorKind.BottomRight:
            nodeDistance += (Math.Cos(2 * angle) / 2 + 0.5) * width;
            break;
        }
      }

      return nodeDistance;
    }

    /// <summary>
    /// Reverses SetLabelPosition for end labels. The stored position is projected onto the
    /// segment's line, and the distance from segmentStart to that foot is taken. Then the amount
    /// CorrectNodeDistanceForEndLabel adds for the same anchor, constraint and angle is removed.
    /// The edge distance is the label-to-foot distance from GetPerpendicular.
    /// </summary>
    internal static LabelInvariant GetEndLabelInvariant(Position labelPosition,
                                                               LabelAnchorKind labelAnchor,
                                                               LabelConstraint labelConstraint,
                                                               double labelHeight, double labelWidth,
                                                               Position segmentStart, Position segmentEnd)
    {
      double angle;
      double edgeDistance;
      var intersection = GetPerpendicular(labelPosition, segmentStart, segmentEnd, labelConstraint, false, out angle, out edgeDistance);
      var nodeDistance = EdgeUtilities.GetDistance(segmentStart, intersection);
      if (labelConstraint == LabelConstraint.Clockwise) // clockwise
      {
        switch (labelAnchor)
        {
          case LabelAnchorKind.TopRight:
          case LabelAnchorKind.BottomLeft:
            nodeDistance -= (Math.Cos(2 * angle) / 2 + 0.5) * labelWidth;
            break;
          case LabelAnchorKind.TopLeft:
          case LabelAnchorKind.BottomRight:
            nodeDistance += (Math.Cos(2 * angle) / 2 - 0.5) * labelHeight;
            break;
        }
      }
      else // anti-clockwise
      {
        switch (labelAnchor)
        {
          case LabelAnchorKind.TopRight:
          case LabelAnchorKind.BottomLeft:
            nodeDistance += (Math.Cos(2 * angle) / 2 - 0.5) * labelHeight;
            break;
          case LabelAnchorKind.TopLeft:
          case LabelAnchorKind.BottomRight:
            nodeDistance -= (Math.Cos(2 * angle) / 2 + 0.5) * labelWidth;
            break;
        }
      }
      return new LabelInvariant(nodeDistance, edgeDistance, isMiddleLabel: false);
    }
    /// <summary>
    /// Same as the end-label reversal, but it undoes CorrectNodeDistanceForMiddleLabel and then
    /// divides by the segment length. The result is the fraction that SetLabelPosition multiplies
    /// back. Example: foot 50 from the start of a 100-long segment, angle 0, Clockwise, TopLeft,
    /// width 20 gives 50 + 10 = 60, stored as 0.6, which SetLabelPosition turns back into 60 - 10 =
    /// 50.
    /// </summary>
    public static LabelInvariant GetMiddleLabelInvariant(Position labelPosition,
                                                                LabelAnchorKind labelAnchor,
                                                                LabelConstraint labelConstraint,
                                                                double labelHeight, double labelWidth,
                                                                Position segmentStart, Position segmentEnd)
    {
      double angle;
      double edgeDistance;
      var intersection = GetPerpendicular(labelPosition, segmentStart, segmentEnd, labelConstraint, true, out angle, out edgeDistance);
      var nodeDistance = EdgeUtilities.GetDistance(segmentStart, intersection);
      if (labelConstraint == LabelConstraint.Clockwise) // clockwise
      {
        switch (labelAnchor)
        {
          case LabelAnchorKind.TopRight:
          case LabelAnchorKind.BottomLeft:
            nodeDistance += (Math.Sin(angle) * labelHeight - Math.Cos(angle) * labelWidth) / 2;
            break;
          case LabelAnchorKind.TopLeft:
          case LabelAnchorKind.BottomRight:
            nodeDistance += (Math.Sin(angle) * labelHeight + Math.Cos(angle) * labelWidth) / 2;
            break;
        }
      }
      else // anti-clockwise
      {
        switch (labelAnchor)
        {
          case LabelAnchorKind.TopRight:
          case LabelAnchorKind.BottomLeft:
            nodeDistance -= (Math.Sin(angle) * labelHeight - Math.Cos(angle) * labelWidth) / 2;
            break;
          case LabelAnchorKind.TopLeft:
          case LabelAnchorKind.BottomRight:
            nodeDistance -= (Math.Sin(angle) * labelHeight + Math.Cos(angle) * labelWidth) / 2;
            break;
        }
      }
      return new LabelInvariant(nodeDistance / EdgeUtilities.GetDistance(segmentStart, segmentEnd), edgeDistance, isMiddleLabel: true);
    }
    /// <summary>
    /// Drops labelPosition onto the segment's line along (-ny, nx) whatever the constraint, and
    /// returns the foot point. The constraint only affects the angle. The angle is computed as in
    /// SetLabelPosition, including the middle-label flip for vertical segments, so both conversions
    /// correct with the same angle.
    /// </summary>
    private static Position GetPerpendicular(Position labelPosition, Position segmentStart, Position segmentEnd, LabelConstraint labelConstraint, bool isMiddleLabel, out double angle, out double edgeDistance)
    {
      var segment = new Line(segmentStart, segmentEnd);
      var segmentNormal = segment.NormalizedDirectionVector;
      var perpendicularDirection = new Position(-segmentNormal.Y, segmentNormal.X);
      var perpendicularFromLabel = new Line(labelPosition, perpendicularDirection, true);

      var segmentAngle = segmentNormal.Y / segmentNormal.X;

      if (isMiddleLabel)
      {
        if ((labelConstraint == LabelConstraint.Clockwise && double.IsNegativeInfinity(segmentAngle)) ||
            (labelConstraint == LabelConstraint.Counterclockwise && double.IsPositiveInfinity(segmentAngle)))
        {
          segmentAngle *= -1;
        }
      }
      angle = Math.Atan(segmentAngle);
      var intersection = EdgeUtilities.GetIntersectionPoint(segment, perpendicularFromLabel);
      edgeDistance = EdgeUtilities.GetDistance(labelPosition, intersection);
      return intersection;
    }
    
    /// <summary>
    /// Picks the label corner placed at the computed point for a segment direction and rotation
    /// side. For Clockwise and Counterclockwise, GetLabelConstraint maps each of the eight
    /// directions with the corner chosen here back to the same constraint. None or any other
    /// constraint uses the third table. A direction missing from a table leaves TopLeft.
    /// </summary>
    internal static LabelAnchorKind GetLabelAnchor(SegmentDirection segmentDirection,
                                                    LabelConstraint labelConstraint)
    {
      var labelAnchor = LabelAnchorKind.TopLeft;
      switch (labelConstraint)
      {
        case LabelConstraint.Clockwise:
          switch (segmentDirection)
          {
            case SegmentDirection.Right:
            case SegmentDirection.TopRight:
              labelAnchor = LabelAnchorKind.TopLeft;
              break;
            case SegmentDirection.Bottom:
            case SegmentDirection.BottomRight:
              labelAnchor = LabelAnchorKind.TopRight;
              break;
            case SegmentDirection.Left:
            case SegmentDirection.BottomLeft:
              labelAnchor = LabelAnchorKind.BottomRight;
              break;
            case SegmentDirection.Top:
            case SegmentDirection.TopLeft:
              labelAnchor = LabelAnchorKind.BottomLeft;
              break;
          }
          break;
        case LabelConstraint.Counterclockwise:
          switch (segmentDirection)
          {
            case SegmentDirection.Top:
            case SegmentDirection.TopRight:
              labelAnchor = LabelAnchorKind.BottomRight;
              break;
            case SegmentDirection.Right:
            case SegmentDirection.BottomRight:
              labelAnchor = LabelAnchorKind.BottomLeft;
              break;
            case SegmentDirection.Bottom:
            case SegmentDirection.BottomLeft:
              labelAnchor = LabelAnchorKind.TopLeft;
              break;
            case SegmentDirection.Left:
            case SegmentDirection.TopLeft:
              labelAnchor = LabelAnchorKind.TopRight;
              break;
          }
          break;
        default:
          switch (segmentDirection)
          {
            case SegmentDirection.Left:
            case SegmentDirection.TopRight:
            case SegmentDirection.BottomLeft:
              labelAnchor = LabelAnchorKind.BottomRight;
              break;
            case SegmentDirection.Top:
            case SegmentDirection.Right:
            case SegmentDirection.TopLeft:
            case SegmentDirection.BottomRight:
              labelAnchor = LabelAnchorKind.BottomLeft;
              break;
            case SegmentDirection.Bottom:
              labelAnchor = LabelAnchorKind.TopLeft;
              break;
          }
          break;
      }

      return labelAnchor;
    }
    /// <summary>
    /// Reverse lookup for GetLabelAnchor. For each direction exactly two corners are recognised,
    /// one per side. Any other corner, or a direction outside the eight, yields None. Example:
    /// Right with TopLeft is Clockwise, Right with BottomLeft is Counterclockwise, and Right with
    /// TopRight is None.
    /// </summary>
    internal static LabelConstraint GetLabelConstraint(SegmentDirection segmentDirection, 
                                                        LabelAnchorKind labelAnchor)
    {
      var labelConstraint = LabelConstraint.None;
      switch (segmentDirection)
      {
        case SegmentDirection.TopLeft: 
          if (labelAnchor == LabelAnchorKind.TopRight)
          {
            labelConstraint = LabelConstraint.Counterclockwise;
          }
          else if (labelAnchor == LabelAnchorKind.BottomLeft)
          {
            labelConstraint = LabelConstraint.Clockwise;
          }
          break;
        case SegmentDirection.Top:
          if (labelAnchor == LabelAnchorKind.BottomRight)
          {
            labelConstraint = LabelConstraint.Counterclockwise;
          }
          else if (labelAnchor == LabelAnchorKind.BottomLeft)
          {
            labelConstraint = LabelConstraint.Clockwise;
          }
          break;
        case SegmentDirection.TopRight:
          if (labelAnchor == LabelAnchorKind.BottomRight)
          {
            labelConstraint = LabelConstraint.Counterclockwise;
          }
          else if (labelAnchor == LabelAnchorKind.TopLeft)
          {
            labelConstraint = LabelConstraint.Clockwise;
          }
          break;
        case SegmentDirection.Right:
          if (labelAnchor == LabelAnchorKind.BottomLeft)
          {
            labelConstraint = LabelConstraint.Counterclockwise;
          }
          else if (labelAnchor == LabelAnchorKind.TopLeft)
          {
            labelConstraint = LabelConstraint.Clockwise;
          }
          break;
        case SegmentDirection.BottomRight:
          if (labelAnchor == LabelAnchorKind.BottomLeft)
          {
            labelConstraint = LabelConstraint.Counterclockwise;
          }
          else if (labelAnchor == LabelAnchorKind.TopRight)
          {
            labelConstraint = LabelConstraint.Clockwise;
          }
          break;
        case SegmentDirection.Bottom:
          if (labelAnchor == LabelAnchorKind.TopLeft)
          {
            labelConstraint = LabelConstraint.Counterclockwise;
          }
          else if (labelAnchor == LabelAnchorKind.TopRight)
          {
            labelConstraint = LabelConstraint.Clockwise;
          }
          break;
        case SegmentDirection.BottomLeft:
          if (labelAnchor == LabelAnchorKind.TopLeft)
          {
            labelConstraint = LabelConstraint.Counterclockwise;
          }
          else if (labelAnchor == LabelAnchorKind.BottomRight)
          {
            labelConstraint = LabelConstraint.Clockwise;
          }
          break;
        case SegmentDirection.Left:
          if (labelAnchor == LabelAnchorKind.TopRight)
          {
            labelConstraint = LabelConstraint.Counterclockwise;
          }
          else if (labelAnchor == LabelAnchorKind.BottomRight)
          {
            labelConstraint = LabelConstraint.Clockwise;
          }
          break;
      }
      return labelConstraint;
    }
  }
}
