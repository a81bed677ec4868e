/*
 * Hosts two groups of grids and keeps them in step: backlog package grids on the source side and
 * scheduling activity grids on the target side. Each grid registers itself in XamGridOnLoaded.
 * That handler sorts it into sourceXamGrids or targetXamGrids, builds its columns through an
 * unbound column administrator and wires its events. The resize, sort, active-cell and culture
 * handlers later work over those shared lists, so a grid only joins in once it has loaded. Column
 * widths, group-by columns and header visibility are written to view settings and saved through
 * the SaveActivityBacklogItem operation. Changes to item properties re-evaluate the grid data so
 * sorting and grouping stay current.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Services;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel;
using TreeQueryXaml = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml;
using UiLocalization = Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using CoreXaml = Ixtevo.Objectif.Components.CoreComponent.CoreXaml;
using CoreViewServices = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Resources.Views
{
    public partial class RequirementsBacklogSchedulingView : ContentControl, IWeakEventListener
    {
        /// <summary>
        /// Registers ActiveUser as a bindable dependency property with a null default. The handlers
        /// below check the application service's active user instead.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ActiveUserProperty =
            System.Windows.DependencyProperty.Register("ActiveUser", typeof(CoreComponent.CoreViewModels.ActiveDatabaseUserViewModel), typeof(RequirementsBacklogSchedulingView), new PropertyMetadata(null));

        public CoreComponent.CoreViewModels.ActiveDatabaseUserViewModel ActiveUser
        {
            get { return (CoreComponent.CoreViewModels.ActiveDatabaseUserViewModel)GetValue(ActiveUserProperty); }
            set { SetValue(ActiveUserProperty, value); }
        }

        /// <summary>
        /// Package grids, filled in XamGridOnLoaded when the DataContext is a
        /// RequirementsBacklogPackageViewModel. Resize, sort, selection and culture changes are
        /// mirrored across this list.
        /// </summary>
        private List<XamGrid> sourceXamGrids = new List<XamGrid>();
        /// <summary>
        /// Activity grids, filled in XamGridOnLoaded when the DataContext is a
        /// RequirementsSchedulingActivityViewModel.
        /// </summary>
        private List<XamGrid> targetXamGrids = new List<XamGrid>();
        /// <summary>
        /// Passed to XamGridHelpers.SynchronizeXamGridSort together with the grid group being
        /// sorted.
        /// </summary>
        private List<XamGrid> sortingXamGrids = new List<XamGrid>();
        /// <summary>
        /// Passed by reference to SynchronizeXamGridSort, so the helper can read and change it
        /// between sort events.
        /// </summary>
        private bool _changeAllGridsSorting = true;
        /// <summary>
        /// One cached CollectionChanged delegate per grid. A lambda creates a new delegate instance
        /// each time, so the exact instance must be kept for "-=" to remove it.
        /// </summary>
        private readonly Dictionary<XamGrid, NotifyCollectionChangedEventHandler> _subElementsHandlers = new Dictionary<XamGrid, NotifyCollectionChangedEventHandler>();
        /// <summary>
        /// One cached PropertyChanged delegate per grid, for the same reason. The add and remove
        /// calls in this class only match up because they share the same instance.
        /// </summary>
        private readonly Dictionary<XamGrid, PropertyChangedEventHandler> _itemPropertyChangedHandlers = new Dictionary<XamGrid, PropertyChangedEventHandler>();

        /// <summary>
        /// Returns the same delegate for a given grid on every call, creating and storing it on
        /// first use. Item_PropertyChanged then receives that grid along with the item that
        /// changed.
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
        /// Subscribes to culture changes through the weak event manager, which calls
        /// ReceiveWeakEvent. Looks up the shared styles and templates once. TryFindResource returns
        /// null for a missing key, so any of these fields may be null.
        /// </summary>
        public RequirementsBacklogSchedulingView()
        {
            InitializeComponent();
            UiLocalization.CultureChangedEventManager.AddListener(UiLocalization.LocalizationManager.Instance, this);

            _cellControlStyle = Application.Current.TryFindResource("CellControlStyle") as Style;
            _actionColumnButtonStyle = Application.Current.TryFindResource("BacklogActionColumnButtonStyle") as Style;
            _actionColumnButtonTemplate = Application.Current.TryFindResource("BacklogActionColumnButtonContentTemplate") as DataTemplate;
            _stateColumnDisplayStyle = Application.Current.TryFindResource("StateColumnDisplayStyle") as Style;
            _stateColumnEditorStyle = Application.Current.TryFindResource("StateColumnEditorStyle") as Style;
            _fillColumnCellTemplate = Application.Current.TryFindResource("FillColumnCellTemplate") as DataTemplate;
        }

        /// <summary>
        /// Overwritten with a fresh mapping each time a grid loads.
        /// </summary>
        private Dictionary<string, TreeQueryXaml.GridAdministrators.XamGridColumnFeatures> _columnFeatureMapping;

        /// <summary>
        /// Runs on every Loaded event, which can fire more than once for the same grid. Every
        /// subscription here is therefore removed before it is added, and the grid lists are
        /// checked for duplicates.
        /// </summary>
        private void XamGridOnLoaded(object sender, RoutedEventArgs e)
        {
            var xamGrid = sender as XamGrid;
            if (xamGrid == null) return;

            var backlogItemViewModel = (xamGrid).DataContext as RequirementsBacklogPackageViewModel;
            var activityItemViewModel = (xamGrid).DataContext as RequirementsSchedulingActivityViewModel;
            RequirementsBacklogSchedulingViewModel rootViewModel = null;

            // Grids whose DataContext is neither a package nor an activity are ignored entirely.
            if (activityItemViewModel == null && backlogItemViewModel == null) return;

            _columnFeatureMapping = XamGridHelpers.GetCommonXamGridFeatureMapping();

            // A grid is treated as a source grid whenever it has a package DataContext. Otherwise
            // it is known to be an activity grid.
            if (backlogItemViewModel != null)
            {
                if (!sourceXamGrids.Contains(xamGrid))
                {
                    sourceXamGrids.Add(xamGrid);
                }
            }
            else
            {
                if (!targetXamGrids.Contains(xamGrid))
                {
                    targetXamGrids.Add(xamGrid);
                }
            }

            TreeQueryXaml.GridAdministrators.XamGridUnboundAdministrator<TreeQueryXaml.GridAdministrators.XamGridUnboundEditableColumn> columnAdministrator = null;

            if (backlogItemViewModel != null)
            {
                rootViewModel = backlogItemViewModel.ParentViewModel as RequirementsBacklogSchedulingViewModel;
                var columnWidths = backlogItemViewModel.GetColumnWidths();
                var viewSettings = backlogItemViewModel.ViewSettings;
                // Defaults to an empty array, so GroupedColumns becomes an empty list when nothing
                // has been saved.
                var columns = new string[0];
                if (viewSettings != null && viewSettings.GroupByColumnSettings != null)
                {
                    // Reads back the comma-joined keys written by the group-by handler. For
                    // example, "State,Owner" becomes ["State", "Owner"].
                    columns = viewSettings.GroupByColumnSettings.Split(new char[]{','});
                }

                // Package grids get saved grouping and a SetDefaultSort callback that routes to
                // UpdateSortExpressions. Activity grids below get neither.
                columnAdministrator =
                    new TreeQueryXaml.GridAdministrators.XamGridUnboundAdministrator<TreeQueryXaml.GridAdministrators.XamGridUnboundEditableColumn>(xamGrid)
                    {
                        IsHierarchical = false,
                        ColumnsConfiguration = rootViewModel.PackageGridColumns,
                        ColumnKeyToFeatureMapping = _columnFeatureMapping,
                        InitialSortedColumnKey = "RelativeRanking",
                        InitialSortDirection = SortDirection.Ascending,
                        ColumnWidths = columnWidths,
                        GroupedColumns = columns.ToList(),
                        SetDefaultSort = (XamGrid grid, bool areColumnsLoaded) => { UpdateSortExpressions(xamGrid, areColumnsLoaded); }
                    };
            }
            if (activityItemViewModel != null)
            {
                rootViewModel = activityItemViewModel.ParentViewModel as RequirementsBacklogSchedulingViewModel;
                var columnWidths = activityItemViewModel.GetColumnWidths();
                columnAdministrator =
                    new TreeQueryXaml.GridAdministrators.XamGridUnboundAdministrator<TreeQueryXaml.GridAdministrators.XamGridUnboundEditableColumn>(xamGrid)
                    {
                        IsHierarchical = false,
                        ColumnsConfiguration = rootViewModel.ActivityGridColumns,
                        ColumnKeyToFeatureMapping = _columnFeatureMapping,
                        InitialSortedColumnKey = "RelativeRanking",
                        InitialSortDirection = SortDirection.Ascending,
                        ColumnWidths = columnWidths
                    };
            }
            // A new administrator is built on each load, and ColumnAdded is hooked on it so
            // ColumnsAdministratorColumnAdded can set its column limits.
            columnAdministrator.ColumnAdded += ColumnsAdministratorColumnAdded;
            // Removing before adding keeps exactly one subscription however often Loaded fires.
            xamGrid.ActiveCellChanged -= XamGridActiveCellChanged;
            xamGrid.ActiveCellChanged += XamGridActiveCellChanged;
            xamGrid.PreviewMouseDoubleClick -= XamGridPreviewMouseDoubleClick;
            xamGrid.PreviewMouseDoubleClick += XamGridPreviewMouseDoubleClick;
            xamGrid.PreviewKeyDown -= TreeQueryXaml.Extensions.XamGridKeyboardNavigationExtension.FlatXamGridOnKeyDown;
            xamGrid.PreviewKeyDown += TreeQueryXaml.Extensions.XamGridKeyboardNavigationExtension.FlatXamGridOnKeyDown;

            // DependencyPropertyDescriptor.AddValueChanged is how the class watches the attached
            // XamGridExtension flags on the grid. RemoveValueChanged first prevents a second
            // subscription.
            var isGroupingBarVisibleDescriptor = DependencyPropertyDescriptor.FromProperty(CoreXaml.Extensions.XamGridExtension.IsGroupingBarVisibleProperty, typeof(XamGrid));
            if (isGroupingBarVisibleDescriptor != null)
            {
                isGroupingBarVisibleDescriptor.RemoveValueChanged(xamGrid, OnIsGroupingBarVisibleChanged);
                isGroupingBarVisibleDescriptor.AddValueChanged(xamGrid, OnIsGroupingBarVisibleChanged);
            }

            var isFilterBarVisibleDescriptor = DependencyPropertyDescriptor.FromProperty(CoreXaml.Extensions.XamGridExtension.IsFilterBarVisibleProperty, typeof(XamGrid));
            if (isFilterBarVisibleDescriptor != null)
            {
                isFilterBarVisibleDescriptor.RemoveValueChanged(xamGrid, OnIsFilterBarVisibleChanged);
                isFilterBarVisibleDescriptor.AddValueChanged(xamGrid, OnIsFilterBarVisibleChanged);
            }

            var isHeaderVisibleDescriptor = DependencyPropertyDescriptor.FromProperty(CoreXaml.Extensions.XamGridExtension.IsHeaderVisibleProperty, typeof(XamGrid));
            if (isHeaderVisibleDescriptor != null)
            {
                isHeaderVisibleDescriptor.RemoveValueChanged(xamGrid, OnIsHeaderVisiblePropertyChanged);
                isHeaderVisibleDescriptor.AddValueChanged(xamGrid, OnIsHeaderVisiblePropertyChanged);
                // With an active user and saved settings, the stored header state is applied to
                // ViewMainContainer rather than to this single grid.
                if (CoreViewServices.ApplicationService.ActiveUser != null)
                {
                    if (rootViewModel.ViewSettings != null)
                    {
                        ViewMainContainer.SetValue(CoreXaml.Extensions.XamGridExtension.IsHeaderVisibleProperty, rootViewModel.ViewSettings.GridHeadersExpanded);
                    }
                }
            }

            // These handlers toggle _isCellExitingEditMode, which Item_PropertyChanged uses to
            // defer its refresh until the edit has finished.
            xamGrid.CellExitingEditMode -= XamGrid_CellExitingEditMode;
            xamGrid.CellExitingEditMode += XamGrid_CellExitingEditMode;
            xamGrid.CellExitedEditMode -= XamGrid_CellExitedEditMode;
            xamGrid.CellExitedEditMode += XamGrid_CellExitedEditMode;

            // Watches the package's item collection so that items added later also get the
            // property-change handler.
            if (backlogItemViewModel != null && backlogItemViewModel.SubElements != null)
            {
                NotifyCollectionChangedEventHandler subElementsHandler;
                if (!_subElementsHandlers.TryGetValue(xamGrid, out subElementsHandler))
                {
                    subElementsHandler = (s, args) => Rows_BacklogItemsCollectionChanged(xamGrid, s, args);
                    _subElementsHandlers[xamGrid] = subElementsHandler;
                }
                backlogItemViewModel.SubElements.CollectionChanged -= subElementsHandler;
                backlogItemViewModel.SubElements.CollectionChanged += subElementsHandler;
            }

            // Hooks every item already present. Items added later are handled by
            // Rows_BacklogItemsCollectionChanged.
            if (xamGrid.GroupBySettings != null && backlogItemViewModel != null)
            {
                foreach (ViewModel viewModel in backlogItemViewModel.SubElements)
                {
                    viewModel.PropertyChanged -= GetItemPropertyChangedHandler(xamGrid);
                    viewModel.PropertyChanged += GetItemPropertyChangedHandler(xamGrid);
                }
            }
        }

        /// <summary>
        /// Keeps per-item PropertyChanged subscriptions in step with the collection. Only Add and
        /// Remove actions change the subscriptions.
        /// </summary>
        private void Rows_BacklogItemsCollectionChanged(XamGrid xamGrid, object sender, NotifyCollectionChangedEventArgs e)
        {
            if (xamGrid == null || xamGrid.GroupBySettings == null) return;

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                {
                    foreach (ViewModel item in e.NewItems)
                    {
                        item.PropertyChanged -= GetItemPropertyChangedHandler(xamGrid);
                        item.PropertyChanged += GetItemPropertyChangedHandler(xamGrid);
                    }
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                {
                    foreach (ViewModel item in e.OldItems)
                    {
                        item.PropertyChanged -= GetItemPropertyChangedHandler(xamGrid);
                    }
                }
            }

            // Re-evaluates the data only while a column is sorted, so that a new or removed row is
            // reflected in the sort order.
            if (xamGrid.SortingSettings != null && xamGrid.SortingSettings.SortedColumns != null && xamGrid.SortingSettings.SortedColumns.Any())
            {
                xamGrid.InvalidateData(false);
            }
        }

        /// <summary>
        /// True between CellExitingEditMode and CellExitedEditMode on a grid.
        /// </summary>
        private bool _isCellExitingEditMode;
        /// <summary>
        /// Last property name reported by an item while a cell was leaving edit mode.
        /// </summary>
        private string _changedPropertyName;

        private void XamGrid_CellExitingEditMode(object sender, ExitEditingCellEventArgs e)
        {
            _isCellExitingEditMode = true;
        }

        /// <summary>
        /// Clears the edit flag and then regroups the grid only if the property recorded during the
        /// edit is one of its group-by keys.
        /// </summary>
        private void XamGrid_CellExitedEditMode(object sender, CellExitedEditingEventArgs e)
        {
            _isCellExitingEditMode = false;

            var xamGrid = sender as XamGrid;
            if (xamGrid == null) return;

            if (!xamGrid.GroupBySettings.GroupByColumns.Select(cur => cur.Key).Contains(_changedPropertyName)) return;

            xamGrid.InvalidateData(false);
        }

        /// <summary>
        /// Refreshes the grid when a change can move a row. A RelativeRank change always refreshes;
        /// other changes refresh only if the property is a current group-by key.
        /// </summary>
        private void Item_PropertyChanged(XamGrid xamGrid, object sender, PropertyChangedEventArgs e)
        {
            // IsDirty never causes a refresh.
            if (e.PropertyName == "IsDirty") return;

            // While a cell is exiting edit mode, the name is only recorded.
            // XamGrid_CellExitedEditMode decides on the refresh afterwards.
            if (_isCellExitingEditMode)
            {
                _changedPropertyName = e.PropertyName;
                return;
            }

            if (e.PropertyName == "RelativeRank")
            {
                xamGrid.InvalidateData(false);
                return;
            }

            var groupByColumns = xamGrid.GroupBySettings.GroupByColumns.Select(cur => cur.Key).ToList();
            if (groupByColumns.Contains(e.PropertyName))
            {
                xamGrid.InvalidateData(false);
            }
        }

        /// <summary>
        /// Shows the group-by area at the top or hides it, following the attached flag. Showing it
        /// also forces headers visible on the container.
        /// </summary>
        private void OnIsGroupingBarVisibleChanged(object sender, EventArgs e)
        {
            var xamGrid = sender as XamGrid;
            if (xamGrid == null) return;

            if ((bool)xamGrid.GetValue(CoreXaml.Extensions.XamGridExtension.IsGroupingBarVisibleProperty))
            {
                xamGrid.GroupBySettings.AllowGroupByArea = GroupByAreaLocation.Top;
                if (!(bool)xamGrid.GetValue(CoreXaml.Extensions.XamGridExtension.IsHeaderVisibleProperty))
                {
                    ViewMainContainer.SetValue(CoreXaml.Extensions.XamGridExtension.IsHeaderVisibleProperty, true);
                }
            }
            else
            {
                xamGrid.GroupBySettings.AllowGroupByArea = GroupByAreaLocation.Hidden;
            }
        }

        /// <summary>
        /// Showing the filter bar puts a filter row at the top, scoped to the column layout. Hiding
        /// it removes the row and clears all filters, so no hidden filter keeps excluding rows.
        /// </summary>
        private void OnIsFilterBarVisibleChanged(object sender, EventArgs e)
        {
            var xamGrid = sender as XamGrid;
            if (xamGrid == null) return;

            if ((bool)xamGrid.GetValue(CoreXaml.Extensions.XamGridExtension.IsFilterBarVisibleProperty))
            {
                xamGrid.FilteringSettings.AllowFiltering = FilterUIType.FilterRowTop;
                xamGrid.FilteringSettings.FilteringScope = FilteringScope.ColumnLayout;
                if (!(bool)xamGrid.GetValue(CoreXaml.Extensions.XamGridExtension.IsHeaderVisibleProperty))
                {
                    ViewMainContainer.SetValue(CoreXaml.Extensions.XamGridExtension.IsHeaderVisibleProperty, true);
                }
            }
            else
            {
                xamGrid.FilteringSettings.AllowFiltering = FilterUIType.None;
                XamGridHelpers.ClearAllXamGridFilters(xamGrid);
            }
        }

        /// <summary>
        /// Saves header visibility into the root scheduling view model's settings, read from
        /// MaxSourceSizeElement's DataContext. This happens only for an active user.
        /// </summary>
        private void OnIsHeaderVisiblePropertyChanged(object sender, EventArgs e)
        {
            var xamGrid = sender as XamGrid;
            if (xamGrid == null) return;

            if (CoreViewServices.ApplicationService.ActiveUser != null)
            {
                var sourceMaxSize = MaxSourceSizeElement;
                if (sourceMaxSize == null) return;
                var backlogItemViewModel = sourceMaxSize.DataContext as RequirementsBacklogSchedulingViewModel;
                if (backlogItemViewModel == null) return;

                // Settings are created on first need for the current user. ViewUuid is the view
                // model Id and the query Id joined by "_".
                if (backlogItemViewModel.ViewSettings == null)
                {
                    backlogItemViewModel.ViewSettings = new ActivityBacklogSettingsViewModel();
                    backlogItemViewModel.ViewSettings.InitNew(CoreViewServices.ApplicationService.ActiveUser.EntityId);
                    backlogItemViewModel.ViewSettings.ViewUuid = backlogItemViewModel.Id + "_" + backlogItemViewModel.QueryId.Id;
                }
                var isHeaderVisible = CoreXaml.Extensions.XamGridExtension.GetIsHeaderVisible(xamGrid);

                //only lead to update and update command if header visibility changed
                if (backlogItemViewModel.ViewSettings.GridHeadersExpanded != isHeaderVisible)
                {
                    backlogItemViewModel.ViewSettings.GridHeadersExpanded = isHeaderVisible;

                    try
                    {
                // A failed save is reported to ErrorProvider instead of being thrown to the UI.
                RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(
                    "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.ActivityBacklogService",
                    "SaveActivityBacklogItem",
                    backlogItemViewModel,
                    new RequirementsBacklogSchedulingViewModel[] { backlogItemViewModel },
                    Enumerable.Empty<ViewModel>());
                    }
                    catch (Exception exception)
                    {
                        RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(exception);
                    }
                }
            }
        }

        /// <summary>
        /// Called by the administrator for each column it adds.
        /// </summary>
        private void ColumnsAdministratorColumnAdded(TreeQueryXaml.GridAdministrators.XamGridUnboundEditableColumn column, int level)
        {
            // A top-level column keyed "name" in any letter case gets a minimum of 210. For
            // example, "Name" at level 0 gets 210, while "Name" at level 1 or "State" at level 0
            // gets 40.
            column.MinimumWidth = level == 0 && column.Key.ToLower() == "name" ? 210 : 40;
            column.HorizontalContentAlignment = HorizontalAlignment.Left;
            column.IsResizable = true;
            column.IsSummable = false;
        }

        /// <summary>
        /// Mirrors a resize to the other grids of the same kind. Any exception thrown while doing
        /// so is swallowed here.
        /// </summary>
        private void RequirementsBacklogViewGridOnColumnResized(object sender, ColumnResizedEventArgs e)
        {
            try
            {
                var xamGrid = sender as XamGrid;
                if (xamGrid == null) return;

                if ((xamGrid).DataContext is RequirementsBacklogPackageViewModel || xamGrid.DataContext is RequirementsSchedulingActivityViewModel)
                {
                    if (CoreViewServices.ApplicationService.ActiveUser != null)
                    {
                        UpdateAllXamGridColumnWidths(xamGrid, e);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Chooses the grid list by the resized grid's DataContext. For each grid in that list, the
        /// widths are stored on the resized grid's view model and the operation is saved. Grids
        /// other than the resized one get the new width set directly on the matching column.
        /// </summary>
        private void UpdateAllXamGridColumnWidths(XamGrid xamGrid, ColumnResizedEventArgs e)
        {
            //update current xamgrid column with primary key, and the other xamgrids only with widths
            var xamGrids = (xamGrid).DataContext is RequirementsBacklogPackageViewModel ? sourceXamGrids : targetXamGrids;
            foreach (var curXamGrid in xamGrids)
            {
                var columns = curXamGrid.Columns;
                if ((curXamGrid).DataContext is RequirementsBacklogPackageViewModel)
                {
                    var requirementsBacklogView = (RequirementsBacklogPackageViewModel)((xamGrid).DataContext);
                    if (requirementsBacklogView.ViewSettings == null)
                    {
                        requirementsBacklogView.ViewSettings = new RequirementsBacklogPackageSettingsViewModel();
                        requirementsBacklogView.ViewSettings.InitNew(CoreViewServices.ApplicationService.ActiveUser.EntityId);
                        requirementsBacklogView.ViewSettings.ViewUuid = requirementsBacklogView.Id + "_" + requirementsBacklogView.QueryId.Id;
                    }
                    foreach (var column in e.Columns)
                    {
                        // WidthResolved is the rendered width. ColumnWidth with false makes it a
                        // fixed width rather than a star width.
                        requirementsBacklogView.SetColumnWidth((double) column.WidthResolved, column.Key);
                        if (!curXamGrid.Equals(xamGrid))
                        {
                            columns.Cast<Column>().FirstOrDefault(c => c.Key == column.Key).Width = new ColumnWidth((double) column.WidthResolved, false);
                        }
                    }

                    try
                    {
                        RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(
                            "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.ActivityBacklogService",
                            "SaveActivityBacklogItem",
                            requirementsBacklogView,
                            new[] { requirementsBacklogView },
                            Enumerable.Empty<ViewModel>());
                    }
                    catch (Exception exception)
                    {
                        RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(exception);
                    }
                }
                else if ((curXamGrid).DataContext is RequirementsSchedulingActivityViewModel)
                {
                    var requirementsActivityViewModel = (RequirementsSchedulingActivityViewModel)((xamGrid).DataContext);
                    if (requirementsActivityViewModel.ViewSettings == null)
                    {
                        requirementsActivityViewModel.ViewSettings = new RequirementsSchedulingActivitySettingsViewModel();
                        requirementsActivityViewModel.ViewSettings.InitNew(CoreViewServices.ApplicationService.ActiveUser.EntityId);
                        requirementsActivityViewModel.ViewSettings.ViewUuid = requirementsActivityViewModel.Id + "_" + requirementsActivityViewModel.QueryId.Id;
                    }
                    foreach (var column in e.Columns)
                    {
                        requirementsActivityViewModel.SetColumnWidth((double)column.WidthResolved, column.Key);
                        if (!curXamGrid.Equals(xamGrid))
                        {
                            columns.Cast<Column>().FirstOrDefault(c => c.Key == column.Key).Width = new ColumnWidth((double)column.WidthResolved, false);
                        }
                    }

                        try
                        {
                            RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(
                                "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.ActivityBacklogService",
                                "SaveActivityBacklogItem",
                                requirementsActivityViewModel,
                                new[] { requirementsActivityViewModel },
                                Enumerable.Empty<ViewModel>());
                        }
                        catch (Exception exception)
                        {
                            RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(exception);
                        }
                }
            }
        }

        /// <summary>
        /// Saves the new group-by column keys for a package grid as one comma-joined string, which
        /// XamGridOnLoaded splits again on the next load.
        /// </summary>
        private void RequirementsBacklogViewGridOnGroupByCollectionChanged(object sender, GroupByCollectionChangedEventArgs e)
        {
            var xamGrid = sender as XamGrid;
            if (xamGrid == null) return;

            if ((xamGrid).DataContext is RequirementsBacklogPackageViewModel)
            {
                if (CoreViewServices.ApplicationService.ActiveUser != null)
                {
                    var requirementsBacklogView = (RequirementsBacklogPackageViewModel)(xamGrid.DataContext);

                    if (requirementsBacklogView.ViewSettings == null)
                    {
                        requirementsBacklogView.ViewSettings = new RequirementsBacklogPackageSettingsViewModel();
                        requirementsBacklogView.ViewSettings.InitNew(CoreViewServices.ApplicationService.ActiveUser.EntityId);
                        requirementsBacklogView.ViewSettings.ViewUuid = requirementsBacklogView.Id + "_" + requirementsBacklogView.QueryId.Id;
                    }
                    string groupByColumnSettings = null;
                    // Commas go after every key except the last. Keys "State" and "Owner" build
                    // null + "State," and then "State,Owner". With no grouped columns, the value
                    // stays null.
                    for (int i = 0; i < e.NewGroupedColumns.Count; i++)
                    {
                        var groupByString = i == e.NewGroupedColumns.Count - 1 ? e.NewGroupedColumns[i].Key : e.NewGroupedColumns[i].Key + ",";
                        groupByColumnSettings += groupByString;
                    }
                    requirementsBacklogView.ViewSettings.GroupByColumnSettings = groupByColumnSettings;

                    try
                {
                        RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(
                            "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.ActivityBacklogService",
                            "SaveActivityBacklogItem",
                            requirementsBacklogView,
                            new[] { requirementsBacklogView },
                            Enumerable.Empty<ViewModel>());
                    }
                    catch (Exception exception)
                    {
                        RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(exception);
                    }
                }
            }
        }

        /// <summary>
        /// Filter callback that accepts only package view models flagged IsSourceBacklog. Any other
        /// item is rejected.
        /// </summary>
        private void IsSourceFilter(object sender, FilterEventArgs e)
        {
            var item = e.Item as RequirementsBacklogPackageViewModel;
            if (item != null && item.IsSourceBacklog)
            {
                e.Accepted = true;
                return;
            }

            e.Accepted = false;
        }

        /// <summary>
        /// Filter callback that accepts only activity view models that are not source activities.
        /// Any other item is rejected.
        /// </summary>
        private void IsTargetFilter(object sender, FilterEventArgs e)
        {
            var item = e.Item as RequirementsSchedulingActivityViewModel;
            if (item != null && item.IsSourceActivity == false)
            {
                e.Accepted = true;
                return;
            }

            e.Accepted = false;
        }

        /// <summary>
        /// Marks a cancelled edit on an editable cell so GridCellExitedEditMode can undo it. Hidden
        /// grids are ignored.
        /// </summary>
        private void GridCellExitingEditMode(object sender, ExitEditingCellEventArgs e)
        {
            var xamGrid = sender as XamGrid;
            if (xamGrid == null) return;

            if (!xamGrid.IsVisible)
            {
                return;
            }

            // The cancel is only flagged here and carried out in GridCellExitedEditMode.
            if (e.EditingCanceled && e.Cell is TreeQueryXaml.GridAdministrators.XamGridEditableCell)
            {
                ((TreeQueryXaml.GridAdministrators.XamGridEditableCell)e.Cell).IsCancelPending = true;
            }
        }

        /// <summary>
        /// Finishes an edit on a visible grid. Filter-row cells are skipped. A cancelled editable
        /// cell has its row view model refreshed from the service and is not saved. Any other
        /// cell's DataContext is passed to UpdateBacklogItem.
        /// </summary>
        private void GridCellExitedEditMode(object sender, CellExitedEditingEventArgs e)
        {
            var xamGrid = sender as XamGrid;
            if (xamGrid == null) return;

            if (!xamGrid.IsVisible)
            {
                return;
            }

            if (e.Cell is FilterRowCell)
            {
                return;
            }

            if (e.Cell is TreeQueryXaml.GridAdministrators.XamGridEditableCell)
            {
                var cell = ((TreeQueryXaml.GridAdministrators.XamGridEditableCell)e.Cell);
                try
                {
                    if (cell.IsCancelPending)
                    {
                        cell.IsCancelPending = false;

                        // Reloads the row data, which drops the values typed into the cancelled
                        // cell.
                        RiaFramework.RiaViewModel.ViewModelService.RefreshViewModel((ViewModel)cell.Row.Data, 0, false);
                        return;
                    }
                }
                catch (Exception)
                {
                }
            }
            Helpers.CommonBacklogHelper.UpdateBacklogItem(e.Cell.Control.DataContext);
        }

        /// <summary>
        /// Adds two extra columns to each assigned layout: a read-only "Fill" column with star
        /// width 1 that takes up the leftover space, and a 35-pixel "Action" button column fixed to
        /// the right.
        /// </summary>
        private void OnColumnLayoutAssigned(object sender, ColumnLayoutAssignedEventArgs e)
        {
            var xamGrid = sender as XamGrid;
            if (xamGrid == null) return;

            var collection = e.ColumnLayout.Columns;
            var columns = xamGrid.Columns.DataColumns;

            UnboundColumn fillColumn = new UnboundColumn
            {
                Key = "Fill",
                HeaderText = " ",
                Width = new ColumnWidth(1, true),
                CellStyle = _cellControlStyle,
                ItemTemplate =  _fillColumnCellTemplate,
                IsFixable = false,
                IsReadOnly = true,
                IsResizable = false,
                IsSortable = false,
                IsSummable = false,
                IsGroupable = false,
                IsMovable = false, //need to set, otherwise there is obviously a bug - a group by area of size 0 appears if there is already a column 
                //at the last position with a visiability id, and a MinimumWidth set.
            };

            var actionsColumn = new TreeQueryXaml.GridColumns.XamGridButtonColumn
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
                IsMovable = false, //need to set, otherwise there is obviously a bug - a group by area of size 0 appears if there is already a column 
                //at the last position with a visiability id, and a MinimumWidth set.
            };
            actionsColumn.Click += ExecuteButtonAction;

            // Checks the grid's existing data columns by key, so a layout assigned again does not
            // get a second copy.
            if (columns.All(c => c.Key != (fillColumn).Key))
            {
                collection.Add(fillColumn);
            }

            if (columns.All(c => c.Key != (actionsColumn).Key))
            {
                collection.Add(actionsColumn);
            }

            // From here on, OnColumnsCollectionChanged keeps Fill as the last column whenever
            // columns are added.
            collection.CollectionChanged -= OnColumnsCollectionChanged;
            collection.CollectionChanged += OnColumnsCollectionChanged;
        }

        /// <summary>
        /// Moves "Fill" to the end after any Add to the column collection.
        /// </summary>
        private void OnColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var columns = sender as ColumnBaseCollection;
            if (columns == null) return;

            if (e.Action != NotifyCollectionChangedAction.Add)
            {
                return;
            }

            // Unhooked while moving, because RemoveAt and Add raise CollectionChanged again and
            // would re-enter this handler.
            columns.CollectionChanged -= OnColumnsCollectionChanged;

            var xamGridColumns = columns.ColumnLayout.Columns;

            // For example, with columns [Name, Fill, State], Fill is found at index 1, which is
            // below Count - 1 = 2. It is removed and appended, giving [Name, State, Fill].
            var indexOfFillColumn = xamGridColumns.ToList().FindIndex(c => c.Key == "Fill");
            if (indexOfFillColumn != -1 && indexOfFillColumn < xamGridColumns.Count - 1)
            {
                var fillItem = xamGridColumns[indexOfFillColumn] as Column;
                xamGridColumns.RemoveAt(indexOfFillColumn);
                xamGridColumns.Add(fillItem);
            }

            columns.CollectionChanged += OnColumnsCollectionChanged;
        }

        /// <summary>
        /// Passes the sort to the helper together with the sorted grid's group, so the other grids
        /// in that group can follow it.
        /// </summary>
        private void OnColumnSorted(object sender, SortedColumnEventArgs e)
        {
            var xamGrid = sender as XamGrid;
            if (xamGrid == null) return;

            var xamGrids = (xamGrid).DataContext is RequirementsBacklogPackageViewModel ? sourceXamGrids : targetXamGrids;

            XamGridHelpers.SynchronizeXamGridSort(xamGrid, xamGrids, sortingXamGrids, UpdateSortExpressions,
                ref _changeAllGridsSorting);
        }

        /// <summary>
        /// Applies the relative-rank sort for the grid's package. For a root scheduling
        /// DataContext, it uses the first source backlog, and First throws when there is none.
        /// </summary>
        private void UpdateSortExpressions(XamGrid xamGrid, bool isInitialSort)
        {
            RequirementsBacklogSchedulingViewModel activityViewModel = xamGrid.DataContext as RequirementsBacklogSchedulingViewModel;
            RequirementsBacklogPackageViewModel backlogViewModel = (xamGrid).DataContext as RequirementsBacklogPackageViewModel;

            if (backlogViewModel == null && activityViewModel != null)
            {
                backlogViewModel = activityViewModel.RequirementsBacklogs.First(b => b.IsSourceBacklog);
            }

            XamGridHelpers.UpdateRelativeRankSort(xamGrid, backlogViewModel, isInitialSort);
        }

        private void OnCellControlAttached(object sender, CellControlAttachedEventArgs cellControlAttachedEventArgs)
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

        private readonly Style _cellControlStyle;
        private readonly Style _actionColumnButtonStyle;

        private DataTemplate _actionColumnButtonTemplate;
        private Style _stateColumnDisplayStyle;
        private Style _stateColumnEditorStyle;
        private DataTemplate _fillColumnCellTemplate;

        private void ExecuteButtonAction(object sender, TreeQueryXaml.GridColumns.XamGridButtonColumnClickEventArgs e)
        {
            if (!(sender is TreeQueryXaml.GridColumns.XamGridButtonColumn))
            {
                return;
            }

            var viewModel = e.RowData as ViewModel;
        }

        /// <summary>
        /// Hands the source expander a delegate that builds the previous-view commands from its
        /// context when invoked.
        /// </summary>
        private void BacklogExpanderControl_Source_Initialized(object sender, EventArgs e)
        {
            var backlogExpanderControlSource = sender as BacklogExpanderControl;
            if (backlogExpanderControlSource == null)
            {
                return;
            }

            RiaFramework.RiaViewModel.ViewModel context = backlogExpanderControlSource.DataContext as RiaFramework.RiaViewModel.ViewModel;
            if (context == null)
            {
                return;
            }

            backlogExpanderControlSource.GetPreviousOpenViewCommands = () => BacklogNavigationService.GetPreviousOpenViewCommands(context);
        }

        /// <summary>
        /// Hands the target expander a delegate that builds user-story-board commands from its
        /// parent and entity id when invoked.
        /// </summary>
        private void BacklogExpanderControl_Target_Initialized(object sender, EventArgs e)
        {
            var backlogExpanderControlTarget = sender as BacklogExpanderControl;
            if (backlogExpanderControlTarget == null)
            {
                return;
            }

            RiaFramework.RiaViewModel.ViewModel context = backlogExpanderControlTarget.DataContext as RiaFramework.RiaViewModel.ViewModel;
            if (context == null)
            {
                return;
            }

            backlogExpanderControlTarget.GetNextOpenViewCommands = () => BacklogNavigationService.GetUserStoryBoardOpenViewCommands(context.ParentViewModel, context.EntityId);
        }

        /// <summary>
        /// Keeps one active selection across all grids. It clears cells in every other source and
        /// target grid, then passes the active row to the root view model's alternative-selection
        /// update.
        /// </summary>
        private void XamGridActiveCellChanged(object sender, EventArgs e)
        {
            var xamGrid = sender as XamGrid;
            if (xamGrid == null) return;

            RiaFramework.RiaViewModel.ViewModel viewModel;
            viewModel = xamGrid.DataContext as RiaFramework.RiaViewModel.ViewModel;
            if (viewModel == null) return;

            var activityBacklogSchedulingViewModel = viewModel.ParentViewModel as RequirementsBacklogSchedulingViewModel;
            if (activityBacklogSchedulingViewModel == null)
            {
                return;
            }
            if (xamGrid.ActiveCell == null || xamGrid.ActiveCell.Control == null)
            {
                return;
            }
            XamGridHelpers.DeselectOtherXamGridCells(xamGrid, sourceXamGrids);
            XamGridHelpers.DeselectOtherXamGridCells(xamGrid, targetXamGrids);
            var selectedRowDataContext = xamGrid.ActiveCell.Control.DataContext as RiaFramework.RiaViewModel.ViewModel;
            activityBacklogSchedulingViewModel.UpdateRowsAlternativeSelection(activityBacklogSchedulingViewModel, selectedRowDataContext);
        }

        /// <summary>
        /// Delegates double-click handling to XamGridHelpers.ExecuteDefaultCommandOnNameColumn.
        /// </summary>
        private void XamGridPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            XamGridHelpers.ExecuteDefaultCommandOnNameColumn(sender, e);
        }

        private void OnXamGridFiltering(object sender, CancellableFilteringEventArgs e)
        {
        }

        /// <summary>
        /// Handles only culture-change events. Returning false tells the weak event manager that
        /// any other event was not handled.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(UiLocalization.CultureChangedEventManager))
            {
                OnCultureChanged(sender, e);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the new culture's language tag to the source grids only.
        /// </summary>
        private void OnCultureChanged(object sender, EventArgs eventArgs)
        {
            var lang = XmlLanguage.GetLanguage(UiLocalization.LocalizationManager.Instance.CurrentCulture.IetfLanguageTag);
            foreach (var grid in this.sourceXamGrids)
            {
                grid.Language = lang;
            }
        }
    }
}
