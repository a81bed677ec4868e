/*
 * The whole-number counterpart of the double converter. It moves a long between an
 * invariant-culture stored string and LocalizationManager's current culture for display.
 * Non-strings, unparseable text and values outside the long range all become "0" in the target
 * culture.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Converters
{
    public class InvariantNumberConverter : IValueConverter
    {
        public static readonly InvariantNumberConverter Instance = new InvariantNumberConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // NumberStyles.Number allows thousands separators and a decimal point, but long
            // parsing fails when the fractional digits are not zero. So "1,234" gives 1234,
            // "12.00" gives 12 and "12.5" falls back to zero.
            if (value is string valueToConvert && long.TryParse(valueToConvert, NumberStyles.Number, CultureInfo.InvariantCulture, out var result))
            {
                // The default long format writes no group separators, so 1234 displays as "1234".
                return result.ToString(LocalizationManager.Instance.CurrentCulture);
            }

            return 0L.ToString(LocalizationManager.Instance.CurrentCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Input is read with the current culture's separators, and the number is then stored
            // in invariant form.
            if (value is string valueToConvert && long.TryParse(valueToConvert, NumberStyles.Number, LocalizationManager.Instance.CurrentCulture, out var result))
            {
                return result.ToString(CultureInfo.InvariantCulture);
            }

            return 0L.ToString(CultureInfo.InvariantCulture);
        }
    }
}
