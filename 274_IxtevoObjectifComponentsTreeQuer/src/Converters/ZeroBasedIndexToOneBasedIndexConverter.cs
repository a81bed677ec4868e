/*
 * A one-way binding converter that adds one to a numeric index for display.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Converters
{
    /// <summary>
    /// Shows a zero-based index one-based: 0 becomes 1; no index stays empty.
    /// </summary>
    public class ZeroBasedIndexToOneBasedIndexConverter : IValueConverter
    {
        public static ZeroBasedIndexToOneBasedIndexConverter Instance = new ZeroBasedIndexToOneBasedIndexConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing index stays null, so the bound text stays empty instead of showing 1.
            if (value == null)
            {
                return null;
            }
            // Any numeric type or numeric string is widened to Int64 with the binding's culture,
            // so 0 becomes 1 and the string "4" becomes 5; a non-numeric string throws.
            return System.Convert.ToInt64(value, culture) + 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The shown index is never turned back into a zero-based one.
            throw new NotSupportedException();
        }
    }
}
