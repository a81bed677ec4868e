using System;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    /// <summary>
    /// Value and FormatAsLocalTime to value converter.
    /// </summary>
    public class XamDateTimeEditorValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Instance
        /// </summary>
        public static XamDateTimeEditorValueConverter Instance = new XamDateTimeEditorValueConverter();

        /// <summary>
        /// Convert source to target type
        /// </summary>
        /// <param name="values">The value converted to DateTime.</param>
        /// <param name="targetType">target value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>
        public object? Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects the date value and the flag telling whether it is shown as local time.
            if (values.Length != 2)
            {
                return Binding.DoNothing;
            }

            DateTime? value;

            // A boxed DateTime? arrives either as a DateTime or as null, so the first test covers
            // every non-null value.
            if (values[0] is DateTime)
            {
                value = new DateTime?((DateTime)values[0]);
            }
            else if (values[0] is DateTime?)
            {
                value = (DateTime?)values[0];
            }
            else
            {
                return null;
            }

            if (!value.HasValue)
            {
                return null;
            }

            // A missing or non-boolean flag leaves the value as it is.
            var asLocalTime = false;

            if (values[1] is bool)
            {
                asLocalTime = (bool)values[1];
            }

            if (asLocalTime)
            {
                // The stored value is taken as UTC; for example 12:00 UTC becomes 14:00 in a UTC+2
                // zone.
                value = new DateTime?(TimeZoneInfo.ConvertTime(value.Value, TimeZoneInfo.Utc, TimeZoneInfo.Local));
            }

            // The result keeps the boxing of the input: a DateTime in gives a DateTime back.
            return values[0] is DateTime ? (object)value.Value : value;
        }

        /// <summary>
        /// Convert target back to source type
        /// </summary>
        /// <param name="value">target value that should be converted</param>
        /// <param name="targetTypes">source value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>
        public object?[] ConvertBack(object? value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the date is written back, unconverted; the local-time flag source is never
            // updated.
            return new object?[] { value, System.Windows.Data.Binding.DoNothing };
        }
    }
}
