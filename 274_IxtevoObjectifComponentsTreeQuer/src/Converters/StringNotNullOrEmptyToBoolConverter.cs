/*
 * A one-way binding converter that reports whether a bound value is a string with at least one
 * character.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Converters
{
    /// <summary>
    /// True when the value is a non-empty string.
    /// </summary>
    public class StringNotNullOrEmptyToBoolConverter : IValueConverter
    {
        /// <summary>
        /// The converter keeps no state, so this one shared object can serve every binding.
        /// </summary>
        public static StringNotNullOrEmptyToBoolConverter Instance = new StringNotNullOrEmptyToBoolConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a string, such as a number, gives false because the cast yields
            // null.
            return !string.IsNullOrEmpty(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the display direction is supported; a two-way binding that writes back throws.
            throw new NotSupportedException();
        }
    }
}
