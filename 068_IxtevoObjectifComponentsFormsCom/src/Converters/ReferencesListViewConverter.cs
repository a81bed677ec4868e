/*
 * Produces the GridView used as the View of a references ListView. With no column properties, it
 * returns the View defined in one of three predefined styles, chosen by the relationship's
 * accepted stereo type and by whether the state column should show. Otherwise it builds one column
 * per property view model, ordered by position, each with a header, a navigation-path tag, a sort
 * path, a star width and a type-specific cell template. ColumnCellTemplateDataContextConverter
 * later reads that tag to bind each cell to the row's matching Properties entry.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using ViewModel = Ixtevo.RiaFramework.RiaViewModel.ViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
  public class ReferencesListViewConverter : IMultiValueConverter
  {
    public static readonly ReferencesListViewConverter Instance = new ReferencesListViewConverter();
    /// <summary>
    /// Each of these properties looks the resource up again on every access; the styles fall back
    /// to an empty Style so the Setters query below never runs on null, while a missing template
    /// simply leaves the column's CellTemplate null.
    /// </summary>
    private static Style FormControlListViewDefaultGridViewStyle => (Application.Current.TryFindResource("FormControlListViewDefaultGridViewStyle") as Style) ?? new Style();
    private static Style FormControlListViewNameOnlyGridViewStyle => (Application.Current.TryFindResource("FormControlListViewNameOnlyGridViewStyle") as Style) ?? new Style();
    private static Style FormControlListViewWithoutStateGridViewStyle => (Application.Current.TryFindResource("FormControlListViewWithoutStateGridViewStyle") as Style) ?? new Style();
    private static DataTemplate DateGridViewColumnCellTemplate => Application.Current.TryFindResource("DateGridViewColumnCellTemplate") as DataTemplate;
    private static DataTemplate DateTimeGridViewColumnCellTemplate => Application.Current.TryFindResource("DateTimeGridViewColumnCellTemplate") as DataTemplate;
    private static DataTemplate StereoTypeIconGridViewColumnCellTemplate => Application.Current.TryFindResource("StereoTypeIconGridViewColumnCellTemplate") as DataTemplate;
    private static DataTemplate StateWithPositionGridViewColumnCellTemplate => Application.Current.TryFindResource("StateWithPositionGridViewColumnCellTemplate") as DataTemplate;
    private static DataTemplate CurrenStateIconGridViewColumnCellTemplate => Application.Current.TryFindResource("CurrenStateIconGridViewColumnCellTemplate") as DataTemplate;
    private static DataTemplate IconGridViewColumnCellTemplate => Application.Current.TryFindResource("IconGridViewColumnCellTemplate") as DataTemplate;
    private static DataTemplate PictureGridViewColumnCellTemplate => Application.Current.TryFindResource("PictureGridViewColumnCellTemplate") as DataTemplate;
    private static DataTemplate BooleanGridViewColumnCellTemplate => Application.Current.TryFindResource("BooleanGridViewColumnCellTemplate") as DataTemplate;
    private static DataTemplate NumericGridViewColumnCellTemplate => Application.Current.TryFindResource("NumericGridViewColumnCellTemplate") as DataTemplate;
    private static DataTemplate NumberWithUnitGridViewColumnCellTemplate => Application.Current.TryFindResource("NumberWithUnitGridViewColumnCellTemplate") as DataTemplate;
    private static DataTemplate EnumGridViewColumnCellTemplate => Application.Current.TryFindResource("EnumGridViewColumnCellTemplate") as DataTemplate;
    private static DataTemplate RtfGridViewColumnCellTemplate => Application.Current.TryFindResource("RtfGridViewColumnCellTemplate") as DataTemplate;
    private static DataTemplate DefaultGridViewColumnCellTemplate => Application.Current.TryFindResource("DefaultGridViewColumnCellTemplate") as DataTemplate;
    private static DataTemplate EMailGridViewColumnCellTemplate => Application.Current.TryFindResource("EMailGridViewColumnCellTemplate") as DataTemplate;
    private static DataTemplate HyperlinkGridViewColumnCellTemplate => Application.Current.TryFindResource("HyperlinkGridViewColumnCellTemplate") as DataTemplate;

    public object Convert( object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture )
    {
      // values[0] is the ListView, values[1] the column properties and values[2] the relationship
      // property; only the ListView is required, and the other two count as absent when missing or
      // of another type.
      if( values.Length != 3 )
      {
        return Binding.DoNothing;
      }

      if( !( values[0] is ListView listView ) )
      {
        return Binding.DoNothing;
      }

      // Extract the ViewModel via DataContex of the list view.
      ViewModel viewModel = listView.DataContext as ViewModel;
      ReadOnlyObservableCollection<QueryInstanceQueryPropertyViewModel> queryInstanceProperties =
        values[1] as ReadOnlyObservableCollection<QueryInstanceQueryPropertyViewModel>;
      QueryRelationshipPropertyViewModel queryRelationsshipProperty = values[2] as QueryRelationshipPropertyViewModel;

      // Extract the TopMostViewModel to decide the visibility of the state column. If the viewModel is the top most viewmodel
      // and it returns false for the ShowState, the state column should be hidden for the viewmodel's list view.
      // If the viewmodel is not the top most viewmodel, not only the top most viewmodel but also any of its sub viewmodel's list view
      // should hide state column.
      var topMostViewModel = viewModel?.TopMostViewModel;
      // Without a view model in the DataContext the state column is shown; otherwise the second
      // argument is true only when the list view's own view model is the top-most one, so only
      // then does ShowState consult the active project.
      bool showState = viewModel == null || ShowState( viewModel.TopMostViewModel, viewModel == topMostViewModel );

      // An empty collection is handled like a missing one, giving a style-defined view instead of
      // a GridView with no columns.
      if( queryInstanceProperties == null || queryInstanceProperties.Count == 0 )
      {
        Style style = FormControlListViewDefaultGridViewStyle;
        string stereoTypeHierarchy = queryRelationsshipProperty?.GetUniqueAcceptedStereoTypeHierarchy();
        // The three user stereo type hierarchies are matched exactly and take precedence over
        // showState, so a user list gets the name-only style even when the state column would be
        // hidden.
        if( stereoTypeHierarchy == "DatabaseUser" || stereoTypeHierarchy == "User" || stereoTypeHierarchy == "ProjectUser" )
        {
          style = FormControlListViewNameOnlyGridViewStyle;
        }
        else if( !showState )
        {
          style = FormControlListViewWithoutStateGridViewStyle;
        }

        // OfType skips setter kinds other than Setter; the first one targeting a property named
        // View supplies the result, and a style without one, such as the empty fallback, leads to
        // Binding.DoNothing.
        Setter viewSetter = style.Setters.OfType<Setter>().FirstOrDefault( ( Setter set ) => set.Property != null && set.Property.Name == "View" );

        // Refresh GridViewColumn Resize behavior, GridViewColumnResize.SetEnabled has been changed from false to true due to layout ,
        // please refer to ApplyTemplate method of ListViewEx 
        GridViewColumnResize.SetEnabled( listView, false );
        // Passing through false first makes the second call a real change from false to true, even
        // when the flag was already true.
        GridViewColumnResize.SetEnabled( listView, true );

        return viewSetter != null
          ? viewSetter.Value
          : Binding.DoNothing;
      }

      // A new GridView is built on every conversion, so columns are never carried over between
      // calls.
      GridView gridView = new GridView();

      // OrderBy is stable, so properties with equal ElementPositionPosition keep their order from
      // the collection.
      foreach( QueryInstanceQueryPropertyViewModel visibleFormListViewControlProperty in queryInstanceProperties.OrderBy( col => col.ElementPositionPosition ) )
      {
        GridViewColumn gridViewColumn = new GridViewColumn { Header = visibleFormListViewControlProperty.DisplayName };
        // This tag is the key ColumnCellTemplateDataContextConverter uses to look up the row's
        // Properties entry; the StateWithPosition and current-state icon cases below replace it.
        GridViewColumnHelper.SetTag( gridViewColumn, visibleFormListViewControlProperty.FullNavigationProperty );

        // The sort path set here is a default: for a property path Title it is
        // "Properties[Title].Value". Enums sort by the selected value's Position when user-defined
        // and by its Value otherwise, and the Icon case below overwrites the sort path.
        if( visibleFormListViewControlProperty.PropertyType == PropertyTypeKind.Enum )
        {
          if( visibleFormListViewControlProperty.IsUserDefinedProperty )
          {
            gridViewColumn.SetSortPropertyName( $"Properties[{visibleFormListViewControlProperty.FullNavigationProperty}].SelectedValue.Position" );
          }
          else
          {
            gridViewColumn.SetSortPropertyName( $"Properties[{visibleFormListViewControlProperty.FullNavigationProperty}].SelectedValue.Value" );
          }
        }
        else
        {
          gridViewColumn.SetSortPropertyName( $"Properties[{visibleFormListViewControlProperty.FullNavigationProperty}].Value" );
        }

        // Every column gets the same star width "*" through the GridViewColumnResize width
        // attached property.
        gridViewColumn.SetValue( GridViewColumnResize.WidthProperty, "*" );

        switch( visibleFormListViewControlProperty.PropertyType )
        {
          case PropertyTypeKind.Integer:
          case PropertyTypeKind.Currency:
          case PropertyTypeKind.Double:
          case PropertyTypeKind.Number:
            // All four numeric kinds share one template.
            gridViewColumn.CellTemplate = NumericGridViewColumnCellTemplate;
            break;
          case PropertyTypeKind.NumberWithUnit:
            gridViewColumn.CellTemplate = NumberWithUnitGridViewColumnCellTemplate;
            break;
          case PropertyTypeKind.StateWithPosition:
            gridViewColumn.CellTemplate = StateWithPositionGridViewColumnCellTemplate;
            // Replacing ".CurrentState" by ".CurrentState.Position" for the sake of GridViewColumnHelper.IsNavigationValueOmitted.
            // We can not use GetSortPropertyName because all workload is related with binding path.
            // @see GridViewColumnHelper.TryRetrieveCollectionBindingPath            
            var tag = QueryInstanceQueryPropertyViewModel.GetReplacedProperty( visibleFormListViewControlProperty.FullNavigationProperty, "CurrentState", null );
            GridViewColumnHelper.SetTag( gridViewColumn, tag );
            break;
          case PropertyTypeKind.Date:
            gridViewColumn.CellTemplate = DateGridViewColumnCellTemplate;
            break;
          case PropertyTypeKind.DateTime:
            gridViewColumn.CellTemplate = DateTimeGridViewColumnCellTemplate;
            break;
          case PropertyTypeKind.Picture:
            gridViewColumn.CellTemplate = PictureGridViewColumnCellTemplate;
            break;
          case PropertyTypeKind.Icon:
            // Only the exact path StereoType.Icon gets the stereo type icon template, and its sort
            // path becomes StereoTypeName instead of the Properties path set earlier.
            if( visibleFormListViewControlProperty.FullNavigationProperty == "StereoType.Icon" )
            {
              gridViewColumn.CellTemplate = StereoTypeIconGridViewColumnCellTemplate;
              gridViewColumn.SetSortPropertyName( "StereoTypeName" );
            }
            else
            {
              // Contains matches CurrentState.Icon anywhere in the path, including after a
              // navigation prefix; such columns also get the tag with CurrentState replaced, as
              // StateWithPosition columns do.
              if( visibleFormListViewControlProperty.FullNavigationProperty.Contains( "CurrentState.Icon" ) )
              {
                gridViewColumn.CellTemplate = CurrenStateIconGridViewColumnCellTemplate;
                GridViewColumnHelper.SetTag( gridViewColumn, QueryInstanceQueryPropertyViewModel.GetReplacedProperty( visibleFormListViewControlProperty.FullNavigationProperty, "CurrentState", null ) );
              }
              else
              {
                gridViewColumn.CellTemplate = IconGridViewColumnCellTemplate;
              }
              // Every icon column other than StereoType.Icon sorts by CurrentState.Name, whether
              // or not it shows a current-state icon.
              gridViewColumn.SetSortPropertyName( "CurrentState.Name" );
            }
            break;
          case PropertyTypeKind.Boolean:
            gridViewColumn.CellTemplate = BooleanGridViewColumnCellTemplate;
            break;
          case PropertyTypeKind.Enum:
            gridViewColumn.CellTemplate = EnumGridViewColumnCellTemplate;
            break;
          case PropertyTypeKind.EMail:
            gridViewColumn.CellTemplate = EMailGridViewColumnCellTemplate;
            break;
          case PropertyTypeKind.Link:
          case PropertyTypeKind.ProductlineWeblink:
            gridViewColumn.CellTemplate = HyperlinkGridViewColumnCellTemplate;
            break;
          case PropertyTypeKind.Text:
            // Only text stored in the RTF large-text format gets the RTF template; any other text
            // uses the default one.
            gridViewColumn.CellTemplate = visibleFormListViewControlProperty.LargeTextFormat == EntityComponent.EntityEnums.LargeTextFormat.RTF
              ? RtfGridViewColumnCellTemplate
              : DefaultGridViewColumnCellTemplate;
            break;
          default:
            // Property kinds without their own case fall back to the default template.
            gridViewColumn.CellTemplate = DefaultGridViewColumnCellTemplate;
            break;
        }
        gridView.Columns.Add( gridViewColumn );
      }

      // Refresh GridViewColumn Resize behavior, GridViewColumnResize.SetEnabled has been changed from false to true due to layout ,
      // please refer to ApplyTemplate method of ListViewEx 
      GridViewColumnResize.SetEnabled( listView, false );
      GridViewColumnResize.SetEnabled( listView, true );

      return gridView;
    }

    public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture )
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Decides from the top-most view model whether the state column is shown. A null view model
    /// shows it. Otherwise its EntityId, or OwnerEntityId when EntityId is null, is checked, and an
    /// id shows the state unless its ContextKind is None. With neither id, a sub view model's list
    /// shows the state outright, and the top-most one's list shows it only when the workspace has
    /// an active project.
    /// </summary>
    private static bool ShowState( ViewModel topMostViewModel, bool checkActiveContextWhenNoParentSet )
    {
      if( topMostViewModel == null )
      {
        return true;
      }

      var parentEntityId = topMostViewModel.EntityId ?? topMostViewModel.OwnerEntityId;
      if( parentEntityId == null )
      {
        if( !checkActiveContextWhenNoParentSet )
        {
          return true;
        }

        return CoreComponent.CoreViewServices.WorkspaceService.GetActiveProject() != null;
      }

      return parentEntityId.ContextKind != ContextKind.None;
    }
  }
}
