using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    /// <summary>
    /// Binds a radio button to one value of an enum: true when the bound value is the enum value the
    /// parameter names; back, a checked button gives that value and an unchecked one changes nothing.
    /// </summary>
    public class EnumValueToBoolConverter : IValueConverter
    {
        public static EnumValueToBoolConverter Instance = new EnumValueToBoolConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Enum && parameter != null && Enum.GetName(value.GetType(), value) == parameter.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool && (bool)value && parameter != null)
            {
                return Enum.Parse(Nullable.GetUnderlyingType(targetType) ?? targetType, parameter.ToString());
            }
            return Binding.DoNothing;
        }
    }
}
