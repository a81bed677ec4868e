using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// Merges bools with OR and negates the result: false when any value is true.
    /// </summary>
    public class AnyBoolToReversedBoolConverter : IMultiValueConverter
    {
        public static AnyBoolToReversedBoolConverter Instance = new AnyBoolToReversedBoolConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return !values.Any(value => value is bool flag && flag);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
