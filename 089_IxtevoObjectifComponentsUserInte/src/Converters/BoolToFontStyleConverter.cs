/*
 * Maps a bound value to a WPF font style. Only a boxed true gives Italic; false, null or a value
 * of any other type gives Normal. Use the shared static Instance for one-way bindings only, since
 * ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// True gives an italic font style, anything else normal.
    /// </summary>
    public class BoolToFontStyleConverter : IValueConverter
    {
        public static BoolToFontStyleConverter Instance = new BoolToFontStyleConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool flag && flag ? FontStyles.Italic : FontStyles.Normal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
