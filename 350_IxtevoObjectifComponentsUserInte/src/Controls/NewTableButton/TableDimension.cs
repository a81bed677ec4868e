/*
 * Holds a table size as two int dependency properties, ColumnCount and RowCount, both 0 by
 * default, so they can take part in bindings. The highlight converter compares Grid rows and
 * columns against each count minus one, so at 0 by 0 no button qualifies.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls.NewTableButton
{
  public class TableDimension : DependencyObject
  {
    public static readonly DependencyProperty ColumnCountProperty =
      DependencyProperty.Register("ColumnCount", typeof(int), typeof(TableDimension), new PropertyMetadata(0));

    public static readonly DependencyProperty RowCountProperty =
      DependencyProperty.Register("RowCount", typeof(int), typeof(TableDimension), new FrameworkPropertyMetadata(0));

    public int ColumnCount
    {
      get { return (int)GetValue(ColumnCountProperty); }
      set { SetValue(ColumnCountProperty, value); }
    }

    public int RowCount
    {
      get { return (int)GetValue(RowCountProperty); }
      set { SetValue(RowCountProperty, value); }
    }
  }
}
