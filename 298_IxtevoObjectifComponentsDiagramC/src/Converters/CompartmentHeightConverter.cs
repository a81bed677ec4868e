using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    /// <summary>
    /// IMultiValueConverter which returns the height of the compartment of the infragistics
    /// Xaml Diagram Shape, when the data binding expression contains the 'NodeHeight' and 'FixedElementHeights' values.
    /// </summary>
    /// <remarks>
    /// The compartment height should be adjusted as a function of the other compartments and fixed elements in relation to
    /// the high of the node. When the compartment height is calculated on the height of the node by considering the height of the fixed elements,
    /// there could be occurred the problem by not applied infragistics height of the Xaml Diagram Shapes, which depends on the diagram template. 
    /// If some new diagram templates will be created this class could be redundant. 
    /// </remarks>
    public class CompartmentHeightConverter : IMultiValueConverter
    {
        /// <summary>
        /// Returns the height of the compartment.
        /// </summary>
        /// <param name="values">Values: NodeHeight, NodeCompartmentRatios, 'Every probably not visible fixed element height'.</param>
        /// <param name="targetType">The target type to be converted to.</param>
        /// <param name="parameter">The compartment index, defines the position of the compartment in the collection of all compartments.</param>
        /// <param name="culture">The culture information.</param>
        /// <returns>Value of type 'double' if the operation is successful.</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double availableCompartmentHeight = 0.0;

            string compartmentIndex = parameter as string;
            if (compartmentIndex == null)
            {
                Trace.TraceError("invalid converter parameter");
                return DependencyProperty.UnsetValue;
            }

            // values[0] is the node height and values[1] the ratios array. Fixed element heights
            // follow from index 2 onward.
            if (values.Length < 2)
            {
                Trace.TraceError("invalid value length");
                return DependencyProperty.UnsetValue;
            }

            // fixed element. If one of the fixed element is not visible the height of this element will be "0". In this case do not calculate.
            for (int index = 2; index < values.Length; index++)
            {
                // Every fixed height must be a double. A zero height stops the calculation with 0
                // before any other input is checked.
                if (!(values[index] is double))
                {
                    Trace.TraceError("invalid FixedElementsHeightSum value");
                    return DependencyProperty.UnsetValue;
                }
                if ((double)values[index] == 0.0)
                {
                    return availableCompartmentHeight;
                }
            }

            double fixedElementsHeightSum = 0;
            for (int index = 2; index < values.Length; index++)
            {
                fixedElementsHeightSum += (double)values[index];
            }

            // index
            int index1 = 0;
            // The compartment index is parsed here only after the fixed heights pass, so a bad
            // index is reported only then.
            if (!Int32.TryParse(compartmentIndex, out index1))
            {
                Trace.TraceError("invalid converter parameter");
                return DependencyProperty.UnsetValue;
            }

            // node height
            if (!(values[0] is double))
            {
                Trace.TraceError("invalid NodeHeight value");
                return DependencyProperty.UnsetValue;
            }
            double nodeHeight = (double)values[0];

            // ratios
            double[] ratios;
            // A missing or wrongly typed ratios value counts as zero compartments rather than an
            // error.
            if (!(values[1] is double[]))
            {
                ratios = new List<double>().ToArray();
            }
            else
            {
                ratios = values[1] as double[];
            }
            int numberOfCompartments = ratios.Length;
            double sumOfRatios = 0.0;

            // ratio sum
            for (int i = 0; i < numberOfCompartments; i++)
            {
                sumOfRatios += ratios[i];
            }

            // calculate
            double availableHeight = nodeHeight - fixedElementsHeightSum;
            // Fixed elements taller than the node give 0 rather than a negative height.
            if (availableHeight < 0)
            {
                availableCompartmentHeight = 0;
            }                       // handle negative result
            else if (index1 >= numberOfCompartments)
            {
                // With no ratios, index 0 gets the whole available height. Any other index beyond
                // the ratios gets 0.
                availableCompartmentHeight = (index1 == 0) ? availableHeight : 0;
            }
            else if (sumOfRatios == 0)
            {
                // All-zero ratios split the height evenly. Example: 90 over 3 compartments gives
                // 30 each.
                availableCompartmentHeight = availableHeight / numberOfCompartments;
            }
            else
            {
                // Each compartment's share follows its ratio. Example: ratios 1, 2 and height 90
                // give index 1 a height of 60.
                availableCompartmentHeight = (ratios[index1] / sumOfRatios) * availableHeight;
            }

            return availableCompartmentHeight;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        { 
            throw new NotSupportedException();
        }
    }
}
