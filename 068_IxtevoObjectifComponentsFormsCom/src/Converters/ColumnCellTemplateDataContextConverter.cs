/*
 * Resolves the data context for one cell of a list-view row. From the row's relationship target,
 * an element inside the cell and the row's GridViewRowPresenter, it finds the cell's column by
 * matching the cell's ContentPresenter template against each column's CellTemplate. It then
 * returns the target's property keyed by that column's tag, which is the navigation path
 * ReferencesListViewConverter stores on each column it builds. Input of the wrong count or type
 * yields Binding.DoNothing, leaving the bound value unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
  public class ColumnCellTemplateDataContextConverter : IMultiValueConverter
  {
    public static readonly ColumnCellTemplateDataContextConverter Instance = new ColumnCellTemplateDataContextConverter();

    public object Convert( object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture )
    {
      if( values.Length != 3 )
      {
        return Binding.DoNothing;
      }

      if( !( values[0] is QueryRelationshipTargetViewModel queryRelationshipTargetViewModel ) )
      {
        return Binding.DoNothing;
      }

      if( !( values[1] is FrameworkElement element ) )
      {
        return Binding.DoNothing;
      }

      if( !( values[2] is GridViewRowPresenter gridViewRowPresenter ) )
      {
        return Binding.DoNothing;
      }

      // The nearest ContentPresenter ancestor is the cell host whose ContentTemplate came from the
      // column.
      ContentPresenter contentPresenter = UiHelper.TryFindParent<ContentPresenter>( element );
      foreach( GridViewColumn column in gridViewRowPresenter.Columns )
      {
        // Templates are compared by reference, and the loop stops at the first column in column
        // order whose CellTemplate is that same object.
        if( contentPresenter.ContentTemplate == column.CellTemplate )
        {
          string fullNavigationProperty = GridViewColumnHelper.GetTag(column) as string;
          if( fullNavigationProperty == null )
          {
            return Binding.DoNothing;
          }

          return queryRelationshipTargetViewModel.Properties[fullNavigationProperty];
        }
      }

      return Binding.DoNothing;
    }

    public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture )
    {
      throw new NotImplementedException();
    }
  }
}
