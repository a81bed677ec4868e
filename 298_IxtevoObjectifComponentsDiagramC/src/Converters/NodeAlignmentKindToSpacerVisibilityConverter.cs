/*
 * Maps a NodeAlignmentKind to a spacer's visibility, where the converter parameter names the
 * spacer's group, "Distribute" or "Align". A spacer is visible only when the kind has at least one
 * bit in common with a flag of its group. None, unknown parameter text and non-string parameters
 * collapse it.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using System;
using System.Globalization;
using System.Windows;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    public class NodeAlignmentKindToSpacerVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public static NodeAlignmentKindToSpacerVisibilityConverter Instance = new NodeAlignmentKindToSpacerVisibilityConverter();

        public object Convert (object enumValue, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a NodeAlignmentKind collapses the spacer when a parameter is
            // given.
            if (!(enumValue is NodeAlignmentKind) && parameter is not null)
            {
                return Visibility.Collapsed;
            }

            NodeAlignmentKind kind = (NodeAlignmentKind)enumValue;

            if (kind == NodeAlignmentKind.None)
            {
                return Visibility.Collapsed;
            }

            string parameterString = parameter as string;
            if (parameterString is null)
            {
                return Visibility.Collapsed;
            }

            switch (parameterString)
            {
                case "Distribute":
                    // Distribute shows for any of the six horizontal or vertical flags. For
                    // example, a kind of DistributeVertical is Visible here but Collapsed under
                    // "Align".
                    if ((NodeAlignmentKind.Horizontal & kind) > 0 ||
                        (NodeAlignmentKind.AlignHorizontalCenter & kind) > 0 ||
                        (NodeAlignmentKind.DistributeHorizontal & kind) > 0 ||
                        (NodeAlignmentKind.Vertical & kind) > 0 ||
                        (NodeAlignmentKind.AlignVerticalCenter & kind) > 0 ||
                        (NodeAlignmentKind.DistributeVertical & kind) > 0)

                        return Visibility.Visible;
                    else
                        return Visibility.Collapsed;

                case "Align":
                    // Align tests only the three horizontal flags, so a purely vertical kind
                    // collapses this spacer.
                    if ((NodeAlignmentKind.Horizontal & kind) > 0 ||
                       (NodeAlignmentKind.AlignHorizontalCenter & kind) > 0 ||
                       (NodeAlignmentKind.DistributeHorizontal & kind) > 0)

                        return Visibility.Visible;
                    else
                        return Visibility.Collapsed;
            }

            // Any other parameter text, such as "Resize", ends here as Collapsed.
            return Visibility.Collapsed;
        }

        public object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }


    }
}
