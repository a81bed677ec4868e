using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// True gives Visible; anything else Collapsed, or Hidden when the parameter is "Hidden".
    /// </summary>
    public class BoolToVisibilityConverter : IValueConverter
    {
        public static BoolToVisibilityConverter Instance = new BoolToVisibilityConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // "Hidden" as parameter keeps the space of a false value; otherwise it collapses.
            if (value is bool flag && flag)
            {
                return Visibility.Visible;
            }
            return parameter as string == nameof(Visibility.Hidden) ? Visibility.Hidden : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
