/*
 * Turns an edge's polyline, given as an array of positions, into single numbers for placing and
 * turning its heads; the string parameter picks an end coordinate, a coordinate near the middle of
 * the edge, or an angle in degrees. Convert answers plain end queries itself and hands every
 * Centered query to GetSegmentOrSegmentMidPoint. That method finds the segment holding the
 * half-length point and falls back to SearchForOtherSegment when that segment is too short for the
 * head. Both finish with ReturnSegmentMidPoint for coordinates or with SetSegmentEndPoints for
 * angles, which hands two positions back through ref parameters for Convert to turn into degrees.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    public class EdgeHeadInfoConverter : IValueConverter
    {
        /// <summary>
        /// There is no parameterless constructor, so each instance carries its own pair of head
        /// widths for the midpoint queries.
        /// </summary>
        public EdgeHeadInfoConverter(double sourceWidth, double targetWidth)
        {
            this.sourceWidth = sourceWidth;
            this.targetWidth = targetWidth;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var poses = (Position[]) value;
            // A null or empty array gives 0 for every parameter, and a single point gives 0 for
            // any parameter ending in Rotation because an angle needs two points. A single point
            // with a Centered coordinate query gets zero segments, so the midpoint search finds
            // nothing and also returns 0.
            if (poses == null || poses.Length == 0 || (poses.Length == 1 && ((string) parameter).EndsWith("Rotation")))
                return 0;

            Position pointOne = new Position();
            Position pointTwo = new Position();
            // One segment between each pair of neighbouring positions, so one fewer than the
            // points.
            int segments = poses.Length - 1;

            switch ((string) parameter)
            {
                case "LastY":
                case "TargetY":
                    return poses[poses.Length - 1].Y;

                case "LastCenteredX":
                case "LastCenteredY":
                case "TargetCenteredX":
                case "TargetCenteredY":
                    // Coordinate queries return the helper's value directly; the ref points it may
                    // fill are not used afterwards.
                    return GetSegmentOrSegmentMidPoint((string) parameter, false, segments, poses, targetWidth,
                        ref pointOne, ref pointTwo);

                case "SourceCenteredX":
                case "SourceCenteredY":
                case "FirstCenteredX":
                case "FirstCenteredY":
                    return GetSegmentOrSegmentMidPoint((string) parameter, false, segments, poses, sourceWidth,
                        ref pointOne, ref pointTwo);

                case "LastX":
                case "TargetX":
                    return poses[poses.Length - 1].X;

                case "SourceY":
                case "FirstY":
                    return poses[0].Y;

                case "SourceX":
                case "FirstX":
                    return poses[0].X;

                // The angle runs from the last point back toward the one before it: for points
                // (0,0) and (10,0) this is atan2(0, -10), which is 180 degrees.
                case "TargetRotation":
                case "LastRotation":
                    pointOne = poses[poses.Length - 1];
                    pointTwo = poses[poses.Length - 2];
                    break;

                // Runs from the first point toward the second: for (0,0) and (10,0) this gives 0
                // degrees.
                case "FirstRotation":
                case "SourceRotation":
                    pointOne = poses[0];
                    pointTwo = poses[1];
                    break;

                case "LastCenteredRotation":
                case "TargetCenteredRotation":
                    // The helper's return value is dropped for rotation queries; only the two
                    // positions it writes into pointOne and pointTwo are used below.
                    GetSegmentOrSegmentMidPoint((string) parameter, true, segments, poses, targetWidth, ref pointOne,
                        ref pointTwo);
                    break;

                case "SourceCenteredRotation":
                case "FirstCenteredRotation":
                    GetSegmentOrSegmentMidPoint((string) parameter, true, segments, poses, sourceWidth, ref pointOne,
                        ref pointTwo);
                    break;
                default:
                    return null;
            }

            // A pair with different X values gives the direction from pointOne to pointTwo in
            // degrees, in the range -180 to 180.
            if (pointOne.X != pointTwo.X)
                return Math.Atan2(pointTwo.Y - pointOne.Y, pointTwo.X - pointOne.X) * 180.0 / Math.PI;

            // With equal X values the angle is chosen directly: 270 when pointTwo has the smaller
            // Y, otherwise 90, which also covers two identical points.
            if (pointOne.Y > pointTwo.Y)
                return 270;

            return 90;
        }

        /// <summary>
        /// One-way only; pushing a value back throws NotImplementedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds a DirectedSegment for each pair of neighbouring positions, sums their lengths and
        /// walks them until the running total passes half of the sum, so the chosen segment is the
        /// one holding the edge's midpoint by length. Coordinate queries get a coordinate back;
        /// rotation queries get their end points through point1 and point2 and a return value of 0.
        /// </summary>
        private static double GetSegmentOrSegmentMidPoint(string parameter, bool isRotationQuery,
            int amountOfSegments, Position[] positions, double arrowWidth, ref Position point1, ref Position point2)
        {
            int currentSegment = 0;
            double currentEdgeLength = 0;
            DirectedSegment[] segments = new DirectedSegment[amountOfSegments];
            for (int i = 0; i < amountOfSegments; i++)
            {
                DirectedSegment newSegment = new DirectedSegment(positions[i], positions[i + 1], i);
                segments[i] = newSegment;
            }

            foreach (DirectedSegment segment in segments)
            {
                currentEdgeLength += segment.SegmentLength;
            }

            // For segment lengths 30, 40 and 50 the total is 120 and the half is 60; subtracting
            // leaves 30 after the first segment and -10 after the second, so index 1 is chosen.
            double currentMidPointLength = currentEdgeLength / 2;
            foreach (DirectedSegment segment in segments)
            {
                currentMidPointLength -= segment.SegmentLength;
                // Reaching exactly zero counts, so a midpoint that falls on a shared corner picks
                // the earlier of the two segments.
                if (currentMidPointLength <= 0)
                {
                    ///Search nearby line, if current line is too short for arrow
                    if (segment.SegmentLength - arrowWidth <= 0)
                    {
                        // A segment exactly as long as the head width also counts as too short;
                        // currentSegment tells the search which index to spread out from.
                        return SearchForOtherSegment(parameter, isRotationQuery, currentSegment, segments, arrowWidth,
                            ref point1, ref point2);
                    }

                    if (isRotationQuery)
                    {
                        SetSegmentEndPoints(parameter, segment, ref point1, ref point2);
                        return 0.0;
                    }

                    return ReturnSegmentMidPoint(parameter, segment, arrowWidth);
                }

                // Index of the segment being tested, needed only for the neighbour search.
                currentSegment++;
            }

            // Reached only when no segment brings the remaining length to zero or below, as when
            // there are no segments at all.
            return 0;
        }

        /// <summary>
        /// Looks outward from the short segment one step at a time on both sides and takes the
        /// first step at which a neighbour is longer than the head width. If both sides qualify at
        /// the same step the longer one wins, and on equal lengths the earlier one. When no segment
        /// qualifies, the short segment itself is used.
        /// </summary>
        private static double SearchForOtherSegment(string parameter, bool isRotationQuery, int currentSegment,
            DirectedSegment[] segments, double arrowWidth, ref Position point1, ref Position point2)
        {
            // i walks backward and function walks forward; the loop keeps going while either is
            // inside the array, so one side is still checked after the other runs out. For lengths
            // 50, 5, 8 and 20 with width 10 and current index 1, the first step sees 50 and 8, and
            // only 50 fits, so segment 0 is used.
            for (int i = currentSegment - 1, function = currentSegment + 1;
                 i >= 0 || function < segments.Length;
                 --i, ++function)
            {
                bool segmentBeforeIsValid = false;
                bool segmentAfterIsValid = false;
                if (i >= 0)
                {
                    if (segments[i].SegmentLength - arrowWidth > 0)
                    {
                        segmentBeforeIsValid = true;
                    }
                }

                if (function < segments.Length)
                {
                    if (segments[function].SegmentLength - arrowWidth > 0)
                    {
                        segmentAfterIsValid = true;
                    }
                }

                // If segments before AND after the current one are an eligible choice, find out which one is longer
                if (segmentBeforeIsValid && segmentAfterIsValid)
                {
                    if (isRotationQuery)
                    {
                        SetSegmentEndPoints(parameter, segments[function].SegmentLength > segments[i].SegmentLength
                            ? segments[function]
                            : segments[i], ref point1, ref point2);
                        return 0;
                    }

                    return ReturnSegmentMidPoint(parameter, segments[function].SegmentLength > segments[i].SegmentLength
                        ? segments[function]
                        : segments[i], arrowWidth);
                }
                // Otherwise compare if the segment before the current one is valid
                else if (segmentBeforeIsValid && segmentAfterIsValid == false)
                {
                    if (isRotationQuery)
                    {
                        SetSegmentEndPoints(parameter, segments[i], ref point1, ref point2);
                        return 0;
                    }

                    return ReturnSegmentMidPoint(parameter, segments[i], arrowWidth);
                }
                // Otherwise compare if the segment after the current one is valid
                else if (segmentBeforeIsValid == false && segmentAfterIsValid)
                {
                    if (isRotationQuery)
                    {
                        SetSegmentEndPoints(parameter, segments[function], ref point1, ref point2);
                        return 0;
                    }

                    return ReturnSegmentMidPoint(parameter, segments[function], arrowWidth);
                }
            }

            // No neighbour fits, so the original short segment is used anyway.
            if (isRotationQuery)
            {
                SetSegmentEndPoints(parameter, segments[currentSegment], ref point1, ref point2);
                return 0;
            }

            return ReturnSegmentMidPoint(parameter, segments[currentSegment], arrowWidth);
        }

        /// <summary>
        /// Returns the segment's middle on the queried axis, shifted by half the head width toward
        /// the target end for Target and Last queries and toward the source end for Source and
        /// First queries. A segment not running along that axis returns its source coordinate. For
        /// a horizontal segment from X 100 to X 20 with length 80 and width 10, TargetCenteredX
        /// gives 20 + 40 - 5 = 55 and SourceCenteredX gives 20 + 40 + 5 = 65.
        /// </summary>
        private static double ReturnSegmentMidPoint(string parameter, DirectedSegment segment, double arrowWidth)
        {
            // Halved once here, so every case below shifts by half the head width.
            arrowWidth = arrowWidth / 2;
            switch (parameter)
            {
                case "TargetCenteredX":
                case "LastCenteredX":
                    if (segment.Orientation == OrientationKind.Horizontal)
                    {
                        if (segment.SourcePosition.X >= segment.TargetPosition.X)
                            return segment.TargetPosition.X + segment.SegmentLength / 2 - arrowWidth;
                        return segment.SourcePosition.X + segment.SegmentLength / 2 + arrowWidth;
                    }

                    return segment.SourcePosition.X;

                case "SourceCenteredX":
                case "FirstCenteredX":
                    if (segment.Orientation == OrientationKind.Horizontal)
                    {
                        if (segment.SourcePosition.X >= segment.TargetPosition.X)
                            return segment.TargetPosition.X + segment.SegmentLength / 2 + arrowWidth;
                        return segment.SourcePosition.X + segment.SegmentLength / 2 - arrowWidth;
                    }

                    return segment.SourcePosition.X;

                case "TargetCenteredY":
                case "LastCenteredY":
                    if (segment.Orientation == OrientationKind.Vertical)
                    {
                        if (segment.SourcePosition.Y >= segment.TargetPosition.Y)
                            return segment.TargetPosition.Y + segment.SegmentLength / 2 - arrowWidth;
                        return segment.SourcePosition.Y + segment.SegmentLength / 2 + arrowWidth;
                    }

                    return segment.SourcePosition.Y;

                case "SourceCenteredY":
                case "FirstCenteredY":
                    if (segment.Orientation == OrientationKind.Vertical)
                    {
                        if (segment.SourcePosition.Y >= segment.TargetPosition.Y)
                            return segment.TargetPosition.Y + segment.SegmentLength / 2 + arrowWidth;
                        return segment.SourcePosition.Y + segment.SegmentLength / 2 - arrowWidth;
                    }

                    return segment.SourcePosition.Y;

                default:
                    // Any other parameter gives 0.
                    return 0;
            }
        }

        /// <summary>
        /// Sets the two positions so that Convert measures from the segment's target toward its
        /// source for Last and Target, and from source toward target for First and Source. Any
        /// other parameter leaves both positions untouched.
        /// </summary>
        private static void SetSegmentEndPoints(string parameter, DirectedSegment segment, ref Position point1,
            ref Position point2)
        {
            if (parameter == "LastCenteredRotation" || parameter == "TargetCenteredRotation")
            {
                point1 = segment.TargetPosition;
                point2 = segment.SourcePosition;
            }
            else if (parameter == "FirstCenteredRotation" || parameter == "SourceCenteredRotation")
            {
                point1 = segment.SourcePosition;
                point2 = segment.TargetPosition;
            }
        }

        /// <summary>
        /// sourceWidth serves the Source and First centered queries, and targetWidth serves the
        /// Target and Last ones.
        /// </summary>
        private double sourceWidth;
        private double targetWidth;
    }
}
