/*
 * Builds a Thickness where only the side named by the string parameter ("Left", "Top", "Right" or
 * "Bottom") takes the bound double, and the other sides stay 0. A non-double value, a missing
 * parameter or an unknown side name gives a zero Thickness instead of an error.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    public class DoubleToSingleMarginConverter : IValueConverter
    {
        public static DoubleToSingleMarginConverter Instance = new DoubleToSingleMarginConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Thickness is a struct, so the setters below change this local copy, which is what
            // gets returned.
            var result = new Thickness(0, 0, 0, 0);

            if (value == null || !(value is double))
            {
                return result;
            }

            var position = parameter as string;
            var doubleValue = (double)value;

            if (position == null)
            {
                return result;
            }

            // Matching is case-sensitive: "left" matches no case and returns all zeros. Example:
            // value 8.0 with "Top" gives Thickness(0, 8, 0, 0).
            switch (position)
            {
                case "Left":
                    result.Left = doubleValue;
                    break;
                case "Top":
                    result.Top = doubleValue;
                    break;
                case "Right":
                    result.Right = doubleValue;
                    break;
                case "Bottom":
                    result.Bottom = doubleValue;
                    break;
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
