/*
 * The inverse mapping: null gives Visible, and any other value, including false, zero or an empty
 * string, gives Collapsed. Use the static Instance for one-way bindings only, because ConvertBack
 * throws NotImplementedException.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// Null gives Visible, a value gives Collapsed.
    /// </summary>
    public class NullToVisibilityReversedConverter : IValueConverter
    {
        public static NullToVisibilityReversedConverter Instance = new NullToVisibilityReversedConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
