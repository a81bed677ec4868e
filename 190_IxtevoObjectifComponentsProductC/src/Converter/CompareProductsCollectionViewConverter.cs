namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Converter
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;

    /// <summary>
    /// Produces the child collection view from the first two values and, when the third value is
    /// true, hides unchanged directories and files.
    /// </summary>
    public class CompareProductsCollectionViewConverter : IMultiValueConverter
    {
        public static readonly CompareProductsCollectionViewConverter Instance = new CompareProductsCollectionViewConverter();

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
        public virtual object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects exactly three values: the two passed on to
            // SubElementsToListCollectionViewConverter and a bool that enables the filter.
            if (values.Length != 3)
            {
                return Binding.DoNothing;
            }

            // A missing or unset flag gives UnsetValue, so the binding uses its fallback or
            // default value.
            if (!(values[2] is bool))
            {
                return DependencyProperty.UnsetValue;
            }

            var isFilteringUnchangedProducts = (bool)values[2];

            // The flag is captured when the view is built; a later change reaches the view only
            // when the binding converts again.
            Predicate<object> filter = item =>
            {
                if (!isFilteringUnchangedProducts)
                {
                    return true;
                }

                // A directory stays visible when it was created, removed, or has a changed child.
                var compareDirectoryViewModel = item as CompareDirectoryViewModel;
                if (compareDirectoryViewModel != null)
                {
                    return compareDirectoryViewModel.IsCreated ||
                           compareDirectoryViewModel.IsRemoved ||
                           compareDirectoryViewModel.ChildChanged;
                }

                var compareFileViewModel = item as CompareFileViewModel;
                // Items that are neither directories nor files are always kept.
                return compareFileViewModel == null || 
                       (compareFileViewModel.IsCreated || 
                        compareFileViewModel.IsRemoved || 
                        compareFileViewModel.HasChanges);
            };

            var collectionView = SubElementsToListCollectionViewConverter.Instance.Convert(
                new[] { values[0], values[1] }, 
                targetType, 
                parameter, 
                culture) as ICollectionView;

            // Returns null when the inner converter gives no collection view, and no filter is
            // set.
            if (collectionView == null)
            {
                return collectionView;
            }

            collectionView.Filter = filter;

            return collectionView;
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
