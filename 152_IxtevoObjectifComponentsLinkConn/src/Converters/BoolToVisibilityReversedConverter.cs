/*
 * One-way converter that maps a bool, or a long treated as a bool, to Visibility in reverse: false
 * shows the element and true hides it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnector.Converters
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BoolToVisibilityReversedConverter : IValueConverter
    {
        public static BoolToVisibilityReversedConverter Instance = new BoolToVisibilityReversedConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or unset value counts as false, so the element is shown.
            if (value == null || value == Binding.DoNothing)
                value = false;

            // A long is true when non-zero, so 0L gives Visible and 5L gives Collapsed.
            if (value is long)
                value = ((long) value) != 0;

            // A converter parameter of "Hidden" hides the element while keeping its layout space,
            // instead of collapsing it.
            if (parameter != null && (string) parameter == "Hidden")
            {
                return (!(bool) value ? Visibility.Visible : Visibility.Hidden);
            }

            return (!(bool) value ? Visibility.Visible : Visibility.Collapsed);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
