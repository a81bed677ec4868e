/*
 * Maps a NodeResizeKind to a spacer's visibility. With the parameter "Resize", the spacer is
 * visible when the kind has the Width or Height bit set. Every other case collapses it.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using System;
using System.Globalization;
using System.Windows;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    public class NodeResizeKindToSpacerVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public static readonly NodeResizeKindToSpacerVisibilityConverter Instance = new NodeResizeKindToSpacerVisibilityConverter();
        public object Convert(object enumValue, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a NodeResizeKind collapses the spacer when a parameter is given.
            if (!(enumValue is NodeResizeKind) && parameter is not null)
            {
                return Visibility.Collapsed;
            }

            NodeResizeKind kind = (NodeResizeKind)enumValue;

            if (kind == NodeResizeKind.None)
            {
                return Visibility.Collapsed;
            }

            // The parameter must be a string, and any other type collapses the spacer.
            if (parameter is not string parameterString)
            {
                return Visibility.Collapsed;
            }

            switch (parameterString)
            {
                // Either bit alone is enough, so a kind of Height gives Visible. When neither bit
                // is set, the break leads to Collapsed.
                case "Resize":
                    if ((NodeResizeKind.Width & kind) > 0 ||
                       (NodeResizeKind.Height & kind) > 0)

                        return Visibility.Visible;

                    break;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }


    }
}
