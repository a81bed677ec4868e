/*
 * Maps a bound value to a WPF font weight. Only a boxed true gives Bold; false, null or a value of
 * any other type gives Normal. Use the shared static Instance for one-way bindings only, since
 * ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// True gives a bold font weight, anything else normal.
    /// </summary>
    public class BoolToFontWeightConverter : IValueConverter
    {
        public static BoolToFontWeightConverter Instance = new BoolToFontWeightConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool flag && flag ? FontWeights.Bold : FontWeights.Normal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
