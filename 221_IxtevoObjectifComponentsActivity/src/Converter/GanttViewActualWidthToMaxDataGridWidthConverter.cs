/*
 * Derives a data grid's maximum width from the actual width of the Gantt view, either as a
 * single-value converter or as a multi-value converter with an optional bool second value.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
  public class GanttViewActualWidthToMaxDataGridWidthConverter : IValueConverter, IMultiValueConverter
  {
    public static GanttViewActualWidthToMaxDataGridWidthConverter Instance = new GanttViewActualWidthToMaxDataGridWidthConverter();

    /// <summary>
    /// The private constructor makes Instance the only way to get this converter.
    /// </summary>
    private GanttViewActualWidthToMaxDataGridWidthConverter()
    {
    }

    public object Convert(
      object value,
      Type targetType,
      object parameter,
      System.Globalization.CultureInfo culture)
    {
      if (value is double actualWidth && actualWidth > 0)
      {
        // Returns 95 % of the width with a floor of 100, so 1000 gives 950 and 80 gives 100. Zero,
        // negative or non-double widths leave the target unchanged.
        return Math.Max(100d, actualWidth * 0.95);
      }

      return Binding.DoNothing;
    }

    public object ConvertBack(
      object value,
      Type targetType,
      object parameter,
      System.Globalization.CultureInfo culture) => throw new NotSupportedException();

    public object Convert(
        object[] values,
        Type targetType,
        object parameter,
        System.Globalization.CultureInfo culture)
    {
      if (values[0] is double actualWidth && actualWidth > 0)
      {
        bool hideGanttChart;
        // A bool second value of true returns the full width without the 95 % scaling. A missing
        // or non-bool second value counts as false.
        if (values.Length > 1 && values[1] is bool setToZero)
        {
          hideGanttChart = setToZero;
        }
        else
        {
          hideGanttChart = false;
        }

        if (hideGanttChart)
        {
          return actualWidth;
        }
        return Math.Max(100d, actualWidth * 0.95);
      }

      return Binding.DoNothing;
    }
    public object[] ConvertBack(
      object value,
      Type[] targetTypes,
      object parameter,
      System.Globalization.CultureInfo culture)
      => throw new NotSupportedException();
  }
}
