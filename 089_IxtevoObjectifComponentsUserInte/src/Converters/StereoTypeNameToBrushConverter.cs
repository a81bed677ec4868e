/*
 * Resolves a brush from application resources for a '|'-separated list of names. Each name, with
 * the converter parameter appended and every character other than letters, digits and dots
 * removed, is tried as a resource key in order, and the first Brush found wins. If none match, the
 * key "Base" plus the parameter is tried. If that also fails, a magenta brush is returned and a
 * trace warning is written.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    using Colors = System.Windows.Media.Colors;
    public class StereoTypeNameToBrushConverter : IValueConverter
    {
        public static StereoTypeNameToBrushConverter Instance = new StereoTypeNameToBrushConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            if (!(value is string))
                value = value.ToString();

            // A non-string parameter throws here; a null parameter just appends nothing to each
            // key.
            string parameterAsString = (string)parameter;
            // Example: value "Class|Element" with parameter "Fill" tries "ClassFill" first, then
            // "ElementFill".
            var brush = GetBrushByKeyHierachy(((string)value).Split('|'), parameterAsString, targetType);
            if (brush == null)
            {
                String fallbackKey = Regex.Replace("Base" + parameterAsString, @"[^.0-9a-zA-Z]", "");
                brush = Application.Current.TryFindResource(fallbackKey) as Brush;
                if (brush == null)
                {
                    Trace.TraceWarning("StereoTypeNameToBrushConverter: Undefined Fallback Brush {0}.", fallbackKey);
                    // This last fallback means Convert never returns null for a non-null value.
                    brush = new SolidColorBrush(Colors.Magenta);
                }
            }
            return brush;
        }

        private static Brush GetBrushByKeyHierachy(string[] resourceKeyHierarchy, string parameterAsString, Type targetType)
        {
            Brush brush = null;
            for (int i = 0; i < resourceKeyHierarchy.Length; i++)
            {
                var testKey = Regex.Replace(resourceKeyHierarchy[i] + parameterAsString, @"[^.0-9a-zA-Z]", "");
                // If the target type is not a Brush type, no lookup happens, so null is returned
                // and Convert goes straight to the fallback.
                if (typeof(Brush).IsAssignableFrom(targetType))
                {
                    brush = Application.Current.TryFindResource(testKey) as Brush;
                }
                if (brush != null)
                {
                    return brush;
                }
            }
            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
