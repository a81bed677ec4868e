/*
 * Scales a double by a factor passed as a string parameter on the way to the target and divides by
 * it on the way back, so the two directions undo each other. The factor is parsed with the
 * invariant culture, and each invalid input is traced and answered with
 * DependencyProperty.UnsetValue.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    public class MultiplyDoubleConverter : IValueConverter
    {
        /// <summary>
        /// No state is kept, so one shared instance serves all bindings.
        /// </summary>
        public static readonly MultiplyDoubleConverter Instance = new MultiplyDoubleConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is double))
            {
                Trace.TraceError("MultiplyDoubleConverter: invalid value");
                return DependencyProperty.UnsetValue;
            }

            if (!(parameter is string str))
            {
                Trace.TraceError("MultiplyDoubleConverter: invalid converter parameter");
                return DependencyProperty.UnsetValue;
            }

            // NumberStyles.Any also accepts signs, group separators, currency symbols and
            // exponents; for example, parameter "0.5" with value 80 gives 40.
            if (!double.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out double factor))
            {
                Trace.TraceError("MultiplyDoubleConverter: invalid converter parameter");
                return DependencyProperty.UnsetValue;
            }

            return factor * (double) value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack takes a double as it is and parses anything else as a string.
            if (!(value is double dbl) && !double.TryParse(value as string, NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat,
                out dbl))
            {
                Trace.TraceError("MultiplyDoubleConverter: invalid value");
                return DependencyProperty.UnsetValue;
            }

            if (!(parameter is string str))
            {
                Trace.TraceError("MultiplyDoubleConverter: invalid converter parameter");
                return DependencyProperty.UnsetValue;
            }

            if (!double.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out double factor))
            {
                Trace.TraceError("MultiplyDoubleConverter: invalid converter parameter");
                return DependencyProperty.UnsetValue;
            }

            // Double division does not throw, so a factor of 0 gives infinity, or NaN for a value
            // of 0; for example, 40 back with "0.5" gives 80.
            return dbl / factor;
        }
    }
}
