/*
 * Tells whether the waypoint at a given index of an edge part counts as an endpoint, from two
 * bound values: the edge part view model and the index. A temporary part reports true for every
 * index. Otherwise the first and last indices are endpoints, except that a
 * MultiEdgeSharedPartViewModel loses one end depending on the edge's join kind.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    public class WaypointIsEndpointConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 2)
            {
                Trace.TraceError("invalid number of values");
                return DependencyProperty.UnsetValue;
            }

            if (!(values[0] is GraphEdgePartViewModel))
            {
                Trace.TraceError("invalid value");
                return DependencyProperty.UnsetValue;
            }


            if (!(values[1] is int))
            {
                Trace.TraceError("invalid value");
                return DependencyProperty.UnsetValue;
            }

            GraphEdgePartViewModel graphEdgePartViewModel = values[0] as GraphEdgePartViewModel;
            if (graphEdgePartViewModel is null || graphEdgePartViewModel.IsTemporary)
            {
                return true;
            }

            // maximumIndex is the last valid index, so a part with five waypoints gives 4.
            int maximumIndex = graphEdgePartViewModel.WaypointsAsArray.Length - 1;
            int currentIndex = (int)values[1];
            GraphEdgeViewModel edge = graphEdgePartViewModel.Edge;
            // A null edge yields a null join kind and takes the default case.
            switch (edge?.CurrentEdgeJoinKind)
            {
                case EdgeJoinKind.FixedStart:
                    // && binds tighter than ||, so with FixedStart index 0 is always an endpoint.
                    // The last index counts only for a part that is not a
                    // MultiEdgeSharedPartViewModel, so a shared part with five waypoints gives
                    // false at index 4.
                    return currentIndex == 0 || currentIndex == maximumIndex && !(graphEdgePartViewModel is MultiEdgeSharedPartViewModel);
                case EdgeJoinKind.FixedEnd:
                    // FixedEnd mirrors this: the first index counts only for non-shared parts, and
                    // the last index always counts.
                    return currentIndex == 0 && !(graphEdgePartViewModel is MultiEdgeSharedPartViewModel) || currentIndex == maximumIndex;
                default:
                    return currentIndex == 0 || currentIndex == maximumIndex;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
