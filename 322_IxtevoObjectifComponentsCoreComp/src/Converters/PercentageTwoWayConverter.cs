/*
 * Passes numbers to the view unchanged. On the way back it turns typed percentage text such as "45
 * %" into the fraction 0.45, and returns anything that does not parse as it was given.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    /// <summary>
    /// This converter's values are between 100% and 0% to get to the value 1.0 used internally
    /// </summary>
    public class PercentageTwoWayConverter : IValueConverter
    {
        public static PercentageTwoWayConverter Instance = new PercentageTwoWayConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both branches return the same object, so Convert leaves every value as it is.
            return value is double ? (double)value : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                var percentageString = value.ToString();
                double percentageValue;
                // Only trailing percent signs and spaces are trimmed, and parsing uses the current
                // thread culture, so "% 45" does not parse and comes back as the string.
                if (Double.TryParse(percentageString.TrimEnd('%', ' '), out percentageValue))
                {
                    return percentageValue / 100;
                }
            }
            return value;
        }
    }
}
