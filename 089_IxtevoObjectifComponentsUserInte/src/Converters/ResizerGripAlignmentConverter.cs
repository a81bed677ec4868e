using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    public sealed class ResizerGripAlignmentConverter : IValueConverter
    {
        public static ResizerGripAlignmentConverter Instance = new ResizerGripAlignmentConverter();

        /// <summary>
        /// The parameter must be an Orientation and the value a ResizeGripPosition, or the casts
        /// throw.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var orientation = (Orientation)parameter;
            var gripPosition = (ResizeGripPosition)value;

            switch (orientation)
            {
                case Orientation.Horizontal:
                    // Default, NorthEast and SouthEast put a horizontal grip on the right; every
                    // other position puts it on the left.
                    if (gripPosition == ResizeGripPosition.Default || gripPosition == ResizeGripPosition.NorthEast || gripPosition == ResizeGripPosition.SouthEast)
                        return HorizontalAlignment.Right;
                    return HorizontalAlignment.Left;
                case Orientation.Vertical:
                    // NorthWest and NorthEast put a vertical grip at the top; every other position,
                    // Default (a south-east grip) included, puts it at the bottom.
                    if (gripPosition == ResizeGripPosition.NorthWest || gripPosition == ResizeGripPosition.NorthEast)
                        return VerticalAlignment.Top;
                    return VerticalAlignment.Bottom;
                default:
                    return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
