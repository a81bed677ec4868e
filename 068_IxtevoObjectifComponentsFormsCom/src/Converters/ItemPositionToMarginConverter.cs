using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    /// <summary>
    /// Converts the list of composite items and a selected item to the margin.
    /// </summary>
    public class ItemPositionToMarginConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert source to target type
        /// </summary>
        /// <param name="values">composite item list and item</param>
        /// <param name="targetType">target value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>
        public object? Convert(object?[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects the composite list and the item whose margin is being computed.
            if (values.Length != 2)
            {
                return Binding.DoNothing;
            }

            // An empty list or null item leaves the margin unchanged instead of guessing a
            // position.
            if (!(values[0] is ObservableCompositeList list) || list.Count == 0 || values[1] == null)
            {
                return Binding.DoNothing;
            }

            // Identity comparison, not equality: only the very first instance gets no margin;
            // every other item gets 7 units of top spacing, e.g. the second item yields
            // Thickness(0, 7, 0, 0).
            return ReferenceEquals(list[0], values[1]) ? new Thickness() : new Thickness(0, 7, 0, 0);
        }

        /// <summary>
        /// Convert target back to source type
        /// </summary>
        /// <param name="value">target value that should be converted</param>
        /// <param name="targetTypes">source value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>
        public object[] ConvertBack(object? value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Singleton instance defined for xaml consumption
        /// </summary>
        public static readonly ItemPositionToMarginConverter Instance = new ItemPositionToMarginConverter();
    }
}
