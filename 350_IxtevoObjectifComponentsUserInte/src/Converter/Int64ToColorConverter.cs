using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter
{
    /// <summary>
    /// Converter used to convert between an Int64 value and a Color. The value is the ARGB API representation of the color.
    /// </summary>
    [ValueConversion(typeof(object), typeof(Color))]
    public class Int64ToColorConverter : IValueConverter
    {
        public static Int64ToColorConverter Instance = new Int64ToColorConverter();

        /// <summary>
        /// Convert from Int64 to Color
        /// </summary>
        /// <param name="value">Int64 representation of ARGB color</param>
        /// <param name="parameter">null or TransparentOnNull to return a transparent color on a null value</param>
        public object Convert(object value, object parameter)
        {
            if (value == null)
            {
                if (parameter == null || !parameter.Equals("TransparentOnNull"))
                {
                    return System.Windows.Data.Binding.DoNothing;
                }

                return Color.FromArgb(0, 0, 0, 0);
            }

            System.Drawing.Color sourceColor = System.Drawing.Color.FromArgb(unchecked((int)System.Convert.ToInt64(value)));
            return Color.FromArgb(sourceColor.A, sourceColor.R, sourceColor.G, sourceColor.B);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, parameter);
        }

        /// <summary>
        /// Convert from Color to Int64
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color color = (Color)value;
            return (Int64)System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B).ToArgb();
        }
    }
}
