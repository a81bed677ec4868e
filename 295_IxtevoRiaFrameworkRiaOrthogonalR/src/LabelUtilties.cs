/*
 * Places and corrects the labels of orthogonally routed edges and edge parts. There are source,
 * target, common and unique labels near the end of an edge, plus one edge label on a chosen
 * segment. Positions are worked out along a segment's stretch axis and across it on the shift
 * axis. ForceLabelConstraints measures how far a label sits from its segment with
 * GetLabelDistance. It then resets the label through SetLabelToDefaultPosition, or pulls it back
 * with ForceMaxLabelDistance. MoveEdgeLabelIfNecessary keeps the edge label at the same relative
 * place when its segment is stretched. SetLabelAnchor records which label corner is anchored, and
 * only the full edge, its topmost shared part or a unique part receive it.
 */
using System;

using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaCommonRouting;

namespace Ixtevo.RiaFramework.RiaOrthogonalRouting
{
  internal static class LabelUtilties
  {
    #region public functions

    /// <summary>
    /// Edge labels reset when a default position is asked for, when they have no segment (-1), or
    /// when their segment index lies past the last segment, which starts at waypoints.Length - 2.
    /// They are pulled back when they are farther than MaxLabelDistance. End labels reset when a
    /// default is asked for or when they lie outside their segment's extent, which shows as
    /// +Infinity. Otherwise they are clamped like edge labels.
    /// </summary>
    public static void ForceLabelConstraints(ConnectionInfo connectionInfo, LabelType labelType, bool setToDefaultPosition)
    {
      GraphEdgePartViewModel edgePart = connectionInfo.EdgePart;
      Position[] waypoints = edgePart.WaypointsAsArray;
      double distance = 0.0;
      int segmentIndex;

      if (labelType == LabelType.Edge)
      {
        if (!setToDefaultPosition)
        {
          distance = Ixtevo.RiaFramework.RiaCommonRouting.CommonLabelUtilities.CalculateEdgeLabelIndexAndReturnEdgeLabelDistance(edgePart,
            GetLabelDistance);
        }
        segmentIndex = edgePart.Edge.EdgeLabelSegmentIndex;

        if (setToDefaultPosition || segmentIndex == -1 || segmentIndex > waypoints.Length - 2)
        {
          SetLabelToDefaultPosition(null, connectionInfo, labelType, null, null);
          return;
        }
        else if (distance > edgePart.MaxLabelDistance)
        {
          ForceMaxLabelDistance(edgePart, waypoints, labelType, segmentIndex);
          return;
        }
      }
      else
      {
        GraphEdgeViewModel edge = edgePart.Edge;
        segmentIndex = 0;

        EdgeJoinKind joinKind = edgePart.Edge.CurrentEdgeJoinKind;
        // Labels that belong at the source end use the first segment. These are source labels,
        // common labels where several sources join, and unique labels where several targets join.
        if (labelType == LabelType.Source ||
          (labelType == LabelType.Common && joinKind == EdgeJoinKind.MultiSource) ||
          (labelType == LabelType.Unique && joinKind == EdgeJoinKind.MultiTarget))
        {
          segmentIndex = 0;
        }

        // Labels that belong at the target end use the last segment, whose first waypoint has
        // index waypoints.Length - 2.
        if (labelType == LabelType.Target ||
          (labelType == LabelType.Common && joinKind == EdgeJoinKind.MultiTarget) ||
          (labelType == LabelType.Unique && joinKind == EdgeJoinKind.MultiSource))
        {
          segmentIndex = waypoints.Length - 2;
        }

        if (!setToDefaultPosition)
        {
          LabelAnchorKind anchorKind = LabelAnchorKind.TopLeft;
          distance = Ixtevo.RiaFramework.RiaCommonRouting.CommonLabelUtilities.GetLabelDistance(edgePart, labelType, segmentIndex,
            GetLabelDistance, out anchorKind);
        }

        if (setToDefaultPosition || Double.IsPositiveInfinity(distance))
        {
          SetLabelToDefaultPosition(null, connectionInfo, labelType, null, null);
          return;
        }
        else if (distance > edgePart.MaxLabelDistance)
        {
          ForceMaxLabelDistance(edgePart, waypoints, labelType, segmentIndex);
          return;
        }
      }
    }

