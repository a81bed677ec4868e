/*
 * Picks a text color for a node from the application's resources, based on the brightness of the
 * node's color and an optional Light parameter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Color = System.Windows.Media.Color;
using Colors = Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Colors;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.ColorSelector;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    public class NodeForegroundColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // In a designer, black is returned without touching any resources.
            if ((bool) DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject))
                .DefaultValue)
                return System.Windows.Media.Colors.Black;
            // Lookups are cast straight to Color, so a missing key or a resource of another type
            // throws; a null value returns the dark-on-light color.
            var result = (Color) Application.Current.TryFindResource(Colors.DarkOnLightColor);
            if (value == null)
                return result;
            if (parameter == null)
                parameter = "";
            string colorMode = parameter.ToString();
            // Brightness below 150 maps to DarkOnDark, or to LightOnDark when the parameter is
            // Light; higher brightness maps to DarkOnLight or LightOnLight. Any parameter other
            // than Light, including none, counts as the default mode.
            var hints = ColorTools.GetColorBrightness((Color) value) < 150
                ? (colorMode != "Light"
                    ? Colors.DarkOnDarkColor
                    : Colors.LightOnDarkColor)
                : (colorMode != "Light"
                    ? Colors.DarkOnLightColor
                    : Colors.LightOnLightColor);
            result = (Color) Application.Current.TryFindResource(hints);
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns null rather than throwing, so pushing a value back yields null.
            return null;
        }
    }
}
