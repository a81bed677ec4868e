/*
 * Inverts the rule: the element is hidden only while every bound value is the boolean true. It is
 * shown as soon as any value is false, null or not a bool. With "Hidden", the hidden state keeps
 * its layout space; otherwise the element collapses.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    public class ManyBoolsToVisibilityReversedConverter : IMultiValueConverter
    {
        public static ManyBoolsToVisibilityReversedConverter Instance = new ManyBoolsToVisibilityReversedConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // All over an empty array is true, so with no bound values the element is collapsed.
            var allBiggerTrue = values.All(value => value is bool && (bool)value);
            // With "AllowNull" it returns null as soon as any value is null, before the visibility
            // choice.
            if (parameter != null && (string)parameter == "AllowNull")
            {
                var oneNull = values.Any(value => value == null);
                if (oneNull)
                    return null;
            }

            // The parameter is one string, so with "AllowNull" a hidden result always uses
            // Collapsed.
            if (parameter != null && (string)parameter == "Hidden")
            {
                return allBiggerTrue ? Visibility.Hidden : Visibility.Visible;
            }

            return allBiggerTrue ? Visibility.Collapsed : Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
