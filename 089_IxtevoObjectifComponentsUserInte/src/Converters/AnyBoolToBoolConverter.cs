using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// Merges bools with OR: true when any value is true.
    /// </summary>
    public class AnyBoolToBoolConverter : IMultiValueConverter
    {
        public static AnyBoolToBoolConverter Instance = new AnyBoolToBoolConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Merges the values with OR: true as soon as one of them is true.
            return values.Any(value => value is bool flag && flag);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
