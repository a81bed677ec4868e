/*
 * Code-behind for a view that hosts several Infragistics XamGrids, one per backlog package, split
 * into a source list and a target list by each package's IsSourceBacklog flag. When a grid loads,
 * it is registered once and given an unbound column administrator with saved column widths, saved
 * grouping and an initial RelativeRanking sort. It is also wired to edit, sort, selection and
 * bar-visibility handlers. Column resizes, grouping changes and header visibility are written into
 * settings view models and saved through ViewModelService.ExecuteOperation. Widths and sorts are
 * mirrored across the grids of the same side, and item or collection changes call InvalidateData
 * so grouping and sorting are worked out again. Culture changes arrive as weak events and update
 * the language of the source grids only.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using Infragistics.Controls.Grids;
using Infragistics.Windows.Editors;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Windows.Controls.Primitives;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Helpers;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Infragistics.Collections;
using Infragistics.Controls.Grids.Primitives;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Services;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Extensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Extensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Resources.Views
{
    public partial class DomainBacklogView : IWeakEventListener
    {
        /// <summary>
        /// Resources are looked up once, from application-level resources. TryFindResource returns
        /// null for a missing key and the as-cast gives null for a resource of another type, so a
        /// column built from these fields then gets no style or template.
        /// </summary>
        private readonly Style _cellControlStyle;
        private readonly Style _actionColumnButtonStyle;
        private DataTemplate _actionColumnButtonTemplate;
        private Style _stateColumnDisplayStyle;
        private Style _stateColumnEditorStyle;
        private DataTemplate _fillColumnCellTemplate;

        /* MARK: - Class Initialization */
        public DomainBacklogView()
        {
            // Builds the XAML-defined tree, including the named elements ViewMainContainer and
            // MaxSourceSizeElement that the handlers below use.
            InitializeComponent();

            // Culture notifications come back through ReceiveWeakEvent, which forwards them to
            // OnCultureChanged.
            CultureChangedEventManager.AddListener(LocalizationManager.Instance, this);

            _cellControlStyle = Application.Current.TryFindResource("CellControlStyle") as Style;
            _actionColumnButtonStyle = Application.Current.TryFindResource("BacklogActionColumnButtonStyle") as Style;
            _actionColumnButtonTemplate = Application.Current.TryFindResource("BacklogActionColumnButtonContentTemplate") as DataTemplate;
            _stateColumnDisplayStyle = Application.Current.TryFindResource("StateColumnDisplayStyle") as Style;
            _stateColumnEditorStyle = Application.Current.TryFindResource("StateColumnEditorStyle") as Style;
            _fillColumnCellTemplate = Application.Current.TryFindResource("FillColumnCellTemplate") as DataTemplate;
        }

        

        /* MARK: - Window Methods */
        Dictionary<string, XamGridColumnFeatures> _columnFeatureMapping;
        /// <summary>
        /// One handler per grid, so the same delegate instance is used for every += and -=. A new
        /// lambda built at each call would not compare equal to the one subscribed, and the
        /// unsubscribe would have no effect.
        /// </summary>
        private readonly Dictionary<XamGrid, PropertyChangedEventHandler> _itemPropertyChangedHandlers = new Dictionary<XamGrid, PropertyChangedEventHandler>();

        /// <summary>
        /// Returns the cached handler for this grid, or creates one that forwards the item's change
        /// together with the grid and stores it for later calls.
        /// </summary>
        private PropertyChangedEventHandler GetItemPropertyChangedHandler(XamGrid xamGrid)
        {
            PropertyChangedEventHandler handler;
            if (!_itemPropertyChangedHandlers.TryGetValue(xamGrid, out handler))
            {
                handler = (s, args) => Item_PropertyChanged(xamGrid, s, args);
                _itemPropertyChangedHandlers[xamGrid] = handler;
            }
            return handler;
        }

        /// <summary>
        /// Runs for every Loaded event of a backlog grid. It sets each grid up once: registration,
        /// column administrator, event handlers, bar and header watchers, and item change tracking.
        /// </summary>
        private void XamGridOnLoaded(object sender, RoutedEventArgs e)
        {
            XamGrid xamGrid = sender as XamGrid;
            if (xamGrid == null) return;
            // The cast expects a RequirementsBacklogPackageViewModel; a null DataContext ends the
            // setup before the grid is registered.
            RequirementsBacklogPackageViewModel viewModel = (RequirementsBacklogPackageViewModel)xamGrid.DataContext;
            if (viewModel == null) return;

            /* Column Features */
            _columnFeatureMapping = XamGridHelpers.GetCommonXamGridFeatureMapping();
            // The mapping above is refreshed even when this grid was already set up, because it is
            // fetched before this check.
            if (sourceXamGrids.Contains(xamGrid) || targetXamGrids.Contains(xamGrid)) return;

            // Each grid is registered once, in the source list or the target list. The check above
            // returns when Loaded is raised again for the same grid.
            if (viewModel.IsSourceBacklog)
            {
                sourceXamGrids.Add(xamGrid);
            }
            else
            {
                targetXamGrids.Add(xamGrid);
            }

            // The parent is cast to DomainBacklogViewModel; it supplies the column configuration
            // shared by all grids and the view-level settings.
            DomainBacklogViewModel parentViewModel = (DomainBacklogViewModel)viewModel.ParentViewModel;
            // Saved widths for this package, passed to the administrator so the columns open at
            // the width the user last set.
            Dictionary<string, double?> columnWidths = viewModel.GetColumnWidths();

            /* Grouping */
            RequirementsBacklogPackageSettingsViewModel settings = viewModel.ViewSettings;
            // Grouping round-trips through a comma-separated string: saved "State,Owner" splits
            // into ["State", "Owner"], and null settings leave an empty list, so the grid opens
            // ungrouped.
            string[] groupByColumns = Array.Empty<string>();
            if (settings != null && settings.GroupByColumnSettings != null)
            {
                groupByColumns = settings.GroupByColumnSettings.Split(new char[] { ',' });
            }

            /* XamGrid Administrator */
            XamGridUnboundAdministrator<XamGridUnboundEditableColumn> administrator = new XamGridUnboundAdministrator<XamGridUnboundEditableColumn>(xamGrid)
            {
                IsHierarchical = false,
                ColumnsConfiguration = parentViewModel.GridColumns,
                ColumnKeyToFeatureMapping = _columnFeatureMapping,
                InitialSortedColumnKey = "RelativeRanking",
                InitialSortDirection = SortDirection.Ascending,
                ColumnWidths = columnWidths,
                GroupedColumns = groupByColumns.ToList(),
                SetDefaultSort = (grid, areColumnsLoaded) => UpdateSortExpressions(xamGrid, areColumnsLoaded)
            };
            // Each column the administrator creates gets its width limits and alignment in
            // ColumnsAdministratorColumnAdded.
            administrator.ColumnAdded += ColumnsAdministratorColumnAdded;

            /* XamGrid Event Handlers */
            xamGrid.ActiveCellChanged += XamGridActiveCellChanged;
            // Double-click is handled in the preview phase, before the grid's own handling of the
            // click.
            xamGrid.PreviewMouseDoubleClick += XamGridPreviewMouseDoubleClick;

            /* Keyboard Events */
            xamGrid.PreviewKeyDown += XamGridKeyboardNavigationExtension.FlatXamGridOnKeyDown;

            // AddValueChanged reports changes of these attached properties on this grid instance;
            // each handler gets the grid as sender.
            DependencyPropertyDescriptor groupingBarPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(XamGridExtension.IsGroupingBarVisibleProperty, typeof(XamGrid));
            if (groupingBarPropertyDescriptor != null)
            {
                groupingBarPropertyDescriptor.AddValueChanged(xamGrid, OnIsGroupingBarVisibleChanged);
            }

            DependencyPropertyDescriptor filterBarPropertyDescriptor =
                DependencyPropertyDescriptor.FromProperty(XamGridExtension.IsFilterBarVisibleProperty, typeof(XamGrid));
            if (filterBarPropertyDescriptor != null)
            {
                filterBarPropertyDescriptor.AddValueChanged(xamGrid, OnIsFilterBarVisibleChanged);
            }

            DependencyPropertyDescriptor headerPropertyDescriptor =
                DependencyPropertyDescriptor.FromProperty(XamGridExtension.IsHeaderVisibleProperty, typeof(XamGrid));
            if (headerPropertyDescriptor != null)
            {
                headerPropertyDescriptor.AddValueChanged(xamGrid, OnIsHeaderVisiblePropertyChanged);
                // Restores the saved header state on ViewMainContainer, not on the single grid,
                // and only while a user is signed in and view settings exist.
                if (ApplicationService.ActiveUser != null && parentViewModel.ViewSettings != null)
                {
                    ViewMainContainer.SetValue(XamGridExtension.IsHeaderVisibleProperty, parentViewModel.ViewSettings.GridHeadersExpanded);
                }
            }

            // This pair brackets a cell edit so that Item_PropertyChanged can delay its refresh
            // until the edit has finished.
            xamGrid.CellExitingEditMode += XamGrid_CellExitingEditMode;
            xamGrid.CellExitedEditMode += XamGrid_CellExitedEditMode;


            if (viewModel != null && viewModel.SubElements != null)
            {
                // The lambda keeps the grid, so adds and removes in this package update the item
                // subscriptions of the right grid.
                viewModel.SubElements.CollectionChanged += (s, args) => Rows_BacklogItemsCollectionChanged(xamGrid, s, args);
            }

            // Items already in the package get the cached handler; new items are handled in
            // Rows_BacklogItemsCollectionChanged under the same GroupBySettings check.
            if (xamGrid.GroupBySettings != null)
            {
                foreach (ViewModel item in viewModel.SubElements)
                {
                    item.PropertyChanged += GetItemPropertyChangedHandler(xamGrid);
                }
            }
        }

        /// <summary>
        /// Keeps item subscriptions in step with the package's collection: Add subscribes new
        /// items, Remove unsubscribes old ones, and other actions change no subscription. Then the
        /// grid re-sorts if a sort is active.
        /// </summary>
        private void Rows_BacklogItemsCollectionChanged(XamGrid xamGrid, object sender, NotifyCollectionChangedEventArgs e)
        {
            if(xamGrid == null || xamGrid.GroupBySettings == null) return;

            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                foreach (ViewModel item in e.NewItems)
                {
                    // Removing before adding means an item reported twice still ends up with one
                    // subscription, so it does not trigger two refreshes per change.
                    item.PropertyChanged -= GetItemPropertyChangedHandler(xamGrid);
                    item.PropertyChanged += GetItemPropertyChangedHandler(xamGrid);
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
            {
                foreach (ViewModel item in e.OldItems)
                {
                    item.PropertyChanged -= GetItemPropertyChangedHandler(xamGrid);
                }
            }

            // Data is only invalidated when some column is sorted, so that added rows take their
            // sorted position instead of staying where they were inserted.
            if (xamGrid.SortingSettings != null &&
                xamGrid.SortingSettings.SortedColumns != null &&
                xamGrid.SortingSettings.SortedColumns.Any())
            {
                xamGrid.InvalidateData();
            }
        }


        /// <summary>
        /// True between CellExitingEditMode and CellExitedEditMode. The flag is one field for the
        /// whole view, not one per grid.
        /// </summary>
        bool _isCellExitingEditMode;
        private void XamGrid_CellExitingEditMode(object sender, ExitEditingCellEventArgs e)
        {
            _isCellExitingEditMode = true;
        }

        /// <summary>
        /// Holds the last property reported while a cell was leaving edit mode. It is not cleared
        /// afterwards, so it keeps that value until the next edit reports a change.
        /// </summary>
        string _changedPropertyName;
        private void XamGrid_CellExitedEditMode(object sender, CellExitedEditingEventArgs e)
        {
            _isCellExitingEditMode = false;

            XamGrid xamGrid = sender as XamGrid;
            if(xamGrid == null) return;

            // Example: the grid is grouped by "State" and the user edits a State cell.
            // Item_PropertyChanged records "State" during the exit, and the grid is refreshed so
            // the row moves to its new group. Editing "Name" in the same grid causes no refresh.
            if( !xamGrid.GroupBySettings.GroupByColumns.Select(cur => cur.Key).Contains(_changedPropertyName) ) return;
            
            xamGrid.InvalidateData();
        }

        /// <summary>
        /// Decides whether a change on a row item needs the grid to regroup or re-sort. IsDirty is
        /// ignored, changes during an edit exit are only recorded, RelativeRank always refreshes,
        /// and any other property refreshes only if it is a group-by column.
        /// </summary>
        private void Item_PropertyChanged(XamGrid xamGrid, object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDirty") return;

            // While a cell is exiting edit mode, the refresh is left to
            // XamGrid_CellExitedEditMode, which checks the recorded property once the edit is
            // finished.
            if (_isCellExitingEditMode)
            {
                _changedPropertyName = e.PropertyName;
                return;
            }

            // Rank changes refresh the grid whether or not it is grouped, so the row order follows
            // the new rank.
            if (e.PropertyName == "RelativeRank")
            {
                xamGrid.InvalidateData();
                return;
            }

            List<string> x = (from cur in xamGrid.GroupBySettings.GroupByColumns select cur.Key).ToList();
            if (x.Contains(e.PropertyName))
            {
                xamGrid.InvalidateData();
            }
        }

        /// <summary>
        /// Shows the group-by area at the top, or hides it, to match the attached property. Showing
        /// it also forces headers visible through ViewMainContainer. Cell selection in this grid is
        /// cleared either way.
        /// </summary>
        private void OnIsGroupingBarVisibleChanged(object sender, EventArgs e)
        {
            XamGrid xamGrid = sender as XamGrid;
            if (xamGrid == null) return;

            if ((bool)xamGrid.GetValue(XamGridExtension.IsGroupingBarVisibleProperty))
            {
                xamGrid.GroupBySettings.AllowGroupByArea = GroupByAreaLocation.Top;

                // Sets Headers Visible in grid
                if (!(bool)xamGrid.GetValue(XamGridExtension.IsHeaderVisibleProperty))
                {
                    ViewMainContainer.SetValue(XamGridExtension.IsHeaderVisibleProperty, true);
                }
            }
            else
            {
                xamGrid.GroupBySettings.AllowGroupByArea = GroupByAreaLocation.Hidden;
            }

            XamGridHelpers.DeselectXamGridCells(xamGrid);
        }

        /// <summary>
        /// The filter row is shown at the top and filters per column layout. Turning it on also
        /// forces headers visible; turning it off removes the filter row and clears the grid's
        /// filters.
        /// </summary>
        private void OnIsFilterBarVisibleChanged(object sender, EventArgs e)
        {
            XamGrid xamGrid = sender as XamGrid;
            if (xamGrid == null) return;

            if ((bool)xamGrid.GetValue(XamGridExtension.IsFilterBarVisibleProperty))
            {
                xamGrid.FilteringSettings.AllowFiltering = FilterUIType.FilterRowTop;
                xamGrid.FilteringSettings.FilteringScope = FilteringScope.ColumnLayout;

                // Sets Headers Visible in grid
                if (!(bool)xamGrid.GetValue(XamGridExtension.IsHeaderVisibleProperty))
                {
                    ViewMainContainer.SetValue(XamGridExtension.IsHeaderVisibleProperty, true);
                }
            }
            else
            {
                xamGrid.FilteringSettings.AllowFiltering = FilterUIType.None;
                XamGridHelpers.ClearAllXamGridFilters(xamGrid);
            }
        }

        /// <summary>
        /// Saves the header expanded state for the signed-in user. The DomainBacklogViewModel is
        /// taken from MaxSourceSizeElement's DataContext, not from the grid.
        /// </summary>
        private void OnIsHeaderVisiblePropertyChanged(object sender, EventArgs e)
        {
            XamGrid xamGrid = sender as XamGrid;
            if (xamGrid == null) return;
             

            if (ApplicationService.ActiveUser != null)
            {

                ItemsControl itemsControl = MaxSourceSizeElement;
                if (itemsControl == null) return;
                DomainBacklogViewModel parentViewModel = itemsControl.DataContext as DomainBacklogViewModel;
                if (parentViewModel == null) return;

                // Sets/Updates the ViewSettings of the ParentViewModel
                if (parentViewModel.ViewSettings == null)
                {
                    // Settings are created on first use for this user; the ViewUuid is the view
                    // model's Id, an underscore, then the query Id.
                    parentViewModel.ViewSettings = new ActivityBacklogSettingsViewModel();
                    parentViewModel.ViewSettings.InitNew(ApplicationService.ActiveUser.EntityId);
                    parentViewModel.ViewSettings.ViewUuid = parentViewModel.Id + "_" + parentViewModel.QueryId.Id;
                }

                bool isHeaderVisible = XamGridExtension.GetIsHeaderVisible(xamGrid);

                // Saving only when the value differs means that setting the header to its stored
                // value, as XamGridOnLoaded does, causes no server call.
                if (parentViewModel.ViewSettings.GridHeadersExpanded != isHeaderVisible)
                {
                    // Sets the value and "saves" it to the server
                    parentViewModel.ViewSettings.GridHeadersExpanded = isHeaderVisible;

                    try
                    {
                        ViewModelService.ExecuteOperation(
                            "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.ActivityBacklogService",
                            "SaveActivityBacklogItem",
                            parentViewModel, new[] { parentViewModel },
                            Enumerable.Empty<ViewModel>());
                    }
                    catch (Exception exception)
                    {
                        // A failed save is added to ErrorProvider and not rethrown; the in-memory
                        // setting keeps the new value.
                        ErrorProvider.Instance.AddError(exception);
                    }
                }
            }
        }

        /// <summary>
        /// Example: a column at level 0 whose key is "Name" in any letter case gets a 210 minimum
        /// width; every other column, or "Name" at a deeper level, gets 40.
        /// </summary>
        void ColumnsAdministratorColumnAdded(XamGridUnboundEditableColumn column, int level)
        {
            /* Column Settings */
            column.MinimumWidth = level == 0 && column.Key.ToLower() == "name" ? 210 : 40;
            column.HorizontalContentAlignment = HorizontalAlignment.Left;
            column.IsResizable = true;
            column.IsSummable = false;
        }

        /// <summary>
        /// Any exception from the width update is caught and dropped, so a failed resize never
        /// leaves this handler. It does nothing without a backlog DataContext or a signed-in user.
        /// </summary>
        private void DomainBacklogViewGridOnColumnResized(object sender, ColumnResizedEventArgs e)
        {
            try
            {

                XamGrid xamGrid = sender as XamGrid; // parentXamGrid
                if (xamGrid == null) return;
                RequirementsBacklogPackageViewModel fromViewModel = xamGrid.DataContext as RequirementsBacklogPackageViewModel;
                if (fromViewModel == null) return;
                if (ApplicationService.ActiveUser == null) return;

                UpdateAllXamGridColumnWidths(xamGrid, e);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Mirrors a resize onto every grid on the same side as the resized grid and saves each
        /// grid's settings, one save per grid. Example: widening "Name" to 250 in one source grid
        /// records 250 in every source package and sets a fixed 250 on "Name" in the other source
        /// grids.
        /// </summary>
        private void UpdateAllXamGridColumnWidths(XamGrid xamGrid, ColumnResizedEventArgs e)
        {
            var backlogViewModel = xamGrid.DataContext as RequirementsBacklogPackageViewModel;
            bool isSource = backlogViewModel.IsSourceBacklog;
            List<XamGrid> xamGrids = isSource ? sourceXamGrids : targetXamGrids;

            foreach (XamGrid grid in xamGrids)
            {
                var viewModel = grid.DataContext as RequirementsBacklogPackageViewModel;
                // Settings are created lazily, the same way as in the other handlers, so
                // SetColumnWidth and the save have an object to work on.
                if (viewModel.ViewSettings == null)
                {
                    viewModel.ViewSettings = new RequirementsBacklogPackageSettingsViewModel();
                    viewModel.ViewSettings.InitNew(ApplicationService.ActiveUser.EntityId);
                    viewModel.ViewSettings.ViewUuid = viewModel.Id + "_" + viewModel.QueryId.Id;
                }

                //Set the width
                ColumnBaseCollection columns = grid.Columns;
                
                foreach (Column column in e.Columns)
                {
                    viewModel.SetColumnWidth(column.WidthResolved.Value, column.Key);
                    // The resized grid already shows the new width, so only the other grids get
                    // their column set.
                    if (!grid.Equals(xamGrid))
                    {
                        var gridColumn = (from Column c in columns where c.Key == column.Key select c).FirstOrDefault();
                        gridColumn.Width = new ColumnWidth(column.WidthResolved.Value, false);
                    }
                }

                try
                {
                    ViewModelService.ExecuteOperation(
                        "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.ActivityBacklogService",
                        "SaveActivityBacklogItem",
                        viewModel, new[] { viewModel },
                        Enumerable.Empty<ViewModel>());
                }
                catch (Exception exception)
                {
                    ErrorProvider.Instance.AddError(exception);
                }

            }

        }

        /// <summary>
        /// Saves the grid's new group-by columns in its package settings as a comma-separated
        /// string, which XamGridOnLoaded splits back into a list.
        /// </summary>
        private void DomainBacklogViewGridOnGroupByCollectionChanged(object sender, GroupByCollectionChangedEventArgs e)
        {

            XamGrid xamGrid = sender as XamGrid; // parentXamGrid
            if (xamGrid == null) return;
            RequirementsBacklogPackageViewModel fromViewModel = xamGrid.DataContext as RequirementsBacklogPackageViewModel;
            if (fromViewModel == null) return;
            if (ApplicationService.ActiveUser == null) return;

            RequirementsBacklogPackageViewModel viewModel = xamGrid.DataContext as RequirementsBacklogPackageViewModel;

            // Sets/Updates the ViewSettings of the ViewModel
            if (viewModel.ViewSettings == null)
            {
                viewModel.ViewSettings = new RequirementsBacklogPackageSettingsViewModel();
                viewModel.ViewSettings.InitNew(ApplicationService.ActiveUser.EntityId);
                viewModel.ViewSettings.ViewUuid = viewModel.Id + "_" + viewModel.QueryId.Id;
            }

            // Example: grouping by State then Owner builds "State,Owner". With no grouped columns
            // the loop never runs and null is saved.
            string groupByColumnsString = null;

            for (int i = 0; i < e.NewGroupedColumns.Count; i++)
            {
                string columnKey = i == e.NewGroupedColumns.Count - 1 ? e.NewGroupedColumns[i].Key : e.NewGroupedColumns[i].Key + ",";
                groupByColumnsString += columnKey;
            }

            viewModel.ViewSettings.GroupByColumnSettings = groupByColumnsString;

            try
            {
                ViewModelService.ExecuteOperation(
                    "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.ActivityBacklogService",
                    "SaveActivityBacklogItem",
                    viewModel, new[] { viewModel },
                    Enumerable.Empty<ViewModel>());
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }

        /// <summary>
        /// Filter for a collection view: only package view models flagged as source backlogs pass;
        /// any other item, including null, is rejected.
        /// </summary>
        private void IsSourceFilter(object sender, FilterEventArgs e)
        {
            RequirementsBacklogPackageViewModel vm = e.Item as RequirementsBacklogPackageViewModel;
            if (vm != null && vm.IsSourceBacklog)
            {
                e.Accepted = true;
            }
            else
            {
                e.Accepted = false;
            }
        }

        /* MARK:- Grid Events */
        private void GridCellExitingEditMode(object sender, ExitEditingCellEventArgs e)
        {
            XamGrid xamGrid = sender as XamGrid;
            if (xamGrid == null) return;
            if (!xamGrid.IsVisible) return;

            if (e.EditingCanceled)
            {
                var cell = e.Cell as XamGridEditableCell;
                if (cell != null)
                {
                    cell.IsCancelPending = true;
                }
            }
        }

        /// <summary>
        /// When a cell leaves edit mode, filter-row cells are skipped, a cancelled edit reloads the
        /// row's view model, and any other edit is passed to CommonBacklogHelper.UpdateBacklogItem.
        /// </summary>
        private void GridCellExitedEditMode(object sender, CellExitedEditingEventArgs e)
        {
            XamGrid xamGrid = sender as XamGrid;
            if (xamGrid == null) return;
            if (!xamGrid.IsVisible) return;

            if (e.Cell is FilterRowCell) return;

            if (e.Cell is XamGridEditableCell)
            {
                XamGridEditableCell cell = (XamGridEditableCell)e.Cell;
                // If the refresh throws, the exception is dropped before the return is reached,
                // and the method goes on to UpdateBacklogItem.
                try
                {
                    if (cell.IsCancelPending)
                    {
                        cell.IsCancelPending = false;
                        ViewModelService.RefreshViewModel(cell.Row.Data as ViewModel);
                        return;
                    }
                }
                catch (Exception) { }
            }

            CommonBacklogHelper.UpdateBacklogItem(e.Cell.Control.DataContext);
        }

        /* MARK: - Grid Loading Methods */
        private void OnColumnLayoutAssigned(object sender, ColumnLayoutAssignedEventArgs e)
        {
            XamGrid grid = sender as XamGrid;
            if (grid == null) return;

            ColumnBaseCollection c = e.ColumnLayout.Columns;
            ReadOnlyKeyedColumnBaseCollection<Column> dataColumns = grid.Columns.DataColumns;

            /* FILL COLUMN */
            UnboundColumn fillColumn = new UnboundColumn()
            {
                Key = "Fill",
                HeaderText = " ",
                Width = new ColumnWidth(1, true),
                CellStyle = _cellControlStyle,
                ItemTemplate = _fillColumnCellTemplate,
                IsFixable = false,
                IsReadOnly = true,
                IsResizable = false,
                IsSortable = false,
                IsSummable = false,
                IsGroupable = false,
                IsMovable = false
            };

            /* ACTIONS COLUMN */
            XamGridButtonColumn actionsColumn = new XamGridButtonColumn()
            {
                Key = "Action",
                HeaderText = " ",
                Width = new ColumnWidth(35.0, false),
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
                IsMovable = false
            };
            actionsColumn.Click += ExecuteButtonAction;

            if (dataColumns.All(column => column.Key != fillColumn.Key))
            {
                c.Add(fillColumn);
            }

            if (dataColumns.All(column => column.Key != actionsColumn.Key))
            {
                c.Add(actionsColumn);
            }

            // Detaching before attaching keeps a single subscription when a layout is assigned
            // again.
            c.CollectionChanged -= OnColumnsCollectionChanged;
            c.CollectionChanged += OnColumnsCollectionChanged;
        }

        /// <summary>
        /// Keeps "Fill" as the last column whenever columns are added. Example: [Name, Fill,
        /// Action, State] after State is added becomes [Name, Action, State, Fill].
        /// </summary>
        private void OnColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ColumnBaseCollection c = sender as ColumnBaseCollection;
            if (c == null) return;
            if (e.Action != NotifyCollectionChangedAction.Add) return;

            // Detached during the move so that the RemoveAt and Add below do not run this handler
            // again.
            c.CollectionChanged -= OnColumnsCollectionChanged;

            ColumnBaseCollection columnBaseCollection = c.ColumnLayout.Columns;

            List<ColumnBase> x = columnBaseCollection.ToList();
            int fillIndex = x.FindIndex(column => column.Key == "Fill");

            if (fillIndex != -1 && fillIndex < columnBaseCollection.Count - 1)
            {
                Column col = columnBaseCollection[fillIndex] as Column;
                columnBaseCollection.RemoveAt(fillIndex);
                columnBaseCollection.Add(col);
            }
            
            c.CollectionChanged += OnColumnsCollectionChanged;
        }

        /* MARK: - Methods */
        List<XamGrid> sourceXamGrids = new List<XamGrid>();
        List<XamGrid> targetXamGrids = new List<XamGrid>();
        List<XamGrid> sortingXamGrids = new List<XamGrid>();

        /// <summary>
        /// Passed by reference to SynchronizeXamGridSort, so the helper can change it between
        /// calls.
        /// </summary>
        bool _changeAllGridsSorting = true;

        /// <summary>
        /// Passes a sort made in one grid to SynchronizeXamGridSort with all grids on the same
        /// side, using UpdateSortExpressions as the callback.
        /// </summary>
        private void OnColumnSorted(object sender, SortedColumnEventArgs e)
        {
            XamGrid xamGrid = sender as XamGrid;
            if (xamGrid == null) return;

            RequirementsBacklogPackageViewModel backlogViewModel = xamGrid.DataContext as RequirementsBacklogPackageViewModel;
            List<XamGrid> xamGrids = backlogViewModel.IsSourceBacklog ? sourceXamGrids : targetXamGrids;
            XamGridHelpers.SynchronizeXamGridSort(xamGrid, xamGrids, sortingXamGrids, UpdateSortExpressions, ref _changeAllGridsSorting);
        }

        /// <summary>
        /// Accepts a grid whose DataContext is either a package or the DomainBacklogViewModel. In
        /// the second case it uses the first source backlog, and Enumerable.First throws if there
        /// is none.
        /// </summary>
        private void UpdateSortExpressions(XamGrid xamGrid, bool isInitialSort)
        {
            if (xamGrid == null) return;
            DomainBacklogViewModel parentViewModel = xamGrid.DataContext as DomainBacklogViewModel;

            RequirementsBacklogPackageViewModel viewModel = xamGrid.DataContext as RequirementsBacklogPackageViewModel;

            if (viewModel == null && parentViewModel != null)
            {
                viewModel = parentViewModel.DomainBacklogs.First(b => b.IsSourceBacklog);
            }

            XamGridHelpers.UpdateRelativeRankSort(xamGrid, viewModel, isInitialSort);
        }

        private void OnColumnSorting(object sender, SortingCancellableEventArgs e)
        {

        }

        private void OnCellControlAttached(object sender, CellControlAttachedEventArgs e)
        {
        }

        private void GridOnCellEnteringEditMode(object sender, BeginEditingCellEventArgs e)
        {
            
        }

        private void GridOnCellEnteredEditMode(object sender, EditingCellEventArgs e)
        {
            
        }

        /* MARK:- Button Column Handlers */
        private void ExecuteButtonAction(object sender, XamGridButtonColumnClickEventArgs e)
        {
            // Only clicks raised by a button column are handled.
            if (!(sender is XamGridButtonColumn))
            {
                return;
            }

            ViewModel selectedViewModel = e.RowData as ViewModel;
        }

        /// <summary>
        /// Gives the expander a function that fetches open-view commands for the item's entity,
        /// with the AssignedTo relationship. The fetch runs each time the expander calls the
        /// function, not when it is initialized.
        /// </summary>
        private void BacklogExpanderControl_Initialized(object sender, EventArgs e)
        {
            BacklogExpanderControl expander = sender as BacklogExpanderControl;
            if (expander == null)
            {
                return;
            }
            else
            {
                ViewModel context = expander.DataContext as ViewModel;
                if (context == null)
                {
                    return;
                }

                AvailableCustomizedViewTypesModel availableCvtModel = null;
                // The model is captured by the closure; each call fills it anew.
                expander.GetNextOpenViewCommands = () =>
                {
                    //Get the OpenView commands from the cvt model
                    return BacklogNavigationService.GetCvtOpenViewCommands(context.ParentViewModel, context.EntityId, BacklogNavigationService.ContextRelationship.AssignedTo, out availableCvtModel);
                };
            }
        }

        /// <summary>
        /// Keeps a single active selection across the view: cells in every other source and target
        /// grid are deselected. The parent then receives the row's view model for
        /// UpdateRowsAlternativeSelection.
        /// </summary>
        private void XamGridActiveCellChanged(object sender, System.EventArgs e)
        {
            XamGrid xamGrid = sender as XamGrid;
            if (xamGrid == null) return;
            ViewModel xamGridViewModel = xamGrid.DataContext as ViewModel;
            if (xamGridViewModel == null) return;
            DomainBacklogViewModel parentViewModel = xamGridViewModel.ParentViewModel as DomainBacklogViewModel;
            if (parentViewModel == null) return;
            if (xamGrid.ActiveCell == null || xamGrid.ActiveCell.Control == null) return;

            XamGridHelpers.DeselectOtherXamGridCells(xamGrid, sourceXamGrids);
            XamGridHelpers.DeselectOtherXamGridCells(xamGrid, targetXamGrids);

            ViewModel selectedModel = xamGrid.ActiveCell.Control.DataContext as ViewModel;

            parentViewModel.UpdateRowsAlternativeSelection(parentViewModel, selectedModel);
        }

        private void XamGridPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            XamGridHelpers.ExecuteDefaultCommandOnNameColumn(sender, e);
        }

        /// <summary>
        /// Only CultureChangedEventManager notifications are handled and answered with true; any
        /// other manager gets false.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(CultureChangedEventManager))
            {
                this.OnCultureChanged(sender, e);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Builds an XmlLanguage from the current culture's IETF tag, such as "fr-FR", and applies
        /// it to the source grids only; target grids keep their language.
        /// </summary>
        private void OnCultureChanged(object sender, EventArgs eventArgs)
        {
            var xmlLanguage = XmlLanguage.GetLanguage(LocalizationManager.Instance.CurrentCulture.IetfLanguageTag);

            foreach (XamGrid xamGrid in sourceXamGrids)
            {
                xamGrid.Language = xmlLanguage;
            }
        }
    }
}