    /// <summary>
    /// Assumes an axis-aligned segment, so its start alone gives the shift coordinate. A segment
    /// with no length at all counts as horizontal. A label that reaches past either end of the
    /// segment along the stretch axis gives +Infinity. Otherwise the result is the gap across the
    /// shift axis, and 0 if the label overlaps the segment's line. Example: segment shift 100,
    /// label 110..130 gives 10; label 80..95 gives 5; label 90..110 gives 0. nearestAnchor is
    /// always TopLeft here.
    /// </summary>
    internal static double GetLabelDistance(
      Position segmentStart,
      Position segmentEnd,
      Position labelUpperLeftCorner,
      Position labelLowerRightCorner,
      out LabelAnchorKind nearestAnchor)
    {
      nearestAnchor = LabelAnchorKind.TopLeft;

      // determine orientation of segment
      bool isHorizontal = segmentStart.Y == segmentEnd.Y;

      // project segment on shift axis
      double segmentShiftCoordinate = segmentStart.GetShiftCoordinate(isHorizontal);

      // project segment on stretch axis
      double segmentStretchCoordinateStart = segmentStart.GetStretchCoordinate(isHorizontal);
      double segmentStretchCoordinateEnd = segmentEnd.GetStretchCoordinate(isHorizontal);

      // project label on shift axis
      double labelMinShiftCoordinate = labelUpperLeftCorner.GetShiftCoordinate(isHorizontal);
      double labelMaxShiftCoordinate = labelLowerRightCorner.GetShiftCoordinate(isHorizontal);

      // project label on stretch axis
      double labelMinStretchCoordinate = labelUpperLeftCorner.GetStretchCoordinate(isHorizontal);
      double labelMaxStretchCoordinate = labelLowerRightCorner.GetStretchCoordinate(isHorizontal);

      // consider only labels that are located within the stretch range of the segment
      if (labelMaxStretchCoordinate > Math.Max(segmentStretchCoordinateEnd, segmentStretchCoordinateStart) ||
        labelMinStretchCoordinate < Math.Min(segmentStretchCoordinateEnd, segmentStretchCoordinateStart))
      {
        return double.PositiveInfinity;
      }

      return Math.Max(0, Math.Max(labelMinShiftCoordinate - segmentShiftCoordinate,
        segmentShiftCoordinate - labelMaxShiftCoordinate));
    }

