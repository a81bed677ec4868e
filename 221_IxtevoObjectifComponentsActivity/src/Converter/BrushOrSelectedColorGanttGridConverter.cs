/*
 * Chooses the brush for a Gantt grid row from bound values. The first two values must be booleans
 * for summary and critical path. Summary rows get the critical-path or non-critical-path brush
 * through the shared BrushOrSelectedColorConverter's CreateBrushWithOpacity, together with the
 * converter parameter. Every other row is handed to that same converter with the values after the
 * first two and this instance's DefaultBrush. Values that break these rules give
 * Binding.DoNothing, so the target keeps its current brush.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Enums;
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Media;
using System.Globalization;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{

  public class BrushOrSelectedColorGanttGridConverter : FrameworkElement, IMultiValueConverter
  {
    /// <summary>
    /// Each brush property defaults to a magenta brush, so a brush left unset in XAML shows up in
    /// that colour.
    /// </summary>
    public static readonly DependencyProperty DefaultBrushProperty = DependencyProperty.Register(
      "DefaultBrush", typeof(SolidColorBrush), typeof(BrushOrSelectedColorGanttGridConverter), new PropertyMetadata(new SolidColorBrush(Colors.Magenta)));

    public static readonly DependencyProperty CriticalPathBrushProperty = DependencyProperty.Register(
      "CriticalPathBrush", typeof(SolidColorBrush), typeof(BrushOrSelectedColorGanttGridConverter), new PropertyMetadata(new SolidColorBrush(Colors.Magenta)));

    public static readonly DependencyProperty NoCriticalPathBrushProperty = DependencyProperty.Register(
      "NoCriticalPathBrush", typeof(SolidColorBrush), typeof(BrushOrSelectedColorGanttGridConverter), new PropertyMetadata(new SolidColorBrush(Colors.Magenta)));

    /// <summary>
    /// One static inner converter is shared by every instance of this class, and Convert writes its
    /// DefaultBrush before each delegated call.
    /// </summary>
    private static readonly BrushOrSelectedColorConverter defaultBrushConverter = new BrushOrSelectedColorConverter();

    public Brush CriticalPathBrush
    {
      get => (Brush)GetValue(CriticalPathBrushProperty);

      set => SetValue(CriticalPathBrushProperty, value);
    }
    public Brush NoCriticalPathBrush
    {
      get => (Brush)GetValue(NoCriticalPathBrushProperty);

      set => SetValue(NoCriticalPathBrushProperty, value);
    }
    public Brush DefaultBrush
    {
      get => (Brush)GetValue(DefaultBrushProperty);

      set => SetValue(DefaultBrushProperty, value);
    }

    /// <summary>
    /// convert multiple values
    /// number of values = 2 : boolIsSummary and boolIsCriticalPath
    /// number of values = 3 : bool is summary, bool IsCriticalPath and SelectedGanttChart
    /// number of values = 4 : bool is summary, bool IsCriticalPath, SelectedGanttChart before SelectedGanttChartActivity, SelectedGanttChartActivity
    /// </summary>
    /// <param name="values"></param>
    /// <param name="targetType"></param>
    /// <param name="parameter"></param>
    /// <param name="culture"></param>
    /// <returns></returns>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // Two to four values are accepted. The first two are read here, and the remaining zero to
      // two are forwarded to the inner converter.
      if (values.Length < 2 || values.Length > 4)
      {
        return Binding.DoNothing;
      }

      bool boolIsSummary;
      bool boolIsCriticalPath;
      object elementHolder;

      elementHolder = values[0];

      // A value that is not a bool, such as DependencyProperty.UnsetValue while a binding is still
      // resolving, stops the conversion with Binding.DoNothing.
      switch (elementHolder)
      {
        case bool isSummaryOut:
          boolIsSummary = isSummaryOut; break;
        default:
          return Binding.DoNothing;
      }


      elementHolder = values[1];

      switch (elementHolder)
      {
        case bool isCriticalPathOut:
          boolIsCriticalPath = isCriticalPathOut; break;
        default:
          return Binding.DoNothing;
      }


      // Summary rows ignore any trailing values: IsCriticalPath true picks CriticalPathBrush and
      // false picks NoCriticalPathBrush.
      if (boolIsSummary == true)
      {

        return defaultBrushConverter.CreateBrushWithOpacity(
            boolIsCriticalPath
                ? CriticalPathBrush
                : NoCriticalPathBrush,
            parameter
      );
      }


      // The shared inner converter gets this instance's DefaultBrush right before the call,
      // because another instance with a different DefaultBrush may have set it last. Example:
      // values {false, true, chart} forward the one-element array {chart}, and with only two
      // values an empty array is forwarded.
      defaultBrushConverter.DefaultBrush = DefaultBrush;
      return defaultBrushConverter.Convert(values.Skip(2).ToArray(), targetType, parameter, culture);



    }

    /// <summary>
    /// not supported
    /// </summary>
    /// <param name="value"></param>
    /// <param name="targetTypes"></param>
    /// <param name="parameter"></param>
    /// <param name="culture"></param>
    /// <returns></returns>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }


  }
}
