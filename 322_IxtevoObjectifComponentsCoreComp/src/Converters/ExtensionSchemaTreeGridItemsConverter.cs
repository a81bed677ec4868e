/*
 * Sorts a bound list for a tree grid. When given exactly two binding values and the first is an
 * IList, it wraps that list in a new ListCollectionView that puts attribute items first and then
 * orders them by display name. The second value is counted but never read.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class ExtensionSchemaTreeGridItemsConverter : IMultiValueConverter
    {
        private const string DisplayNamePropertyName = "DisplayName";
        private const string IsAttributePropertyName = "IsAttribute";
        public static readonly ExtensionSchemaTreeGridItemsConverter Instance = new ExtensionSchemaTreeGridItemsConverter();
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing leaves the target's current value in place rather than clearing
            // it.
            if (values.Length != 2)
            {
                return Binding.DoNothing;
            }

            if (!(values[0] is IList sourceItemsSource))
            {
                return Binding.DoNothing;
            }

            // A descending sort on a bool puts true before false, so attributes come first. Items
            // that tie are then ordered alphabetically by DisplayName.
            var sortedItemsSourceView = new ListCollectionView(sourceItemsSource)
            {
                SortDescriptions =
                {
                    new SortDescription(IsAttributePropertyName, ListSortDirection.Descending),
                    new SortDescription(DisplayNamePropertyName, ListSortDirection.Ascending)
                }
            };

            return sortedItemsSourceView;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
