using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    /// <summary>
    /// Converts the numbers of the given column keys to a specific Date as <see cref="DateTime"/>
    /// </summary>
    /// <remarks>ColumnKeys are build like this: "Day[Number]". Number has to be subtracted by 1 for the destinct date.</remarks>
    public class PerDayByDateColumnKeyToDateConverter : IValueConverter, IMultiValueConverter
    {
        /// <summary>
        /// The singleton instance.
        /// </summary>
        public static PerDayByDateColumnKeyToDateConverter Instance = new PerDayByDateColumnKeyToDateConverter();

        /// <summary>
        /// Not implemented, because this converter is only for displaying the column header
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Not implemented.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the multi-value form is used; this single-value form throws.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not implemented, because this converter is only for displaying the column header
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Not implemented.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Extracts the number from the given column keys and gives back the specific date.
        /// </summary>
        /// <param name="values">Values of the multi binding.</param>
        /// <param name="targetType">The target type, not used.</param>
        /// <param name="parameter">Optional parameter, not used.</param>
        /// <param name="culture">Current culture information.</param>
        /// <returns>The result date as <see cref="DateTime"/></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // If length is not correct return binding.donothing
            if (values.Count() != 2)
                return Binding.DoNothing;

            // If a value is unityset return binding.donothing
            if (values.Any(v => v == System.Windows.DependencyProperty.UnsetValue))
                return Binding.DoNothing;

            // First column of the grid is always the start date with its offset
            if (!(values[1] is DateTime))
                return Binding.DoNothing;

            // The time of day is dropped, so every header date falls at midnight.
            var startDate = ((DateTime)values[1]).Date;

            // The parameter is the key prefix, for example "Day", and is used as raw regex. A null
            // parameter leaves only the bracket pattern, which matches any prefix.
            var pattern = (string)parameter + @"\[(.*)\]$";

            // ColumnKeys are build like this: "Day[Number]"
            // Number has to be subtracted by 1 for the destinct date
            var match = Regex.Match((string)values[0], pattern);

            if (string.IsNullOrEmpty(match.Groups[1].ToString()))
                return Binding.DoNothing;

            // The number is reduced by one and added to the start date, so "Day[1]" becomes the
            // start date itself. A number that does not parse gives 0, which is the day before
            // the start date.
            int.TryParse(match.Groups[1].ToString(), out int result);
            var resultDate = startDate.AddDays(result - 1);

            return resultDate;
        }

        /// <summary>
        /// Not implemented, because this converter is only for displaying the column header.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
