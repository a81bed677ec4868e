/*
 * Extracts the text inside braces from a string placeholder value for use as a watermark; for
 * example, "Enter {Customer}" gives "Customer". Null input, non-string input and strings without a
 * match all give an empty string.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternXaml.Converters
{
    public class PlaceholderValueToWatermarkConverter : IValueConverter
    {
        public static PlaceholderValueToWatermarkConverter Instance = new PlaceholderValueToWatermarkConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            if (!(value is string dialogValue))
            {
                return string.Empty;
            }

            var match = Regex.Match(dialogValue, @"\{([^)]*)\}");

            // A failed match has an empty group 1, which is how strings without braces come out
            // empty.
            return match.Groups[1].Value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
