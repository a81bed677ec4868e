/*
 * Picks one of two label styles for a Gantt activity label. It returns ActivityLabelStyle when the
 * margin extension on the side named by the parameter equals the negated current margin, and
 * ActivityLabelWhiteStyle otherwise. Both styles are looked up once and then shared by every
 * conversion.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    public class GanttActivityLabelStyleConverter : IMultiValueConverter
    {
        private static readonly Style ActivityLabelStyle;
        private static readonly Style ActivityLabelWhiteStyle;
        public static GanttActivityLabelStyleConverter Instance;

        /// <summary>
        /// This runs on first use of the type and needs Application.Current to exist at that point.
        /// A missing or non-Style resource is replaced by an empty Style.
        /// </summary>
        static GanttActivityLabelStyleConverter()
        {
            Instance = new GanttActivityLabelStyleConverter();
            var labelStyle = Application.Current.TryFindResource("ActivityLabelStyle");
            ActivityLabelStyle = labelStyle is Style ? (Style)labelStyle : new Style();
            var labelWhiteStyle = Application.Current.TryFindResource("ActivityLabelWhiteStyle");
            ActivityLabelWhiteStyle = labelWhiteStyle is Style ? (Style)labelWhiteStyle : new Style();
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isLeft;
            if (!(parameter is string paramString) || (paramString != "Left" && paramString != "Right"))
            {
                return Binding.DoNothing;
            }
            isLeft = paramString == "Left";

            // Expects exactly two values, in this order: the margin extension as a Thickness and
            // the current margin as a double.
            if (values.Count() != 2)
            {
                return Binding.DoNothing;
            }
            if (!(values[0] is Thickness))
            {
                return Binding.DoNothing;
            }
            Thickness estimatedMarginExtension = (Thickness)values[0];

            if (!(values[1] is double))
            {
                return Binding.DoNothing;
            }
            double currentMargin = (double)values[1];

            if (isLeft)
            {
                // Uses exact double equality. For example, a Left extension of -12 with a current
                // margin of 12 gives ActivityLabelStyle, while a current margin of 20 gives the
                // white style. This Thickness shape is the one the label margin converters build.
                if (estimatedMarginExtension.Left == -currentMargin)
                {
                    return ActivityLabelStyle;
                }
            }
            else
            {
                if (estimatedMarginExtension.Right == -currentMargin)
                {
                    return ActivityLabelStyle;
                }
            }

            return ActivityLabelWhiteStyle;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
