/*
 * Turns a color resource key into that color with its alpha channel set from a percentage given as
 * the converter parameter, for one-way bindings. The key is looked up through the application's
 * resources, and a missing or empty parameter means 50 percent.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    public class ColorToTransparentColorConverter : IValueConverter
    {
        public static ColorToTransparentColorConverter Instance = new ColorToTransparentColorConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }

            if (parameter == null || (string)parameter == String.Empty)
            {
                parameter = "50";
            }

            var color = (Color)Application.Current.TryFindResource(value);

            double transparency;
            // The parameter is parsed with the current culture, not the binding's culture.
            // Unparsable text leaves transparency at 0, so the color comes out fully transparent.
            Double.TryParse((string)parameter, out transparency);
            transparency = Math.Max(0, Math.Min(transparency, 100));

            // Example: "50" gives 255 * 50 / 100 = 127.5, which is truncated to alpha 127; "150"
            // is clamped to 100 first, giving 255.
            color.A = System.Convert.ToByte((int)((255 * transparency) / 100));

            return color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
