/*
 * Multi-binding converter that shows an element only while every bound value is the boolean true.
 * Any other value, including null or a value that is not a bool, counts as false. The parameter
 * "Hidden" returns Hidden instead of Collapsed, so the element keeps its layout space.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    public class ManyBoolsToVisibilityConverter : IMultiValueConverter
    {
        public static ManyBoolsToVisibilityConverter Instance = new ManyBoolsToVisibilityConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // All returns true for an empty values array, so with no bound values the result is
            // Visible.
            var allBiggerTrue = values.All(value => value is bool && (bool)value);

            // With "AllowNull" the converter returns null if any value is null, before visibility
            // is worked out.
            if (parameter != null && (string)parameter == "AllowNull")
            {
                var oneNull = values.Any(value => value == null);
                if (oneNull)
                return null;
            }

            // The parameter holds a single string, so "AllowNull" and "Hidden" cannot be combined.
            // With "AllowNull", a false result collapses the element.
            if (parameter != null && (string)parameter == "Hidden")
            {
                return allBiggerTrue ? Visibility.Visible : Visibility.Hidden;
            }

            return allBiggerTrue ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
