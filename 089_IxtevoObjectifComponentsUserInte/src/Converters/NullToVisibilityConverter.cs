/*
 * Maps any non-null value to Visible and null to Collapsed, so a hidden element also gives up its
 * layout space. The value's type is never checked, so false, zero or an empty string still count
 * as present.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// A value gives Visible, null gives Collapsed.
    /// </summary>
    public class NullToVisibilityConverter : IValueConverter
    {
        public static NullToVisibilityConverter Instance = new NullToVisibilityConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