    /// <summary>
    /// Source and target labels always use the first or last segment, whatever segmentIndex was
    /// passed. Both setter calls pass the label's lower shift edge. Example with segment 100 and
    /// max 20: a label at 150..170 moves to 120. A label at 20..50, which is 30 wide, moves to 100
    /// - (20 + 30) = 50, leaving its upper edge at 80, exactly 20 away. Labels already within range
    /// are left alone.
    /// </summary>
    private static void ForceMaxLabelDistance(GraphEdgePartViewModel edgePart, Position[] waypoints, LabelType labelType, int segmentIndex)
    {
      if (waypoints == null)
      {
        waypoints = edgePart.WaypointsAsArray;
      }

      if (labelType == LabelType.Source)
      {
        segmentIndex = 0;
      }
      else if (labelType == LabelType.Target)
      {
        segmentIndex = waypoints.Length - 2;
      }

      Position upperLeftCorner;
      Position lowerRightCorner;
      Ixtevo.RiaFramework.RiaCommonRouting.CommonLabelUtilities.GetLabelCorners(edgePart, labelType, out upperLeftCorner, out lowerRightCorner);

      Position segmentStart = waypoints[segmentIndex];
      Position segmentEnd = waypoints[segmentIndex + 1];

      bool isHorizontal = segmentStart.Y == segmentEnd.Y;
      double segmentShiftCoordinate = segmentStart.GetShiftCoordinate(isHorizontal);
      double labelMinShiftCoordinate = upperLeftCorner.GetShiftCoordinate(isHorizontal);
      double labelMaxShiftCoordinate = lowerRightCorner.GetShiftCoordinate(isHorizontal);
      // This is the label's extent across the shift axis, not a distance to the segment.
      double distToLabel = labelMaxShiftCoordinate - labelMinShiftCoordinate;

      if (labelMinShiftCoordinate > segmentShiftCoordinate + edgePart.MaxLabelDistance)
      {
        Ixtevo.RiaFramework.RiaCommonRouting.CommonLabelUtilities.SetLabelShiftCoordinate(edgePart, labelType, segmentShiftCoordinate + edgePart.MaxLabelDistance, isHorizontal);
      }
      else if (segmentShiftCoordinate > labelMaxShiftCoordinate + edgePart.MaxLabelDistance)
      {
        Ixtevo.RiaFramework.RiaCommonRouting.CommonLabelUtilities.SetLabelShiftCoordinate(edgePart, labelType, segmentShiftCoordinate - (edgePart.MaxLabelDistance + distToLabel), isHorizontal);
      }
    }

