/*
 * Computes a margin from a width and a height so that a rectangle padded by it becomes a square
 * whose side is the rectangle's diagonal plus twice MarginOffset. This leaves room for a circle
 * drawn around the rectangle.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineXaml.Resources.Converters;

public class CircleMarginConverter : IMultiValueConverter
{
    private const int MarginOffset = 5;

    /// <summary>
    /// A shared instance, so markup can reference the converter without declaring a resource.
    /// </summary>
    public static CircleMarginConverter Instance = new CircleMarginConverter();

    public object Convert(object[] values, Type targetType, object parameter,
        CultureInfo culture)
    {
        try
        {
            // A missing value unboxes null, and a non-double value fails the cast. Either
            // exception ends in the catch, which returns a zero Thickness.
            double width = (double)values.ElementAtOrDefault(0);
            double height = (double)values.ElementAtOrDefault(1);

            double diagonal = System.Math.Sqrt((width * width) + (height * height));
            // For a width of 30 and a height of 40 the diagonal is 50, so the horizontal margin is
            // (50-30)/2+5 = 15 and the vertical margin is (50-40)/2+5 = 10.
            double horizontalMargin = ((diagonal - width) / 2) + MarginOffset;
            double verticalMargin = ((diagonal - height) / 2) + MarginOffset;

            return new Thickness(horizontalMargin, verticalMargin, horizontalMargin,
                verticalMargin);
        }
        catch
        {
            return new Thickness(0);
        }
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
        CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
