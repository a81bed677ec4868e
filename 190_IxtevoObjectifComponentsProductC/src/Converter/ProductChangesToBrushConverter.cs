using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Converter
{

    /// <summary>
    /// Chooses the diff background brush; the order of the checks below sets which state wins when
    /// several are true.
    /// </summary>
    public class ProductChangesToBrushConverter : IMultiValueConverter
    {
        public static readonly ProductChangesToBrushConverter Instance = new ProductChangesToBrushConverter();

        /// <summary>
        /// Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.
        /// </summary>
        /// <param name="values">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding" /> produces. The value <see cref="F:System.Windows.DependencyProperty.UnsetValue" /> indicates that the source binding has no value to provide for conversion.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value.If the method returns null, the valid null value is used.A return value of <see cref="T:System.Windows.DependencyProperty.UnsetValue" /> indicates that the converter did not produce a value, and that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> if it is available, or else will use the default value.A return value of <see cref="T:System.Windows.Data.Binding" />.<see cref="F:System.Windows.Data.Binding.DoNothing" /> indicates that the binding does not transfer the value or use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> or the default value.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects seven values; the first three must be bools, the rest may be null or
            // non-bool and then count as false.
            if (values.Length != 7)
            {
                return Binding.DoNothing;
            }

            if (values[0] is not bool isActive)
            {
                return Binding.DoNothing;
            }

            if (values[1] is not bool isAdded)
            {
                return Binding.DoNothing;
            }
            
            if (values[2] is not bool isRemoved)
            {
                return Binding.DoNothing;
            }
            
            var hasChildChanged = values[3] as bool?;
            var hasChanges = values[4] as bool?;
            var isLocked = values[5] as bool?;
            var hasMaxFileSizeViolation = values[6] as bool?;

            // Locked items get no brush from this converter; the binding keeps its current value.
            if (isLocked.HasValue && isLocked.Value)
            {
                return Binding.DoNothing;
            }

            // Inactive items and items over the maximum file size share the inactive brush, and
            // both win over added, removed and changed.
            if (isActive is false)
            {
                return Application.Current.TryFindResource(Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Brushes.DiffControlInactiveColorBrush);
            }

            if (hasMaxFileSizeViolation.HasValue && hasMaxFileSizeViolation.Value)
            {
                return Application.Current.TryFindResource(Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Brushes.DiffControlInactiveColorBrush);
            }

            if (isAdded)
            {
                return Application.Current.TryFindResource(Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Brushes.DiffControlAddedColorBrush);
            }

            if (isRemoved)
            {
                return Application.Current.TryFindResource(Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Brushes.DiffControlRemovedColorBrush);
            }

            if (hasChildChanged.HasValue && hasChildChanged.Value)
            {
                return Application.Current.TryFindResource(Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Brushes.DiffControlChildChangedColorBrush);
            }

            if (hasChanges.HasValue && hasChanges.Value)
            {
                return Application.Current.TryFindResource(Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Brushes.DiffControlChangedColorBrush);
            }

            // Active items with no change flag set also use the inactive brush.
            return Application.Current.TryFindResource(Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Brushes.DiffControlInactiveColorBrush);
        }

        /// <summary>
        /// Converts a binding target value to the source binding values.
        /// </summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// An array of values that have been converted from the target value back to the source values.
        /// </returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
