/*
 * Turns a bool binding into a GroupByAreaLocation for an Infragistics grid: true puts the group-by
 * area at the top, and anything else hides it.
 */
using Infragistics.Controls.Grids;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    /// <summary>
    /// Converter which converts <see cref="bool"/> to <see cref="GroupByAreaLocation"/>
    /// </summary>
    public class AllowGroupByAreaBoolConverter : IValueConverter
    {
        public static AllowGroupByAreaBoolConverter Instance = new AllowGroupByAreaBoolConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or DependencyProperty.UnsetValue value (a binding not yet resolved) falls
            // back to Hidden rather than reaching the cast.
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return GroupByAreaLocation.Hidden;
            }
            else
            {
                // Beyond this point the value must be a boxed bool; any other type makes the cast
                // throw.
                return (bool)value ? GroupByAreaLocation.Top : GroupByAreaLocation.Hidden;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
