using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    /// <summary>
    /// A converter that returns a SolidColor brush with the custom color (1st value) if it is set, otherwise with the
    /// resource color (2nd value) if it is set, otherwise the DefaultBrush. The opacity of the returned brush is taken
    /// from the converter parameter. This class is a FrameworkElement to be able to use a DependencyProperty.
    /// </summary>
    public class BrushOrSelectedColorConverter : FrameworkElement, IMultiValueConverter
    {
        #region ConverParameter

        /// <summary>
        /// Magenta is the fallback color when neither the custom color nor the resource color is
        /// set.
        /// </summary>
        public static readonly DependencyProperty DefaultBrushProperty =
            DependencyProperty.Register("DefaultBrush",
                typeof(SolidColorBrush), typeof(BrushOrSelectedColorConverter),
                new PropertyMetadata(new SolidColorBrush(Colors.Magenta)));

        public Brush DefaultBrush
        {
            get => (Brush)GetValue(DefaultBrushProperty);
            set => SetValue(DefaultBrushProperty, value);
        }

        #endregion ConverParameter

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One or two bindings are accepted; more than two, or none, leave the target
            // unchanged.
            if (!values.Any() || values.Count() > 2)
            {
                return Binding.DoNothing;
            }

            // 1st Binding Entry: CustomColor
            Color? customColor = (values[0] as Color?);

            // A custom color may also arrive as an integer; on little-endian hardware byte 3 is
            // the alpha, so 0xFF112233 gives A=FF, R=11, G=22, B=33.
            if (customColor == null && values[0] != null && Int32.TryParse(values[0].ToString(), out var intEntry))
            {
                var raw = BitConverter.GetBytes(intEntry);
                customColor = Color.FromArgb(raw[3], raw[2], raw[1], raw[0]);
            }

            // 2nd Binding Entry: ProjectUserColor
            Color? resourceColor = null;

            // The resource color is read only from a boxed long; its lower four bytes are read as
            // ARGB and the upper bytes are ignored.
            if (values.Length > 1 && values[1] is long rc)
            {
                var raw = BitConverter.GetBytes(rc);
                resourceColor = Color.FromArgb(raw[3], raw[2], raw[1], raw[0]);
            }

            var brush = DefaultBrush;
            // A color that is all zeros, transparent black, counts as not set.
            if ((customColor != null) && (customColor != new Color()))
            {
                brush = new SolidColorBrush(customColor.Value);
            }
            else if ((resourceColor != null) && (resourceColor != new Color()))
            {
                brush = new SolidColorBrush(resourceColor.Value);
            }

            return this.CreateBrushWithOpacity(brush, parameter);
        }

        public Brush CreateBrushWithOpacity(Brush inputBrush, object parameter)
        {
            // The brush is cloned so that changing the opacity never affects the shared default
            // brush.
            var modifiedBrush = inputBrush.Clone();
            var opacity = 1.0;
            if (parameter is double)
            {
                opacity = (double)parameter;
            }
            else if (parameter != null)
            {
                // A parameter that cannot be parsed gives an opacity of 0, because TryParse sets
                // its output to 0 on failure.
                double.TryParse(parameter.ToString(), out opacity);
            }

            // Values above 100 are reset to fully opaque, and values from 1 to 100 are treated as
            // percentages, for example 40 gives 0.4.
            if (opacity > 100)
            {
                opacity = 1;
            }

            if (opacity > 1)
            {
                opacity /= 100;
            }

            modifiedBrush.Opacity = opacity;
            return modifiedBrush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
