/*
 * Chooses the sort index a header shows. The first bound value is used when it is a long;
 * otherwise the second is used. The chosen value is handed to
 * ZeroBasedIndexToOneBasedIndexConverter for display.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Converters
{
    public class TreeQueryPropertySortIndexConverter : IMultiValueConverter
    {
        public static TreeQueryPropertySortIndexConverter Instance = new TreeQueryPropertySortIndexConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length != 2)
            {
                return Binding.DoNothing;
            }

            var resultingValue = values[0] as long?;
            // If neither value is a boxed long, null is passed on to the inner converter.
            var defaultValue = values[1] as long?;

            return ZeroBasedIndexToOneBasedIndexConverter.Instance.Convert(resultingValue ?? defaultValue, targetType, parameter, culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