    /// <summary>
    /// Constraints still set to None become Counterclockwise before they are read below. Source,
    /// common and unique labels use the node-side constraint, and target labels use the other
    /// node's constraint.
    /// </summary>
    public static void SetLabelToDefaultPosition(Position[] updatedWaypoints, ConnectionInfo connectionInfo, LabelType labelType,
      Position labelledNodeDelta = null, ResizeMode labelledNodeResizeMode = null)
    {
      if (!Ixtevo.RiaFramework.RiaCommonRouting.CommonLabelUtilities.ConsiderLabel(connectionInfo.EdgePart, labelType))
      {
        return;
      }

      GraphEdgeViewModel edge = connectionInfo.EdgePart.Edge;
      
      if (updatedWaypoints == null)
      {
        updatedWaypoints = connectionInfo.DirectedWaypoints;
      }

      if ((labelType == LabelType.Source || labelType == LabelType.Common || labelType == LabelType.Unique) &&
        connectionInfo.NodeLabelConstraint == LabelConstraint.None)
      {
        connectionInfo.NodeLabelConstraint = LabelConstraint.Counterclockwise;
      }

      if (labelType == LabelType.Target && connectionInfo.OtherNodeLabelConstraint == LabelConstraint.None)
      {
        connectionInfo.OtherNodeLabelConstraint = LabelConstraint.Counterclockwise;
      }
      // True when the label belongs at the first directed waypoint. Common and unique labels count
      // unless the connection's node is a multi-edge pseudo node. Source and target labels count
      // when their end is where the connection starts.
      bool labelsSourceSideOfEdge = ((labelType == LabelType.Common || labelType == LabelType.Unique) && !(connectionInfo.Node is MultiEdgePseudoNode)) ||
        (labelType == LabelType.Source && connectionInfo.DoesConnectionStartAtNode) ||
        (labelType == LabelType.Target && !connectionInfo.DoesConnectionStartAtNode);

      // Determine relevant waypoints for the corresponding label
      int indexOfFirstWaypointOfLabelledSegment;
      Position firstWaypointOfLabelledSegment;
      Position secondWaypointOfLabelledSegment;

      if (labelsSourceSideOfEdge)
      {
        indexOfFirstWaypointOfLabelledSegment = 0;
        firstWaypointOfLabelledSegment = updatedWaypoints[indexOfFirstWaypointOfLabelledSegment];
        secondWaypointOfLabelledSegment = updatedWaypoints[indexOfFirstWaypointOfLabelledSegment + 1];
      }
      else if (labelType == LabelType.Edge)
      {
        indexOfFirstWaypointOfLabelledSegment = CommonEdgeUtilities.GetLongestSegmentIndex(updatedWaypoints, EdgeUtilities.GetSegmentLength);
        firstWaypointOfLabelledSegment = updatedWaypoints[indexOfFirstWaypointOfLabelledSegment];
        secondWaypointOfLabelledSegment = updatedWaypoints[indexOfFirstWaypointOfLabelledSegment + 1];
      }
      else
      {
        // The last segment is taken in reverse, so the first waypoint used is the one at the
        // edge's end. Offsets are then measured from the node the label sits beside.
        indexOfFirstWaypointOfLabelledSegment = updatedWaypoints.Length - 2;
        firstWaypointOfLabelledSegment = updatedWaypoints[indexOfFirstWaypointOfLabelledSegment + 1];
        secondWaypointOfLabelledSegment = updatedWaypoints[indexOfFirstWaypointOfLabelledSegment];
      }

      GraphNodeViewModel nodeLabelledSideOfEdge = connectionInfo.Node;

      if (labelType == LabelType.Source || labelType == LabelType.Target)
      {
        if (!labelsSourceSideOfEdge)
        {
          nodeLabelledSideOfEdge = connectionInfo.OtherNode;
        }
      }

      if (labelType == LabelType.Common || labelType == LabelType.Unique)
      {
        if (connectionInfo.Node is MultiEdgePseudoNode)
        {
          nodeLabelledSideOfEdge = connectionInfo.OtherNode;
        }
      }

      Orientation orientationOfLabelledSegment = EdgeUtilities.GetOrientationOfFirstSegment(
        new Position[] {firstWaypointOfLabelledSegment, secondWaypointOfLabelledSegment}, nodeLabelledSideOfEdge);

      bool isLabelledSegmentHorizontal = orientationOfLabelledSegment == Orientation.Horizontal;

      double firstWaypointOfLabelledSegmentShiftCoordinate = firstWaypointOfLabelledSegment.GetShiftCoordinate(isLabelledSegmentHorizontal);
      double firstWaypointOfLabelledSegmentStretchCoordinate = firstWaypointOfLabelledSegment.GetStretchCoordinate(isLabelledSegmentHorizontal);
      double secondWaypointOfLabelledSegmentStretchCoordinate = secondWaypointOfLabelledSegment.GetStretchCoordinate(isLabelledSegmentHorizontal);
      double middleOfLabelledSegmentStretchCoordinate = (firstWaypointOfLabelledSegmentStretchCoordinate + secondWaypointOfLabelledSegmentStretchCoordinate) / 2;

      double newShiftCoordinate = double.NaN;
      double newStretchCoordinate = double.NaN;

      if (labelType == LabelType.Edge)
      {
        // Edge labels sit at the middle of the segment. They are moved by DefaultLabelEdgeDistance
        // to the lower shift side of a horizontal segment, or to the higher shift side of a
        // vertical one. The anchor is chosen to match.
        newShiftCoordinate = (isLabelledSegmentHorizontal) ? (firstWaypointOfLabelledSegmentShiftCoordinate - edge.DefaultLabelEdgeDistance) :
          (firstWaypointOfLabelledSegmentShiftCoordinate + edge.DefaultLabelEdgeDistance);
        newStretchCoordinate = middleOfLabelledSegmentStretchCoordinate;

        edge.EdgeLabelAnchor = (isLabelledSegmentHorizontal) ? LabelAnchorKind.BottomCenter : LabelAnchorKind.LeftCenter;
      }
      else
      {
        LabelConstraint newLabelConstraint;
        if (connectionInfo.IsRecursiveLink)
        {
          // A recursive link has the same node at both ends, so the end is found from whether the
          // label type matches the side where the connection starts, not by comparing nodes.
          newLabelConstraint = connectionInfo.DoesConnectionStartAtNode == (labelType == LabelType.Source) ?
            connectionInfo.NodeLabelConstraint : connectionInfo.OtherNodeLabelConstraint;
        }
        else
        {
          newLabelConstraint = (CommonNodeUtilities.AreEqual(nodeLabelledSideOfEdge, connectionInfo.Node)) ? connectionInfo.NodeLabelConstraint : connectionInfo.OtherNodeLabelConstraint;
        }

        Direction edgeDirection = EdgeUtilities.GetEdgeDirection(updatedWaypoints, labelsSourceSideOfEdge, nodeLabelledSideOfEdge, labelledNodeDelta, labelledNodeResizeMode);

        SetLabelAnchor(connectionInfo, labelType, edgeDirection, newLabelConstraint);

        // The stretch coordinate always moves DefaultLabelNodeDistance in the edge direction. Only
        // the sign of the shift changes with the constraint. Example for Right with the first
        // waypoint at shift 50, stretch 200, edge distance 5 and node distance 10: Clockwise gives
        // (55, 210) and Counterclockwise gives (45, 210).
        if (newLabelConstraint == LabelConstraint.Clockwise)
        {
          switch (edgeDirection)
          {
            case Direction.Left:
              {
                newShiftCoordinate = firstWaypointOfLabelledSegmentShiftCoordinate - edge.DefaultLabelEdgeDistance;
                newStretchCoordinate = firstWaypointOfLabelledSegmentStretchCoordinate - edge.DefaultLabelNodeDistance;
              }
              break;
            case Direction.Right:
              {
                newShiftCoordinate = firstWaypointOfLabelledSegmentShiftCoordinate + edge.DefaultLabelEdgeDistance;
                newStretchCoordinate = firstWaypointOfLabelledSegmentStretchCoordinate + edge.DefaultLabelNodeDistance;
              }
              break;
            case Direction.Top:
              {
                newShiftCoordinate = firstWaypointOfLabelledSegmentShiftCoordinate + edge.DefaultLabelEdgeDistance;
                newStretchCoordinate = firstWaypointOfLabelledSegmentStretchCoordinate - edge.DefaultLabelNodeDistance;
              }
              break;
            case Direction.Bottom:
              {
                newShiftCoordinate = firstWaypointOfLabelledSegmentShiftCoordinate - edge.DefaultLabelEdgeDistance;
                newStretchCoordinate = firstWaypointOfLabelledSegmentStretchCoordinate + edge.DefaultLabelNodeDistance;
              }
              break;
          }
        }
        else
        {
          switch (edgeDirection)
          {
            case Direction.Left:
              {
                newShiftCoordinate = firstWaypointOfLabelledSegmentShiftCoordinate + edge.DefaultLabelEdgeDistance;
                newStretchCoordinate = firstWaypointOfLabelledSegmentStretchCoordinate - edge.DefaultLabelNodeDistance;
              }
              break;
            case Direction.Right:
              {
                newShiftCoordinate = firstWaypointOfLabelledSegmentShiftCoordinate - edge.DefaultLabelEdgeDistance;
                newStretchCoordinate = firstWaypointOfLabelledSegmentStretchCoordinate + edge.DefaultLabelNodeDistance;
              }
              break;
            case Direction.Top:
              {
                newShiftCoordinate = firstWaypointOfLabelledSegmentShiftCoordinate - edge.DefaultLabelEdgeDistance;
                newStretchCoordinate = firstWaypointOfLabelledSegmentStretchCoordinate - edge.DefaultLabelNodeDistance;
              }
              break;
            case Direction.Bottom:
              {
                newShiftCoordinate = firstWaypointOfLabelledSegmentShiftCoordinate + edge.DefaultLabelEdgeDistance;
                newStretchCoordinate = firstWaypointOfLabelledSegmentStretchCoordinate + edge.DefaultLabelNodeDistance;
              }
              break;
          }
        }
      }
      
      Ixtevo.RiaFramework.RiaCommonRouting.CommonLabelUtilities.SetLabelStretchCoordinate(connectionInfo.EdgePart, labelType, newStretchCoordinate, isLabelledSegmentHorizontal);
      Ixtevo.RiaFramework.RiaCommonRouting.CommonLabelUtilities.SetLabelShiftCoordinate(connectionInfo.EdgePart, labelType, newShiftCoordinate, isLabelledSegmentHorizontal);

      if (labelType == LabelType.Edge)
      {
        // The index is stored in the edge part's own waypoint order. When the connection doesn't
        // start at the node, the directed index is mirrored. With 5 waypoints, directed index 1 is
        // stored as 5 - 2 - 1 = 2.
        edge.EdgeLabelSegmentIndex = (connectionInfo.DoesConnectionStartAtNode) ? indexOfFirstWaypointOfLabelledSegment :
          (updatedWaypoints.Length - 2 - indexOfFirstWaypointOfLabelledSegment);
      }
    }

