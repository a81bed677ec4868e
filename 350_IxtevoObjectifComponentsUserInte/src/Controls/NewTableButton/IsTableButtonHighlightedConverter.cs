/*
 * Decides for a multi-binding whether a grid button lies inside the selected table size. It
 * expects exactly two values, a Button and a TableDimension, and returns false otherwise. Example:
 * with RowCount 2 and ColumnCount 3, a button at row 1, column 2 is highlighted, but one at row 2
 * is not.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls.NewTableButton
{
  public class IsTableButtonHighlightedConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      if (values == null || values.GetUpperBound(0) != 1)
        return false;

      var tableButton = values[0] as Button;
      var selectedDimenion = values[1] as TableDimension;

      return tableButton != null &&
        selectedDimenion != null &&
        Grid.GetRow(tableButton) <= selectedDimenion.RowCount - 1 &&
        Grid.GetColumn(tableButton) <= selectedDimenion.ColumnCount - 1;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      return new[] { value };
    }
  }
}
