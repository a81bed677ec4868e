/*
 * Shows an element when the bound NodeAlignmentKind shares at least one set bit with the
 * NodeAlignmentKind given as the converter parameter, and collapses it otherwise.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using System;
using System.Globalization;
using System.Windows;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    public class NodeAlignmentKindToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public static NodeAlignmentKindToVisibilityConverter Instance = new NodeAlignmentKindToVisibilityConverter();

        public object Convert (object enumValue, Type targetType, object expectedEnumValue, CultureInfo culture)
        {
            if (enumValue is not NodeAlignmentKind)
            {
                return Visibility.Collapsed;
            }

            NodeAlignmentKind nodeAlignmentKind = (NodeAlignmentKind)enumValue;

            // None collapses the element before the bit test, whatever the parameter is.
            if (nodeAlignmentKind == NodeAlignmentKind.None)
            {
                return Visibility.Collapsed;
            }

            // The parameter must be a NodeAlignmentKind value and not its name as a string, or the
            // element collapses.
            if (expectedEnumValue is not NodeAlignmentKind)
            {
                return Visibility.Collapsed;
            }

            // Example: a bound Horizontal with a parameter of Horizontal gives Visible, while a
            // parameter with no common bit gives Collapsed.
            return ((((NodeAlignmentKind)expectedEnumValue) & nodeAlignmentKind) > 0) 
                ? Visibility.Visible 
                : Visibility.Collapsed;

        }

        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
