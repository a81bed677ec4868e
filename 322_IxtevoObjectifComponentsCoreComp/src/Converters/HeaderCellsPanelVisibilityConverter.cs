/*
 * Decides whether a grid cells panel is shown, from a multi-binding of a show-headers flag and the
 * panel itself. The panel is collapsed only when headers are not to be shown and its first child
 * is a HeaderCellControl. Missing values, an empty panel or any other content keep it visible.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Infragistics.Controls.Grids.Primitives;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
  public class HeaderCellsPanelVisibilityConverter : IMultiValueConverter
  {
    public static HeaderCellsPanelVisibilityConverter Instance =
        new HeaderCellsPanelVisibilityConverter();

    public object Convert(object[] values, Type targetType,
       object parameter, CultureInfo culture)
    {
      if (!values.Any() || values.Any(v => v == DependencyProperty.UnsetValue))
      {
        return Visibility.Visible;
      }

      // Index 0 must hold a bool; any other type that is not UnsetValue throws here.
      bool showHeadersValue = (bool)values[0];

      if (showHeadersValue)
      {
        return Visibility.Visible;
      }

      CellsPanel cellsPanel = values[1] as CellsPanel;

      if (cellsPanel == null || cellsPanel.Children.Count == 0)
      {
        return Visibility.Visible;
      }


      if (cellsPanel.Children[0] is HeaderCellControl)
      {
        return Visibility.Collapsed;
      }

      return Visibility.Visible;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }

}
