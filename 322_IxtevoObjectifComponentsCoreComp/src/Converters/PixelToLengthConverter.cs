/*
 * Shows WPF device-independent pixels as centimetres and parses typed lengths back into pixels.
 * There are 96 pixels to the inch and 2.54 cm to the inch, so 96 px shows as 2.54.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class PixelToLengthConverter : IValueConverter
    {
        public static PixelToLengthConverter Instance = new PixelToLengthConverter();
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed double, or the cast throws.
            return (double)value / 96.0 * 2.54;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string text = (string)value;
            // Accepts digits with an optional fraction and an optional "cm" or "px" suffix, with
            // no spaces. ".5cm" matches, but "5." and "2 cm" do not.
            Regex re = new Regex("^([0-9]*([.,][0-9]+)?)(cm|px)?$");
            if (re.IsMatch(text))
            {
                Match m = re.Match(text);
                // Both '.' and ',' pass the regex and are read as the decimal point. An empty
                // number also matches and gives no value.
                double d;
                if (!Double.TryParse(m.Groups[1].Value.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
                {
                    return (DependencyProperty.UnsetValue);
                }
                // A bare number is read as centimetres, so "2,54" and "2.54cm" both give 96.0.
                if (m.Groups[3].Value == "")
                {
                    return (d) / 2.54 * 96.0;
                }
                if (m.Groups[3].Value == "cm")
                {
                    return (d) / 2.54 * 96.0;
                }
                if (m.Groups[3].Value == "px")
                {
                    // A "px" value is already in the target unit, so "120px" gives 120.
                    return (d);
                }
            }
            return (DependencyProperty.UnsetValue);
        }
    }
}
