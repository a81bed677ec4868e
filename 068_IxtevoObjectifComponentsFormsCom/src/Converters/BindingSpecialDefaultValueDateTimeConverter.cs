using System;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    /// <summary>
    /// Converter object to bool
    /// </summary>
    public class BindingSpecialDefaultValueDateTimeConverter : IValueConverter
    {
        /// <summary>
        /// Convert object to boolean.
        /// </summary>
        /// <param name="value">value to be evaluated as boolean.</param>
        /// <param name="targetType">target value type.</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>boolean depending on the provided object.</returns>
        public object Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            // True only for a special default value of the DateTimeOffset kind; any other value,
            // including null, gives false.
            return value is BindingSpecialDefaultValue bindingSpecialDefaultValue && bindingSpecialDefaultValue.Type == BindingSpecialDefaultValueKind.DateTimeNow;
        }

        /// <summary>
        /// ConvertBack method
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">target value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>        
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Singleton instance defined for XAML consumption
        /// </summary>
        public static readonly BindingSpecialDefaultValueDateTimeConverter Instance = new BindingSpecialDefaultValueDateTimeConverter();
    }
}
