/*
 * Maps a bound value to true unless it is null or DependencyProperty.UnsetValue; an empty string
 * or empty collection still gives true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    public class IsNotNullOrEmptyconverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue is a single shared instance, so the reference comparison finds it.
            if (value == null || value == DependencyProperty.UnsetValue)
                return false;
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
