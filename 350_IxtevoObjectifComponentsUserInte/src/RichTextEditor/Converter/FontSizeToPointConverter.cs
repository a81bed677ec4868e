/*
 * Converts numeric font sizes between points and WPF device-independent units (1/96 inch) for data
 * binding, so bound values can be read and written in points while the framework works in its own
 * units.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor.Converter
{
    public class FontSizeToPointConverter : IValueConverter
    {
        public static readonly FontSizeToPointConverter Instance = new FontSizeToPointConverter();

        private static readonly System.Windows.FontSizeConverter FontSizeConverter = new System.Windows.FontSizeConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            if (value is double
                || typeof(double).IsAssignableFrom(value.GetType())
                || value is string && double.TryParse((string)value, out _))
            {
                // The number is read as points: 12 becomes "12 pt", which FontSizeConverter turns
                // into 16. Non-numeric strings and values of other types pass through unchanged.
                return FontSizeConverter.ConvertFromString($"{value} pt");
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null 
                && (value is double || typeof(double).IsAssignableFrom(value.GetType())))
            {
                 // Dividing by the size of one point (4/3 of a unit) multiplies by 0.75, and the
                 // result is rounded to two decimals, so 16 comes back as 12.
                 return Math.Round(1 / (double)FontSizeConverter.ConvertFromString("1 pt") * (double)value, 2);
            }
            return value;
        }
    }
}
