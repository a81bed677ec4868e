namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Converter
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;

    /// <summary>
    /// Picks the icon resource for a requirement that is recommended or recent.
    /// </summary>
    public class SuggestedRequirementToIconConverter : IMultiValueConverter
    {
        public static readonly SuggestedRequirementToIconConverter Instance = new SuggestedRequirementToIconConverter();

        #region Public Methods and Operators

        /// <summary>
        ///     Converts source values to a value for the binding target. The data binding engine calls this method when it
        ///     propagates the values from source bindings to the binding target.
        /// </summary>
        /// <param name="values">
        ///     The array of values that the source bindings in the <see cref="MultiBinding" /> produces. The value <see
        ///     cref="DependencyProperty.UnsetValue" /> indicates that the source binding has no value to provide for conversion.
        /// </param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        ///     A converted value.If the method returns null, the valid null value is used.A return value of <see
        ///     cref="DependencyProperty.UnsetValue" /> indicates that the converter did not produce a value, and that the binding
        ///     will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> if it is available, or else will use
        ///     the default value.A return value of <see cref="T:System.Windows.Data.Binding" />.
        ///     <see cref="Binding.DoNothing" /> indicates that the binding does not transfer the value or use the
        ///     <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> or the default value.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects the requirement, then the recent collection, then the recommended
            // collection; any mismatch leaves the target unchanged.
            if (values.Length != 3)
            {
                return Binding.DoNothing;
            }

            if (values[0] is not SatisfiedRequirementViewModel satisfiedRequirementViewModel)
            {
                return Binding.DoNothing;
            }

            if (values[1] is not ReadOnlyObservableCollection<SatisfiedRequirementViewModel> recentRequirements)
            {
                return Binding.DoNothing;
            }

            if (values[2] is not ReadOnlyObservableCollection<SatisfiedRequirementViewModel> recommendedRequirements)
            {
                return Binding.DoNothing;
            }

            // Recommended is checked first, so a requirement in both collections shows the
            // recommended icon.
            if (recommendedRequirements.Contains(satisfiedRequirementViewModel))
            {
                return Application.Current.TryFindResource("CompareDirectoryDialog_Recommended");
            }

            if (recentRequirements.Contains(satisfiedRequirementViewModel))
            {
                return Application.Current.TryFindResource("CompareDirectoryDialog_Recent");
            }

            // A requirement in neither collection leaves the icon unchanged rather than clearing
            // it.
            return Binding.DoNothing;
        }

        /// <summary>
        ///     Converts a binding target value to the source binding values.
        /// </summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetTypes">
        ///     The array of types to convert to. The array length indicates the number and types
        ///     of values that are suggested for the method to return.
        /// </param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        ///     An array of values that have been converted from the target value back to the source values.
        /// </returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
