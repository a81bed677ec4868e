/*
 * Turns a sort index and a sort order into the Infragistics SortStatus shown on a column header. A
 * wrong value count, a second value that is not a SortOrderKind, or a missing index gives None.
 * Otherwise ASCENDING maps to Ascending, and every other kind maps to Descending.
 */
using Infragistics.Windows.Controls;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Converters
{
    public class SortIndexAndOrderToSortStatusConverter : IMultiValueConverter
    {
        public static readonly SortIndexAndOrderToSortStatusConverter Instance = new SortIndexAndOrderToSortStatusConverter();
        
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length != 2)
            {
                return SortStatus.None;
            }

            // The as long? cast yields null for anything other than a boxed long, so an int index
            // is read as unsorted.
            var sortIndex = values[0] as long?;
            if (!(values[1] is SortOrderKind))
            {
                return SortStatus.None;
            }

            var sortOrder = (SortOrderKind)values[1];
            if (!sortIndex.HasValue)
            {
                return SortStatus.None;
            }

            return sortOrder == SortOrderKind.ASCENDING ? SortStatus.Ascending : SortStatus.Descending;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
