/*
 * Builds a Thickness from exactly four bound values in left, top, right, bottom order, and splits
 * a Thickness back into those four doubles.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    public class MultiThicknessConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other count throws ArgumentException instead of returning a fallback value.
            if (values.Length != 4)
                throw new ArgumentException(
                    string.Format("MultiThicknessConverter takes exactly 4 arguments, but {0} argumetns are given.",
                        values.Length));

            var left = System.Convert.ToDouble(values[0]);
            var top = System.Convert.ToDouble(values[1]);
            var right = System.Convert.ToDouble(values[2]);
            var bottom = System.Convert.ToDouble(values[3]);
            return new Thickness(left, top, right, bottom);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The value must be a Thickness, or the unboxing cast throws.
            var thickness = (Thickness) value;
            return new object[] {thickness.Left, thickness.Top, thickness.Right, thickness.Bottom};
        }
    }
}
