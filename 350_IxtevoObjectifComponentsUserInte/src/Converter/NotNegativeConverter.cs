/*
 * Clamps a bound number at zero, in both binding directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter
{
    /// <summary>
    /// A negative number gives zero; other numbers pass unchanged.
    /// </summary>
    public class NotNegativeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? null : Math.Max(0d, System.Convert.ToDouble(value, culture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
