using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using RiaDiagram = Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.RiaFramework.RiaDiagramXamlView
{
    /// <summary>
    /// Converter for mapping the (intermediate) <see>Waypoints</see> of a given <see>GraphEdgeViewModel</see>
    /// </summary>
    [ValueConversion(typeof(RiaDiagram.GraphEdgeViewModel), typeof(WaypointsCollection))]
    public class EdgeToWaypointsCollectionConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance for XAML use; the converter keeps no state, so one instance serves every
        /// binding.
        /// </summary>
        public static readonly EdgeToWaypointsCollectionConverter Instance = new EdgeToWaypointsCollectionConverter();

        /// <summary>
        /// Converts <see>GraphEdgeViewModel</see> to new <see>WaypointsCollection</see>
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only GraphEdgePartViewModel values convert; anything else, including null, yields
            // UnsetValue so the binding falls back to its default.
            if (value is RiaDiagram.GraphEdgePartViewModel)
            {
                // Each conversion builds a new collection that subscribes to the edge part, so a
                // binding that re-evaluates creates another subscriber.
                return new WaypointsCollection((RiaDiagram.GraphEdgePartViewModel)value);
            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // One-way only; the collection is derived from the edge part and is never written
            // back.
            throw new NotSupportedException();
        }
    }
}
