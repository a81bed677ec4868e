using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// Passes a bool through; null or a non-bool gives the bool parameter (false without one).
    /// </summary>
    public class BoolToBoolWithNullFallbackConverter : IValueConverter
    {
        public static BoolToBoolWithNullFallbackConverter Instance = new BoolToBoolWithNullFallbackConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a bool, e.g. null while the source is not known yet, gives the
            // bool passed as parameter.
            if (value is bool flag)
            {
                return flag;
            }
            return parameter is bool fallback && fallback;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
