/*
 * Reads a column's sort direction from the suffix of its header name. This is the counterpart of
 * XamGridHeaderDisplayNameConverter, which strips the same suffix. A name ending in _ASCENDING
 * gives Ascending, one ending in _DESCENDING gives Descending, and anything else, including
 * non-strings, gives None.
 */
using Infragistics.Windows.Controls;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Converters
{
    public class XamGridHeaderSortStatusConverter : IValueConverter
    {
        public static XamGridHeaderSortStatusConverter Instance = new XamGridHeaderSortStatusConverter();
        private static readonly string AscendingSuffix = $@"_{SortOrderKind.ASCENDING.ToString()}";
        private static readonly string DescendingSuffix = $@"_{SortOrderKind.DESCENDING.ToString()}";
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var displayName = value as string;
            if (displayName == null)
            {
                return SortStatus.None;
            }
            // EndsWith(string) is case-sensitive and uses the current culture, so Name_ascending
            // is not recognized as sorted.
            if (displayName.EndsWith(AscendingSuffix))
            {
                return SortStatus.Ascending;
            }
            if (displayName.EndsWith(DescendingSuffix))
            {
                return SortStatus.Descending;
            }
            return SortStatus.None;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
