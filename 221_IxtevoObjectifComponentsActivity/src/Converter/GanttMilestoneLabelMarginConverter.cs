/*
 * Converts a double into a negative margin on the side named by the "Left" or "Right" parameter,
 * for milestone labels. It uses the same arithmetic as the activity label margin converter.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    public class GanttMilestoneLabelMarginConverter : IValueConverter
    {
        public static GanttMilestoneLabelMarginConverter Instance = new GanttMilestoneLabelMarginConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isLeft;
            // Any other parameter, or a value that is not a double, returns Binding.DoNothing.
            if (!(parameter is string paramString) || (paramString != "Left" && paramString != "Right"))
            {
                return Binding.DoNothing;
            }
            isLeft = paramString == "Left";

            if (!(value is double))
            {
                return Binding.DoNothing;
            }
            var margin = (double)value;

            // For example, 8 with "Right" gives Thickness(0, 0, -8, 0).
            return isLeft ? new Thickness(-margin, 0, 0, 0) : new Thickness(0, 0, -margin, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
