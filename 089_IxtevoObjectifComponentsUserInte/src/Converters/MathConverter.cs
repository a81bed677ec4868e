/*
 * Combines two or more bound numbers for a multi-binding. With the parameter "Difference" it
 * subtracts every later value from the first, with "Sum" it adds them all, and with any other
 * parameter it passes the first value through. Inputs that are not doubles are first parsed as
 * invariant-culture strings.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    public class MathConverter : IMultiValueConverter
    {
        public static MathConverter Instance = new MathConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // With fewer than two values the target is left unchanged through Binding.DoNothing.
            if (values.Count() < 2)
            {
                return Binding.DoNothing;
            }

            if (values.Any(value => !(value is double)))
            {
                for (var i = 0; i < values.Length; i++)
                {
                    if (!(values[i] is double))
                    {
                        double doubleValue;
                        // A value that is not a string, or text that fails to parse, becomes 0 and
                        // the conversion goes on. In the invariant culture "2.5" parses, but "2,5"
                        // does not, because Float does not allow thousands separators.
                        Double.TryParse((values[i] as string), NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue);
                        // The parsed number is written back into the values array that the binding
                        // passed in.
                        values[i] = doubleValue;
                    }
                }
            }

            if (values.Any(value => !(value is double)))
            {
                return Binding.DoNothing;
            }

            // calc the difference (parameter[0] - parameter[1] ...)
            // the first parameter will be taken as start value
            if ((string)parameter == "Difference")
            {
                // Example: values 10, 3 and 2 give 10 - 3 - 2 = 5.
                var result = (double)values[0];
                for (var i = 1; i < values.Length; i++)
                {
                    result -= (double)values[i];
                }

                return result;
            }

            // calc the sum of parameters
            if ((string)parameter == "Sum")
            {
                return values.Cast<double>().Sum();
            }

            return (double)values[0];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
