/*
 * Reports whether bound content has any items. A single binding accepts a collection or an item
 * count. A multi-binding is true when at least one of its values is a non-empty collection.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    public class HasAtLeastOneContentItemToBoolConverter : IValueConverter, IMultiValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var itemsSource = value as ICollection;

            if (itemsSource != null)
            {
                return itemsSource.Count > 0;
            }

            // This lets a binding to a Count property work directly: 3 gives true, and 0 or a
            // negative number gives false.
            if (value is int)
            {
                return (int)value > 0;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // OfType skips values that are not collections, including nulls, so they count as
            // empty and do not fail.
            return values.OfType<ICollection>().Any(c => c.Count > 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
