using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter
{
    /// <summary>
    /// Converter used to convert between an Int64 value and a SolidColorBrush. The value is converted between ARGB API Representation and SolidColorBrush.
    /// This will create a new brush with the selected color times 0.8 which is used a lot for showing selected color for elements that can have transparent backgrounds.
    /// </summary>
    [ValueConversion(typeof(object), typeof(Int64))]
    public class Int64ToSelectedBrushConverter : IValueConverter
    {
        public static Int64ToSelectedBrushConverter Instance = new Int64ToSelectedBrushConverter();

        /// <summary>
        /// Convert from Int64 to SolidColorBrush
        /// </summary>
        /// <param name="value">Int64 representation of ARGB color</param>
        /// <param name="targetType">Must be SolidColorBrush</param>
        /// <param name="parameter">null or TransparentOnNull to return a transparent color on a null value</param>
        /// <param name="culture">Not used</param>
        /// <returns>SolidColorBrush in the value colors.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //InfoGroup Colors are nullable. If a color is transparent it will be converted to null because there already is a separate flag.
            if (value == null)
            {
                // Without TransparentOnNull, a null returns DoNothing, so the target keeps its
                // current value. The parameter must equal that string exactly.
                if (parameter == null || !parameter.Equals("TransparentOnNull"))
                {
                    return System.Windows.Data.Binding.DoNothing;
                }
            }

            if (value == null)
            {
                // Reached only with TransparentOnNull, and gives a fully transparent brush.
                return new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            }

            try
            {
                // This returns a modified version of the supplied color, where each color is 20% darker.
                System.Drawing.Color sourceColor = System.Drawing.Color.FromArgb(unchecked((int)System.Convert.ToInt64(value)));

                float r = sourceColor.R;
                float g = sourceColor.G;
                float b = sourceColor.B;

                // Adjust the brightness by a given percent (negative is darken and positive is lighten)
                float brightness = -0.2f;
                // This gives a factor of 0.8, with truncation when cast back: 200 becomes 160 and
                // 255 becomes 204. Alpha is kept unchanged.
                brightness = 1.0f + brightness;
                r *= brightness;
                g *= brightness;
                b *= brightness;

                System.Drawing.Color newColor = System.Drawing.Color.FromArgb(
                    sourceColor.A,
                    (int)r,
                    (int)g,
                    (int)b);

                return new SolidColorBrush(Color.FromArgb(newColor.A, newColor.R, newColor.G, newColor.B));
            }
            catch
            {
                // Any conversion failure yields this fixed opaque fallback brush instead of an
                // exception.
                return new SolidColorBrush(Color.FromArgb(255, 255, 255, 0));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
