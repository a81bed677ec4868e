/*
 * Manages the code-behind of a backlog view that shows several grids, each split into a source
 * side or a target side by its package view model's IsSourceBacklog flag. Each grid is registered
 * and wired on its first load. Column widths, grouping and sorting changed in one grid are copied
 * to the other grids on the same side. Header, grouping and width choices are saved per user
 * through the activity backlog service. Item property changes re-sort or regroup a grid when the
 * changed property affects ordering or grouping. The active cell is kept unique across every
 * registered grid, and all registered grids follow the current UI culture.
 */
using System;

#region Using Directives

using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Services;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Extensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Helpers;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Extensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
#endregion

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Resources.Views
{
    /// <summary>
    ///   Interaction logic for RequirementsBacklogView.xaml
    /// </summary>
    public partial class RequirementsBacklogView : IWeakEventListener
    {
        /// <summary>
        /// Grids whose package view model has IsSourceBacklog set; width and sort changes are
        /// copied only among grids of the same list.
        /// </summary>
        private readonly List<XamGrid> sourceXamGrids = new List<XamGrid>();
        /// <summary>
        /// Grids whose package view model is not a source backlog; the counterpart of
        /// sourceXamGrids.
        /// </summary>
        private readonly List<XamGrid> targetXamGrids = new List<XamGrid>();
        /// <summary>
        /// Working list handed to the sort synchronisation helper together with the side's grids.
        /// </summary>
        private readonly List<XamGrid> sortingXamGrids = new List<XamGrid>();

        /// <summary>
        /// Cell style and column visuals come from application resources in the constructor; each
        /// stays null when its resource key is missing.
        /// </summary>
        private readonly Style _cellControlStyle;
        private readonly Style _actionColumnButtonStyle;
        private DataTemplate _actionColumnButtonTemplate;
        private Style _stateColumnDisplayStyle;
        private Style _stateColumnEditorStyle;
        private DataTemplate _fillColumnCellTemplate;
        private Dictionary<string, XamGridColumnFeatures> _columnFeatureMapping;
        /// <summary>
        /// True while other grids are being deselected, so that XamGridRowSelectionChanged ignores
        /// the selection events this raises.
        /// </summary>
        private bool isDeselectingGrids;
        /// <summary>
        /// Passed by reference into the sort synchronisation helper, so the helper can read and
        /// change it across calls.
        /// </summary>
        private bool _changeAllGridsSorting = true;
        /// <summary>
        /// Set between CellExitingEditMode and CellExitedEditMode; while it is true, item property
        /// changes are only recorded and do not refresh the grid.
        /// </summary>
        private bool _isCellExitingEditMode;
        /// <summary>
        /// Last property name reported during an edit exit; only the most recent name is kept.
        /// </summary>
        private string _changedPropertyName;
        /// <summary>
        /// One handler per grid, so the exact same delegate instance is available for later
        /// unsubscribing.
        /// </summary>
        private readonly Dictionary<XamGrid, PropertyChangedEventHandler> _itemPropertyChangedHandlers = new Dictionary<XamGrid, PropertyChangedEventHandler>();

        /// <summary>
        /// Returns the cached handler, creating it on first request; a fresh lambda on each call
        /// would make the -= in Rows_BacklogItemsCollectionChanged remove nothing.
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
        /// Registers through the weak event manager so the localization singleton does not keep
        /// this view alive, then resolves the shared styles and templates once for all grids.
        /// </summary>
        public RequirementsBacklogView()
        {
            InitializeComponent();
            CultureChangedEventManager.AddListener(LocalizationManager.Instance, this);
            _cellControlStyle = Application.Current.TryFindResource("CellControlStyle") as Style;
            _actionColumnButtonStyle =
                Application.Current.TryFindResource("BacklogActionColumnButtonStyle") as Style;
            _actionColumnButtonTemplate =
                Application.Current.TryFindResource("BacklogActionColumnButtonContentTemplate") as DataTemplate;
            _stateColumnDisplayStyle = Application.Current.TryFindResource("StateColumnDisplayStyle") as Style;
            _stateColumnEditorStyle = Application.Current.TryFindResource("StateColumnEditorStyle") as Style;
            _fillColumnCellTemplate = Application.Current.TryFindResource("FillColumnCellTemplate") as DataTemplate;
        }

        /// <summary>
        /// Runs on every Loaded event of a grid, but the check against both side lists lets the
        /// registration and event wiring below happen only once per grid instance.
        /// </summary>
        private void XamGridOnLoaded(object sender, RoutedEventArgs e)
        {
            var xamGrid = sender as XamGrid;
            if (xamGrid == null) return;
            var viewModel = (RequirementsBacklogPackageViewModel)xamGrid.DataContext;
            if (viewModel == null) return;
            // The feature mapping is fetched again on each load, even before the duplicate check,
            // and is shared by every grid's administrator.
            _columnFeatureMapping = XamGridHelpers.GetCommonXamGridFeatureMapping();
            if (sourceXamGrids.Contains(xamGrid) || targetXamGrids.Contains(xamGrid)) return;
            if (viewModel.IsSourceBacklog)
                sourceXamGrids.Add(xamGrid);
            else
                targetXamGrids.Add(xamGrid);
            var backlogViewModel = (RequirementsBacklogViewModel)viewModel.ParentViewModel;
            var columnWidths = viewModel.GetColumnWidths();
            var viewSettings = viewModel.ViewSettings;
            // Grouping is stored as a comma-joined key list, e.g. "State,Owner" splits into
            // ["State","Owner"]; this is the same format that
            // RequirementsBacklogViewGridOnGroupByCollectionChanged writes.
            string[] groupedColumns = new string[0];
            if (viewSettings != null && viewSettings.GroupByColumnSettings != null)
                groupedColumns = viewSettings.GroupByColumnSettings.Split(new Char[] { ',' });
            var administrator = new XamGridUnboundAdministrator<XamGridUnboundEditableColumn>(xamGrid)
            {
                IsHierarchical = false,
                ColumnsConfiguration = backlogViewModel.GridColumns,
                ColumnKeyToFeatureMapping = _columnFeatureMapping,
                InitialSortedColumnKey = "RelativeRanking",
                InitialSortDirection = SortDirection.Ascending,
                ColumnWidths = columnWidths,
                GroupedColumns = groupedColumns.ToList(),
                SetDefaultSort = (XamGrid grid, bool areColumnsLoaded) => UpdateSortExpressions(xamGrid, areColumnsLoaded)
            };
            // Handlers are attached only here, after the duplicate check, so a reloaded grid does
            // not receive duplicate notifications.
            administrator.ColumnAdded += ColumnsAdministratorColumnAdded;
            xamGrid.ActiveCellChanged += XamGridActiveCellChanged;
            xamGrid.SelectedRowsCollectionChanged += XamGridRowSelectionChanged;
            xamGrid.PreviewMouseDoubleClick += XamGridPreviewMouseDoubleClick;
            xamGrid.PreviewKeyDown += XamGridKeyboardNavigationExtension.FlatXamGridOnKeyDown;
            // Value-changed callbacks on the attached visibility properties; each descriptor is
            // null-checked before use.
            var headerBarVisible = DependencyPropertyDescriptor.FromProperty(XamGridExtension.IsGroupingBarVisibleProperty, typeof(XamGrid));
            if (headerBarVisible != null)
                headerBarVisible.AddValueChanged(xamGrid, OnIsGroupingBarVisibleChanged);
            var filterBarVisible = DependencyPropertyDescriptor.FromProperty(XamGridExtension.IsFilterBarVisibleProperty, typeof(XamGrid));
            if (filterBarVisible != null)
                filterBarVisible.AddValueChanged(xamGrid, OnIsFilterBarVisibleChanged);
            var isHeaderVisibleDescriptor = DependencyPropertyDescriptor.FromProperty(XamGridExtension.IsHeaderVisibleProperty, typeof(XamGrid));
            if (isHeaderVisibleDescriptor != null)
            {
                isHeaderVisibleDescriptor.AddValueChanged(xamGrid, OnIsHeaderVisiblePropertyChanged);
                // Restores the saved header state on the main container;
                // OnIsHeaderVisiblePropertyChanged saves only when the value differs from the
                // settings, so this restore does not trigger a save.
                if (ApplicationService.ActiveUser != null &&
                    backlogViewModel.ViewSettings != null)
                    ViewMainContainer.SetValue(XamGridExtension.IsHeaderVisibleProperty, backlogViewModel.ViewSettings.GridHeadersExpanded);
            }
            // Clears any cell selection the grid starts with before the edit handlers are
            // attached.
            XamGridHelpers.DeselectXamGridCells(xamGrid);
            xamGrid.CellExitingEditMode += XamGrid_CellExitingEditMode;
            xamGrid.CellExitedEditMode += XamGrid_CellExitedEditMode;
            if (viewModel != null && viewModel.SubElements != null)
                viewModel.SubElements.CollectionChanged += (s, args) => Rows_BacklogItemsCollectionChanged(xamGrid, s, args);
            // Per-item change tracking is attached only when the grid has group-by settings;
            // Item_PropertyChanged relies on them being non-null.
            if (xamGrid.GroupBySettings != null)
            {
                foreach (ViewModel item in viewModel.SubElements)
                {
                    item.PropertyChanged += GetItemPropertyChangedHandler(xamGrid);
                }
            }
        }

        /// <summary>
        /// Keeps per-item PropertyChanged subscriptions in step with the item collection, then
        /// re-applies sorting so new or removed rows land in order.
        /// </summary>
        private void Rows_BacklogItemsCollectionChanged(XamGrid xamGrid, object sender, NotifyCollectionChangedEventArgs e)
        {
            if (xamGrid == null)
            {
                return;
            }
            if (xamGrid.GroupBySettings == null)
            {
                return;
            }
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                foreach (ViewModel item in e.NewItems)
                {
                    // Removing before adding means an item added twice, or already subscribed at
                    // load, still ends up with a single subscription.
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
            // Data is invalidated only when at least one column is sorted; without a sort, the row
            // order needs no refresh.
            if (xamGrid.SortingSettings != null
                && xamGrid.SortingSettings.SortedColumns != null
                && xamGrid.SortingSettings.SortedColumns.Any())
            {
                xamGrid.InvalidateData(false);
            }
        }

        private void XamGrid_CellExitingEditMode(object sender, ExitEditingCellEventArgs e)
        {
            _isCellExitingEditMode = true;
        }

        /// <summary>
        /// Regroups only if the property recorded during the edit exit is a grouped column key,
        /// e.g. editing State while grouped by State moves the row to its new group.
        /// </summary>
        private void XamGrid_CellExitedEditMode(object sender, CellExitedEditingEventArgs e)
        {
            _isCellExitingEditMode = false;
            XamGrid grid = sender as XamGrid;
            if (grid == null) return;
            var groups = grid.GroupBySettings.GroupByColumns.Select(cur => cur.Key).ToList();
            if (!groups.Contains(_changedPropertyName)) return;
            grid.InvalidateData(false);
        }

        private void Item_PropertyChanged(XamGrid xamGrid, object sender, PropertyChangedEventArgs e)
        {
            // IsDirty changes never affect ordering or grouping, so they are ignored.
            if (e.PropertyName == "IsDirty") return;
            // While a cell is leaving edit mode, refreshing would disturb the edited cell, so only
            // the name is kept for XamGrid_CellExitedEditMode.
            if (_isCellExitingEditMode)
            {
                _changedPropertyName = e.PropertyName;
                return;
            }
            // A rank change always re-sorts, whether or not grouping is active.
            if (e.PropertyName == "RelativeRank")
            {
                xamGrid.InvalidateData(false);
                return;
            }
            var groups = xamGrid.GroupBySettings.GroupByColumns.Select(cur => cur.Key).ToList();
            if (groups.Contains(e.PropertyName))
            {
                xamGrid.InvalidateData(false);
            }
        }

        private EventHandler OnCurrentCultureChanged(XamGrid xamGrid, EventArgs e)
        {
            CultureInfo cultureInfo = LocalizationManager.Instance.CurrentCulture;
            xamGrid.Language = XmlLanguage.GetLanguage(cultureInfo.IetfLanguageTag);
            return null;
        }

        /// <summary>
        /// Showing the grouping bar turns on the group-by area and forces the headers visible,
        /// because the area is hidden otherwise.
        /// </summary>
        private void OnIsGroupingBarVisibleChanged(object sender, EventArgs e)
        {
            var grid = sender as XamGrid;
            if (grid == null) return;
            if ((bool)grid.GetValue(XamGridExtension.IsGroupingBarVisibleProperty))
            {
                // If grouping bar is shown, we want to enable group by which is disabled by default
                grid.GroupBySettings.AllowGroupByArea = GroupByAreaLocation.Top;
                if (!(bool)grid.GetValue(XamGridExtension.IsHeaderVisibleProperty))
                    ViewMainContainer.SetValue(XamGridExtension.IsHeaderVisibleProperty, true);
            }
            else
            {
                grid.GroupBySettings.AllowGroupByArea = GroupByAreaLocation.Hidden;
            }
        }

        /// <summary>
        /// Showing the filter bar adds a top filter row; hiding it also clears every filter already
        /// applied, so no rows stay hidden once the row is gone.
        /// </summary>
        private void OnIsFilterBarVisibleChanged(object sender, EventArgs e)
        {
            var grid = sender as XamGrid;
            if (grid == null) return;
            if ((bool)grid.GetValue(XamGridExtension.IsFilterBarVisibleProperty))
            {
                grid.FilteringSettings.AllowFiltering = FilterUIType.FilterRowTop;
                grid.FilteringSettings.FilteringScope = FilteringScope.ColumnLayout;
                if (!(bool)grid.GetValue(XamGridExtension.IsHeaderVisibleProperty))
                    ViewMainContainer.SetValue(XamGridExtension.IsHeaderVisibleProperty, true);
            }
            else
            {
                grid.FilteringSettings.AllowFiltering = FilterUIType.None;
                XamGridHelpers.ClearAllXamGridFilters(grid);
            }
        }

        /// <summary>
        /// Saves the header-expanded state with the settings of the view model behind
        /// MaxSourceSizeElement, and does nothing when there is no active user.
        /// </summary>
        private void OnIsHeaderVisiblePropertyChanged(object sender, EventArgs e)
        {
            var grid = sender as XamGrid;
            if (grid == null) return;

            if (ApplicationService.ActiveUser == null) return;
            var maxSourceElement = MaxSourceSizeElement;
            if (maxSourceElement == null) return;
            var viewModel = maxSourceElement.DataContext as RequirementsBacklogViewModel;
            if (viewModel == null) return;
            // Missing settings are created for the active user; ViewUuid joins the view model id
            // and query id, e.g. "12_3".
            if (viewModel.ViewSettings == null)
            {
                viewModel.ViewSettings = new ActivityBacklogSettingsViewModel();
                viewModel.ViewSettings.InitNew(ApplicationService.ActiveUser.EntityId);
                viewModel.ViewSettings.ViewUuid = viewModel.Id + "_" + viewModel.QueryId.Id;
            }
            var value = XamGridExtension.GetIsHeaderVisible(grid);
            // Saving only on a real change avoids a service round trip when the value is restored
            // from these same settings.
            if (viewModel.ViewSettings.GridHeadersExpanded != value)
            {
                viewModel.ViewSettings.GridHeadersExpanded = value;
                try
                {
                    ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.ActivityBacklogService",
                        "SaveActivityBacklogItem", viewModel,
                        new[] { viewModel }, Enumerable.Empty<ViewModel>(), false);
                }
                catch (Exception ex)
                {
                    ErrorProvider.Instance.AddError(ex);
                }
            }
        }

        private void ColumnsAdministratorColumnAdded(XamGridUnboundEditableColumn column, int level)
        {
            // A top-level column whose key is "name" in any letter case gets a 210 minimum width;
            // every other column gets 40.
            column.MinimumWidth = level == 0 && column.Key.ToLower() == "name" ? 210 : 40;
            column.HorizontalContentAlignment = HorizontalAlignment.Left;
            column.IsResizable = true;
            column.IsSummable = false;
        }

        /// <summary>
        /// Exceptions from width synchronisation are caught and discarded here, so a resize never
        /// raises an error to the grid.
        /// </summary>
        private void RequirementsBacklogViewGridOnColumnResized(object sender, ColumnResizedEventArgs e)
        {
            try
            {
                var xamGrid = sender as XamGrid;
                if (xamGrid == null) return;
                if ((xamGrid.DataContext is RequirementsBacklogPackageViewModel) &&
                    (ApplicationService.ActiveUser != null))
                    UpdateAllXamGridColumnWidths(xamGrid, e);
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Copies each resized column's width to every grid on the same side as the resized grid,
        /// storing and saving the width per grid, so N grids cause N save calls.
        /// </summary>
        private void UpdateAllXamGridColumnWidths(XamGrid xamGrid, ColumnResizedEventArgs e)
        {
            foreach (var currentGrid in (xamGrid.DataContext as RequirementsBacklogPackageViewModel).IsSourceBacklog ? sourceXamGrids : targetXamGrids)
            {
                var viewModel = currentGrid.DataContext as RequirementsBacklogPackageViewModel;
                if (viewModel.ViewSettings == null)
                {
                    // Missing settings are created the same way as elsewhere, with ViewUuid built
                    // as "<Id>_<QueryId.Id>".
                    viewModel.ViewSettings = new RequirementsBacklogPackageSettingsViewModel();
                    viewModel.ViewSettings.InitNew(ApplicationService.ActiveUser.EntityId);
                    viewModel.ViewSettings.ViewUuid = viewModel.Id + "_" + viewModel.QueryId.Id;
                }
                var gridColumns = currentGrid.Columns;
                foreach (var column in e.Columns)
                {
                    viewModel.SetColumnWidth(column.WidthResolved.Value, column.Key);
                    // The resized grid already shows the new width, so only the other grids get
                    // their matching column's width set.
                    if (!currentGrid.Equals(xamGrid))
                    {
                        var xamGridColumnByKey = (gridColumns.Cast<Column>().FirstOrDefault(c => c.Key == column.Key));
                        xamGridColumnByKey.Width =
                            new ColumnWidth(
                                column.WidthResolved.Value, false);
                    }
                }
                try
                {
                    ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.ActivityBacklogService",
                        "SaveActivityBacklogItem", viewModel,
                        new[] { viewModel }, Enumerable.Empty<ViewModel>(), false);
                }
                catch (Exception ex)
                {
                    ErrorProvider.Instance.AddError(ex);
                }
            }
        }

        /// <summary>
        /// Stores the grid's new group-by columns as one comma-separated string and saves it for
        /// the active user.
        /// </summary>
        private void RequirementsBacklogViewGridOnGroupByCollectionChanged(object sender, GroupByCollectionChangedEventArgs e)
        {
            var xamGrid = sender as XamGrid;
            if (xamGrid == null) return;
            if ((xamGrid.DataContext is RequirementsBacklogPackageViewModel) &&
                    (ApplicationService.ActiveUser != null))
            {
                var viewModel = xamGrid.DataContext as RequirementsBacklogPackageViewModel;
                if (viewModel.ViewSettings == null)
                {
                    viewModel.ViewSettings = new RequirementsBacklogPackageSettingsViewModel();
                    viewModel.ViewSettings.InitNew(ApplicationService.ActiveUser.EntityId);
                    viewModel.ViewSettings.ViewUuid = viewModel.Id + "_" + viewModel.QueryId.Id;
                }
                var str = default(string);
                // Appends a comma after every key except the last: keys A, B, C give "A,B,C"; with
                // no grouped columns str stays null.
                for (var i = 0; i < e.NewGroupedColumns.Count; i++)
                {
                    var currentCulture = i == e.NewGroupedColumns.Count - 1
                                                    ? e.NewGroupedColumns[i].Key
                                                    : e.NewGroupedColumns[i].Key + ",";
                    str += currentCulture;
                }
                viewModel.ViewSettings.GroupByColumnSettings = str;
                try
                {
                    ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.ActivityBacklogService",
                        "SaveActivityBacklogItem", viewModel,
                        new[] { viewModel }, Enumerable.Empty<ViewModel>(), false);
                }
                catch (Exception ex)
                {
                    ErrorProvider.Instance.AddError(ex);
                }
            }
        }

        /// <summary>
        /// Filter that passes only source backlogs, so one collection can feed the source panel and
        /// the target panel separately.
        /// </summary>
        private void IsSourceFilter(object sender, FilterEventArgs e)
        {
            var requirementsBacklogPackageViewModel = e.Item as RequirementsBacklogPackageViewModel;
            if (requirementsBacklogPackageViewModel != null && requirementsBacklogPackageViewModel.IsSourceBacklog)
            {
                e.Accepted = true;
                return;
            }
            e.Accepted = false;
        }

        /// <summary>
        /// Counterpart of IsSourceFilter that passes only target backlogs.
        /// </summary>
        private void IsTargetFilter(object sender, FilterEventArgs e)
        {
            var requirementsBacklogPackageViewModel = e.Item as RequirementsBacklogPackageViewModel;
            if (requirementsBacklogPackageViewModel != null && !requirementsBacklogPackageViewModel.IsSourceBacklog)
            {
                e.Accepted = true;
                return;
            }
            e.Accepted = false;
        }

        /// <summary>
        /// When an edit is cancelled, marks the cell so that GridCellExitedEditMode can discard
        /// changes instead of saving them.
        /// </summary>
        private void GridCellExitingEditMode(object sender, ExitEditingCellEventArgs e)
        {
            var g = sender as XamGrid;
            if (g == null)
                return;

            if (!g.IsVisible)
                return;

            if (e.EditingCanceled && e.Cell is XamGridEditableCell)
            {
                ((XamGridEditableCell)e.Cell).IsCancelPending = true;
            }
        }

        /// <summary>
        /// After an edit, either restores the row from the service if it was cancelled or sends the
        /// row's data to the backlog update; filter row cells and hidden grids are skipped.
        /// </summary>
        private void GridCellExitedEditMode(object sender, CellExitedEditingEventArgs e)
        {
            var g = sender as XamGrid;
            if (g == null)
                return;

            if (!g.IsVisible)
                return;

            if (e.Cell is FilterRowCell)
                return;

            if (e.Cell is XamGridEditableCell)
            {
                var cell = ((XamGridEditableCell)e.Cell);
                try
                {
                    if (cell.IsCancelPending)
                    {
                        cell.IsCancelPending = false;
                        // Refreshing the row's view model discards the cancelled values, and the
                        // early return keeps them from being sent to UpdateBacklogItem.
                        ViewModelService.RefreshViewModel((ViewModel)cell.Row.Data);
                        return;
                    }
                }
                catch (Exception)
                {
                }

            }
            CommonBacklogHelper.UpdateBacklogItem(e.Cell.Control.DataContext);
        }

        /// <summary>
        /// Adds a star-width Fill column that takes up the remaining space and a 35-pixel Action
        /// button column pinned right, each only when the grid has no column with that key.
        /// </summary>
        private void OnColumnLayoutAssigned(object sender, ColumnLayoutAssignedEventArgs e)
        {
            var grid = sender as XamGrid;
            if (grid == null) return;
            var columnsCollection = e.ColumnLayout.Columns;
            var gridColumns = grid.Columns.DataColumns;
            var fillColumn = new UnboundColumn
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
            var actionsColumn = new XamGridButtonColumn
            {
                Key = "Action",
                HeaderText = " ",
                Width = new ColumnWidth(35, false),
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
            if (gridColumns.All(c => c.Key != fillColumn.Key))
                columnsCollection.Add(fillColumn);
            if (gridColumns.All(c => c.Key != actionsColumn.Key))
                columnsCollection.Add(actionsColumn);
            // Detaching before attaching keeps exactly one subscription when a layout is assigned
            // more than once.
            columnsCollection.CollectionChanged -= OnColumnsCollectionChanged;
            columnsCollection.CollectionChanged += OnColumnsCollectionChanged;
        }

        /// <summary>
        /// Keeps the Fill column last whenever columns are added, e.g. [Name, Fill, State] becomes
        /// [Name, State, Fill].
        /// </summary>
        private void OnColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var columns = sender as ColumnBaseCollection;
            if (columns == null) return;
            if (e.Action != NotifyCollectionChangedAction.Add) return;
            // The handler detaches itself while moving Fill, because RemoveAt and Add raise
            // CollectionChanged again and would re-enter this method; it re-attaches at the end.
            columns.CollectionChanged -= OnColumnsCollectionChanged;
            var columnsCollection = columns.ColumnLayout.Columns;
            var index = columnsCollection.ToList().FindIndex(c => c.Key == "Fill");
            if (index != -1 && index < columnsCollection.Count - 1)
            {
                var fillColumn = columnsCollection[index] as Column;
                columnsCollection.RemoveAt(index);
                columnsCollection.Add(fillColumn);
            }
            columns.CollectionChanged += OnColumnsCollectionChanged;
        }

        /// <summary>
        /// Copies a sort change to the other grids on the same side through the shared helper,
        /// which calls back into UpdateSortExpressions.
        /// </summary>
        private void OnColumnSorted(object sender, SortedColumnEventArgs e)
        {
            var grid = sender as XamGrid;
            if (grid == null) return;
            var gridsForSortSync = (grid.DataContext as RequirementsBacklogPackageViewModel).IsSourceBacklog
                                            ? sourceXamGrids
                                            : targetXamGrids;
            XamGridHelpers.SynchronizeXamGridSort(grid, gridsForSortSync, sortingXamGrids, UpdateSortExpressions,
                                        ref _changeAllGridsSorting);
        }

        /// <summary>
        /// The data context may be the package view model or the main backlog view model; for the
        /// main one, the first source backlog is used and First throws if none exists.
        /// </summary>
        private void UpdateSortExpressions(XamGrid xamGrid, bool isInitialSort)
        {
            if (xamGrid == null) return;
            var backlogViewModel = xamGrid.DataContext as RequirementsBacklogViewModel;
            var packageViewModel = xamGrid.DataContext as RequirementsBacklogPackageViewModel;

            if (packageViewModel == null && backlogViewModel != null)
                packageViewModel = backlogViewModel.RequirementsBacklogs.First(b => b.IsSourceBacklog);

            XamGridHelpers.UpdateRelativeRankSort(xamGrid, packageViewModel, isInitialSort);
        }

        private void OnCellControlAttached(object sender, CellControlAttachedEventArgs e)
        {
        }

        private void OnColumnSorting(object sender, SortingCancellableEventArgs e)
        {
        }

        private void GridOnCellEnteringEditMode(object sender, BeginEditingCellEventArgs e)
        {
        }

        private void GridOnCellEnteredEditMode(object sender, EditingCellEventArgs e)
        {
        }

        void ExecuteButtonAction(object sender, XamGridButtonColumnClickEventArgs e)
        {
            if (!(sender is XamGridButtonColumn)) return;
            if (!(e.RowData is ViewModel dataItem)) return;
        }

        /// <summary>
        /// Gives the source expander a provider of the previous view's open commands, built from
        /// the context's parent view model and entity id.
        /// </summary>
        private void BacklogExpanderControl_Source_Initialized(object sender, EventArgs e)
        {
            var backlogExpanderControl = sender as BacklogExpanderControl;
            if (backlogExpanderControl == null) return;
            var context = backlogExpanderControl.DataContext as ViewModel;
            if (context == null) return;

            AvailableCustomizedViewTypesModel availableCvtModel = default;
            // The delegate runs when the previous views are requested; each call fills the captured
            // availableCvtModel anew.
            backlogExpanderControl.GetPreviousOpenViewCommands = () =>
                {
                    return BacklogNavigationService.GetCvtOpenViewCommands(context.ParentViewModel,
                        context.EntityId,
                        BacklogNavigationService.ContextRelationship.ComponentIntegrationSource,
                        out availableCvtModel);
                };
        }

        /// <summary>
        /// Gives the target expander a provider of the next view's open commands; each call refills
        /// the captured availableCvtModel.
        /// </summary>
        private void BacklogExpanderControl_Target_Initialized(object sender, EventArgs e)
        {
            var backlogExpanderControl = sender as BacklogExpanderControl;
            if (backlogExpanderControl == null) return;
            var context = backlogExpanderControl.DataContext as ViewModel;
            if (context == null) return;

            AvailableCustomizedViewTypesModel availableCvtModel = default;
            backlogExpanderControl.GetNextOpenViewCommands = () =>
                {
                    return BacklogNavigationService.GetCvtOpenViewCommands(context.ParentViewModel,
                        context.EntityId,
                        BacklogNavigationService.ContextRelationship.ComponentIntegrationTarget,
                        out availableCvtModel);
                };
        }

        /// <summary>
        /// Keeps one active cell across every registered grid, then reports the active row followed
        /// by the other selected rows, without duplicates, to the main view model for validation.
        /// </summary>
        private void XamGridActiveCellChanged(object sender, EventArgs e)
        {
            var xamGrid = sender as XamGrid;
            if (xamGrid == null) return;
            var viewModel = xamGrid.DataContext as ViewModel;
            if (viewModel == null) return;
            var mainViewModel = viewModel.ParentViewModel as RequirementsBacklogViewModel;
            if (mainViewModel == null) return;
            if (xamGrid.ActiveCell == null || xamGrid.ActiveCell.Control == null) return;
            // The flag suppresses XamGridRowSelectionChanged while the deselection below changes
            // other grids' selections.
            isDeselectingGrids = true;
            XamGridHelpers.DeselectOtherXamGridCells(xamGrid, sourceXamGrids);
            XamGridHelpers.DeselectOtherXamGridCells(xamGrid, targetXamGrids);
            isDeselectingGrids = false;
            var activeCellViewModel = xamGrid.ActiveCell.Control.DataContext as ViewModel;
            mainViewModel.UpdateRowsAlternativeSelection(mainViewModel, activeCellViewModel);
            var activeCellRowViewModel = xamGrid.ActiveCell.Row.Data as ViewModel;
            if (activeCellRowViewModel == null) return;
            var parentPackageViewModel = activeCellRowViewModel.ParentViewModel as RequirementsBacklogPackageViewModel;
            var selectedItems = new List<ViewModel> { activeCellRowViewModel };
            foreach (var selectedRow in xamGrid.Rows.Where(row => row.IsSelected))
            {
                var selectedItem = selectedRow.Data as ViewModel;
                if (selectedItem != null && !selectedItems.Contains(selectedItem))
                    selectedItems.Add(selectedItem);
            }
            mainViewModel.UpdateNotValidVariationConfiguration(mainViewModel, parentPackageViewModel, selectedItems);
        }

        /// <summary>
        /// Reports the same validation as XamGridActiveCellChanged when the row selection changes;
        /// the active row comes first when there is one.
        /// </summary>
        private void XamGridRowSelectionChanged(object sender, SelectionCollectionChangedEventArgs<SelectedRowsCollection> e)
        {
            if (isDeselectingGrids) return;
            var xamGrid = sender as XamGrid;
            if (xamGrid == null) return;
            var viewModel = xamGrid.DataContext as ViewModel;
            if (viewModel == null) return;
            var packageViewModel = viewModel as RequirementsBacklogPackageViewModel;
            if (packageViewModel == null) return;
            var mainViewModel = packageViewModel.ParentViewModel as RequirementsBacklogViewModel;
            if (mainViewModel == null) return;
            ViewModel activeCellViewModel = xamGrid.ActiveCell == null ? null : xamGrid.ActiveCell.Row.Data as ViewModel;
            IList<ViewModel> selectedItems = new List<ViewModel>();
            if (activeCellViewModel != null)
                selectedItems.Add(activeCellViewModel);
            foreach (var selectedRow in xamGrid.Rows.Where(row => row.IsSelected))
            {
                var selectedItem = selectedRow.Data as ViewModel;
                if (selectedItem != null && !selectedItems.Contains(selectedItem))
                    selectedItems.Add(selectedItem);
            }
            mainViewModel.UpdateNotValidVariationConfiguration(mainViewModel, packageViewModel, selectedItems);
        }

        private void XamGridPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            XamGridHelpers.ExecuteDefaultCommandOnNameColumn(sender, e);
        }

        /// <summary>
        /// Weak event entry point; only culture changes are handled, and returning false tells the
        /// manager the event was not handled.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, Object sender, EventArgs e)
        {
            if (managerType == typeof(CultureChangedEventManager))
            {
                OnCultureChanged(sender, e);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the new culture's IETF language tag to every registered grid on both sides, so
        /// formatting follows the UI language.
        /// </summary>
        private void OnCultureChanged(object sender, EventArgs eventArgs)
        {
            XmlLanguage language = XmlLanguage.GetLanguage(LocalizationManager.Instance.CurrentCulture.IetfLanguageTag);
            foreach (var xamGrid in sourceXamGrids)
            {
                xamGrid.Language = language;
            }
            foreach (var xamGrid in targetXamGrids)
            {
                xamGrid.Language = language;
            }
        }
    }
}
