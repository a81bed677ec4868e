using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// False gives half opacity, anything else full opacity.
    /// </summary>
    public class BoolToOpacityConverter : IValueConverter
    {
        public static BoolToOpacityConverter Instance = new BoolToOpacityConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden controls stay half visible, so they can still be seen and picked in the designer.
            return value is bool flag && !flag ? 0.5d : 1d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
