using System;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    /// <summary>
    /// Convert the form designer window, enum property and an enum value key into the corresponding enum value view model.
    /// </summary>
    public class EnumPropertyToSelectedValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert source to target type
        /// </summary>
        /// <param name="values">form designer window model, enum property name and enum value key</param>
        /// <param name="targetType">target value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>
        public object? Convert(object?[] values, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            // Expects the designer window model, the enum property name and the selected value
            // key, in that order.
            if (values.Length != 3)
            {
                return Binding.DoNothing;
            }

            if (!(values[0] is FormDesignerWindowModel viewModel))
            {
                return Binding.DoNothing;
            }

            if (!(values[1] is string enumPropertyName) || string.IsNullOrEmpty(enumPropertyName))
            {
                return Binding.DoNothing;
            }

            // An empty key leaves the selection unchanged instead of clearing it.
            if (!(values[2] is string enumKey) || string.IsNullOrEmpty(enumKey))
            {
                return Binding.DoNothing;
            }

            FormPropertyViewModel? formProperty = FormDesignerHelper.FindFormPropertyByName(viewModel, enumPropertyName);

            if (formProperty == null || formProperty.EnumProperty == null)
            {
                return Binding.DoNothing;
            }

            // Returns null, clearing the selection, when no available value has the key; with
            // duplicate keys the first one wins.
            return formProperty.EnumProperty.AvailableValues.FirstOrDefault(val => val.Key == enumKey);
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
        /// Singleton instance defined for XAML consumption
        /// </summary>
        public static readonly EnumPropertyToSelectedValueConverter Instance = new EnumPropertyToSelectedValueConverter();
    }
}
