/*
 * Resolves the Style for a diagram node from a stereotype name plus the suffix given as the
 * converter parameter, and always returns a Style. The concrete key is tried first, then a "Base"
 * key built from the parameter alone, then an empty new Style. Each fallback is written to Trace.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    [ValueConversion(typeof(string), typeof(Style))]
    public class StereotypeNameToNodeStyleConverter : FrameworkElement, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Style found = null;

            // Both keys are reduced to ASCII letters and digits. For value "My-Class" and
            // parameter "Node", the keys are "MyClassNode" and "BaseNode". A null value adds
            // nothing to the concatenation.
            string styleName = Regex.Replace((value as string) + (string)parameter, "[^0-9a-zA-Z]", "");
            string baseStyleName = Regex.Replace("Base" + (string)parameter, "[^0-9a-zA-Z]", "");
            string appliedStyleName = "";

            // The concrete key is tried only for a string value bound to a Style-typed target;
            // otherwise the base key is used directly.
            if (value is string && typeof(Style).IsAssignableFrom(targetType))
            {
                found = Application.Current.TryFindResource(styleName) as Style;
                appliedStyleName = styleName;
            }

            if (found == null)
            {
                if (value is string)
                {
                    Trace.TraceInformation(
                        "StereotypeNameToNodeStyleConverter: Concrete Style Definition: {0} not found for {1}. Use Base Definition: {2}",
                        appliedStyleName, value, baseStyleName);
                }
                found = Application.Current.TryFindResource(baseStyleName) as Style;
                appliedStyleName = baseStyleName;
            }

            if (found == null)
            {
                Trace.TraceWarning(
                    "StereotypeNameToNodeStyleConverter: Undefined Style {0} and Fallback Style {1}.",
                    appliedStyleName, baseStyleName);
                // An empty Style is returned so the binding never receives null.
                found = new Style();
            }

            return found;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
