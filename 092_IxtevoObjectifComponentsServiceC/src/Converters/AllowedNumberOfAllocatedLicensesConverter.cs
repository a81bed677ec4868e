/*
 * Converts a bound value in either direction to a boxed int by parsing its ToString() text. Null
 * input, or text that is not a whole number, gives null: "12" gives 12, while "12.5" or "abc"
 * gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Converters
{
    public class AllowedNumberOfAllocatedLicensesConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance for XAML bindings; the converter keeps no state between calls.
        /// </summary>
        public static AllowedNumberOfAllocatedLicensesConverter Instance = new AllowedNumberOfAllocatedLicensesConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // int.TryParse uses the current culture and integer style, so a value outside Int32
            // range, such as "3000000000", also yields null.
            if (int.TryParse(value.ToString(), out int result))
            {
                return result;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            if (int.TryParse(value.ToString(), out int result))
            {
                return result;
            }

            return null;
        }
    }
}
