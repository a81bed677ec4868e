/*
 * Maps a grip corner to a rotation angle in degrees, so one grip drawing can be turned to face
 * each corner.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    public sealed class ResizerGripRotationConverter : IValueConverter
    {
        public static ResizerGripRotationConverter Instance = new ResizerGripRotationConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed ResizeGripPosition; null or another type makes this cast
            // throw.
            switch ((ResizeGripPosition)value)
            {
                case ResizeGripPosition.SouthWest:
                    return 90;
                case ResizeGripPosition.NorthWest:
                    return 180;
                case ResizeGripPosition.NorthEast:
                    return 270;
                // SouthEast, Default and any other value all fall here and share the unrotated
                // angle of 0.
                default:
                    return 0;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue here means nothing is written back to the source.
            return System.Windows.DependencyProperty.UnsetValue;
        }
    }
}
