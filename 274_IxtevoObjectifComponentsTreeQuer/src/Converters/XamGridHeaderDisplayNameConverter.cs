/*
 * Removes the sort suffix from a header name so that the column caption shows only the name
 * itself. Strings without a suffix pass through, and non-strings are returned unchanged.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Converters
{
    public class XamGridHeaderDisplayNameConverter : IValueConverter
    {
        public static XamGridHeaderDisplayNameConverter Instance = new XamGridHeaderDisplayNameConverter();
        /// <summary>
        /// Each suffix is an underscore plus the enum name, the same text that
        /// XamGridHeaderSortStatusConverter looks for.
        /// </summary>
        private static readonly string AscendingSuffix = $@"_{SortOrderKind.ASCENDING.ToString()}";
        private static readonly string DescendingSuffix = $@"_{SortOrderKind.DESCENDING.ToString()}";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var displayName = value as string;
            if (displayName == null)
            {
                return value;
            }
            // Only one suffix is removed. Name_ASCENDING becomes Name, and a bare _ASCENDING
            // becomes an empty string, which is then shown as a single space.
            if (displayName.EndsWith(AscendingSuffix))
            {
                displayName = displayName.Substring(0, displayName.Length - AscendingSuffix.Length);
            }
            else if (displayName.EndsWith(DescendingSuffix))
            {
                displayName = displayName.Substring(0, displayName.Length - DescendingSuffix.Length);
            }
            // A single space is returned instead of an empty string, so that the header still gets
            // some text.
            if (string.IsNullOrEmpty(displayName))
            {
                return " ";
            }
            return displayName;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
