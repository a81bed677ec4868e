using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using System;
using System.Windows;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
    /// <summary>
    /// The collection of convenience methods related to calculating where link's head and link center should reside.
    /// </summary>
    class LinkConverterCalculationMethods
    {
        /// <summary>
        /// Checks if edge with the specified EdgeHeadPosition should be visible or not
        /// </summary>
        /// <param name="edgeHeadPosition">Position of the EdgeJoin. Could be equal to 'Source' or 'Target'.</param>
        /// <param name="edgeWaypoints">Array of positions that represent edge waypoints.</param>
        /// <param name="edgeArrowMargin">Distance that edge waypoints should keep from the source and target edge positions.</param>
        /// <param name="edgePart">The edge part whose properties are to be used to determine the joint kind</param>
        /// <returns>Edge head visibility (Visibility.Hidden or Visibility.Visible)</returns>
        static internal Visibility GetEdgeHeadVisibility(string edgeHeadPosition, Position[] edgeWaypoints, double edgeArrowMargin, EdgeJoinKind currentEdgeJoinKind, GraphEdgePartViewModel edgePart)
        {
            //Override the EdgeJoinKind with the calculated if needed because temporary edges have only EdgeJoinkind.None
            EdgeJoinKind joinKind = currentEdgeJoinKind;
            // The four branches below work with "Source"/"Target" strings. Any other position
            // passes through to the geometric check, and that check hides it.
            if ((joinKind == EdgeJoinKind.Enter && edgeHeadPosition == "Target") ||
                (joinKind == EdgeJoinKind.Leave && edgeHeadPosition == "Source"))
            {
                // An Enter target or Leave source on a shared part of a multi-edge is hidden. On
                // any other part type it falls through to the length check.
                if (edgePart is MultiEdgeSharedPartViewModel)
                {
                    //when merging multiple edges, only the topmost shared parts should have EdgeHeads
                    return Visibility.Hidden;
                }
            }
            else if ((joinKind == EdgeJoinKind.Enter && edgeHeadPosition == "Source") ||
                     (joinKind == EdgeJoinKind.Leave && edgeHeadPosition == "Target"))
            {
                // A null edgePart skips this rule and only the segment length decides.
                if (edgePart != null && !edgePart.IsTopmostSharedPart)
                {
                    //when splitting multiple edge, only the topmost shared parts should have EdgeHeads
                    return Visibility.Hidden;
                }
            }
            else if ((joinKind == EdgeJoinKind.None) && edgePart is MultiEdgeSharedPartViewModel)
            {
                //The EdgeJoinKind for a MultiEdge GraphEdge is always None, so: 
                //calculate the EdgeJoinKind from the edge part
                //aka treat an temporary multi-edge the same as a multi-edge part
                if (edgePart.Edge.IsMultiEdge || (edgePart.Edge.TopmostSharedPart != null && edgePart.Edge.TopmostSharedPart.IsTemporary))
                {
                    // TmpEdgeJoinKind replaces None only for multi-edges or temporary shared
                    // parts. Otherwise joinKind stays None and neither condition below matches.
                    joinKind = edgePart.Edge.TmpEdgeJoinKind;
                }

                if ((joinKind == EdgeJoinKind.Enter && edgeHeadPosition == "Target") ||
                     (joinKind == EdgeJoinKind.Leave && edgeHeadPosition == "Source"))
                {
                    //Visible EdgeHead for this situation:
                    //        EdgeJoinKind.Enter and EdgeHeadPosition.Target
                    // or     EdgeJoinKind.Leave and EdgeHeadPosition.Source
                    return Visibility.Hidden;
                }
            }
            else if ((joinKind == EdgeJoinKind.None) && edgePart is MultiEdgeUniquePartViewModel)
            {
                //The EdgeJoinKind for a MultiEdge GraphEdge is always None, so: 
                //calculate the EdgeJoinKind from the edge part
                //aka treat an temporary multi-edge the same as a multi-edge part
                if (edgePart.Edge.IsMultiEdge || (edgePart.Edge.TopmostSharedPart != null && edgePart.Edge.TopmostSharedPart.IsTemporary))
                {
                    joinKind = edgePart.Edge.TmpEdgeJoinKind;
                }

                if ((joinKind == EdgeJoinKind.Enter && edgeHeadPosition == "Source") ||
                     (joinKind == EdgeJoinKind.Leave && edgeHeadPosition == "Target"))
                {
                    //Visible EdgeHead for this situation:
                    //        EdgeJoinKind.Enter and EdgeHeadPosition.Source
                    // or     EdgeJoinKind.Leave and EdgeHeadPosition.Target
                    return Visibility.Hidden;
                }
            }

            // This point is reached only when no join rule hid the head. The decision then rests
            // purely on the end segment being long enough.
            return GetEdgeHeadVisibility(edgeHeadPosition, edgeWaypoints, edgeArrowMargin);
        }

        /// <summary>
        /// Shows a head only if the end segment at that side is at least the required length. A
        /// null array throws here.
        /// </summary>
        static internal Visibility GetEdgeHeadVisibility(string edgeHeadPosition, Position[] edgeWaypoints, double edgeArrowMargin)
        {
            int amountOfWaypoints = edgeWaypoints.Length;

            // Without two waypoints there is no segment to orient a head along.
            if (amountOfWaypoints < 2)
            {
                return Visibility.Hidden;
            }

            // A straight two-point line needs room for both ends' margins. Example: margin 5 gives
            // 10 for two points, 5 for three or more.
            double distanceBetweenPoints = amountOfWaypoints > 2 ? edgeArrowMargin : edgeArrowMargin * 2;

            Position point1 = new Position();
            Position point2 = new Position();
            switch (edgeHeadPosition)
            {
                case "Target":
                    // Target uses the last segment, measured from the final point back to the one
                    // before it.
                    point1 = edgeWaypoints[amountOfWaypoints - 1];
                    point2 = edgeWaypoints[amountOfWaypoints - 2];
                    break;
                case "Source":
                    point1 = edgeWaypoints[0];
                    point2 = edgeWaypoints[1];
                    break;
                default:
                    return Visibility.Hidden;
            }

            // This is the Euclidean length of the end segment. Example: (0,0)-(3,4) gives c = 5,
            // which is visible when the required length is 5 or less.
            double a = point2.X - point1.X;
            double b = point2.Y - point1.Y;
            double c = Math.Sqrt(a * a + b * b);
            if (c >= distanceBetweenPoints)
            {
                return Visibility.Visible;
            }

            return Visibility.Hidden;
        }


        /// <summary>
        /// Checks if edge with the specified EdgeHeadPosition should be visible or not
        /// </summary>
        /// <param name="edgeCenterPosition">Position of the EdgeJoin. Could be equal to 'Source' or 'Target'.</param>
        /// <param name="edgeWaypoints">Array of positions that represent edge waypoints.</param>
        /// <param name="edgeArrowMargin">Distance that edge waypoints should keep from the source and target edge positions.</param>
        /// <param name="edgePart">The edge part whose properties are to be used to determine the joint kind</param>
        /// <returns>Edge head visibility (Visibility.Hidden or Visibility.Visible)</returns>
        static internal Visibility GetEdgeCenterVisibility(string edgeCenterPosition, Position[] edgeWaypoints, double edgeArrowMargin, EdgeJoinKind currentEdgeJoinKind, GraphEdgePartViewModel edgePart)
        {
            //Override the EdgeJoinKind with the calculated if needed because temporary edges have only EdgeJoinkind.None
            EdgeJoinKind joinKind = currentEdgeJoinKind;
            // These join-kind rules mirror GetEdgeHeadVisibility exactly. A change to one should
            // be made to the other too.
            if ((joinKind == EdgeJoinKind.Enter && edgeCenterPosition == "Target") ||
                (joinKind == EdgeJoinKind.Leave && edgeCenterPosition == "Source"))
            {
                if (edgePart is MultiEdgeSharedPartViewModel)
                {
                    //when merging multiple edges, only the topmost shared parts should have EdgeHeads
                    return Visibility.Hidden;
                }
            }
            else if ((joinKind == EdgeJoinKind.Enter && edgeCenterPosition == "Source") ||
                     (joinKind == EdgeJoinKind.Leave && edgeCenterPosition == "Target"))
            {
                if (edgePart != null && !edgePart.IsTopmostSharedPart)
                {
                    //when splitting multiple edge, only the topmost shared parts should have EdgeHeads
                    return Visibility.Hidden;
                }
            }
            else if ((joinKind == EdgeJoinKind.None) && edgePart is MultiEdgeSharedPartViewModel)
            {
                //The EdgeJoinKind for a MultiEdge GraphEdge is always None, so: 
                //calculate the EdgeJoinKind from the edge part
                //aka treat an temporary multi-edge the same as a multi-edge part
                if (edgePart.Edge.IsMultiEdge || (edgePart.Edge.TopmostSharedPart != null && edgePart.Edge.TopmostSharedPart.IsTemporary))
                {
                    joinKind = edgePart.Edge.TmpEdgeJoinKind;
                }

                if ((joinKind == EdgeJoinKind.Enter && edgeCenterPosition == "Target") ||
                     (joinKind == EdgeJoinKind.Leave && edgeCenterPosition == "Source"))
                {
                    //Visible EdgeHead for this situation:
                    //        EdgeJoinKind.Enter and EdgeHeadPosition.Target
                    // or     EdgeJoinKind.Leave and EdgeHeadPosition.Source
                    return Visibility.Hidden;
                }
            }
            else if ((joinKind == EdgeJoinKind.None) && edgePart is MultiEdgeUniquePartViewModel)
            {
                //The EdgeJoinKind for a MultiEdge GraphEdge is always None, so: 
                //calculate the EdgeJoinKind from the edge part
                //aka treat an temporary multi-edge the same as a multi-edge part
                if (edgePart.Edge.IsMultiEdge || (edgePart.Edge.TopmostSharedPart != null && edgePart.Edge.TopmostSharedPart.IsTemporary))
                {
                    joinKind = edgePart.Edge.TmpEdgeJoinKind;
                }

                if ((joinKind == EdgeJoinKind.Enter && edgeCenterPosition == "Source") ||
                     (joinKind == EdgeJoinKind.Leave && edgeCenterPosition == "Target"))
                {
                    //Visible EdgeHead for this situation:
                    //        EdgeJoinKind.Enter and EdgeHeadPosition.Source
                    // or     EdgeJoinKind.Leave and EdgeHeadPosition.Target
                    return Visibility.Hidden;
                }
            }

            return GetEdgeCenterVisibility(edgeCenterPosition, edgeWaypoints, edgeArrowMargin);
        }

        /// <summary>
        /// Like the head check, but it measures the segment nearest the middle of the polyline
        /// instead of an end segment.
        /// </summary>
        static internal Visibility GetEdgeCenterVisibility(string edgeCenterPosition, Position[] edgeWaypoints, double edgeArrowMargin)
        {
            int amountOfWaypoints = edgeWaypoints.Length;

            if (amountOfWaypoints < 2)
            {
                return Visibility.Hidden;
            }

            // The required length doubles for a straight two-point line, the same as for heads.
            double distanceBetweenPoints = amountOfWaypoints > 2 ? edgeArrowMargin : edgeArrowMargin * 2;

            Position point1 = new Position();
            Position point2 = new Position();
            int amountOfSegments = amountOfWaypoints - 1;

            if (edgeCenterPosition == "Source" || edgeCenterPosition == "Target")
            {
                // GetSegment fills point1/point2 through ref; their order follows the requested
                // side.
                GetSegment(edgeCenterPosition, amountOfSegments, edgeWaypoints, distanceBetweenPoints, ref point1, ref point2);
            }
            else
            {
                return Visibility.Hidden;
            }

            double a = point2.X - point1.X;
            double b = point2.Y - point1.Y;
            double c = Math.Sqrt(a * a + b * b);
            // The chosen segment may still be shorter than required when no long enough segment
            // exists. That case yields Hidden.
            if (c >= distanceBetweenPoints)
            {
                return Visibility.Visible;
            }

            return Visibility.Hidden;
        }

        /// <summary>
        /// Gets point1 and point2 which form the segment in the middle of the line. The lenght of the segment is at lest arrowMargin.
        /// </summary>

        private static void GetSegment(string parameter, int amountOfSegments, Position[] positions, double arrowMargin, ref Position point1, ref Position point2)
        {
            // currentSegment counts in step with the loop so SearchForOtherSegment receives the
            // middle segment's index.
            int currentSegment = 0;
            double sumSegmentsLength = 0.00;
            DirectedSegment[] segments = new DirectedSegment[amountOfSegments];

            for (int i = 0; i < amountOfSegments; i++)
            {
                DirectedSegment segment = new DirectedSegment(positions[i], positions[i + 1], i);
                segments[i] = segment;
            }

            // Calculate the sum of all edges
            foreach (DirectedSegment segment in segments)
            {
                sumSegmentsLength += segment.SegmentLength;
            }

            // Getting the segment in the middle of the line
            double halfLineSumLength = sumSegmentsLength / 2;
            // Subtracting lengths from half the total finds the segment containing the midpoint.
            // Example: lengths 4, 4, 4 give half 6, so the second segment is chosen.
            foreach (DirectedSegment segment in segments)
            {
                halfLineSumLength -= segment.SegmentLength;
                // When every segment has zero length, the first one reaches <= 0 and is tested
                // against the margin.
                if (halfLineSumLength <= 0)
                {
                    // Segment too small. Choose another one.
                    if (segment.SegmentLength - arrowMargin <= 0)
                    {
                        // A segment exactly equal to the margin counts as too short here, even
                        // though the caller accepts c >= margin.
                        SearchForOtherSegment(parameter, currentSegment, segments, arrowMargin, ref point1, ref point2);
                        return;
                    }
                    else
                    {
                        SetSegmentEndPoints(parameter, segment, ref point1, ref point2);
                        return;
                    }
                }
                currentSegment++;
            }
        }

        /// <summary>
        /// Walks outward from the middle one step per side at a time. The nearest qualifying
        /// segment wins, and on a tie in distance the longer one wins.
        /// </summary>
        private static void SearchForOtherSegment(string parameter, int currentSegment, DirectedSegment[] segments, double arrowMargin, ref Position point1, ref Position point2)
        {
            // Set midpoints anyway, if no other segment can be found.
            SetSegmentEndPoints(parameter, segments[currentSegment], ref point1, ref point2);

            // Searching simultaniously in the segments right and left of the current (middle) segment.
            for (int left = currentSegment - 1, right = currentSegment + 1; left >= 0 || right < segments.Length; left--, right++)
            {
                bool leftHasValidSegment = false;
                bool rightHasValidSegment = false;

                if (left >= 0 && (segments[left].SegmentLength - arrowMargin) > 0)
                {
                    leftHasValidSegment = true;
                }

                if (right < segments.Length && (segments[right].SegmentLength - arrowMargin) > 0)
                {
                    rightHasValidSegment = true;
                }

                if (leftHasValidSegment && rightHasValidSegment)
                {
                    // When both sides have equal lengths the left segment is taken.
                    SetSegmentEndPoints(parameter, segments[right].SegmentLength > segments[left].SegmentLength ? segments[right] : segments[left], ref point1, ref point2);
                    return;
                }
                else if (leftHasValidSegment && !rightHasValidSegment)
                {
                    SetSegmentEndPoints(parameter, segments[left], ref point1, ref point2);
                    return;
                }
                else if (!leftHasValidSegment && rightHasValidSegment)
                {
                    SetSegmentEndPoints(parameter, segments[right], ref point1, ref point2);
                    return;
                }
            }
        }

        /// <summary>
        /// Orders the endpoints so point1 lies on the requested side. Any other parameter leaves
        /// both points unchanged.
        /// </summary>
        private static void SetSegmentEndPoints(string parameter, DirectedSegment segment, ref Position point1, ref Position point2)
        {
            switch (parameter)
            {
                case "Target":
                    point1 = segment.TargetPosition;
                    point2 = segment.SourcePosition;
                    break;
                case "Source":
                    point1 = segment.SourcePosition;
                    point2 = segment.TargetPosition;
                    break;
                default:
                    break;
            }
        }
    }
}
