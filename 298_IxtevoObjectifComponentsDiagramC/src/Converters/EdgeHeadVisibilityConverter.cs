/*
 * Decides whether one edge head is shown, from six bound values that must arrive in this order: a
 * show flag, the waypoint array, the arrow margin, the join kind, the edge part view model and the
 * centered-heads flag. The converter parameter names the head, such as "Source". Each value is
 * checked in turn, and any failed check ends the call early. The centered-heads flag then picks
 * which calculation in LinkConverterCalculationMethods makes the decision.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    public class EdgeHeadVisibilityConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly six values are required, and any other count or a null array hides the head.
            if (values == null || values.Length != 6)
            {
                Trace.TraceError("EdgePartToIsEdgeHeadCollapsedConverter: Wrong number of input values.");
                return Visibility.Hidden;
            }

            // A false, null or unset first value hides the head without logging, unlike the checks
            // below.
            if (values[0] == null || values[0] == DependencyProperty.UnsetValue || !(bool)values[0])
            {
                return Visibility.Hidden;
            }

            if (values[1] == null || values[1] == DependencyProperty.UnsetValue || !(values[1] is Position[]))
            {
                Trace.TraceError("EdgePartToIsEdgeHeadCollapsedConverter: invalid input value: Waypoints={0}", values[1]);
                return Visibility.Hidden;
            }

            if (values[2] == null || values[2] == DependencyProperty.UnsetValue)
            {
                Trace.TraceError("EdgePartToIsEdgeHeadCollapsedConverter: invalid input values: ArrowMargin={0}", values[2]);
                return Visibility.Hidden;
            }

            // From here on, an invalid input returns null rather than a Visibility value.
            if (values[3] == null || !(values[3] is EdgeJoinKind))
            {
                Trace.TraceError("WaypointsConverter: invalid input value: EdgeJoinKind={0}", values[3]);
                return null;
            }

            // The edge part may be null, and it is passed on as null to the calculation methods.
            if (values[4] != null && !(values[4] is GraphEdgePartViewModel))
            {
                Trace.TraceError("WaypointsConverter: invalid input value: EdgePartViewModel={0}", values[4]);
                return null;
            }

            if (values[5] == null || !(values[5] is bool))
            {
                Trace.TraceError("WaypointsConverter: invalid input value: EdgePartViewModel={0}", values[5]);
                return null;
            }

            Position[] waypoints = (Position[])values[1];

            // Fewer than two waypoints give no segment to place a head on, so the head stays
            // hidden.
            if (waypoints.Length < 2)
                return Visibility.Hidden;

            double arrowMargin;
            // A margin given as text, such as "12.5", is parsed with the current culture. The
            // double is written back into values[2] because the calls below cast that slot.
            if (values[2] is string && double.TryParse((string)values[2], out arrowMargin))
                values[2] = arrowMargin;                // Yes, it is a hack to store the conversion in the input array.
            if (!(values[2] is double))
            {
                Trace.TraceError("EdgePartToIsEdgeHeadCollapsedConverter: invalid input values: ArrowMargin={0}", values[2]);
                return Visibility.Hidden;
            }

            string parameterString = (string)parameter;                                 // e.g. "Source"
            EdgeJoinKind joinKind = (EdgeJoinKind)values[3];
            GraphEdgePartViewModel edgePartViewModel = (GraphEdgePartViewModel)values[4];
            bool hasCenteredHeads = (bool)values[5];
            // Centered heads use GetEdgeCenterVisibility. Otherwise GetEdgeHeadVisibility decides
            // for the end that the parameter names.
            if (hasCenteredHeads)
            {
                return LinkConverterCalculationMethods.GetEdgeCenterVisibility(parameterString, waypoints, (double)values[2], joinKind, edgePartViewModel);
            }
            else
            {
                return LinkConverterCalculationMethods.GetEdgeHeadVisibility(parameterString, waypoints, (double)values[2], joinKind, edgePartViewModel);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
