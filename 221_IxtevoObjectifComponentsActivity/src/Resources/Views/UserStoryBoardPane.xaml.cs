/*
 * Code-behind for a closable pane that hosts several XamGrids. Each grid's DataContext is a
 * UserStoryBoardStateViewModel, and its parent is a shared UserStoryBoardPaneModel. When a grid
 * loads, it gets a column administrator, a default sort, watchers on its attached XamGridExtension
 * properties, and cell and key handlers. The me-filter, header and pinned watchers, and column
 * resizing, write their values into the pane model's ViewSettings, inserting them when they have
 * no EntityId and updating them otherwise. Resized widths are copied through _keyWidthDictionary
 * and containedXamGrids to the other loaded grids. Finished cell edits are saved through a service
 * operation, or reloaded when canceled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Services;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Extensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Extensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
	public partial class UserStoryBoardPane : ClosableContentControl
	{
		/// <summary>
		/// These styles and templates are looked up once in the constructor. Because of the
		/// as-cast, a missing resource leaves them null. They style the fill and action columns
		/// that OnColumnLayoutAssigned adds.
		/// </summary>
		private readonly Style _cellControlStyle;
		private readonly Style _actionColumnButtonStyle;
		private readonly DataTemplate _actionColumnButtonTemplate;
		private readonly DataTemplate _fillColumnCellTemplate;
		/// <summary>
		/// Rebuilt on every grid load and handed to that grid's column administrator.
		/// </summary>
		private Dictionary<string, XamGridColumnFeatures> _columnFeatureMapping;

		/// <summary>
		/// Service id used with the "SaveUserStoryBoardItem" operation in SaveUserStoryBoardItem.
		/// </summary>
		private const string UserStoryBoardServiceServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.UserStoryBoardService";
		private const string ActivityBacklogServiceServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.ActivityBacklogService";

		/// <summary>
		/// BackwardNavigationArrowButton_Click toggles this flag. It only becomes true after
		/// OpenNavigationPopup has built popup content.
		/// </summary>
		public bool IsBackwardNavigationPopupVisible
		{
			get => (bool)GetValue(IsBackwardNavigationPopupVisibleProperty);
			set => SetValue(IsBackwardNavigationPopupVisibleProperty, value);
		}

		public static readonly DependencyProperty IsBackwardNavigationPopupVisibleProperty = DependencyProperty.Register(
			nameof(IsBackwardNavigationPopupVisible), typeof(bool), typeof(UserStoryBoardPane), new PropertyMetadata(default(bool)));

		/// <summary>
		/// Reassigned on every grid load. ApplyMeFilterIfActive matches each requirement's
		/// associated users against this user's EntityId.
		/// </summary>
		public ActiveDatabaseUserViewModel ActiveUser
		{
			get { return (ActiveDatabaseUserViewModel)GetValue(ActiveUserProperty); }
			set { SetValue(ActiveUserProperty, value); }
		}

		public static readonly DependencyProperty ActiveUserProperty = DependencyProperty.Register(nameof(ActiveUser), typeof(ActiveDatabaseUserViewModel), typeof(UserStoryBoardPane), new PropertyMetadata(null));

		/// <summary>
		/// Maps column keys to saved widths. It is given to each column administrator as
		/// ColumnWidths, and reassigned from the pane model's GetColumnWidths after a resize or a
		/// column layout assignment.
		/// </summary>
		private Dictionary<string, double?> _keyWidthDictionary = new Dictionary<string, double?>();
		/// <summary>
		/// Holds every grid that has loaded in this pane, each at most once. It is used to copy
		/// widths to the other grids and to deselect cells in them.
		/// </summary>
		private List<XamGrid> containedXamGrids = new List<XamGrid>();

		public UserStoryBoardPane()
		{
			InitializeComponent();

			_cellControlStyle = Application.Current.TryFindResource("CellControlStyle") as Style;
			_actionColumnButtonStyle = Application.Current.TryFindResource("BacklogActionColumnButtonStyle") as Style;
			_actionColumnButtonTemplate = Application.Current.TryFindResource("UserStoryBoardActionColumnButtonContentTemplate") as DataTemplate;
			_fillColumnCellTemplate = Application.Current.TryFindResource("FillColumnCellTemplate") as DataTemplate;
		}

		/// <summary>
		/// Removes the pane's view model from the factory and closes its panes. This does nothing
		/// if DataContext is not a ViewModel. Exceptions are reported to ErrorProvider instead of
		/// propagating out of the click.
		/// </summary>
		private void Close_Click( object sender, RoutedEventArgs e )
		{
			try
			{
				var viewModel = DataContext as ViewModel;
				if( viewModel != null )
				{
					ViewModelFactory.RemoveViewModelInstanceFromFactory( viewModel, true );
					WpfViewService.PaneService.ClosePanesInDocumentContentHost( viewModel );
				}
			}
			catch( Exception ex )
			{
				ErrorProvider.Instance.AddError( ex );
			}
		}

		/// <summary>
		/// Runs for each grid's Loaded event. A WPF element can raise Loaded again when it
		/// re-enters the visual tree, so the list is guarded against duplicates and the view model
		/// handler is removed before it is added.
		/// </summary>
		private void XamGridOnLoaded( object sender, RoutedEventArgs e )
		{
			if( !( sender is XamGrid xamGrid ) )
			{
				return;
			}

			_columnFeatureMapping = XamGridHelpers.GetCommonXamGridFeatureMapping();

			if( !containedXamGrids.Contains( xamGrid ) )
			{
				containedXamGrids.Add( xamGrid );
			}

			// Refreshes ActiveUser, which ApplyMeFilterIfActive reads.
			ActiveUser = (ActiveDatabaseUserViewModel)ApplicationService.ActiveDatabaseUser.ToViewModel();

			new XamGridUnboundAdministrator<XamGridUnboundEditableColumn>( xamGrid )
			{
				IsHierarchical = false,
				ColumnKeyToFeatureMapping = _columnFeatureMapping,
				ColumnWidths = _keyWidthDictionary,
			}
			.ColumnAdded += ColumnsAdministratorColumnAdded;

			// Passing true lets UpdateSortExpressions apply the default RequirementName sort.
			UpdateSortExpressions( xamGrid, true );

			// These are hard casts. A grid whose DataContext is not a board state, or whose parent
			// is not the pane model, throws here.
			var viewModel = (UserStoryBoardStateViewModel)xamGrid.DataContext;
			var parentViewModel = (UserStoryBoardPaneModel)viewModel.ParentViewModel;

			// AddValueChanged is how the handlers hear about changes to the attached
			// XamGridExtension properties on this grid.
			var depPropDesc = DependencyPropertyDescriptor.FromProperty( XamGridExtension.IsGroupingBarVisibleProperty, typeof( XamGrid ) );
			depPropDesc?.AddValueChanged( xamGrid, OnIsGroupingBarVisibleChanged );

			var meFilterDepPropDesc = DependencyPropertyDescriptor.FromProperty( XamGridExtension.IsMeFilterActiveProperty, typeof( XamGrid ) );
			if( meFilterDepPropDesc != null )
			{
				meFilterDepPropDesc.AddValueChanged( xamGrid, OnIsMeFilterActivePropertyChanged );

				// Restores the saved me-filter. It is written on ViewMainContainer, which is where
				// ApplyMeFilterIfActive reads it.
				if( ApplicationService.ActiveUser != null && parentViewModel.ViewSettings != null )
				{
					ViewMainContainer.SetValue( XamGridExtension.IsMeFilterActiveProperty, parentViewModel.ViewSettings.OnlyShowAssociatedRequirements );
				}
			}

			var filterBarDepPropDesc = DependencyPropertyDescriptor.FromProperty( XamGridExtension.IsFilterBarVisibleProperty, typeof( XamGrid ) );
			filterBarDepPropDesc?.AddValueChanged( xamGrid, OnIsFilterBarVisibleChanged );

			var isHeaderVisibleDepPropDesc = DependencyPropertyDescriptor.FromProperty( XamGridExtension.IsHeaderVisibleProperty, typeof( XamGrid ) );
			if( isHeaderVisibleDepPropDesc != null )
			{
				isHeaderVisibleDepPropDesc.AddValueChanged( xamGrid, OnIsHeaderVisiblePropertyChanged );

				// Restores the saved header visibility, the same way as the me-filter above.
				if( ApplicationService.ActiveUser != null && parentViewModel.ViewSettings != null )
				{
					ViewMainContainer.SetValue( XamGridExtension.IsHeaderVisibleProperty, parentViewModel.ViewSettings.GridHeadersExpanded );
				}
			}

			xamGrid.ActiveCellChanged += XamGridActiveCellChanged;
			xamGrid.PreviewMouseDoubleClick += XamGridPreviewMouseDoubleClick;
			xamGrid.PreviewKeyDown += XamGridKeyboardNavigationExtension.FlatXamGridOnKeyDown;

			// Removing before adding keeps a single subscription when the same state view model is
			// met again.
			viewModel.PropertyChanged -= ContextViewModel_PropertyChanged;
			viewModel.PropertyChanged += ContextViewModel_PropertyChanged;

			XamGridHelpers.DeselectXamGridCells( xamGrid );
		}

		/// <summary>
		/// Reacts only to IsPinned. It saves the pane's ViewSettings once
		/// ArePinnedStateSettingsReady is set and there is an active user. Missing settings are
		/// first created for that user's EntityId and the activity's UUID. A null EntityId means
		/// the settings were never stored, so they are inserted; otherwise they are updated. The
		/// handler stores the settings as they stand and does not copy the pinned value into them.
		/// </summary>
		private void ContextViewModel_PropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			if( e.PropertyName != nameof( UserStoryBoardStateViewModel.IsPinned ) )
			{
				return;
			}

			if(!( sender is UserStoryBoardStateViewModel viewModel))
			{
				return;
			}

			if( !( viewModel.ParentViewModel is UserStoryBoardPaneModel model ) )
			{
				return;
			}

			if( model.ArePinnedStateSettingsReady
				&& ApplicationService.ActiveUser != null )
			{
				if( model.ViewSettings == null )
				{
					model.ViewSettings = new UserStoryBoardInstanceSettingsViewModel();
					model.ViewSettings.InitNew( ApplicationService.ActiveUser.EntityId );
					model.ViewSettings.ViewUuid = model.ActivityUuid.ToString();
				}

				if( model.ViewSettings.EntityId == null )
				{
					ViewModelService.InsertViewModel(model.ViewSettings);
				}
				else 
				{
					ViewModelService.UpdateViewModel( model.ViewSettings );
				}
			}
		}

		/// <summary>
		/// Maps the attached bool onto the grid's group-by area: true shows it at the top, false
		/// hides it.
		/// </summary>
		private void OnIsGroupingBarVisibleChanged( object sender, EventArgs e )
		{
			if( !( sender is XamGrid xamGrid ) )
			{
				return;
			}

			var isGroupingBarVisible = (bool)xamGrid.GetValue( XamGridExtension.IsGroupingBarVisibleProperty );
			xamGrid.GroupBySettings.AllowGroupByArea = isGroupingBarVisible ? GroupByAreaLocation.Top : GroupByAreaLocation.Hidden;
		}

		/// <summary>
		/// Saves a changed me-filter into ViewSettings, creating the settings if needed. It then
		/// refreshes the FilteredRequirements view so that ApplyMeFilterIfActive runs again for
		/// each item. The refresh happens even when the settings are not touched, for example when
		/// there is no active user.
		/// </summary>
		private void OnIsMeFilterActivePropertyChanged( object sender, EventArgs e )
		{
			if( !( sender is XamGrid xamGrid ) )
			{
				return;
			}

			if( xamGrid.DataContext is UserStoryBoardStateViewModel
				&& ApplicationService.ActiveUser != null )
			{
				UserStoryBoardStateViewModel viewModel = (UserStoryBoardStateViewModel)( xamGrid ).DataContext;
				UserStoryBoardPaneModel model = (UserStoryBoardPaneModel)viewModel.ParentViewModel;
				if( model.ViewSettings == null )
				{
					model.ViewSettings = new UserStoryBoardInstanceSettingsViewModel();
					model.ViewSettings.InitNew( ApplicationService.ActiveUser.EntityId );
					model.ViewSettings.ViewUuid = model.ActivityUuid.ToString();
				}

				var newValue = XamGridExtension.GetIsMeFilterActive( xamGrid );
				// Comparing first avoids a write when the value equals what was just restored from
				// these same settings on load.
				if( model.ViewSettings.OnlyShowAssociatedRequirements != newValue )
				{
					model.ViewSettings.OnlyShowAssociatedRequirements = newValue;

					if( model.ViewSettings.EntityId == null )
					{
						ViewModelService.InsertViewModel(model.ViewSettings);
					}
					else 
					{
						ViewModelService.UpdateViewModel( model.ViewSettings );
					}
				}
			}

			// WPF FindResource throws when the key is not found. The null check only covers a
			// resource of another type.
			var filteredRequirements = xamGrid.TryFindParent<Border>().FindResource( "FilteredRequirements" ) as CollectionViewSource;
			if( filteredRequirements == null )
				return;
			filteredRequirements.View.Refresh();
		}

		/// <summary>
		/// Showing the filter bar puts a filter row at the top and turns the headers on if they
		/// were hidden. Hiding it clears every filter, so no invisible filter keeps rows out.
		/// </summary>
		private void OnIsFilterBarVisibleChanged( object sender, EventArgs e )
		{
			if( !( sender is XamGrid xamGrid ) )
			{
				return;
			}

			var isFilterBarVisible = (bool)xamGrid.GetValue( XamGridExtension.IsFilterBarVisibleProperty );
			if( isFilterBarVisible )
			{
				xamGrid.FilteringSettings.AllowFiltering = FilterUIType.FilterRowTop;
				xamGrid.FilteringSettings.FilteringScope = FilteringScope.ColumnLayout;

				if( !(bool)xamGrid.GetValue( XamGridExtension.IsHeaderVisibleProperty ) )
				{
					ViewMainContainer.SetValue( XamGridExtension.IsHeaderVisibleProperty, true );
				}
			}
			else
			{
				xamGrid.FilteringSettings.AllowFiltering = FilterUIType.None;
				XamGridHelpers.ClearAllXamGridFilters(xamGrid);
			}
		}		
		
		/// <summary>
		/// Saves a changed header-visibility value into ViewSettings the same way the me-filter is
		/// saved: create the settings if missing, then insert or update based on EntityId.
		/// </summary>
		private void OnIsHeaderVisiblePropertyChanged( object sender, EventArgs e )
		{
			if( !( sender is XamGrid xamGrid ) )
			{
				return;
			}

			if( xamGrid.DataContext is UserStoryBoardStateViewModel
				&& ApplicationService.ActiveUser != null )
			{
				UserStoryBoardStateViewModel viewModel = (UserStoryBoardStateViewModel)( xamGrid ).DataContext;
				UserStoryBoardPaneModel model = (UserStoryBoardPaneModel)viewModel.ParentViewModel;
				if( model.ViewSettings == null )
				{
					model.ViewSettings = new UserStoryBoardInstanceSettingsViewModel();
					model.ViewSettings.InitNew( ApplicationService.ActiveUser.EntityId );
					model.ViewSettings.ViewUuid = model.ActivityUuid.ToString();
				}

				var newValue = XamGridExtension.GetIsHeaderVisible( xamGrid );
				if( model.ViewSettings.GridHeadersExpanded != newValue )
				{
					model.ViewSettings.GridHeadersExpanded = newValue;

					if( model.ViewSettings.EntityId == null )
					{
						ViewModelService.InsertViewModel(model.ViewSettings);
					}
					else 
					{
						ViewModelService.UpdateViewModel( model.ViewSettings );
					}
				}
			}
		}

		/// <summary>
		/// Called by the column administrator for each column it adds. The key is matched
		/// case-insensitively, so "Name" at level 0 gets a minimum of 210, while the same key at
		/// level 1, or any other key, gets 40.
		/// </summary>
		private void ColumnsAdministratorColumnAdded( XamGridUnboundEditableColumn column, int level )
		{
			column.MinimumWidth = level == 0 && column.Key.ToLower() == "name" ? 210 : 40;
			column.HorizontalContentAlignment = HorizontalAlignment.Left;
			column.IsResizable = true;
			column.IsSummable = false;
		}

		/// <summary>
		/// Stores the resolved width of each resized column in the pane model and persists
		/// ViewSettings. It then reloads _keyWidthDictionary from the model and pushes the widths
		/// to the other grids. Any exception, including a null WidthResolved, is swallowed, which
		/// leaves the grid at the width the user dragged.
		/// </summary>
		private void RequirementsBacklogViewGridOnColumnResized( object sender, ColumnResizedEventArgs e )
		{
			try
			{
				if( !( sender is XamGrid xamGrid ) )
				{
					return;
				}

				if( !(xamGrid.DataContext is UserStoryBoardStateViewModel viewModel) || ApplicationService.ActiveUser == null )
				{
					return;
				}

				if( !(viewModel.ParentViewModel is UserStoryBoardPaneModel model))
				{
					return;
				}

				if( model.ViewSettings == null )
				{
					model.ViewSettings = new UserStoryBoardInstanceSettingsViewModel();
					model.ViewSettings.InitNew( ApplicationService.ActiveUser.EntityId );
					model.ViewSettings.ViewUuid = model.ActivityUuid.ToString();
				}

				foreach( var xamGridColumn in e.Columns )
				{
					model.SetColumnWidth( xamGridColumn.WidthResolved.Value, xamGridColumn.Key );
				}

				if( model.ViewSettings.EntityId == null )
				{
					ViewModelService.InsertViewModel( model.ViewSettings );
				}
				else
				{
					ViewModelService.UpdateViewModel( model.ViewSettings );
				}

				_keyWidthDictionary = model.GetColumnWidths();
				UpdateAllXamGridColumnWidths( xamGrid );
			}
			catch( Exception )
			{
			}
		}

		/// <summary>
		/// Reads widths from the pane model reached through MaxSourceSizeElement's DataContext, not
		/// through the grid. The source grid is skipped because it already shows the new widths.
		/// Columns with no stored width keep their current one. Each stored value is applied as a
		/// non-star width.
		/// </summary>
		private void UpdateAllXamGridColumnWidths( XamGrid xamGrid )
		{
			var itemsControl = MaxSourceSizeElement;
			if( itemsControl == null )
			{
				return;
			}

			if(!(itemsControl.DataContext is UserStoryBoardPaneModel resultModel))
			{
				return;
			}

			foreach( var grid in containedXamGrids )
			{
				if(!grid.Equals(xamGrid))
				{
					var keysToWidths = resultModel.GetColumnWidths();
					foreach( var column in grid.Columns.Cast<Column>() )
					{
						keysToWidths.TryGetValue( column.Key, out double? value );
						if( value != null )
						{
							column.Width = new ColumnWidth( (double)value, false );
						}
					}
				}
			}
		}

		/// <summary>
		/// Records a canceled edit on the cell so that GridCellExitedEditMode, which runs next, can
		/// reload the row instead of saving it.
		/// </summary>
		private void GridCellExitingEditMode( object sender, ExitEditingCellEventArgs e )
		{
			if(!( sender is XamGrid xamGrid ))
			{
				return;
			}

			if( !xamGrid.IsVisible )
			{
				// exit-edit-mode-handling below makes no sense for an invisible (background tab) grid.
				return;
			}

			if( e.EditingCanceled && e.Cell is XamGridEditableCell editableCell )
			{
				editableCell.IsCancelPending = true;
			}
		}

		/// <summary>
		/// Grids that are not visible are skipped here as well, so a pending cancel flag set
		/// elsewhere is left untouched.
		/// </summary>
		private void GridCellExitedEditMode( object sender, CellExitedEditingEventArgs e )
		{
			if(!( sender is XamGrid xamGrid ) || !xamGrid.IsVisible )
			{
				return;
			}

			// Filter row cells hold filter text, not a value of the board item.
			if( e.Cell is FilterRowCell )
			{
				return;
			}

			// A canceled edit reloads the row, dropping the edited value, and saves nothing.
			if( e.Cell is XamGridEditableCell editableCell && editableCell.IsCancelPending )
			{
				editableCell.IsCancelPending = false;
				ViewModelService.RefreshViewModel( (ViewModel)editableCell.Row.Data, 0, false );
				return;
			}

			// Every other finished edit is saved to the board item of the row.
			if( e.Cell.Row.Data is ViewModel viewModel )
			{
				SaveUserStoryBoardItem( viewModel );
			}
		}

		/// <summary>
		/// Runs the board service's save operation. The row's view model is passed as the context
		/// and as the only item of the first list, and the second list is empty.
		/// </summary>
		private static void SaveUserStoryBoardItem( ViewModel viewModel )
		{
			ViewModelService.ExecuteOperation( UserStoryBoardServiceServiceId, "SaveUserStoryBoardItem", viewModel, new[] { viewModel }, Enumerable.Empty<ViewModel>() );
		}

		/// <summary>
		/// Applies saved widths to the new layout's columns, then fixed overrides for two keys.
		/// Because the overrides come after the saved widths, they take precedence. It then appends
		/// a star-width Fill column and a 35-pixel button column fixed on the right, and hooks the
		/// layout's collection so Fill is moved back to the end when columns are added.
		/// </summary>
		private void OnColumnLayoutAssigned( object sender, ColumnLayoutAssignedEventArgs e )
		{
			if( !( sender is XamGrid xamGrid ) )
			{
				return;
			}

			var columnsInLayout = e.ColumnLayout.Columns;
			var existingColumns = xamGrid.Columns.DataColumns;

			// With no active user, the widths already held in _keyWidthDictionary are used. The
			// casts throw if the grid's DataContext is not a board state.
			if( ApplicationService.ActiveUser != null )
			{
				UserStoryBoardStateViewModel viewModel = (UserStoryBoardStateViewModel)( xamGrid ).DataContext;
				UserStoryBoardPaneModel model = (UserStoryBoardPaneModel)viewModel.ParentViewModel;
				_keyWidthDictionary = model.GetColumnWidths();
			}

			// adjust column widths
			foreach( var columnInLayout in columnsInLayout )
			{
				// Layout entries that are not Column instances have no width to set and are
				// skipped.
				if( columnInLayout != null && columnInLayout as Column != null )
				{
					var columnInLayout1 = (Column)columnInLayout;
					_keyWidthDictionary.TryGetValue( columnInLayout1.Key, out var value );
					if( value != null )
					{
						columnInLayout1.Width = new ColumnWidth( (double)value, false );
					}

					// Example: a saved RequirementName width of 300 is set first, then replaced by
					// a star width of 70.
					if( columnInLayout1.Key == "RequirementName" )
					{
						columnInLayout1.Width = new ColumnWidth( 70, true );
					}
					else if( columnInLayout1.Key == "AssociatedProjectUsersFormatted" )
					{
						columnInLayout1.Width = new ColumnWidth( 200, false );
					}
				}
			}

			// fill column at end:

			const string fillColumnName = "Fill";
			// The star width of 1 lets this read-only column take up any horizontal space left
			// over by the others.
			var fillColumn = new UnboundColumn
			{
				Key = fillColumnName,
				HeaderText = " ",
				Width = new ColumnWidth( 1.0, true ),
				CellStyle = _cellControlStyle,
				ItemTemplate = _fillColumnCellTemplate,
				IsFixable = false,
				IsReadOnly = true,
				IsResizable = false,
				IsSortable = false,
				IsSummable = false,
				IsGroupable = false,
				IsMovable = false,
			};

			const string actionsColumnName = "Action";
			var actionsColumn = new XamGridButtonColumn
			{
				Key = actionsColumnName,
				HeaderText = " ",
				Width = new ColumnWidth( 35, false ),
				CellStyle = _cellControlStyle,
				IsFixed = FixedState.Right,
				HorizontalContentAlignment = HorizontalAlignment.Center,
				ItemStyle = _actionColumnButtonStyle,
				Content = _actionColumnButtonTemplate,
				IsFixable = false,
				IsReadOnly = true,
				IsResizable = false,
				IsSortable = false,
				IsSummable = false,
				IsGroupable = false,
				IsMovable = false,
			};
			actionsColumn.Click += ExecuteButtonAction;

			// Each key is checked against the grid's existing data columns, so a layout that
			// already has Fill or Action does not get a second one.
			if( existingColumns.All( c => c.Key != fillColumn.Key ) )
			{
				columnsInLayout.Add( fillColumn );
			}

			if( existingColumns.All( c => c.Key != actionsColumn.Key ) )
			{
				columnsInLayout.Add( actionsColumn );
			}

			// Removing before adding keeps one handler when a layout is assigned more than once.
			columnsInLayout.CollectionChanged -= OnColumnsCollectionChanged;
			columnsInLayout.CollectionChanged += OnColumnsCollectionChanged;
		}

		/// <summary>
		/// On each Add, moves Fill to the last position. Example: [A, Fill, B] after B is added
		/// gives index 1, which is less than 2, so the result is [A, B, Fill]. The handler is
		/// detached during the move because RemoveAt and Add raise CollectionChanged again and
		/// would call it recursively.
		/// </summary>
		private void OnColumnsCollectionChanged( object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e )
		{
			if( !( sender is ColumnBaseCollection columnBaseCollection ) )
			{
				return;
			}

			if( e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Add )
			{
				return;
			}

			columnBaseCollection.CollectionChanged -= OnColumnsCollectionChanged;

			var columnsInLayout = columnBaseCollection.ColumnLayout.Columns;

			// ensure fill column stays at correct place
			int indexOfFillColumn = columnsInLayout.ToList().FindIndex( c => c.Key == "Fill" );
			if( indexOfFillColumn != -1
				&& indexOfFillColumn < columnsInLayout.Count - 1 )
			{
				var columnToMove = columnsInLayout[indexOfFillColumn] as Column;
				columnsInLayout.RemoveAt( indexOfFillColumn );
				columnsInLayout.Add( columnToMove );
			}

			columnBaseCollection.CollectionChanged += OnColumnsCollectionChanged;
		}

		private void OnColumnSorted( object sender, SortedColumnEventArgs e )
		{
			var xamGrid = sender as XamGrid;
			UpdateSortExpressions( xamGrid, false );
		}

		/// <summary>
		/// Sets an ascending RequirementName sort only when isInitialSort is true, the grid holds a
		/// board state, the grid has that column, and no column is sorted yet. This keeps any sort
		/// that is already in place.
		/// </summary>
		private void UpdateSortExpressions( XamGrid xamGrid, bool isInitialSort )
		{
			if( xamGrid == null )
			{
				return;
			}

			if( !isInitialSort )
			{
				return;
			}

			if( !( xamGrid.DataContext is UserStoryBoardStateViewModel ) )
			{
				return;
			}

			var requirementNameColumn = xamGrid.Columns.FirstOrDefault( c => c.Key == "RequirementName" ) as Column;
			if( requirementNameColumn == null )
			{
				return;
			}

			if( xamGrid.SortingSettings.SortedColumns.Any() )
			{
				return;
			}

			xamGrid.SortingSettings.FirstSortDirection = SortDirection.Ascending;
			xamGrid.SortingSettings.SortedColumns.Add( requirementNameColumn );
		}

		private void OnCellControlAttached( object sender, CellControlAttachedEventArgs e )
		{
		}

		private void OnColumnSorting( object sender, SortingCancellableEventArgs e )
		{
		}

		/// <summary>
		/// Cancels editing for requirement rows whose RequirementId lacks write access. Filter
		/// rows, rows holding other data, and requirements with a null RequirementId may still be
		/// edited.
		/// </summary>
		private void GridOnCellEnteringEditMode( object sender, BeginEditingCellEventArgs e )
		{
			var cell = e.Cell;
			if( cell == null )
			{
				return;
			}

			var row = cell.Row;
			if( row == null )
			{
				return;
			}

			// filter, etc.
			if( row is FilterRow )
			{
				return;
			}

			var requirement = row.Data as UserStoryBoardRealizeRequirementViewModel;
			if( requirement == null )
			{
				return;
			}

			if(requirement.RequirementId != null && !requirement.RequirementId.HasWriteAccessKind())
			{
				e.Cancel = true;
			}
		}

		private void GridOnCellEnteredEditMode( object sender, EditingCellEventArgs e )
		{
		}

		private void ExecuteButtonAction( object sender, XamGridButtonColumnClickEventArgs e )
		{
			if( !( sender is XamGridButtonColumn xamGridButtonColumn ) )
			{
				return;
			}

			if( !( e.RowData is ViewModel viewModel ) )
			{
				return;
			}
		}

		/// <summary>
		/// Opening builds the popup first. If OpenNavigationPopup returns false because it
		/// navigated straight to the only view, or had nothing to build, the flag stays false.
		/// Closing just flips the flag.
		/// </summary>
		private void BackwardNavigationArrowButton_Click( object sender, RoutedEventArgs e )
		{
			if( !IsBackwardNavigationPopupVisible )
			{
				// prepare popup with views and commands
				if( !OpenNavigationPopup() )
					return;
			}

			IsBackwardNavigationPopupVisible = !IsBackwardNavigationPopupVisible;
		}

		/// <summary>
		/// With exactly one command, it shows that command's view directly and returns false. With
		/// none, it builds a disabled button carrying a localized message. With several, it builds
		/// one left-aligned button per command. It returns true only when popup content was built,
		/// and false when the presenter or the view model is missing.
		/// </summary>
		private bool OpenNavigationPopup()
		{
			var popup = BackwardNavigationPopup;
			var contentPresenter = BackwardNavigationPopupContentPresenter;
			var context = DataContext as ViewModel;
			if( contentPresenter == null || context == null )
			{
				return false;
			}

			var commands = GetCommands( context );
			if( commands.Count() == 1 )
			{
				// only one view is available: go to target instruction view
				var cmd = commands.Single() as DynamicProceedToNextViewCmd;
				var viewModel = cmd.QueryViewModelToProceedAction( context );
				cmd.ShowView( viewModel );
				return false;
			}
			else
			{
				var panel = new StackPanel();
				if( !commands.Any() )
				{
					// The localization key is built from the class name, giving
					// "UserStoryBoardPane_NoViewsAvailable".
					var button = new Button { Content = LocalizationManager.Instance.Localize( $"{nameof(UserStoryBoardPane)}_NoViewsAvailable" ), Style = Application.Current.TryFindResource( Styles.FlatWhiteButtonStyle ) as Style, IsEnabled = false };
					panel.Children.Add( button );
				}
				else
				{
					foreach ( var command in commands )
					{
						var button = new Button {Content = command.Name};
						button.Style = Application.Current.TryFindResource( Styles.FlatWhiteButtonStyle ) as Style;
						button.Command = new ViewCommand( command, button );
						button.HorizontalContentAlignment = HorizontalAlignment.Left;
						panel.Children.Add( button );
					}
				}
				contentPresenter.Content = panel;
				// StaysOpen false lets an outside click close the popup, and Placement Mouse opens
				// it at the pointer.
				popup.StaysOpen = false;
				popup.Placement = PlacementMode.Mouse;
			}

			return true;
		}
		
		private IEnumerable<DynamicViewModelCommand> GetCommands( ViewModel context )
		{
			// Asks the navigation service for the open-view commands of the pane's entity in the
			// ParentTarget relationship. The out model is discarded.
			return BacklogNavigationService.GetCvtOpenViewCommands( context, context.EntityId, BacklogNavigationService.ContextRelationship.ParentTarget, out AvailableCustomizedViewTypesModel availableCvtModel );
		}
		
		/// <summary>
		/// Filter for the FilteredRequirements view. Everything is accepted while the me-filter on
		/// ViewMainContainer is off. While it is on, only requirements with an associated project
		/// user equal to ActiveUser's EntityId (compared ignoring version) are accepted, and items
		/// that are not requirements are rejected.
		/// </summary>
		private void ApplyMeFilterIfActive( object sender, FilterEventArgs e )
		{
			if( !( sender is CollectionViewSource ) )
			{
				e.Accepted = true;
				return;
			}

			if( !( (bool)ViewMainContainer.GetValue( XamGridExtension.IsMeFilterActiveProperty ) ) )
			{
				e.Accepted = true;
				return;
			}

			var requirement = e.Item as UserStoryBoardRealizeRequirementViewModel;
			if( requirement != null )
				e.Accepted = requirement.AssociatedProjectUsers.Any( user => user.DatabaseUserId.EqualsIgnoreVersion( ActiveUser.EntityId ) );
			else
				e.Accepted = false;
		}

		/// <summary>
		/// Clears isAnyRowSelected when there is no active cell control. Otherwise it deselects
		/// cells in the other grids, so the selection sits in one grid, and updates the available
		/// states for the active row's requirement. A Fill cell's DataContext is an
		/// UnboundColumnDataContext, so its requirement is taken from RowData instead.
		/// </summary>
		private void XamGridActiveCellChanged( object sender, EventArgs e )
		{
			if( !( sender is XamGrid xamGrid ) )
			{
				return;
			}

			var viewModel = xamGrid.DataContext as UserStoryBoardStateViewModel;
			if( viewModel == null )
			{
				return;
			}

			var parentViewModel = viewModel.ParentViewModel as UserStoryBoardPaneModel;
			if( parentViewModel == null )
			{
				return;
			}

			if( xamGrid.ActiveCell == null || xamGrid.ActiveCell.Control == null )
			{
				parentViewModel.isAnyRowSelected = false;
				return;
			}

			XamGridHelpers.DeselectOtherXamGridCells( xamGrid, containedXamGrids );

			var isActiveCellRequirement = xamGrid.ActiveCell.Control.DataContext as UserStoryBoardRealizeRequirementViewModel;
			var unboundCell = xamGrid.ActiveCell.Control.DataContext as UnboundColumnDataContext;
			if( unboundCell != null && unboundCell.ColumnKey.Equals( "Fill" ) )
			{
				var lastSelectedRequirement = unboundCell.RowData as UserStoryBoardRealizeRequirementViewModel;
				parentViewModel.UpdateAvailableStates( new List<UserStoryBoardRealizeRequirementViewModel> { lastSelectedRequirement } );
				return;
			}

			if( isActiveCellRequirement == null )
			{
				return;
			}

			parentViewModel.UpdateAvailableStates( new List<UserStoryBoardRealizeRequirementViewModel> { isActiveCellRequirement } );
		}

		private void XamGridPreviewMouseDoubleClick( object sender, MouseButtonEventArgs e )
		{
			XamGridHelpers.ExecuteDefaultCommandOnNameColumn( sender, e );
		}

		/// <summary>
		/// Runs ScrollToTop at ContextIdle priority, after queued work of higher priority such as
		/// layout, so the scroll applies to the laid-out content.
		/// </summary>
		private void ScrollViewer_Loaded( object sender, RoutedEventArgs e )
		{
			var scrollViewer = sender as ScrollViewer;
			if( scrollViewer == null )
			{
				return;
			}

			this.Dispatcher.Invoke( () =>
			{
				scrollViewer.ScrollToTop();
			}, DispatcherPriority.ContextIdle );
		}
	}
}
