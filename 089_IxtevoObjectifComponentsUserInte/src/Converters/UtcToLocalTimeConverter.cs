using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// Converter used to convert UTC time to local time
    /// </summary>
    [DebuggerDisplay("Converter used to convert UTC time to local time")]
    public class UtcToLocalTimeConverter : IValueConverter
    {
        /// <summary>Instance of converter. </summary>
        public static UtcToLocalTimeConverter Instance = new UtcToLocalTimeConverter();

        /// <summary>
        /// Prevent instantione
        /// </summary>
        private UtcToLocalTimeConverter()
        {
        }

        /// <summary>
        /// Convert value to value
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="targetType">
        /// The target type.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// The converted value
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a DateTime, null included, gives null, so the target shows
            // nothing.
            if (value is DateTime)
            {
                DateTime utctime = (DateTime)value;
                try
                {
                    // ConvertTime with TimeZoneInfo.Utc throws when the value's Kind is Local.
                    // That case, like any other failure, is caught and gives null, while
                    // Unspecified values are treated as UTC.
                    return TimeZoneInfo.ConvertTime(utctime, TimeZoneInfo.Utc, TimeZoneInfo.Local);
                }
                catch
                {
                    return null;
                }
            }

            // This also covers DateTime? bindings whose value is null.
            return null;
        }

        /// <summary>
        /// Convert value back to value
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="targetType">
        /// The target type.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// not supported
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
