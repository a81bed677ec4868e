/*
 * Turns a width into a negative margin on one side, so a Gantt activity label can reach outside
 * its element on the side named by the parameter.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    public class GanttActivityLabelMarginSimpleConverter : IValueConverter
    {
        public static GanttActivityLabelMarginSimpleConverter Instance = new GanttActivityLabelMarginSimpleConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isLeft;
            // Only "Left" and "Right" are accepted. Any other parameter, or a value that is not a
            // double, leaves the target unchanged.
            if (!(parameter is string paramString) || (paramString != "Left" && paramString != "Right"))
            {
                return Binding.DoNothing;
            }
            isLeft = paramString == "Left";

            if (!(value is double))
            {
                return Binding.DoNothing;
            }
            var actualMargin = (double)value;

            // For example, 12.5 with "Left" gives Thickness(-12.5, 0, 0, 0).
            return isLeft ? new Thickness(-actualMargin, 0, 0, 0) : new Thickness(0, 0, -actualMargin, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
