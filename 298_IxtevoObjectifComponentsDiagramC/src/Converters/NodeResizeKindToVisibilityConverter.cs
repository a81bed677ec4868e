/*
 * Shows an element when the bound NodeResizeKind shares a set bit with the NodeResizeKind passed
 * as the converter parameter. None, non-enum values and non-enum parameters collapse it.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using System;
using System.Globalization;
using System.Windows;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    public class NodeResizeKindToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public static readonly NodeResizeKindToVisibilityConverter Instance = new NodeResizeKindToVisibilityConverter();
        public object Convert(object enumValue, Type targetType, object expectedEnumValue, CultureInfo culture)
        {
            if (!(enumValue is NodeResizeKind) )
            {
                return Visibility.Collapsed;
            }

            NodeResizeKind kind = (NodeResizeKind)enumValue;

            if (kind == NodeResizeKind.None)
            {
                return Visibility.Collapsed;
            }

            // A parameter given as a plain string is not a NodeResizeKind, so it collapses the
            // element.
            if (!(expectedEnumValue is NodeResizeKind))
            {
                return Visibility.Collapsed;
            }

            // Example: a bound Width with a parameter of Width gives Visible. Two members with no
            // bit in common give Collapsed.
            return ((((NodeResizeKind)expectedEnumValue) & kind) > 0) 
                ? Visibility.Visible 
                : Visibility.Collapsed;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }


    }
}
