using System;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    /// <summary>
    /// Converts the property and value of the enum value view model
    /// into one single string which is then localized.
    /// </summary>
    public class FormControlEnumValueLocalizationConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="values">Value string and localization resource id</param>
        /// <param name="targetType">target value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>        
        public object? Convert(object?[] values, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            // A single value is passed through unchanged, so the same converter serves bindings
            // without a resource id.
            if (values.Count() == 1)
            {
                return values[0];
            }

            if (values.Count() != 2)
            {
                return Binding.DoNothing;
            }

            // A non-string first value becomes null.
            string? rawString = values[0] as string;

            // Without a usable resource id the raw value string is shown as it is.
            if (!(values[1] is string localizationResourceID) || string.IsNullOrWhiteSpace(localizationResourceID))
            {
                return rawString;
            }

            // The value string is not used once a resource id is present; the text comes from the
            // resource alone.
            return LocalizationManager.Instance.LocalizeString(localizationResourceID, true, false, false);
        }

        /// <summary>
        /// Convert target back to source type
        /// </summary>
        /// <param name="value">target value that should be converted</param>
        /// <param name="targetTypes">source value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>
        public object[] ConvertBack(object? value, Type[] targetTypes, object? parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Singleton instance defined for xaml consumption
        /// </summary>
        public static readonly FormControlEnumValueLocalizationConverter Instance = new FormControlEnumValueLocalizationConverter();
    }
}
