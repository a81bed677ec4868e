/*
 * Replaces an empty header string with a single space and passes every other value through
 * unchanged, including null and non-strings.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Converters
{
    public class XamGridHeaderTextConverter : IValueConverter
    {
        public static XamGridHeaderTextConverter Instance = new XamGridHeaderTextConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var displayName = value as string;
            if (displayName == null)
            {
                return value;
            }
            // Null has already been returned above, so only the empty string reaches this branch.
            if (string.IsNullOrEmpty(displayName))
            {
                return " ";
            }
            return value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }        
    }
}
