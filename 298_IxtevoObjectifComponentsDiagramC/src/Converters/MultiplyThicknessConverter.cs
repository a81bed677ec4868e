/*
 * Multiplies thickness values by a factor taken from the parameter and parsed with en-US number
 * formatting, for both single and multi bindings. The single-value path takes a Thickness, or a
 * double used for all four sides; the multi-value path builds the Thickness from one, two or four
 * doubles.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    [ValueConversion(typeof(object), typeof(Thickness))]
    public class MultiplyThicknessConverter : IValueConverter, IMultiValueConverter
    {
        public static MultiplyThicknessConverter Instance = new MultiplyThicknessConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double divider = 1;
            // The passed culture is replaced, so a parameter such as "1.5" parses the same on
            // every machine; a null parameter keeps the factor at 1.
            culture = new CultureInfo("en-Us");
            if (parameter != null)
            {
                divider = System.Convert.ToDouble(parameter, culture);
            }

            // A value that is neither a Thickness nor a boxed double makes the cast throw, and
            // null throws at GetType; for example, 4 with "1.5" becomes 6 on all four sides.
            var thickness = value.GetType() == typeof(Thickness) ? (Thickness) value : new Thickness((double) value);
            // Thickness is a struct, so these changes apply to the local copy that is returned.
            thickness.Left *= divider;
            thickness.Top *= divider;
            thickness.Right *= divider;
            thickness.Bottom *= divider;
            return thickness;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double multiplier = 1;
            culture = new CultureInfo("en-Us");
            if (parameter != null)
            {
                multiplier = System.Convert.ToDouble(parameter, culture);
            }

            // No values returns null. Two or three values give a symmetric Thickness, first value
            // for left and right and second for top and bottom, so a third value is ignored; for
            // example, 2 and 3 with factor 2 give (4, 6, 4, 6). Four or more values use the first
            // four.
            switch (values.Length)
            {
                case 0:
                    return null;
                case 1:
                    return new Thickness((double) values[0] * multiplier);
                case 2:
                case 3:
                    return new Thickness((double) values[0] * multiplier, (double) values[1] * multiplier,
                        (double) values[0] * multiplier, (double) values[1] * multiplier);
                default:
                    return new Thickness((double) values[0] * multiplier, (double) values[1] * multiplier,
                        (double) values[2] * multiplier, (double) values[3] * multiplier);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
