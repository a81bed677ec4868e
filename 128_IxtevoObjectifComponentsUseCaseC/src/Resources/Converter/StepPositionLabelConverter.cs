/*
 * Formats a step number label from a multi-binding of the step position and the position of its
 * alternate flow.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Resources.Converter
{
    /// <summary>
    /// Converter to convert 2 position values (alternativeflow position & step position) into a label.
    /// </summary>
    public class StepPositionLabelConverter : IMultiValueConverter
    {
        /// <summary>
        /// Instance.
        /// </summary>
        public static StepPositionLabelConverter Instance = new StepPositionLabelConverter();

        /// <inheritdoc />
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length != 2)
            {
                return string.Empty;
            }

            try
            {
                int stepPosition = System.Convert.ToInt32(values[0]);
                int alternateStepPosition = -1;
                // An unresolved second binding leaves -1 and gives a plain label: step 4 alone
                // yields 4, while step 3 in alternate flow 2 yields 2.3.
                if (values[1] != DependencyProperty.UnsetValue)
                {
                    alternateStepPosition = System.Convert.ToInt32(values[1]);
                }

                return alternateStepPosition == -1 ? $"{stepPosition}" : $"{alternateStepPosition}.{stepPosition}";
            }
            catch
            {
                // Any value Convert.ToInt32 cannot handle, such as non-numeric text, gives an
                // empty label instead of an exception.
                return string.Empty;
            }
        }

        /// <inheritdoc />
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
