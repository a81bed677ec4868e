using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// A stored size (long, may be null) as a WPF size; null gives the parameter or NaN (Auto).
    /// </summary>
    public class NullableLongToSizeConverter : IValueConverter
    {
        public static NullableLongToSizeConverter Instance = new NullableLongToSizeConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // No size gives the double passed as parameter, or NaN (Auto) without one.
            if (value == null)
            {
                return parameter is double fallback ? fallback : double.NaN;
            }
            return System.Convert.ToDouble(value, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
