/*
 * Turns edge waypoints into the PointCollection drawn as the edge line. The single-value Convert
 * returns the points unchanged. The multi-value Convert can move the source and target end points
 * back along their segments. It validates seven inputs addressed by the index constants, then asks
 * LinkConverterCalculationMethods whether each requested head is visible. For each visible head it
 * moves that end point with CalculateOffsetEndPoint, and the converter parameter decides which
 * ends may move.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    public class WaypointsConverter : System.Windows.Data.IValueConverter, System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// These are the positions of the seven multi-binding inputs, and the bindings must supply
        /// the values in this order.
        /// </summary>
        private const int WaypointsIndex = 0;
        private const int SourceEdgeHeadWidthIndex = 1;
        private const int TargetEdgeHeadWidthIndex = 2;
        private const int ArrowMarginIndex = 3;
        private const int EdgeJoinKindIndex = 4;
        private const int HasCenteredHeadsIndex = 5;
        private const int EdgePartIndex = 6;

        /// <summary>
        /// Converts a sequence of waypoints to a PointCollection.
        /// Used to convert edge waypoints into points which
        /// can be displayed in a polygon.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a Position array, and each position becomes a Point with the same
            // X and Y.
            return new PointCollection(((Position[])value).Select(position => new System.Windows.Point(position.X, position.Y)));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null parameter becomes an empty string, which falls to the default case below and
            // returns the points unchanged.
            string converterParameter = string.Empty;
            if(parameter != null)
            {
                converterParameter = parameter.ToString();
            }

            // A null value array, a count other than seven or any unset input returns null, so the
            // bound property receives null.
            if (values is null)
                {
                    System.Diagnostics.Trace.TraceError("WaypointsConverter IMultiValueConverter: Too few input values.");
                    return null;
                }
                else if (values.Length != 7)
                {
                    System.Diagnostics.Trace.TraceError("WaypointsConverter IMultiValueConverter needs exactly 7 input values");
                    return null;
                }
                else if (values[WaypointsIndex] == DependencyProperty.UnsetValue ||
                    values[SourceEdgeHeadWidthIndex] == DependencyProperty.UnsetValue ||
                    values[TargetEdgeHeadWidthIndex] == DependencyProperty.UnsetValue ||
                    values[ArrowMarginIndex] == DependencyProperty.UnsetValue ||
                    values[EdgeJoinKindIndex] == DependencyProperty.UnsetValue ||
                    values[HasCenteredHeadsIndex] == DependencyProperty.UnsetValue ||
                    values[EdgePartIndex] == DependencyProperty.UnsetValue)
                {
                    // Unset inputs return without a trace message, unlike the type checks below.
                    return null;
                }
                else
                {
                    // A null waypoint value also fails this check and returns null.
                    if (!(values[0] is Position[]))
                    {
                        System.Diagnostics.Trace.TraceError("WaypointsConverter: invalid input value: Waypoints={0}", values[WaypointsIndex]);
                        return null;
                    }

                    if (!(values[EdgeJoinKindIndex] is EdgeJoinKind))
                    {
                        System.Diagnostics.Trace.TraceError("WaypointsConverter: invalid input value: EdgeJoinKind={0}", values[EdgeJoinKindIndex]);
                        return null;
                    }

                    // A null edge part is allowed and is passed on as null to the visibility
                    // calculation.
                    if (values[EdgePartIndex] != null && !(values[EdgePartIndex] is GraphEdgePartViewModel))
                    {
                        System.Diagnostics.Trace.TraceError("WaypointsConverter: invalid input value: EdgePartViewModel={0}", values[EdgePartIndex]);
                        return null;
                    }

                    // Widths and the margin may arrive as doubles or strings, and strings are
                    // parsed by System.Convert with the current culture. Any other type becomes a
                    // null string through the as cast, and that converts to 0.
                    double sourceEdgeHeadWidth = !(values[SourceEdgeHeadWidthIndex] is double) ? System.Convert.ToDouble((values[SourceEdgeHeadWidthIndex] as string)) : (double)values[SourceEdgeHeadWidthIndex];
                    double targetEdgeHeadWidth = !(values[TargetEdgeHeadWidthIndex] is double) ? System.Convert.ToDouble((values[TargetEdgeHeadWidthIndex] as string)) : (double)values[TargetEdgeHeadWidthIndex];
                    double arrowMargin = !(values[ArrowMarginIndex] is double) ? System.Convert.ToDouble((values[ArrowMarginIndex] as string)) : (double)values[ArrowMarginIndex];
                    // The centered-heads flag follows the same rule, and a null string converts to
                    // false.
                    bool hasCenteredHeads = !(values[HasCenteredHeadsIndex] is bool) ? System.Convert.ToBoolean((values[HasCenteredHeadsIndex] as string)) : (bool)values[HasCenteredHeadsIndex];

                    Position[] positions = (Position[])values[0]; //input

                    // returnPoints is a separate copy that the code below edits in place, so the
                    // positions array itself is not changed.
                    PointCollection returnPoints = new PointCollection(positions.Select(waypoint => new System.Windows.Point(waypoint.X, waypoint.Y)));


                    var numberOfWaypoints = positions.Length;
                    // Zero or one waypoint gives no segment to shorten, so the points are returned
                    // as given.
                    if (numberOfWaypoints <= 1)
                    {
                        return returnPoints;
                    }

                    var edgeJoinKind = (EdgeJoinKind)values[EdgeJoinKindIndex];
                    var edgePartViewModel = (GraphEdgePartViewModel)values[EdgePartIndex];
                    Visibility sourceHeadVisibility = Visibility.Hidden, targetHeadVisibility = Visibility.Hidden;
                    // First pass: decide visibility only for the ends the parameter names. With
                    // centered heads both stay Hidden, so the second pass moves no end.
                    switch (converterParameter)
                    {
                        case "SourceAndTarget":
                            if (!hasCenteredHeads)
                            {
                                sourceHeadVisibility = Controls.LinkConverterCalculationMethods.GetEdgeHeadVisibility("Source", positions, arrowMargin, edgeJoinKind, edgePartViewModel);
                                targetHeadVisibility = Controls.LinkConverterCalculationMethods.GetEdgeHeadVisibility("Target", positions, arrowMargin, edgeJoinKind, edgePartViewModel);
                            }
                            break;
                        case "Source":
                            if (!hasCenteredHeads)
                            {
                                sourceHeadVisibility = Controls.LinkConverterCalculationMethods.GetEdgeHeadVisibility("Source", positions, arrowMargin, edgeJoinKind, edgePartViewModel);
                            }
                            break;
                        case "Target":
                            if (!hasCenteredHeads)
                            {
                                targetHeadVisibility = Controls.LinkConverterCalculationMethods.GetEdgeHeadVisibility("Target", positions, arrowMargin, edgeJoinKind, edgePartViewModel);
                            }
                            break;
                        // Any other parameter returns the unshortened points before any offset
                        // work.
                        default:
                            return returnPoints;
                    }

                    // An edge with exactly two waypoints has one segment and doubles the margin. A
                    // margin of 5 gives an offset of 10 with two waypoints and 5 with three or
                    // more.
                    var offset = numberOfWaypoints > 2 ? arrowMargin : arrowMargin*2;

                    // Second pass: move each end whose head is visible, using the first segment
                    // for the source and the last segment for the target.
                    switch (converterParameter)
                    {
                        case "SourceAndTarget":
                            {
                                if (!hasCenteredHeads)
                                {
                                    if (sourceHeadVisibility == Visibility.Visible)
                                    {
                                        // The source end is moved along the line toward
                                        // returnPoints[1], its neighbouring waypoint.
                                        System.Windows.Point endPoint = returnPoints[0],
                                            segmentPointOne = returnPoints[1],
                                            newEndPoint = CalculateOffsetEndPoint(endPoint,
                                                segmentPointOne,
                                                offset,
                                                sourceEdgeHeadWidth);
                                        returnPoints[0] = newEndPoint;
                                    }

                                    // The target is handled after the source, so with only two
                                    // waypoints it measures from the source point that has already
                                    // moved. Example: (0,0)-(100,0) with head widths of 10 and a
                                    // margin of 5 moves the source to (10,0). The target segment
                                    // is then 90 long, and its end becomes (90,0).
                                    if (targetHeadVisibility == Visibility.Visible)
                                    {
                                        System.Windows.Point endPoint = returnPoints[returnPoints.Count - 1],
                                            segmentPointOne = returnPoints[returnPoints.Count - 2],
                                            newEndPoint = CalculateOffsetEndPoint(endPoint,
                                                segmentPointOne,
                                                offset,
                                                targetEdgeHeadWidth);
                                        returnPoints[returnPoints.Count - 1] = newEndPoint;
                                    }
                                }

                                break;
                            }

                        case "Target":
                            if (targetHeadVisibility == Visibility.Visible && !hasCenteredHeads)
                            {
                                // Target-only mode moves just the last point, toward the
                                // second-to-last waypoint.
                                System.Windows.Point endPoint = returnPoints[returnPoints.Count - 1],
                                    segmentPointOne = returnPoints[returnPoints.Count - 2],
                                    newEndPoint = CalculateOffsetEndPoint(endPoint,
                                        segmentPointOne,
                                        offset,
                                        targetEdgeHeadWidth);
                                returnPoints[returnPoints.Count - 1] = newEndPoint;
                            }

                            break;

                        case "Source":
                            if (!hasCenteredHeads)
                            {
                                if (sourceHeadVisibility == Visibility.Visible)
                                {
                                    // Source-only mode moves just the first point, toward the
                                    // second waypoint.
                                    System.Windows.Point endPoint = returnPoints[0],
                                        segmentPointOne = returnPoints[1],
                                        newEndPoint = CalculateOffsetEndPoint(endPoint,
                                            segmentPointOne,
                                            offset,
                                            sourceEdgeHeadWidth);
                                    returnPoints[0] = newEndPoint;
                                }
                            }

                            break;
                    }
                    // The collection always has as many points as the input, and only the first
                    // and last can differ from it.
                    return returnPoints;
                }
        }

        /// <summary>  
        /// Calculates the endpoint that a line (from the given end point to the given segment point) 
        /// should have, given an amount of margin from the end point the given segment point. The endpoint returned is 
        /// rounded, to give squared end of line segment.  
        /// </summary>  
        /// <param name="endPoint">The endpoint without the amount of margin. </param>  
        /// <param name="segmentPoint">The segement point. </param>  
        /// <param name="arrowMargin">The amount of margin at the end of the line. </param>  
        /// <returns>The new endpoint. </returns>
        private static System.Windows.Point CalculateOffsetEndPoint(System.Windows.Point endPoint, System.Windows.Point segmentPoint, double arrowMargin, double offset)
        {
            // The call sites pass the computed offset as arrowMargin, which is used only as the
            // minimum segment length. They pass the head width as offset, which is how far the end
            // point is pulled back toward segmentPoint.
            double offsetFactor = 1;
            // distance is the Euclidean length of the segment from segmentPoint to endPoint.
            double distance = Math.Sqrt(Math.Pow(endPoint.X - segmentPoint.X, 2) + Math.Pow(endPoint.Y - segmentPoint.Y, 2));
            // A segment shorter than the threshold keeps its end point unchanged.
            if (distance >= arrowMargin)
            {
                // normVector is the unit vector from segmentPoint toward endPoint, because
                // offsetFactor is 1.
                System.Windows.Point normVector = new System.Windows.Point((offsetFactor / distance) * (endPoint.X - segmentPoint.X), (offsetFactor / distance) * (endPoint.Y - segmentPoint.Y));
                // The new point lies distance minus offset along that vector from segmentPoint.
                // With a length of 100 and an offset of 10, it lands 90 units out.
                System.Windows.Point offsetEndPoint = new System.Windows.Point(segmentPoint.X + (distance - (offset * offsetFactor)) * normVector.X, segmentPoint.Y + (distance - (offset * offsetFactor)) * normVector.Y);
                // Math.Round with zero digits rounds to whole units using round-half-to-even, so
                // 90.5 becomes 90 and 91.5 becomes 92.
                return new System.Windows.Point(Math.Round(offsetEndPoint.X, 0), Math.Round(offsetEndPoint.Y, 0));
            }
            else
            {
                return endPoint;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
