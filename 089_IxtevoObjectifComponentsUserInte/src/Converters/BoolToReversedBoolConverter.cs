using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// Negates a bool; a value that is not true counts as false and gives true.
    /// </summary>
    public class BoolToReversedBoolConverter : IValueConverter
    {
        public static BoolToReversedBoolConverter Instance = new BoolToReversedBoolConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }
    }
}
