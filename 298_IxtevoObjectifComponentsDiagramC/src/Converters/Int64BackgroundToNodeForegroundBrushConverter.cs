/*
 * Produces a node's foreground brush from an Int64 background value. Int64ToBrushConverter first
 * turns the number into a brush, then NodeForegroundColorConverter derives a foreground colour
 * from that brush's colour.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    public class Int64BackgroundToNodeForegroundBrushConverter : System.Windows.Data.IValueConverter
    {
        public static Int64BackgroundToNodeForegroundBrushConverter Instance = new Int64BackgroundToNodeForegroundBrushConverter();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SolidColorBrush brush = (SolidColorBrush)new Int64ToBrushConverter().Convert(value, targetType, parameter, culture);
            // If the number yields no brush, Binding.DoNothing leaves the bound target at its
            // current value.
            if (brush is null) return System.Windows.Data.Binding.DoNothing;


            // The converter parameter goes only to the first step, and this colour step receives
            // null instead.
            Color c = (Color)new NodeForegroundColorConverter().Convert(brush.Color, targetType, null, culture);
            SolidColorBrush colorBrush = new SolidColorBrush(c);
            if (colorBrush is null) return System.Windows.Data.Binding.DoNothing;

            return colorBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
