using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Converters
{
    /// <summary>
    /// Converts the min date (0001-01-01 00:00:00.0000000) to null and back.
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    public class MinDateToNullConverter : IValueConverter
    {
        /// <summary>
        /// The instance
        /// </summary>
        private static MinDateToNullConverter instance;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static MinDateToNullConverter Instance
        {
            get
            {
                // Created lazily on first access, without synchronization.
                return instance ?? (instance = new MinDateToNullConverter());
            }
        }

        /// <summary>
        /// Converts the date to null.
        /// </summary>
        /// <param name="value">Value to convert from</param>
        /// <param name="targetType">Type to convert to</param>
        /// <param name="parameter">Parameters seperated with '#'</param>
        /// <param name="culture">Target location</param>
        /// <returns>
        /// Converted value as date (if it is not the min date) or null
        /// </returns>
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Null and DateTime.MinValue both display as empty, so an unset date shows no text.
            if (value == null)
            {
                return null;
            }

            // Any non-null value that is not a DateTime throws an InvalidCastException.
            var date = (DateTime)value;

            if (date == DateTime.MinValue)
            {
                return null;
            }

            return date;
        }

        /// <summary>
        /// Converts null to date.
        /// </summary>
        /// <param name="value">Value to convert from</param>
        /// <param name="targetType">Type to convert to</param>
        /// <param name="parameter">Parameters seperated with '#'</param>
        /// <param name="culture">Target location</param>
        /// <returns>
        /// Converted value as null (if it is the min date) or date
        /// </returns>
        public object ConvertBack(object value, Type targetType, object
            parameter, CultureInfo culture)
        {
            // Cleared input is stored as DateTime.MinValue, making the round trip symmetric with
            // Convert.
            if (value == null)
            {
                return DateTime.MinValue;
            }

            return value;
        }
    }
}
