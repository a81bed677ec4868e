/*
 * Turns a font size into a line height of 1.5 times that size.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    public class FontSizeToLineHeightConverter : IValueConverter
    {
        private const double NormalRatio = 1.5;

        public static FontSizeToLineHeightConverter Instance = new FontSizeToLineHeightConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a string. Parsing uses the current thread culture, not the culture
            // argument, so "12" gives 18.0, and null or non-numeric text throws.
            return double.Parse((string)value) * NormalRatio;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
