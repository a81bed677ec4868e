using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Constants = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    /// <summary>
    /// Checking the context stereotype hierarchy to get visibility
    /// </summary>
    [ValueConversion(typeof(string), typeof(Visibility))]
    public class ContextStereoTypeHierarchyToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Convert source to target type
        /// </summary>
        /// <param name="value">stereotype hierarchy string</param>
        /// <param name="targetType">target value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or empty hierarchy leaves the visibility unchanged.
            if (!(value is string stereoTypeHierarchy) || string.IsNullOrEmpty(stereoTypeHierarchy))
            {
                return Binding.DoNothing;
            }

            // The element is hidden when its hierarchy ends with any supported relationship
            // hierarchy; the suffix test is ordinal-culture dependent because EndsWith is called
            // without a comparison type.
            return Constants.FormStereoTypeFilters.SupportedRelationshipStereoTypeHierarchies.Any(hierarchy => stereoTypeHierarchy.EndsWith(hierarchy)) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Convert target back to source type
        /// </summary>
        /// <param name="value">target value that should be converted</param>
        /// <param name="targetType">source value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Singleton instance defined for xaml consumption
        /// </summary>
        public static readonly ContextStereoTypeHierarchyToVisibilityConverter Instance = new ContextStereoTypeHierarchyToVisibilityConverter();
    }
}
