/*
 * Multiplies all bound values that are doubles, starting from 1 and skipping values of any other
 * type.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    public class NodeHeightMultiplyConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // No doubles, or no values at all, gives 1; for example, 40, "x" and 1.5 give 60.
            var result = 1d;
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] is double)
                    result = result * (double) values[i];
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only; ConvertBack throws a plain Exception.
            throw new Exception("Not implemented");
        }
    }
}
