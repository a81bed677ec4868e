using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    /// <summary>
    /// Converts a <see cref="TimeUnit"/> value to a <see cref="String"/> value needed to display chart labels.
    /// </summary>
    public class TimeUnitToChartLabelConverter : IValueConverter
    {
        /// <summary>
        /// Private constructor for singleton.
        /// </summary>
        private TimeUnitToChartLabelConverter() { }

        /// <summary>
        /// <see cref="TimeUnitToChartLabelConverter"/>'s sole instance.
        /// </summary>
        public static TimeUnitToChartLabelConverter Instance = new TimeUnitToChartLabelConverter();

        /// <summary>
        /// Converts the given value into a string value, which is needed to display chart labels.
        /// </summary>
        /// <param name="value">The value to be converted, type: <see cref="TimeUnit"/></param>
        /// <param name="targetType">The type of the resulting value</param>
        /// <param name="parameter">The converter parameter</param>
        /// <param name="culture">The culture information</param>
        /// <returns>Returns the converted value as <see cref="string"/></returns>
        /// <remarks>"{0:#,0}" is the unit independent return value.</remarks>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The result is a format string for the chart, not a formatted number. "#,0" groups
            // thousands and drops decimals.
            string resultValue = "{0:#,0}";

            if (value is TimeUnit)
            {
                string unit = null;
                var type = (TimeUnit)value;
                // Units other than Hour and HoursPerDay get no suffix and keep the bare number
                // format.
                switch (type)
                {
                    case TimeUnit.Hour:
                        unit = "h";
                        break;

                    case TimeUnit.HoursPerDay:
                        unit = "PT";
                        break;
                }
                if (!string.IsNullOrWhiteSpace(unit))
                    resultValue = $"{resultValue} {unit}";
            }

            return resultValue;
        }

        /// <summary>
        /// Converts back the given value. Because it is only used for displaying this is not implemented.
        /// </summary>
        /// <param name="value">The value to be converted back</param>
        /// <param name="targetType">The type of the resulting value</param>
        /// <param name="parameter">The converter parameter</param>
        /// <param name="culture">The culture information</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
