using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.ColorSelector;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter
{
    /// <summary>
    /// Converts an color to a brush to be used as a border around the color.
    /// It also adjusts the brightness of the input color, if it exceeds a threshold.
    /// </summary>
    public class BrightnessToBorderColorBrushConverter : FrameworkElement, IValueConverter
    {
        /// <summary>
        /// Defines which brightness the color can have without an border.
        /// </summary>
        public decimal BrightnessThreshold
        {
            get { return _brightnessThreshold; }
            set { _brightnessThreshold = value; }
        }

        /// <summary>
        /// Defines a color that the returned brush will use, if the resulting brightness exceeds a threshold.
        /// </summary>
        public Brush ThresholdExceededColorBrush
        {
            // The class derives from FrameworkElement so this brush can be a dependency property
            // and take bindings or resource references. The threshold is a plain property.
            get { return (Brush)GetValue(ThresholdExceededColorBrushProperty); }
            set { SetValue(ThresholdExceededColorBrushProperty, value); }
        }

        /// <summary>
        /// DependencyProperty describing <see cref="ThresholdExceededColorBrush"/>.
        /// </summary>
        public static readonly DependencyProperty ThresholdExceededColorBrushProperty = DependencyProperty.Register("ThresholdExceededColorBrush",
            typeof(Brush),
            typeof(BrightnessToBorderColorBrushConverter),
            new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));

        /// <summary>
        /// Convert.
        /// </summary>
        /// <param name="value"><see cref="SolidColorBrush"/>: The converter handles <see cref="SolidColorBrush"/>es when doing the brightness calculation.</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Black is the result both in the designer and for a null value.
            SolidColorBrush returnBrush = new SolidColorBrush(Colors.Black);

            // The metadata default of IsInDesignModeProperty is true only inside the designer, so
            // the brightness calculation is skipped there.
            if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject))
                    .DefaultValue)
            {
                return returnBrush;
            }
            
            if (value == null)
            {
                return returnBrush;
            }

            // Values that are neither a SolidColorBrush nor a Color are measured as a default
            // Color instead of failing.
            Color currentColor = new Color();

            if (value is SolidColorBrush)
            {
                currentColor = (value as SolidColorBrush).Color;
            }
            else if (value is Color)
            {
                currentColor = (Color)value;
            }
            
            decimal luminance = ColorTools.GetColorBrightness(currentColor);

            // The comparison is inclusive: a brightness equal to the threshold already selects the
            // threshold brush, whose default is transparent. Below it, the input colour is
            // returned as a new brush.
            if (luminance >= BrightnessThreshold)
            {
                return ThresholdExceededColorBrush;
            }

            return new SolidColorBrush(currentColor);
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
        /// Compared against the value ColorTools.GetColorBrightness returns, so it must be on that
        /// method's scale.
        /// </summary>
        private decimal _brightnessThreshold = 150;

        public static BrightnessToBorderColorBrushConverter Instance = new BrightnessToBorderColorBrushConverter();
    }
}
