/*
 * Decides a Visibility by comparing the runtime type of bound values with a Type. For one value
 * the Type is the ConverterParameter, and for several it is the last binding. Only an exact type
 * match counts, so an instance of a subclass stays hidden.
 */
using System;
using System.Windows;
using System.Globalization;
using System.Windows.Data;
using System.Linq;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    public class IsOfTypeToVisibilityConverter : IValueConverter, IMultiValueConverter
    {
        public static IsOfTypeToVisibilityConverter Instance = new IsOfTypeToVisibilityConverter();

        #region public

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(parameter is Type))
            {
                return Visibility.Collapsed;
            }

            return value.GetType() == (Type)parameter ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the exact parameter string "Hidden" makes the fallback Hidden, which keeps the
            // layout space; any other parameter collapses the element.
            Visibility elseVisibility = (!String.IsNullOrEmpty(parameter as string) && parameter.ToString() == "Hidden") ? Visibility.Hidden : Visibility.Collapsed;
            if (values.Any(value => value == null) || !(values.Last() is Type))
            {
                return elseVisibility;
            }

            // The trailing Type is left out of the check. If it is the only value, All over no
            // items is true and the result is Visible.
            return values.Take(values.Length - 1).All(value => value.GetType() == (Type)values.Last()) ? Visibility.Visible : elseVisibility;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
