/*
 * Code-behind for a view that shows source and target activity grids side by side, using
 * Infragistics XamGrid. When a grid loads, it is filed into the source or target list according to
 * its activity's IsSourceActivity flag. Its columns are then built by an unbound column
 * administrator, and its handlers are attached remove-then-add so that repeated loads never stack
 * subscriptions. Changes to the grouping, filter and header visibility attached properties adjust
 * each grid's settings. Header state and column widths are saved through the
 * SaveActivityBacklogItem service operation, and a resize in one grid is copied to every other
 * grid on the same side.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Resources.Views
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Services;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Extensions;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Helpers;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Extensions;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Infragistics.Controls.Grids;
    using Infragistics.Controls.Grids.Primitives;
    using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;

    public partial class RequirementsSchedulingView
    {
        /// <summary>
        /// Holds the grids whose activity is a source activity, each added once in XamGridOnLoaded.
        /// The list is used to copy column widths between grids and to clear selections in other
        /// grids.
        /// </summary>
        private readonly List<XamGrid> sourceXamGrids = new List<XamGrid>();

        /// <summary>
        /// Holds the grids whose activity is not a source activity, filled and used the same way as
        /// sourceXamGrids.
        /// </summary>
        private readonly List<XamGrid> targetXamGrids = new List<XamGrid>();

        /// <summary>
        /// Cell style shared by the Fill and Action columns. Like the other resources below, it is
        /// looked up in the constructor and stays null if the key is missing or the resource has
        /// another type.
        /// </summary>
        private readonly Style _cellControlStyle;

        /// <summary>
        /// Button style and, in the next field, content template for the buttons of the fixed
        /// Action column.
        /// </summary>
        private readonly Style _actionColumnButtonStyle;

        private DataTemplate _actionColumnButtonTemplate;

        private Style _stateColumnDisplayStyle;

        private Style _stateColumnEditorStyle;

        /// <summary>
        /// Item template for the cells of the Fill column built in OnColumnLayoutAssigned.
        /// </summary>
        private DataTemplate _fillColumnCellTemplate;

        /// <summary>
        /// Maps column keys to grid features. It is fetched again on every grid load and handed to
        /// that grid's column administrator.
        /// </summary>
        private Dictionary<string, XamGridColumnFeatures> _columnFeatureMapping;

        public RequirementsSchedulingView()
        {
            this.InitializeComponent();

            // TryFindResource searches the application resources and returns null instead of
            // throwing when a key is absent; the "as" cast turns a resource of the wrong type into
            // null as well.
            _cellControlStyle = Application.Current.TryFindResource("CellControlStyle") as Style;
            _actionColumnButtonStyle = Application.Current.TryFindResource("BacklogActionColumnButtonStyle") as Style;
            _actionColumnButtonTemplate = Application.Current.TryFindResource("BacklogActionColumnButtonContentTemplate") as DataTemplate;
            _stateColumnDisplayStyle = Application.Current.TryFindResource("StateColumnDisplayStyle") as Style;
            _stateColumnEditorStyle = Application.Current.TryFindResource("StateColumnEditorStyle") as Style;
            _fillColumnCellTemplate = Application.Current.TryFindResource("FillColumnCellTemplate") as DataTemplate;
        }

        private void XamGridOnLoaded(object sender, RoutedEventArgs e)
        {
            var xamGrid = sender as XamGrid;
            if (xamGrid == null)
            {
                return;
            }

            // The mapping is rebuilt on each load, so every grid loaded after this one gets the
            // newest instance.
            _columnFeatureMapping = XamGridHelpers.GetCommonXamGridFeatureMapping();
            
            // Precondition: the grid's DataContext is a RequirementsSchedulingActivityViewModel
            // whose ParentViewModel is a RequirementsSchedulingViewModel. Both are dereferenced
            // directly below.
            var requirementsSchedulingActivity = xamGrid.DataContext as RequirementsSchedulingActivityViewModel;

            var requirementsSchedulingRequirement = requirementsSchedulingActivity.ParentViewModel as RequirementsSchedulingViewModel;

            // Loaded can fire again for the same grid, so the Contains checks keep each grid in
            // the lists only once. A grid lands in exactly one of the two lists.
            if (requirementsSchedulingActivity.IsSourceActivity && !sourceXamGrids.Contains(xamGrid))
            {
                sourceXamGrids.Add(xamGrid);
            }
            else if (!requirementsSchedulingActivity.IsSourceActivity && !targetXamGrids.Contains(xamGrid))
            {
                targetXamGrids.Add(xamGrid);
            }

            // Saved widths for this activity are passed to the administrator so that the columns
            // reopen at the widths stored by UpdateAllXamGridColumnWidths.
            var columnWidthData = requirementsSchedulingActivity.GetColumnWidths();

            // Builds flat, editable unbound columns from the parent's GridColumns configuration,
            // with rows initially sorted ascending by RelativeRanking.
            var customGridColumnAdministrator = new XamGridUnboundAdministrator<XamGridUnboundEditableColumn>(xamGrid)
            {
                IsHierarchical = false,
                ColumnsConfiguration = requirementsSchedulingRequirement.GridColumns,
                ColumnKeyToFeatureMapping = _columnFeatureMapping,
                InitialSortedColumnKey = "RelativeRanking",
                InitialSortDirection = SortDirection.Ascending,
                ColumnWidths = columnWidthData
            };

            // ColumnsAdministratorColumnAdded sets minimum width, alignment and resize options on
            // each column as the administrator adds it.
            customGridColumnAdministrator.ColumnAdded += ColumnsAdministratorColumnAdded;

            // Removing before adding leaves exactly one subscription when Loaded fires more than
            // once. Removing a handler that is not attached does nothing.
            xamGrid.ActiveCellChanged -= XamGridActiveCellChanged;
            xamGrid.ActiveCellChanged += XamGridActiveCellChanged;

            xamGrid.PreviewMouseDoubleClick -= XamGridPreviewMouseDoubleClick;
            xamGrid.PreviewMouseDoubleClick += XamGridPreviewMouseDoubleClick;

            xamGrid.PreviewKeyDown -= XamGridKeyboardNavigationExtension.FlatXamGridOnKeyDown;
            xamGrid.PreviewKeyDown += XamGridKeyboardNavigationExtension.FlatXamGridOnKeyDown;

            xamGrid.Unloaded -= XamGridOnUnloaded;
            xamGrid.Unloaded += XamGridOnUnloaded;

            // AddValueChanged lets the view react to changes of attached properties on this grid.
            // The descriptor holds the handler until it is removed, which XamGridOnUnloaded does.
            var grouping = DependencyPropertyDescriptor.FromProperty(XamGridExtension.IsGroupingBarVisibleProperty, typeof(XamGrid));
            grouping?.RemoveValueChanged(xamGrid, this.OnIsGroupingBarVisibleChanged);
            grouping?.AddValueChanged(xamGrid, this.OnIsGroupingBarVisibleChanged);

            var filterVisible = DependencyPropertyDescriptor.FromProperty(XamGridExtension.IsFilterBarVisibleProperty, typeof(XamGrid));
            filterVisible?.RemoveValueChanged(xamGrid, this.OnIsFilterBarVisibleChanged);
            filterVisible?.AddValueChanged(xamGrid, this.OnIsFilterBarVisibleChanged);

            var headerVisible = DependencyPropertyDescriptor.FromProperty(XamGridExtension.IsHeaderVisibleProperty, typeof(XamGrid));
            if (headerVisible != null)
            {
                headerVisible.RemoveValueChanged(xamGrid, this.OnIsHeaderVisiblePropertyChanged);
                headerVisible.AddValueChanged(xamGrid, this.OnIsHeaderVisiblePropertyChanged);

                // Restores the saved header state only when a user is logged in and settings
                // exist. The value is written on ViewMainContainer, not on the single grid. A
                // value equal to the stored one is not saved again by
                // OnIsHeaderVisiblePropertyChanged.
                if (ApplicationService.ActiveUser != null && requirementsSchedulingRequirement.ViewSettings != null)
                {
                    ViewMainContainer.SetValue(XamGridExtension.IsHeaderVisibleProperty, requirementsSchedulingRequirement.ViewSettings.GridHeadersExpanded);
                }
            }

            // Clears any cell selection the newly loaded grid might show.
            XamGridHelpers.DeselectXamGridCells(xamGrid);
        }

        private void XamGridOnUnloaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is XamGrid xamGrid))
            {
                return;
            }

            // Detaches only the three value-changed handlers. The event handlers stay attached and
            // are reset by the remove-then-add pattern on the next load.
            DependencyPropertyDescriptor.FromProperty(XamGridExtension.IsGroupingBarVisibleProperty, typeof(XamGrid))?.RemoveValueChanged(xamGrid, this.OnIsGroupingBarVisibleChanged);
            DependencyPropertyDescriptor.FromProperty(XamGridExtension.IsFilterBarVisibleProperty, typeof(XamGrid))?.RemoveValueChanged(xamGrid, this.OnIsFilterBarVisibleChanged);
            DependencyPropertyDescriptor.FromProperty(XamGridExtension.IsHeaderVisibleProperty, typeof(XamGrid))?.RemoveValueChanged(xamGrid, this.OnIsHeaderVisiblePropertyChanged);
        }

        private void OnIsGroupingBarVisibleChanged(object sender, EventArgs e)
        {
            var xamGrid = sender as XamGrid;
            if (xamGrid == null)
            {
                return;
            }

            // Showing the grouping bar puts the group-by area at the top and switches headers on
            // at container level, since grouping is turned on while headers may be hidden.
            if ((bool)xamGrid.GetValue(XamGridExtension.IsGroupingBarVisibleProperty))
            {
                // Make regular grouping area visible
                xamGrid.GroupBySettings.AllowGroupByArea = GroupByAreaLocation.Top;

                // Show header region if it is hidden
                if (!(bool)xamGrid.GetValue(XamGridExtension.IsHeaderVisibleProperty))
                {
                    ViewMainContainer.SetValue(XamGridExtension.IsHeaderVisibleProperty, true);
                }
            }
            else
            {
                // Hide grouping area
                xamGrid.GroupBySettings.AllowGroupByArea = GroupByAreaLocation.Hidden;
            }
        }

        private void OnIsFilterBarVisibleChanged(object sender, EventArgs e)
        {
            var xamGrid = sender as XamGrid;
            if (xamGrid == null)
            {
                return;
            }

            // Showing the filter bar adds a filter row above the data, with filters scoped to the
            // column layout. Headers are switched on if they were hidden.
            if ((bool)xamGrid.GetValue(XamGridExtension.IsFilterBarVisibleProperty))
            {
                xamGrid.FilteringSettings.AllowFiltering = FilterUIType.FilterRowTop;
                xamGrid.FilteringSettings.FilteringScope = FilteringScope.ColumnLayout;

                if (!(bool)xamGrid.GetValue(XamGridExtension.IsHeaderVisibleProperty))
                {
                    ViewMainContainer.SetValue(XamGridExtension.IsHeaderVisibleProperty, true);
                }
            }
            else
            {
                // Hiding the filter bar also clears all active filters, so no rows stay filtered
                // by a row the user can no longer see.
                xamGrid.FilteringSettings.AllowFiltering = FilterUIType.None;
                XamGridHelpers.ClearAllXamGridFilters(xamGrid);
            }
        }

        private void OnIsHeaderVisiblePropertyChanged(object sender, EventArgs e)
        {
            var xamGrid = sender as XamGrid;
            if (xamGrid == null)
            {
                return;
            }

            // Header visibility is saved only for a logged-in user. Without one, the change only
            // affects the display.
            if (ApplicationService.ActiveUser != null)
            {
                // The scheduling view model is reached through MaxSourceSizeElement's DataContext,
                // because a grid's own DataContext is an activity view model.
                if (!(MaxSourceSizeElement is ItemsControl itemsControl))
                {
                    return;
                }

                var requirementsSchedulingRequirement = itemsControl.DataContext as RequirementsSchedulingViewModel;
                if (requirementsSchedulingRequirement == null)
                {
                    return;
                }

                // Settings are created on first change and keyed as "<Id>_<QueryId.Id>". For
                // example, Id 12 and query 5 give ViewUuid "12_5".
                if (requirementsSchedulingRequirement.ViewSettings == null)
                {
                    requirementsSchedulingRequirement.ViewSettings = new ActivityBacklogSettingsViewModel();
                    requirementsSchedulingRequirement.ViewSettings.InitNew(ApplicationService.ActiveUser.EntityId);
                    requirementsSchedulingRequirement.ViewSettings.ViewUuid = requirementsSchedulingRequirement.Id + "_" + requirementsSchedulingRequirement.QueryId.Id;
                }

                var areHeadersVisible = XamGridExtension.GetIsHeaderVisible(xamGrid);
                // Saves only on a real change. When XamGridOnLoaded restores the stored value, the
                // two sides are equal, so nothing is written.
                if (requirementsSchedulingRequirement.ViewSettings.GridHeadersExpanded != areHeadersVisible)
                {
                    requirementsSchedulingRequirement.ViewSettings.GridHeadersExpanded = areHeadersVisible;

                    // A failed save is passed to ErrorProvider instead of escaping the
                    // property-change callback. The in-memory setting keeps its new value.
                    try
                    {
                        ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.ActivityBacklogService", "SaveActivityBacklogItem",
                            requirementsSchedulingRequirement, new[] { requirementsSchedulingRequirement }, Enumerable.Empty<ViewModel>(), false, null);
                    }
                    catch (Exception exc)
                    {
                        ErrorProvider.Instance.AddError(exc);
                    }
                }
            }
        }

        private void ColumnsAdministratorColumnAdded(XamGridUnboundEditableColumn column, int level)
        {
            // The top-level column keyed "name", compared case-insensitively, gets a minimum width
            // of 210; every other column gets 40. For example, "Name" at level 0 gives 210 and at
            // level 1 gives 40.
            column.MinimumWidth = level == 0 && column.Key.ToLower() == "name" ? 210 : 40;
            column.HorizontalContentAlignment = HorizontalAlignment.Left;
            column.IsResizable = true;
            column.IsSummable = false;
        }

        private void RequirementsSchedulingViewGridOnColumnResized(object sender, ColumnResizedEventArgs e)
        {
            // Any exception raised while copying widths is swallowed so that a resize never breaks
            // the grid's event. Save errors are already reported inside
            // UpdateAllXamGridColumnWidths.
            try
            {
                var xamGrid = sender as XamGrid;
                if (xamGrid == null)
                {
                    return;
                }

                // Widths are handled only for activity grids and only with a logged-in user,
                // because ViewSettings creation needs the user's EntityId.
                if (xamGrid.DataContext is RequirementsSchedulingActivityViewModel && ApplicationService.ActiveUser != null)
                {
                    UpdateAllXamGridColumnWidths(xamGrid, e);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void UpdateAllXamGridColumnWidths(XamGrid xamGrid, ColumnResizedEventArgs e)
        {
            var xamGridData = xamGrid.DataContext as RequirementsSchedulingActivityViewModel;
            // Only grids on the same side as the resized grid are touched; resizing a source grid
            // never changes target grids.
            var xamGridList = xamGridData.IsSourceActivity ? sourceXamGrids : targetXamGrids;

            foreach (var xamGridControl in xamGridList)
            {
                var requirementsSchedulingActivity = xamGridControl.DataContext as RequirementsSchedulingActivityViewModel;
                // Each activity gets its settings on first resize, keyed "<Id>_<QueryId.Id>" the
                // same way as the view settings above.
                if (requirementsSchedulingActivity.ViewSettings == null)
                {
                    requirementsSchedulingActivity.ViewSettings = new RequirementsSchedulingActivitySettingsViewModel();
                    requirementsSchedulingActivity.ViewSettings.InitNew(ApplicationService.ActiveUser.EntityId);
                    requirementsSchedulingActivity.ViewSettings.ViewUuid = requirementsSchedulingActivity.Id + "_" + requirementsSchedulingActivity.QueryId.Id;
                }

                var columnCollection = xamGridControl.Columns;
                // Every resized width is recorded on each activity of the side, including the grid
                // the user resized. Only the other grids need their Width set.
                foreach (var column in e.Columns)
                {
                    requirementsSchedulingActivity.SetColumnWidth(column.WidthResolved.Value, column.Key);

                    // The resized grid already shows the new width, so only its stored value is
                    // updated.
                    if (xamGridControl.Equals(xamGrid))
                    {
                        continue;
                    }

                    // The match is by key and relies on every grid of the side having the same
                    // column keys, since all are built from the same GridColumns.
                    var targetColumn = columnCollection.Cast<Column>().FirstOrDefault(c => c.Key == column.Key);

                    // A ColumnWidth with false is an absolute pixel width, not a star share. It is
                    // copied from WidthResolved of the resized column.
                    targetColumn.Width = new ColumnWidth(column.WidthResolved.Value, false);
                }

                // Each activity is saved once after all its columns are set. A failed save is
                // reported and the loop goes on with the next grid.
                try
                {
                    ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.ActivityBacklogService", "SaveActivityBacklogItem",
                        requirementsSchedulingActivity, new[] { requirementsSchedulingActivity }, Enumerable.Empty<ViewModel>(), false, null);
                }
                catch (Exception exc)
                {
                    ErrorProvider.Instance.AddError(exc);
                }
            }
        }

        private void IsSourceFilter(object sender, FilterEventArgs e)
        {
            // Filter for the source collection view: it accepts only activity view models flagged
            // as source. Any other item is rejected by both this filter and IsTargetFilter.
            if (e.Item is RequirementsSchedulingActivityViewModel requirementsSchedulingActivity && requirementsSchedulingActivity.IsSourceActivity)
            {
                e.Accepted = true;
            }
            else
            {
                e.Accepted = false;
            }
        }

        private void IsTargetFilter(object sender, FilterEventArgs e)
        {
            // Mirror of IsSourceFilter that accepts only non-source activities, so each activity
            // appears in exactly one of the two views.
            if (e.Item is RequirementsSchedulingActivityViewModel requirementsSchedulingActivity && !requirementsSchedulingActivity.IsSourceActivity)
            {
                e.Accepted = true;
            }
            else
            {
                e.Accepted = false;
            }
        }

        private void GridCellExitingEditMode(object sender, ExitEditingCellEventArgs e)
        {
            if (!(sender is XamGrid xamGrid))
            {
                return;
            }

            // Edits in hidden grids are ignored here and in GridCellExitedEditMode.
            if (!xamGrid.IsVisible)
            {
                return;
            }

            // The cancel is marked on the cell so that GridCellExitedEditMode, which runs
            // afterwards, can tell a cancel from a commit.
            if (e.EditingCanceled && e.Cell is XamGridEditableCell)
            {
                ((XamGridEditableCell)e.Cell).IsCancelPending = true;
            }
        }

        private void GridCellExitedEditMode(object sender, CellExitedEditingEventArgs e)
        {
            if (!(sender is XamGrid xamGrid))
            {
                return;
            }

            if (!xamGrid.IsVisible)
            {
                return;
            }

            // Edits in the filter row are filter input, not item data, so they are not saved.
            if (e.Cell is FilterRowCell)
            {
                return;
            }

            if (e.Cell is XamGridEditableCell cell)
            {
                try
                {
                    // A cancelled edit resets the flag so the next edit is judged on its own,
                    // reloads the row's view model, and skips the save. If this block throws,
                    // control falls through to the save below.
                    if (cell.IsCancelPending)
                    {
                        cell.IsCancelPending = false;

                        // Force refresh for the one(s) that were applied
                        ViewModelService.RefreshViewModel(cell.Row.Data as ViewModel);

                        return;
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            // Committed edits, and cells that are not XamGridEditableCell, pass the cell's data
            // context to UpdateBacklogItem.
            CommonBacklogHelper.UpdateBacklogItem(e.Cell.Control.DataContext);
        }

        private void OnColumnLayoutAssigned(object sender, ColumnLayoutAssignedEventArgs e)
        {
            if (!(sender is XamGrid xamGrid))
            {
                return;
            }

            var columnCollection = e.ColumnLayout.Columns;
            var dataColumns = xamGrid.Columns.DataColumns;

            // With a star width of 1, the Fill column takes whatever horizontal space the other
            // columns leave.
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

            // The Action button column is pinned to the right edge at 35 pixels and cannot be
            // moved, resized, sorted or grouped.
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

            // The key checks keep the columns from being added twice when a layout is assigned
            // again. Existing keys are read from the grid's data columns, while new columns go
            // into the assigned layout.
            if (dataColumns.All(c => c.Key != fillColumn.Key))
            {
                columnCollection.Add(fillColumn);    
            }
            
            if (dataColumns.All(c => c.Key != actionsColumn.Key))
            {
                columnCollection.Add(actionsColumn);
            }

            // Remove-then-add keeps one subscription per column collection.
            columnCollection.CollectionChanged -= OnColumnsCollectionChanged;
            columnCollection.CollectionChanged += OnColumnsCollectionChanged;
        }

        private void OnColumnsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (!(sender is ColumnBaseCollection columnCollection))
            {
                return;
            }

            // Only additions can push Fill away from the end, so other changes are ignored.
            if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                return;
            }

            // The handler is detached while it moves Fill, because RemoveAt and Add raise
            // CollectionChanged again and would re-enter this method.
            columnCollection.CollectionChanged -= OnColumnsCollectionChanged;

            var collection = columnCollection.ColumnLayout.Columns;
            // For example, [Name, Fill, Action, NewCol] finds Fill at index 1, which is below 3,
            // so Fill is moved and the result is [Name, Action, NewCol, Fill].
            var fillColumnIndex = collection.ToList().FindIndex(c => c.Key == "Fill");

            // Force fill column to be last column
            if (fillColumnIndex != -1 && fillColumnIndex < collection.Count - 1)
            {
                var column = collection[fillColumnIndex] as Column;
                collection.RemoveAt(fillColumnIndex);
                collection.Add(column);
            }
            
            columnCollection.CollectionChanged += OnColumnsCollectionChanged;
        }

        private void OnColumnSorted(object sender, SortedColumnEventArgs e)
        {
            if (!(sender is XamGrid xamGrid))
            {
                return;
            }

            // The grid's DataContext may be a whole backlog or one package. For a backlog, the
            // sort is stored on its first source backlog, and First throws if there is none.
            var backlogData = xamGrid.DataContext as RequirementsBacklogViewModel;
            var backlogPackageData = xamGrid.DataContext as RequirementsBacklogPackageViewModel;

            if (backlogPackageData == null && backlogData != null)
            {
                backlogPackageData = backlogData.RequirementsBacklogs.First(b => b.IsSourceBacklog);
            }

            if (backlogPackageData == null)
            {
                return;
            }
            
            // The expressions are rebuilt from scratch so they mirror the grid's current sorted
            // columns, in order, each stored as "Ascending" or "Descending".
            backlogPackageData.SortExpressions.Clear();

            foreach (var c in xamGrid.SortingSettings.SortedColumns)
            {
                if (c.IsSorted != SortDirection.None)
                {
                    var sortDirection = c.IsSorted == SortDirection.Descending ? "Descending" : "Ascending";
                    backlogPackageData.SortExpressions.Add(c.Key, sortDirection);
                }
            }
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

        private void ExecuteButtonAction(object sender, XamGridButtonColumnClickEventArgs e)
        {
            if (!(sender is XamGridButtonColumn))
            {
                return;
            }

            var rowData = e.RowData as ViewModel;
        }

        private void BacklogExpanderControl_Source_Initialized(object sender, EventArgs e)
        {
            // Delegates are assigned so that the open-view commands are computed when the expander
            // asks for them, using the context's parent and entity id.
            var backlogExpander = sender as BacklogExpanderControl;
            if (backlogExpander == null)
            {
                return;
            }

            var context = backlogExpander.DataContext as ViewModel;
            if (context == null)
            {
                return;
            }

            AvailableCustomizedViewTypesModel availableCvtModel = null;
            // Each call of the delegate fills availableCvtModel anew.
            backlogExpander.GetPreviousOpenViewCommands = () => BacklogNavigationService.GetCvtOpenViewCommands(context.ParentViewModel, context.EntityId,
                BacklogNavigationService.ContextRelationship.Backlog, out availableCvtModel);
        }

        private void BacklogExpanderControl_Target_Initialized(object sender, EventArgs e)
        {
            var backlogExpander = sender as BacklogExpanderControl;
            if (backlogExpander == null)
            {
                return;
            }

            var context = backlogExpander.DataContext as ViewModel;
            if (context == null)
            {
                return;
            }

            // The target expander takes its next-view commands from the user story board for the
            // same parent and entity.
            backlogExpander.GetNextOpenViewCommands = () => BacklogNavigationService.GetUserStoryBoardOpenViewCommands(context.ParentViewModel, context.EntityId);
        }

        private void XamGridActiveCellChanged(object sender, EventArgs e)
        {
            if (!(sender is XamGrid xamGrid))
            {
                return;
            }

            if (!(xamGrid.DataContext is ViewModel xamGridData))
            {
                return;
            }

            // Selection sync runs only when the grid's view model sits under a
            // RequirementsBacklogViewModel and a cell control is active.
            var backlogPackageData = xamGridData.ParentViewModel as RequirementsBacklogViewModel;
            if (backlogPackageData == null)
            {
                return;
            }

            if (xamGrid.ActiveCell == null || xamGrid.ActiveCell.Control == null)
            {
                return;
            }

            // Clearing the cells in every other source and target grid keeps one selected cell
            // across the whole view.
            XamGridHelpers.DeselectOtherXamGridCells(xamGrid, sourceXamGrids);
            XamGridHelpers.DeselectOtherXamGridCells(xamGrid, targetXamGrids);

            var dataContext = xamGrid.ActiveCell.Control.DataContext as ViewModel;

            // Hands the active row's view model to the backlog so it can mark the matching rows.
            backlogPackageData.UpdateRowsAlternativeSelection(backlogPackageData, dataContext);
        }

        /// <summary>
        /// A double click runs the default command of the row's name column, through the shared
        /// helper.
        /// </summary>
        private void XamGridPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            XamGridHelpers.ExecuteDefaultCommandOnNameColumn(sender, e);
        }
    }
}
