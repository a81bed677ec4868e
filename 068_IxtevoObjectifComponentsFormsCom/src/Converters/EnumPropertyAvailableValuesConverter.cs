using System;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    /// <summary>
    /// Convert the form designer window and the enum property name into available values for enum properties.
    /// </summary>
    public class EnumPropertyAvailableValuesConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert source to target type
        /// </summary>
        /// <param name="values">form designer window model and enum property name</param>
        /// <param name="targetType">target value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>
        public object? Convert(object?[] values, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            // Expects the form designer window model and the name of the enum property, in that
            // order.
            if (values.Length != 2)
            {
                return Binding.DoNothing;
            }

            if (!(values[0] is FormDesignerWindowModel viewModel))
            {
                return Binding.DoNothing;
            }

            // An empty property name is treated like a missing one and leaves the target
            // unchanged.
            if (!(values[1] is string enumPropertyName) || string.IsNullOrEmpty(enumPropertyName))
            {
                return Binding.DoNothing;
            }

            // The property is looked up by name on each conversion, so the result follows the
            // designer's current properties.
            FormPropertyViewModel? formProperty = FormDesignerHelper.FindFormPropertyByName(viewModel, enumPropertyName);

            // Properties that are not enum properties also leave the target unchanged rather than
            // returning an empty list.
            if (formProperty == null || formProperty.EnumProperty == null)
            {
                return Binding.DoNothing;
            }

            return formProperty.EnumProperty.AvailableValues;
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
        public static readonly EnumPropertyAvailableValuesConverter Instance = new EnumPropertyAvailableValuesConverter();
    }
}