    /// <summary>
    /// This function moves label when its segment is stretched so that the label stays next to the middle of the segment.
    /// </summary>
    public static void MoveEdgeLabelIfNecessary(
      Position[] updatedDirectedWaypoints,
      ConnectionInfo connectionInfo,
      double deltaStretch,
      int stretchedSegmentIndex,
      bool stretchAtStartOfSegment)
    {
      if (IsEdgeLabelVisibleAtSegment(connectionInfo, stretchedSegmentIndex))
      {
        {
          GraphEdgeViewModel edge = connectionInfo.EdgePart.Edge;
          if (updatedDirectedWaypoints == null)
          {
            updatedDirectedWaypoints = connectionInfo.DirectedWaypoints;
          }

          bool isStretchedSegmentHorizontal = EdgeUtilities.GetOrientation(connectionInfo, stretchedSegmentIndex) ==
            Orientation.Horizontal;

          // stretchedSegmentIndex is in the edge part's own order. It is mirrored into the
          // directed waypoint order the same way SetLabelToDefaultPosition stores it.
          int indexToFirstWaypointOfStretchedSegment =
            (connectionInfo.DoesConnectionStartAtNode) ? stretchedSegmentIndex :
            updatedDirectedWaypoints.Length - 2 - stretchedSegmentIndex;
          double stretchStart = updatedDirectedWaypoints[indexToFirstWaypointOfStretchedSegment].GetStretchCoordinate(isStretchedSegmentHorizontal);
          double stretchEnd = updatedDirectedWaypoints[indexToFirstWaypointOfStretchedSegment + 1].GetStretchCoordinate(isStretchedSegmentHorizontal);

          // Taking deltaStretch back off the moved end gives the segment's extent before the
          // stretch, and the label's relative place is measured against that.
          if (stretchAtStartOfSegment)
          {
            stretchStart = stretchStart - deltaStretch;
          }
          else
          {
            stretchEnd = stretchEnd - deltaStretch;
          }

          // determine relative position of the label corners to the edge corners
          Position labelUpperLeftCorner;
          Position labelLowerRightCorner;
          Ixtevo.RiaFramework.RiaCommonRouting.CommonLabelUtilities.GetLabelCorners(edge, LabelType.Edge, out labelUpperLeftCorner, out labelLowerRightCorner);

          double labelMinStretchCoordinate = labelUpperLeftCorner.GetStretchCoordinate(isStretchedSegmentHorizontal);
          double labelMaxStretchCoordinate = labelLowerRightCorner.GetStretchCoordinate(isStretchedSegmentHorizontal);
          double middleOfLabel = (labelMinStretchCoordinate + labelMaxStretchCoordinate) / 2;
          double offsetOfLabelToUpperLeftWaypoint;
          if (stretchStart == stretchEnd)
          {
            offsetOfLabelToUpperLeftWaypoint = (1.0 / 2);
          }
          else
          {
            // Example: the old segment runs 0..100 and the label middle is at 25, giving 0.25.
            // Stretching the end by 40 moves the label by 10, to 35, which is still a quarter of
            // 0..140. When the start moves, the complement 0.75 is applied instead. A zero-length
            // old segment puts the label at half the delta.
            offsetOfLabelToUpperLeftWaypoint = (stretchStart - middleOfLabel) / (stretchStart - stretchEnd);
          }
          if (stretchAtStartOfSegment)
          {
            offsetOfLabelToUpperLeftWaypoint = 1.0 - offsetOfLabelToUpperLeftWaypoint;
          }
          Ixtevo.RiaFramework.RiaCommonRouting.CommonLabelUtilities.OffsetLabelStretchCoordinate(edge,
            LabelType.Edge,
            Math.Round(offsetOfLabelToUpperLeftWaypoint * deltaStretch, 4),
            isStretchedSegmentHorizontal);
        }
      }
    }

