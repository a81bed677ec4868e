/*
 * Computes the height of a variable compartment from the node height. The minimum height of all
 * compartments is subtracted, and the space left over is multiplied by the second bound value. The
 * converter parameter supplies the minimum height and must be a boxed double, so a plain string
 * parameter is rejected with UnsetValue.
 */
using System;
using System.Globalization;
using System.Diagnostics;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    /// <summary>
    /// Calculates the height of the variable compartments.
    /// </summary>
    public class VariableCompartmentHeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double minimumCompartmentHeight;

            if (parameter is double)
            {
                minimumCompartmentHeight = (double)parameter;
            }
            else
            {
                Trace.TraceError("invalid converter parameter");
                return DependencyProperty.UnsetValue;
            }

            // Three values are read: the node height as a double, the multiplier as a double and
            // the compartment count as a long. Any extra values are ignored.
            if (values.Length < 3)
            {
                Trace.TraceError("invalid value length");
                return DependencyProperty.UnsetValue;
            }

            if (!(values[0] is double))
            {
                Trace.TraceError("invalid NodeHeight value");
                return DependencyProperty.UnsetValue;
            }
            double nodeHeight = (double)values[0];

            double numberOfLeftOverCompartments;
            if (values[1] is double)
            {
                numberOfLeftOverCompartments = (double)values[1];
            }
            else
            {
                // This type failure, like the one for the count below, returns UnsetValue without
                // a trace message.
                return DependencyProperty.UnsetValue;
            }
            long numberOfCompartments;
            if (values[2] is long)
            {
                numberOfCompartments = (long)values[2];
            }
            else
            {
                return DependencyProperty.UnsetValue;
            }

            // Example: a node height of 200, a minimum of 30 and a count of 4 leave 200 - 120 =
            // 80, and a multiplier of 0.5 gives 40.
            var temp = nodeHeight - (minimumCompartmentHeight * numberOfCompartments);

            // When the minimums alone exceed the node height, for example 100 - 120 = -20, the
            // result is clamped to 0.0 instead of a negative height.
            if(temp < 0)
            {
                return 0.0;
            }
            return (numberOfLeftOverCompartments * temp);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
