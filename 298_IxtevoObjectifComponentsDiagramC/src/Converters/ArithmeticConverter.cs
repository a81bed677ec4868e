using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    /// <summary>
    /// IMultiValueConverter which returns the result of the given arithmetic operation.
    /// </summary>
    /// <remarks>
    /// This class is only a visual preparation for the Minimum- and Maximum Zoom settings of the
    /// diagram. it is important to recalculate the not applied infragistic's ZoomSlider minimum- and 
    /// maximum value.
    /// </remarks>
    public class ArithmeticConverter : IMultiValueConverter
    {
        /// <summary>
        /// The method performs a convert operation from the parameter to the values. All values will be unified to one number.
        /// </summary>
        /// <param name="values">Values of type 'double' or 'int' to be converted.</param>
        /// <param name="targetType">The type to be converted to.</param>
        /// <param name="parameter">A String value: values or parameters (?) may be calculated according to the signs (+,-,*,/).</param>
        /// <param name="culture">The culture information.</param>
        /// <returns>A value of type 'double' if the operation is successful. Otherwise 0.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a single-character string +, -, * or / is accepted. Anything else returns 0
            // rather than throwing.
            if (string.IsNullOrEmpty(parameter as string) || !(new List<string>(new string[] { "+", "-", "*", "/" }).Contains((parameter as string))))
            {
                Trace.TraceError("ArithmeticConverter: parameter {0} contains not a valid operation (+,-,*,/)", parameter);
                return 0;
            }

            if (values == null || values.Length < 1)
            {
                Trace.TraceError("ArithmeticConverter: values {0} contains no operands", values);
                return 0;
            }

            // The first operand seeds the result, and the operator folds left over the rest.
            // Example: "-" on 10, 3, 2 gives 5.
            double? result = null;
            foreach (var item in values)
            {
                double value = 0;
                // Only boxed double or int are accepted. Any other type, including null or float,
                // returns 0.
                if (item is double)
                {
                    value = (double)item;
                }
                else if (item is int)
                {
                    value = System.Convert.ToDouble((int)item);
                }
                else
                {
                    Trace.TraceError("ArithmeticConverter: value {0} has not a valid Type (double, int)", item);
                    return 0;
                }

                if (!result.HasValue)
                {
                    result = value;
                }
                else
                {
                    switch ((parameter as string))
                    {
                        case "+":
                            result = result + value;
                            break;
                        case "-":
                            result = result - value;
                            break;
                        case "*":
                            result = result * value;
                            break;
                        case "/":
                            // Division by an operand of zero returns 0 for the whole expression
                            // instead of infinity.
                            if (value == 0)
                            {
                                Trace.TraceError("ArithmeticConverter: division with 0 ", item);
                                return 0;
                            }
                            result = result / value;
                            break;
                        default:
                            continue;
                    }
                }
            }

            // A single operand is returned as-is. The result is a boxed double, or 0 as an int on
            // error.
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