    /// <summary>
    /// Only the whole edge or its topmost shared part carries the edge label. Other parts report
    /// false even on the labelled segment, as does any negative index.
    /// </summary>
    public static bool IsEdgeLabelVisibleAtSegment(ConnectionInfo ci, int segmentIndex)
    {
      GraphEdgePartViewModel eParent = ci.EdgePart;
      GraphEdgeViewModel eLabelParentEdge = eParent.Edge;
      return
        segmentIndex >= 0 &&
        ((eParent is GraphEdgeViewModel || eParent.IsTopmostSharedPart) &&
        eLabelParentEdge.EdgeLabelSegmentIndex == segmentIndex);
    }

    /// <summary>
    /// A direction other than the four sides leaves every anchor unchanged. Source, target, common
    /// and edge anchors go to the edge only through the whole edge or its topmost shared part. A
    /// unique anchor is stored only on a unique part. Any other pairing of part and label type sets
    /// nothing.
    /// </summary>
    private static void SetLabelAnchor(ConnectionInfo ci, LabelType labelType, Direction edgeDirection, LabelConstraint labelConstraint)
    {
      LabelAnchorKind labelAnchorKind;
      bool considerLabelConstraint = (labelConstraint == LabelConstraint.Clockwise);
      
      switch (edgeDirection)
      {
        case Direction.Left:
          labelAnchorKind = considerLabelConstraint ? LabelAnchorKind.BottomRight : LabelAnchorKind.TopRight;
          break;
        case Direction.Top:
          labelAnchorKind = considerLabelConstraint ? LabelAnchorKind.BottomLeft : LabelAnchorKind.BottomRight;
          break;
        case Direction.Right:
          labelAnchorKind = considerLabelConstraint ? LabelAnchorKind.TopLeft : LabelAnchorKind.BottomLeft;
          break;
        case Direction.Bottom:
          labelAnchorKind = considerLabelConstraint ? LabelAnchorKind.TopRight : LabelAnchorKind.TopLeft;
          break;
        default:
          return;
      }

      if ((ci.EdgePart is GraphEdgeViewModel) || (ci.EdgePart.IsTopmostSharedPart))
      {
        GraphEdgeViewModel edge = ci.EdgePart.Edge;
        if (labelType == LabelType.Source)
        {
          edge.SourceLabelAnchor = labelAnchorKind;
        }
        else if (labelType == LabelType.Target)
        {
          edge.TargetLabelAnchor = labelAnchorKind;
        }
        else if (labelType == LabelType.Common)
        {
          edge.CommonLabelAnchor = labelAnchorKind;
        }
        else if (labelType == LabelType.Edge)
        {
          edge.EdgeLabelAnchor = labelAnchorKind;
        }
      }
      else if (ci.EdgePart is MultiEdgeUniquePartViewModel && labelType == LabelType.Unique)
      {
        (ci.EdgePart as MultiEdgeUniquePartViewModel).UniqueLabelAnchor = labelAnchorKind;
      }
    }

    #endregion
  }
}
