namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Converter
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

    /// <summary>
    /// Builds the tooltip for a diff item, following roughly the same states as
    /// ProductChangesToBrushConverter but in its own order.
    /// </summary>
    public class ProductChangesToToolTipConverter : IMultiValueConverter
    {
        public static readonly ProductChangesToToolTipConverter Instance = new ProductChangesToToolTipConverter();

        /// <summary>
        /// Never read by the code shown here.
        /// </summary>
        private const double MegaByte = 1024.0 * 1024.0;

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
            // Expects ten values: the seven state values, the name of the locking user, and then
            // the file size and the maximum size as doubles.
            if (values.Length != 10)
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
            var fileSizeViolation = values[6] as bool?;
            var lockedBy = values[7] as string;

            // A lock wins over every other state, and the locking user's name is put into the
            // localized text.
            if (isLocked.HasValue && isLocked.Value)
            {
                return string.Format(LocalizationManager.Instance.LocalizeString("CompareDirectoryDialog_ToolTip_Locked"), lockedBy);
            }

            // Unlike the brush converter, a size violation is reported even for inactive items.
            if (fileSizeViolation.HasValue && fileSizeViolation.Value)
            {
                // Both sizes must arrive as doubles; otherwise a generic message without numbers
                // is used.
                if (values[8] is double fileSize && values[9] is double maxFileSize)
                {
                    return GetLocalizedFileErrorWithSize(fileSize, maxFileSize);
                }

                return LocalizationManager.Instance.LocalizeString("ValidationError_MaxFileSizeLimit_CheckInWithoutFileSizeToolTip");
            }

            if (isActive is false)
            {
                return LocalizationManager.Instance.LocalizeString("CompareDirectoryDialog_ToolTip_Unchanged");
            }

            if (isAdded)
            {
                return LocalizationManager.Instance.LocalizeString("CompareDirectoryDialog_ToolTip_Created");
            }

            if (isRemoved)
            {
                return LocalizationManager.Instance.LocalizeString("CompareDirectoryDialog_ToolTip_Removed");
            }

            if (hasChildChanged.HasValue && hasChildChanged.Value)
            {
                return LocalizationManager.Instance.LocalizeString("CompareDirectoryDialog_ToolTip_ChildChanged");
            }

            if (hasChanges.HasValue && hasChanges.Value)
            {
                return LocalizationManager.Instance.LocalizeString("CompareDirectoryDialog_ToolTip_Changed"); 
            }

            return LocalizationManager.Instance.LocalizeString("CompareDirectoryDialog_ToolTip_Unchanged"); 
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

        /// <summary>
        /// Both sizes are rounded to two decimals; when rounding makes the file look no larger than
        /// the limit, it is shown one hundredth above it. Example: 10.004 and 10.0 both round to
        /// 10.0, so the file is shown as 10.01.
        /// </summary>
        private static string GetLocalizedFileErrorWithSize(double fileSize, double maxFileSize)
        {
            var roundedFileSize = Math.Round(fileSize, 2);
            var roundedMaxFileSize = Math.Round(maxFileSize, 2);

            if (roundedFileSize <= roundedMaxFileSize)
            {
                roundedFileSize = roundedMaxFileSize + 0.01;
            }

            return string.Format(
                LocalizationManager.Instance.LocalizeString("ValidationError_MaxFileSizeLimit_CheckInWithSizeToolTip"),
                roundedFileSize,
                roundedMaxFileSize);
        }
    }
}
