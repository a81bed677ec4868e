/*
 * Multiplies a double by a factor given as a string converter parameter, and divides by that
 * factor on the way back. With parameter "0.5", a source of 10 shows as 5, and a target of 5
 * writes back 10. Every invalid input is logged with Trace.TraceError and answered with
 * DependencyProperty.UnsetValue, which the binding treats as having no value.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    public class MultiplyDoubleConverter : IValueConverter
    {
        public static readonly MultiplyDoubleConverter Instance = new MultiplyDoubleConverter();

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Convert accepts only a boxed double. An int or a string coming from the source is
            // rejected rather than converted.
            if (value is double == false)
            {
                Trace.TraceError("MultiplyDoubleConverter: invalid value");
                return DependencyProperty.UnsetValue;
            }

            string multiplieString = parameter as string;
            if (multiplieString == null)
            {
                Trace.TraceError("MultiplyDoubleConverter: invalid converter parameter");
                return DependencyProperty.UnsetValue;
            }

            double multiplier;
            // The invariant culture means the factor is written with a dot, for example "1.5",
            // whatever the UI culture is. NumberStyles.Any also allows signs, exponents and comma
            // group separators, so "1,500" parses as 1500.
            if (double.TryParse(multiplieString, NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out multiplier) == false)
            {
                Trace.TraceError("MultiplyDoubleConverter: invalid converter parameter");
                return DependencyProperty.UnsetValue;
            }

            return multiplier * (double)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double input;
            // ConvertBack takes a double as it is and otherwise parses the incoming value as a
            // string; anything else yields UnsetValue.
            if (value is double)
            {
                input = (double)value;
            }
            else if (double.TryParse(value as string, NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out input) == false)
            {
                Trace.TraceError("MultiplyDoubleConverter: invalid value");
                return DependencyProperty.UnsetValue;
            }

            string multiplieString = parameter as string;
            if (multiplieString == null)
            {
                Trace.TraceError("MultiplyDoubleConverter: invalid converter parameter");
                return DependencyProperty.UnsetValue;
            }

            double multiplier;
            if (double.TryParse(multiplieString, NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out multiplier) == false)
            {
                Trace.TraceError("MultiplyDoubleConverter: invalid converter parameter");
                return DependencyProperty.UnsetValue;
            }

            // A multiplier of zero does not throw. Dividing a double by 0 gives positive or
            // negative infinity, or NaN when the input is also 0.
            return input / multiplier;
        }

        #endregion
    }
}
