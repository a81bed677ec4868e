/*
 * Picks the diagonal resize cursor for a grip corner. NorthEast and SouthWest share one diagonal,
 * and NorthWest and SouthEast share the other.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    public sealed class ResizerGripCursorConverter : IValueConverter
    {
        public static ResizerGripCursorConverter Instance = new ResizerGripCursorConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed ResizeGripPosition; null or another type makes this cast
            // throw.
            switch ((ResizeGripPosition)value)
            {
                case ResizeGripPosition.NorthEast:
                case ResizeGripPosition.SouthWest:
                    return Cursors.SizeNESW;
                case ResizeGripPosition.NorthWest:
                case ResizeGripPosition.SouthEast:
                    return Cursors.SizeNWSE;
                // Default and any other position yield UnsetValue, so the binding falls back to
                // the property's default or its FallbackValue.
                default:
                    return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue here means nothing is written back to the source.
            return DependencyProperty.UnsetValue;
        }
    }
}
