/*
 * Picks the sort order to display. The second bound value is used when it is a SortOrderKind;
 * otherwise the first value, which acts as the default, is used.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Converters
{
    public class TreeQueryPropertySortOrderConverter : IMultiValueConverter
    {
        public static TreeQueryPropertySortOrderConverter Instance = new TreeQueryPropertySortOrderConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length != 2)
            {
                return Binding.DoNothing;
            }

            // The roles are the reverse of the sort index converter: here the default comes first
            // and must be a SortOrderKind, or the binding is left unchanged.
            if (!(values[0] is SortOrderKind))
            {
                return Binding.DoNothing;
            }

            var defaultValue = (SortOrderKind)values[0];
            var returnValue = values[1] as SortOrderKind?;

            return returnValue ?? defaultValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
