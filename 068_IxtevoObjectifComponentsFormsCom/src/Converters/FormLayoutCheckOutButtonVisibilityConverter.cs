using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    /// <summary>
    /// FormLayoutCheckOutButtonVisibilityConverter - Checking the visibility for checkout button
    /// </summary>
    public class FormLayoutCheckOutButtonVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert source to target type
        /// </summary>
        /// <param name="values">bool value</param>
        /// <param name="targetType">target value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Exactly five values are expected: form element flag, file flag, repository location
            // flag, checked-out value and forked value.
            if (values.Count() != 5)
            {
                return Binding.DoNothing;
            }

            if (!(values[0] is bool contextIsFormElement))
            {
                return Binding.DoNothing;
            }

            if (!(values[1] is bool contextIsFile))
            {
                return Binding.DoNothing;
            }

            if (!(values[2] is bool hasRepositoryLocationVarChar255))
            {
                return Binding.DoNothing;
            }

            // The checked-out and forked values default to false when they are not booleans,
            // whereas the first three must be booleans or the target is left unchanged.
            bool hasCheckedOutValue = false;

            if (values[3] is bool)
            {
                hasCheckedOutValue = (bool)values[3];
            }

            bool hasForkedValue = false;

            if (values[4] is bool)
            {
                hasForkedValue = (bool)values[4];
            }

            // The button is shown only for a forked, not yet checked-out item with a repository
            // location that is neither a form element nor a file; for example, forked true,
            // checked-out false and the location flag true gives Visible.
            if (!contextIsFormElement && !hasCheckedOutValue && !contextIsFile && hasRepositoryLocationVarChar255 && hasForkedValue)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// Convert target back to source type
        /// </summary>
        /// <param name="value">target value that should be converted</param>
        /// <param name="targetTypes">source value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Singleton instance defined for xaml consumption
        /// </summary>
        public static readonly FormLayoutCheckOutButtonVisibilityConverter Instance = new FormLayoutCheckOutButtonVisibilityConverter();
    }
}
