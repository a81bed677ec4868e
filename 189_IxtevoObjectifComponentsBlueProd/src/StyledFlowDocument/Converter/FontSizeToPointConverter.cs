/*
 * Converts numeric font sizes given in points to WPF device-independent units and back, for data
 * bindings through the shared Instance.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Size = System.Windows.Size;
using System.Windows.Controls;
using System.Security.Cryptography;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.StyledFlowDocument;
using System.Globalization;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.StyledFlowDocument.Converter
{
    public class FontSizeToPointConverter : IValueConverter
    {
        public static readonly FontSizeToPointConverter Instance = new FontSizeToPointConverter();

        private static readonly FontSizeConverter FontSizeConverter = new FontSizeConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double fValue;
            if (value is double || typeof(double).IsAssignableFrom(value.GetType()) ||
                (value is string && double.TryParse((string)value, out fValue)))
            {
                // FontSizeConverter reads the pt suffix at 96/72 units per point, so 12 becomes
                // 16. Non-numeric strings and other types pass through unchanged.
                return FontSizeConverter.ConvertFromString(string.Format("{0} pt", value));
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double || typeof(double).IsAssignableFrom(value.GetType()))
            {
                // Divides by the size of one point, undoing Convert: 16 times 1/1.333 gives back
                // 12.
                return 1 / (double)FontSizeConverter.ConvertFromString("1 pt") * (double)value;
            }

            return value;
        }
    }
}
