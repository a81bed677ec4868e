namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Converter
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Windows.Data;

    using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

    /// <summary>
    /// Picks the tooltip text for a requirement that is recommended or recent, with the same inputs
    /// and order as SuggestedRequirementToIconConverter.
    /// </summary>
    public class SuggestedRequirementToToolTipConverter : IMultiValueConverter
    {
        public static readonly SuggestedRequirementToToolTipConverter Instance = new SuggestedRequirementToToolTipConverter();

        #region Public Methods and Operators

        /// <summary>
        ///     Converts source values to a value for the binding target. The data binding engine calls this method when it
        ///     propagates the values from source bindings to the binding target.
        /// </summary>
        /// <param name="values">
        ///     The array of values that the source bindings in the <see cref="MultiBinding" /> produces. The value <see
        ///     cref="System.Windows.DependencyProperty.UnsetValue" /> indicates that the source binding has no value to provide
        ///     for conversion.
        /// </param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        ///     A converted value.If the method returns null, the valid null value is used.A return value of <see
        ///     cref="T:System.Windows.DependencyProperty.UnsetValue" /> indicates that the converter did not produce a value, and
        ///     that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> if it is available,
        ///     or else will use the default value.A return value of <see cref="T:System.Windows.Data.Binding" />.
        ///     <see cref="F:System.Windows.Data.Binding.DoNothing" /> indicates that the binding does not transfer the value or
        ///     use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> or the default value.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects the requirement, then the recent collection, then the recommended
            // collection; any mismatch leaves the target unchanged.
            if (values.Length != 3)
            {
                return Binding.DoNothing;
            }

            if (!(values[0] is SatisfiedRequirementViewModel satisfiedRequirementViewModel))
            {
                return Binding.DoNothing;
            }

            if (!(values[1] is ReadOnlyObservableCollection<SatisfiedRequirementViewModel> recentRequirements))
            {
                return Binding.DoNothing;
            }

            if (!(values[2] is ReadOnlyObservableCollection<SatisfiedRequirementViewModel> recommendedRequirements))
            {
                return Binding.DoNothing;
            }

            // Recommended is checked first, so a requirement in both collections gets the
            // recommended text.
            if (recommendedRequirements.Contains(satisfiedRequirementViewModel))
            {
                return LocalizationManager.Instance.LocalizeString("CompareDirectoryDialog_ToolTip_Recommended");
            }

            if (recentRequirements.Contains(satisfiedRequirementViewModel))
            {
                return LocalizationManager.Instance.LocalizeString("CompareDirectoryDialog_ToolTip_Recent");
            }

            // A requirement in neither collection leaves the tooltip unchanged.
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
