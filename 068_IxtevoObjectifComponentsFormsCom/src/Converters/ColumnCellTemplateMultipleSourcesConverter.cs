/*
 * Supplies the text shown in a list-view cell from two alternative sources with a fallback. The
 * first of values[1] and values[2] that is not DependencyProperty.UnsetValue is passed through
 * unchanged. Only when both are unset does a relationship view model in values[0] get turned into
 * a comma-separated list of its linked items' names. With other than three values, or no ViewModel
 * in values[0], the binding is left as is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using ViewModel = Ixtevo.RiaFramework.RiaViewModel.ViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
  public class ColumnCellTemplateMultipleSourcesConverter : IMultiValueConverter
  {
    public static readonly ColumnCellTemplateMultipleSourcesConverter Instance = new ColumnCellTemplateMultipleSourcesConverter();

    public object Convert( object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture )
    {
      if( values.Length != 3 )
      {
        return Binding.DoNothing;
      }

      ViewModel viewModel = values[0] as ViewModel;
      if( viewModel == null )
      {
        return Binding.DoNothing;
      }

      // UnsetValue is returned in case of string.Empty as a name and in case of relashinship as a name.
      if( values[1] != DependencyProperty.UnsetValue )
      {
        return values[1];
      }

      if( values[2] != DependencyProperty.UnsetValue )
      {
        return values[2];
      }

      if( viewModel is QueryRelationshipPropertyViewModel relationshipViewModel )
      {
        // ContextIsSource picks the opposite side of the relationship: Targets when the context is
        // the source, otherwise Sources.
        return GetCollectionAsString( relationshipViewModel.ContextIsSource ? relationshipViewModel.Targets : relationshipViewModel.Sources );
      }

      return Binding.DoNothing;
    }

    /// <summary>
    /// Joins each item's Name with ", " and leaves no trailing separator. For names A, B and C, the
    /// loop appends "A, " and "B, " for indexes 0 and 1, and Last then adds "C". A single item
    /// yields just its name, and null or empty input yields null rather than an empty string.
    /// </summary>
    private static string GetCollectionAsString( IEnumerable<QueryRelationshipTargetViewModel> targets )
    {
      if( targets == null || !targets.Any() )
      {
        return null;
      }

      var builder = new StringBuilder();
      for( var index = 0; index < targets.Count() - 1; index++ )
      {
        builder.Append( targets.ElementAt( index ).Name + ", " );
      }
      builder.Append( targets.Last().Name );

      return builder.ToString();
    }

    public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture )
    {
      throw new NotImplementedException();
    }
  }
}
