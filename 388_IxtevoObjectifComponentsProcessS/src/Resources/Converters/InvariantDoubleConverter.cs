/*
 * Bridges a double stored as an invariant-culture string and its display in LocalizationManager's
 * current culture, and ignores the culture passed in by the binding. Convert goes from invariant
 * to current, and ConvertBack goes back. A non-string or unparseable value becomes "0" in the
 * target culture. For example, "1234.5" is shown as "1234,5" in a culture that uses a comma as its
 * decimal separator.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Converters
{
    public class InvariantDoubleConverter : IValueConverter
    {
        public static readonly InvariantDoubleConverter Instance = new InvariantDoubleConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // NumberStyles.Float accepts a sign, a decimal point and an exponent but no thousands
            // separators, so "1,234.5" falls back to zero.
            if (value is string valueToConvert && double.TryParse(valueToConvert, NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
            {
                return result.ToString(LocalizationManager.Instance.CurrentCulture);
            }

            return 0.0.ToString(LocalizationManager.Instance.CurrentCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parsing uses the current culture here, so the user's own decimal separator is
            // accepted before the value is written back in invariant form.
            if (value is string valueToConvert && double.TryParse(valueToConvert, NumberStyles.Float, LocalizationManager.Instance.CurrentCulture, out var result))
            {
                return result.ToString(CultureInfo.InvariantCulture);
            }

            return 0.0.ToString(CultureInfo.InvariantCulture);
        }
    }
}
