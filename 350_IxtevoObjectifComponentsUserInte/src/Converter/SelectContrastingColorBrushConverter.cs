using Colors = Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Colors;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.ColorSelector;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter
{
    /// <summary>
    /// Selects the correct brush dependant on the perceived brightness of the background-, and the desired foreground color.
    /// </summary>
    public class SelectContrastingColorBrushConverter : IValueConverter
    {
        public static SelectContrastingColorBrushConverter Instance = new SelectContrastingColorBrushConverter();

        /// <summary>
        /// Must differ if the perceived brightness is the same.
        /// </summary>
        public decimal BrightnessThreshold
        {
            get { return _brightnessThreshold; }
            set { _brightnessThreshold = value; }
        }

        /// <summary>
        /// A key for a color that is light on a light background.
        /// </summary>
        public ComponentResourceKey LightOnLightColorKey
        {
            get { return _lightOnLightColorKey; }
            set { _lightOnLightColorKey = value; }
        }

        /// <summary>
        /// A key for a color that is dark on a light background.
        /// </summary>
        public ComponentResourceKey DarkOnLightColorKey
        {
            get { return _darkOnLightColorKey; }
            set { _darkOnLightColorKey = value; }
        }

        /// <summary>
        /// A key for a color that is light on a dark background.
        /// </summary>
        public ComponentResourceKey LightOnDarkColorKey
        {
            get { return _lightOnDarkColorKey; }
            set { _lightOnDarkColorKey = value; }
        }

        /// <summary>
        /// A key for a color that is dark on a dark background.
        /// </summary>
        public ComponentResourceKey DarkOnDarkColorKey
        {
            get { return _darkOnDarkColorKey; }
            set { _darkOnDarkColorKey = value; }
        }

        /// <summary>
        /// Convert.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject))
                   .DefaultValue)
            {
                // Returns before any application resource lookup is attempted in the designer.
                return System.Windows.Media.Colors.Black;
            }

            // Fallback for a null value. It always uses the shared DarkOnLight key, not the
            // DarkOnLightColorKey property. Application.Current must exist, and the resource must
            // be a Color: TryFindResource gives null when it is missing, and the unboxing cast
            // then throws.
            SolidColorBrush returnBrush = new SolidColorBrush((Color)Application.Current.TryFindResource(Colors.DarkOnLightColor));

            if (value == null)
            {
                return returnBrush;
            }

            // A null parameter counts as empty, which selects the dark variant.
            if (parameter == null)
            {
                parameter = "";
            }

            string parameterString = parameter.ToString();

            // Other value types are measured as a default Color.
            Color backgroundColor = new Color();

            if (value is SolidColorBrush)
            {
                backgroundColor = (value as SolidColorBrush).Color;
            }
            else if (value is Color)
            {
                backgroundColor = (Color)value;
            }

            ComponentResourceKey selectedColorKey;

            // Brightness below the threshold counts as a dark background, and equal or above
            // counts as light. Only the exact, case-sensitive parameter "Light" picks the light
            // variant; anything else picks dark.
            if (ColorTools.GetColorBrightness(backgroundColor) < BrightnessThreshold)
            {
                selectedColorKey = parameterString == "Light" ? LightOnDarkColorKey : DarkOnDarkColorKey;
            }
            else
            {
                selectedColorKey = parameterString == "Light" ? LightOnLightColorKey : DarkOnLightColorKey;
            }

            // Same rule as the fallback: the selected key must resolve to a Color in the
            // application resources.
            returnBrush = new SolidColorBrush((Color)Application.Current.TryFindResource(selectedColorKey));

            return returnBrush;
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// The keys default to the shared UiCore colour keys. The setters let a XAML instance point
        /// at other resources.
        /// </summary>
        private decimal _brightnessThreshold = 150;
        private ComponentResourceKey _darkOnDarkColorKey = Colors.DarkOnDarkColor;
        private ComponentResourceKey _lightOnDarkColorKey = Colors.LightOnDarkColor;
        private ComponentResourceKey _darkOnLightColorKey = Colors.DarkOnLightColor;
        private ComponentResourceKey _lightOnLightColorKey = Colors.LightOnLightColor;
    }
}
