/*
 * Builds and drives a hierarchical XamGrid in which working time is entered per day for activity
 * and cost-center rows. Whenever the grid assigns a column layout to a level, the layout gets a
 * Name column indented by its level, per-day columns supplied by the view model, then Fill, Sum
 * and Action columns and a nested child layout; only the top level gets a summary row. When an
 * edited cell leaves edit mode, the new value is recorded through TimeRecordingService and the row
 * and column summaries are recalculated. Styles and templates are read once into fields and read
 * again when a nested data context merges extra grid templates, and Name columns in different
 * bands share one width through _columnsToResize. Toolbar handlers move the shown date interval
 * through TimeRecordingUtil, and the first Loaded event refreshes the data and expands every row
 * once.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics;
using Infragistics.Controls.Grids;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Editors;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    public partial class TimeRecordingView
    {
        /// <summary>
        /// The grid this view builds; it is set once in the constructor and used by resource
        /// lookup, the column administrators and the button handler.
        /// </summary>
        private readonly XamGrid _xamGrid;

        /// <summary>
        /// These style and template fields start empty and are filled by InitResources; any of them
        /// stays null if its key is not found, and the columns are then built without that style.
        /// </summary>
        private DataTemplate _actionColumnButtonTemplate;
        private DataTemplate _summaryColumnCellTemplate;
        private DataTemplate _nameColumnCellTemplate;
        private Style _activityColumnHeaderStyle;
        private Style _unselectableCellStyle;
        private DataTemplate _fillColumnCellTemplate;
        private Style _actionColumnButtonStyle;
        private Style _dateColumnSummaryStyle;
        private Style _costCenterRowStyle;
        private Style _costCenterActionColumnStyle;
        private Style _summarySummaryColumnStyle;
        private Style _emptySummaryColumnStyle;
        private Style _activitySummaryColumnStyle;
        private Style _cellBaseStyle;
        /// <summary>
        /// Set only after a successful first load, so a Loaded event without a usable data context
        /// lets a later Loaded event try again.
        /// </summary>
        private bool _initialDataLoaded;

        // Columns from multiple bands with the same Key (columns in different bands but with the same Key) _must_ have same width always
        private readonly Dictionary<string, List<Column>> _columnsToResize = new Dictionary<string, List<Column>>();

        /// <summary>
        /// InitResources needs _xamGrid, so the grid field is assigned before the resources are
        /// read; InitializeComponent has to run first because it creates the grid.
        /// </summary>
        public TimeRecordingView()
        {
            this.InitializeComponent();

            _xamGrid = this.timeRecordingGridNew;
            InitResources();

            // Every row the grid initializes passes through SetCostCenterRowColor, which gives
            // cost-center rows their own styles.
            _xamGrid.InitializeRow += SetCostCenterRowColor;
        }

        /// <summary>
        /// Most keys are looked up first on the grid and then in application resources; the three
        /// summary-row styles are looked up on the main window instead. The method is called again
        /// after a data context change merges more templates into the grid, so later columns and
        /// rows pick up styles from that dictionary.
        /// </summary>
        private void InitResources()
        {
            _cellBaseStyle = TryFindResource("CellControlStyle") as Style;
            _activityColumnHeaderStyle = TryFindResource("ActivityColumnHeaderStyle") as Style;
            _unselectableCellStyle = TryFindResource("UnselectableCellStyle") as Style;
            _fillColumnCellTemplate = TryFindResource("FillColumnCellTemplate") as DataTemplate;
            _actionColumnButtonStyle = TryFindResource("ActionColumnButtonStyle") as Style;
            _actionColumnButtonTemplate = TryFindResource("ActionColumnButtonContentTemplate") as DataTemplate;
            _summaryColumnCellTemplate = TryFindResource("SummaryColumnCellTemplate") as DataTemplate;
            _nameColumnCellTemplate = TryFindResource("NameWithStereoTypeIconTimeRecordingTemplate") as DataTemplate;
            _dateColumnSummaryStyle = TryFindResource("DateColumnSummaryStyle") as Style;
            _costCenterRowStyle = TryFindResource("CostCenterRowStyle") as Style;
            _costCenterActionColumnStyle = TryFindResource("CostCenterActionColumnStyle") as Style;
            _summarySummaryColumnStyle = Application.Current.MainWindow.TryFindResource("SummarySummaryColumnStyle") as Style;
            _emptySummaryColumnStyle = Application.Current.MainWindow.TryFindResource("EmptySummaryColumnStyle") as Style;
            _activitySummaryColumnStyle = Application.Current.MainWindow.TryFindResource("ActivitySummaryColumnStyle") as Style;
        }

        /// <summary>
        /// Rows whose layout has no Action column are left untouched; otherwise cost-center rows
        /// get the cost-center row and action styles, and all other rows get the unselectable style
        /// on both the Action column and the Action cell.
        /// </summary>
        private void SetCostCenterRowColor(object sender, InitializeRowEventArgs e)
        {
            if (e.Row.Columns["Action"] == null)
            {
                return;
            }

            if (e.Row.Data is CostCenterTimeRecordingViewModel)
            {
                // for CostCenter rows the color should be the same as the column color in the row above it
                // and because of this the text would be actually unreadable, so set the text color to black
                e.Row.CellStyle = _costCenterRowStyle;
                e.Row.Columns["Action"].CellStyle = _costCenterActionColumnStyle;
            }
            else
            {
                e.Row.Columns["Action"].CellStyle = _unselectableCellStyle;
                e.Row.Cells["Action"].Style = _unselectableCellStyle;
            }
        }

        /// <summary>
        /// Lookup starts at the grid, so resources merged into the grid win over application-wide
        /// ones with the same key; the result is null when neither level has the key.
        /// </summary>
        private object TryFindResource(string resourceName)
        {
            object resource = _xamGrid.TryFindResource(resourceName);

            if (resource == null)
            {
                resource = Application.Current.TryFindResource(resourceName);
            }

            return resource;
        }

        /// <summary>
        /// Runs on every Loaded event of the grid but does its work once: it refreshes the context
        /// view model under a wait cursor, expands all rows and only then sets the flag.
        /// </summary>
        private void TimeRecordingGridLoaded(object sender, RoutedEventArgs e)
        {
            if (_initialDataLoaded)
            {
                return;
            }

            TimeRecordingUtil.ViewModelAccess viewModelAccess = TimeRecordingUtil.GetViewModelAccess(DataContext);

            if (viewModelAccess == null)
            {
                return;
            }

            using (new WaitCursor())
            {
                ViewModelService.RefreshViewModel(viewModelAccess.ContextViewModel, int.MaxValue);
            }

            // Expansion happens after the refresh so that the rows it walks already hold the
            // refreshed data.
            ExpandRows(timeRecordingGridNew.Rows);

            _initialDataLoaded = true;
        }

        /// <summary>
        /// Depth-first walk that expands only rows that are collapsed and then descends into their
        /// first child band; a row that is already expanded is skipped together with everything
        /// below it. Null rows are ignored.
        /// </summary>
        private void ExpandRows(RowCollection rows)
        {
            foreach (Row row in rows)
            {
                if (row != null && row.IsExpanded == false)
                {
                    row.IsExpanded = true;
                    if (row.HasChildren)
                    {
                        if (row.ChildBands[0] != null)
                        {
                            ExpandRows(row.ChildBands[0]?.Rows);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rows that are not activities are always expanded; an activity row is expanded only if
        /// its start falls on or after the given day, with times of day ignored, so a start at
        /// 08:00 on the same day as a 14:00 cut-off still counts. Rows are never collapsed here,
        /// and only the first child band of each expanded row is walked.
        /// </summary>
        private void ExpandRowsWithStartLaterThan(RowCollection rows, DateTime date)
        {
            foreach (Row row in rows)
            {
                if (!(row.Data is ActivityTimeRecordingViewModel activity))
                {
                    row.IsExpanded = true;
                }
                else if (activity.StartDate.Date >= date.Date)
                {
                    row.IsExpanded = true;
                }

                if (row.IsExpanded && row.HasChildren)
                {
                    ExpandRowsWithStartLaterThan(row.ChildBands[0].Rows, date);
                }
            }
        }

        /// <summary>
        /// Mirrors the start-date walk: non-activity rows are always expanded, and activity rows
        /// only when their end day is on or before the given day; children are visited only under
        /// expanded rows.
        /// </summary>
        private void ExpandRowsWithEndEarlierThan(RowCollection rows, DateTime date)
        {
            foreach (Row row in rows)
            {
                if (!(row.Data is ActivityTimeRecordingViewModel activity))
                {
                    row.IsExpanded = true;
                }
                else if (activity.EndDate.Date <= date.Date)
                {
                    row.IsExpanded = true;
                }

                if (row.IsExpanded && row.HasChildren)
                {
                    ExpandRowsWithEndEarlierThan(row.ChildBands[0].Rows, date);
                }
            }
        }

        /// <summary>
        /// Fills a freshly assigned column layout for one hierarchy level (e.Level, 0 at the top).
        /// A layout that already has columns is returned from early, so each layout is filled only
        /// once. The final order is Name, dynamic per-day columns, Fill, Sum, Action and the
        /// SubElements child layout.
        /// </summary>
        private void OnColumnLayoutAssigned(object sender, ColumnLayoutAssignedEventArgs e)
        {
            if (!(sender is XamGrid))
            {
                return;
            }

            TimeRecordingUtil.ViewModelAccess viewModelAccess = TimeRecordingUtil.GetViewModelAccess(DataContext);

            if (viewModelAccess == null)
            {
                return;
            }

            ColumnBaseCollection columns = e.ColumnLayout.Columns;
            // make sure not to execute this method multiple times
            columns.CollectionChanged -= OnColumnsCollectionChanged;

            if (columns.Count != 0)
            {
                return;
            }

            // Name column
            // For rows which are not top level the padding will be adjusted in order to display the hierarchy
            // So the Name column has a Setter on its CellContainer for the Padding property using this binding.
            Style style = new Style(typeof(CellControl));
            if (_cellBaseStyle != null)
                style.BasedOn = _cellBaseStyle;
            // The left padding grows by 21 per level after a base of 7: level 0 gives 7, level 1
            // gives 28 and level 2 gives 49, which makes the hierarchy visible in the Name column.
            style.Setters.Add(new Setter(Control.PaddingProperty, new Thickness(7 + e.Level * 21, 0, 0, 0)));
            style.Setters.Add(new Setter(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis));

            // The Name column is pinned left, read-only and sized to its header within 210 to 350
            // pixels, and overflowing text shows a tooltip.
            TemplateColumn nameTemplateColumn = new TemplateColumn
            {
                Key = "Name",
                HeaderText = LocalizationManager.Instance.Localize("TimeRecordingView_ColumnHeader_NameColumn", true) as string,
                MaximumWidth = 350,
                AllowToolTips = AllowToolTips.Overflow,
                MinimumWidth = 210,
                CellStyle = style,
                HeaderTextHorizontalAlignment = HorizontalAlignment.Left,
                HeaderStyle = _activityColumnHeaderStyle,
                IsFixable = false,
                IsFixed = FixedState.Left,
                IsReadOnly = true,
                IsResizable = true,
                IsSortable = false,
                IsSummable = false,
                ItemTemplate = _nameColumnCellTemplate,
                Width = new ColumnWidth(ColumnWidth.SizeToHeader)
            };

            ViewModelCollection<GridColumnViewModel> dynamicGridColumns = viewModelAccess.GridColumns;

            // Fill column
            UnboundColumn fillColumn = new UnboundColumn
            {
                Key = "Fill",
                HeaderText = " ",
                Width = new ColumnWidth(1, true),
                CellStyle = _unselectableCellStyle,
                ItemTemplate = _fillColumnCellTemplate,
                IsFixable = false,
                IsReadOnly = true,
                IsResizable = false,
                IsSortable = false,
                IsSummable = false
            };

            // Actions button column
            XamGridButtonColumn actionsButtonColumn = new XamGridButtonColumn
            {
                Key = "Action",
                HeaderText = LocalizationManager.Instance.Localize("TimeRecordingView_ColumnHeader_Actions", true) as string,
                Width = new ColumnWidth(56, false),
                CellStyle = _unselectableCellStyle,
                IsFixed = FixedState.Right,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                ItemStyle = _actionColumnButtonStyle,
                Content = _actionColumnButtonTemplate,
                IsFixable = false,
                IsReadOnly = true,
                IsResizable = false,
                IsSortable = false,
                IsSummable = false
            };
            actionsButtonColumn.Click += ExecuteButtonAction;

            // Sum column
            XamGridSummaryColumn summaryColumn = new XamGridSummaryColumn(this)
            {
                Key = "Sum",
                HeaderText = LocalizationManager.Instance.Localize("TimeRecordingView_ColumnHeader_ColumnSum", true) as string,
                Width = new ColumnWidth(140, false),
                CellStyle = _unselectableCellStyle,
                IsFixed = FixedState.Right,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                ItemTemplate = _summaryColumnCellTemplate,
                ValueConverter = DataContextToValueConverter.Instance,
                IsFixable = false,
                IsReadOnly = true,
                IsResizable = false,
                IsSortable = false,
                IsSummable = false
            };

            columns.Add(nameTemplateColumn);
            // Registering the Name column of each level under the key Name lets a width change in
            // one band resize the Name columns of the other bands.
            RegisterForResize(nameTemplateColumn);

            if (dynamicGridColumns != null)
            {
                // When the view model supplies no grid columns, the layout has only the fixed
                // columns.
                AddDynamicColumns(columns, dynamicGridColumns, e.Level);
            }

            columns.Add(fillColumn);
            columns.Add(summaryColumn);
            columns.Add(actionsButtonColumn);

            // Only the top level shows a summary row, at the bottom and scoped to its column
            // layout; each fixed column gets its own summary cell style, and the Fill and Action
            // columns share the empty style.
            if (e.Level == 0)
            {

                SummaryRowSettingsOverride summaryRowSettings = new SummaryRowSettingsOverride
                {
                    AllowSummaryRow = SummaryRowLocation.Bottom,
                    SummaryScope = SummaryScope.ColumnLayout
                };

                SummaryColumnSettings summarySummaryDataColumnSettingsOverride = new SummaryColumnSettings
                {
                    SummaryRowCellStyle = _summarySummaryColumnStyle
                };

                SummaryColumnSettings leftEmptySummaryColumnSettingsOverride = new SummaryColumnSettings
                {
                    SummaryRowCellStyle = _emptySummaryColumnStyle
                };

                SummaryColumnSettings activityNameSummaryColumnSettingsOverride = new SummaryColumnSettings
                {
                    SummaryRowCellStyle = _activitySummaryColumnStyle
                };

                e.ColumnLayout.SummaryRowSettings = summaryRowSettings;
                nameTemplateColumn.SummaryColumnSettings = activityNameSummaryColumnSettingsOverride;
                fillColumn.SummaryColumnSettings = leftEmptySummaryColumnSettingsOverride;
                actionsButtonColumn.SummaryColumnSettings = leftEmptySummaryColumnSettingsOverride;
                summaryColumn.SummaryColumnSettings = summarySummaryDataColumnSettingsOverride;
            }

            // The child layout with the key SubElements carries the next hierarchy level, and its
            // header is hidden; when the grid assigns it, this handler runs again with a higher
            // level.
            ColumnLayout subLayout = new ColumnLayout
            {
                Key = "SubElements",
                HeaderVisibility = Visibility.Hidden
            };

            columns.Add(subLayout);

            columns.CollectionChanged += OnColumnsCollectionChanged;
        }

        /// <summary>
        /// Keeps the Fill column last after a later Add: if Fill is not already at the end, it is
        /// taken out and appended. For example, after X is appended to [Name, D1, Fill, Sum,
        /// Action, SubElements, X], Fill sits at index 2 of 7, so the result is [Name, D1, Sum,
        /// Action, SubElements, X, Fill]. Any action other than Add is ignored.
        /// </summary>
        private void OnColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!(sender is ColumnBaseCollection gridColumns))
            {
                return;
            }

            if (e.Action != NotifyCollectionChangedAction.Add)
            {
                return;
            }

            // make sure not to execute this method multiple times
            gridColumns.CollectionChanged -= OnColumnsCollectionChanged;

            ColumnBaseCollection columns = gridColumns.ColumnLayout.Columns;

            int fillColumnIndex = columns.ToList().FindIndex(c => c.Key == "Fill");

            if (fillColumnIndex != -1 && fillColumnIndex < columns.Count - 1)
            {
                if (columns[fillColumnIndex] is Column fillColumn)
                {
                    columns.RemoveAt(fillColumnIndex);
                    columns.Add(fillColumn);
                }
            }

            gridColumns.CollectionChanged += OnColumnsCollectionChanged;
        }

        /// <summary>
        /// Flags every attached cell control as dirty, so the grid re-evaluates it when it is
        /// attached rather than keeping what it last showed.
        /// </summary>
        private void OnCellControlAttached(object sender, CellControlAttachedEventArgs e)
        {
            if (e.Cell == null)
            {
                return;
            }

            e.IsDirty = true;
        }

        /// <summary>
        /// Each call creates a new administrator for one layout; it turns the view model's
        /// GridColumnViewModel entries into editable grid columns with the activity-specific value
        /// converter and data type update.
        /// </summary>
        private void AddDynamicColumns(ColumnBaseCollection gridColumns,
            ViewModelCollection<GridColumnViewModel> dynamicGridColumns, int level)
        {
            XamColumnsAdministrator<XamGridEditableColumnWithoutVirtualization> columnsAdministrator = new XamColumnsAdministrator<XamGridEditableColumnWithoutVirtualization>(
                dynamicGridColumns, gridColumns, _xamGrid, false)
            {
                GetValueConverterDelegate = ActivityXamColumnsAdministratorExtension.GetValueConverter,
                UpdateColumnDataTypeDelegate = ActivityXamColumnsAdministratorExtension.UpdateColumnDataType
            };

            // The handler is attached before InitializeGridColumns so the columns created there
            // are already configured, and the lambda captures the level because the
            // administrator's event reports only the column.
            columnsAdministrator.ColumnAdded += column => ColumnsAdministratorColumnAdded(column, level);

            columnsAdministrator.InitializeGridColumns();
        }

        /// <summary>
        /// Each per-day column is locked to 80 pixels and is the only editable column type here; on
        /// the top level, columns whose key starts with ActivityWorkingTimePerDayByDate get the
        /// date summary style and all others the empty summary style.
        /// </summary>
        private void ColumnsAdministratorColumnAdded(XamGridEditableColumnWithoutVirtualization column, int level)
        {
            column.MinimumWidth = 80;
            column.MaximumWidth = 80;
            column.Width = new ColumnWidth(80, false);
            column.HorizontalContentAlignment = HorizontalAlignment.Center;
            column.IsFixable = false;
            column.IsReadOnly = false;
            column.IsResizable = false;
            column.IsSortable = false;
            column.IsSummable = false;

            if (level == 0)
            {
                if(column.ColumnViewModel.Key.StartsWith("ActivityWorkingTimePerDayByDate")){
                    column.SummaryColumnSettings = new SummaryColumnSettings
                    {
                        SummaryRowCellStyle = _dateColumnSummaryStyle
                    };
                } else {
                    column.SummaryColumnSettings = new SummaryColumnSettings
                    {
                        SummaryRowCellStyle = _emptySummaryColumnStyle
                    };
                }
            }
        }

        /// <summary>
        /// Adds a column to the list for its key without duplicates. Only the first column
        /// registered under a key listens for width changes; columns registered later under that
        /// key just receive the widths set from it.
        /// </summary>
        private void RegisterForResize(Column column)
        {
            if (_columnsToResize == null)
            {
                return;
            }

            // Make sure ColumnWidthChanged is not wired twice
            column.PropertyChanged -= ColumnWidthChanged;

            // Setup if needed
            if (!_columnsToResize.ContainsKey(column.Key))
            {
                _columnsToResize.Add(column.Key, new List<Column>());
                column.PropertyChanged += ColumnWidthChanged;
            }

            // Only add if not already added
            if (!_columnsToResize[column.Key].Contains(column))
            {
                _columnsToResize[column.Key].Add(column);
            }
        }

        /// <summary>
        /// Reacts only to ActualWidth changes of columns that have a registered key, and copies the
        /// sender's resolved width to every column in that key's list.
        /// </summary>
        private void ColumnWidthChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == null || e.PropertyName != nameof(Column.ActualWidth))
            {
                return;
            }

            if (!(sender is Column widthSetter))
            {
                return;
            }

            if (!_columnsToResize.ContainsKey(widthSetter.Key))
            {
                // Not a column we should synchronize
                return;
            }

            // Precision is sometimes really off in the comparison, so accept a small error.
            if (Math.Abs(_columnsToResize[widthSetter.Key][0].ActualWidth - widthSetter.WidthResolved.Value) < 2.0)
            {
                // Equal (close enough)
                return;
            }

            // Setting Width on the columns can raise ActualWidth changes again; the tolerance
            // check above ends that cycle once the widths agree.
            foreach (Column column in _columnsToResize[widthSetter.Key])
            {
                column.Width = widthSetter.WidthResolved;
            }
        }

        #region Public DoubleClick Handler

        /// <summary>
        /// A double click on a Name cell toggles the expansion of a row that has children; other
        /// columns and childless rows are ignored.
        /// </summary>
        private void TimeRecordingGridCellDoubleClicked(object sender, CellClickedEventArgs e)
        {
            if (!(sender is XamGrid))
            {
                return;
            }

            if (e.Cell == null || e.Cell.Column == null)
            {
                return;
            }

            if (e.Cell.Column.Key == "Name")
            {
                if (e.Cell.Row is Row row && row.HasChildren)
                {
                    row.IsExpanded = !row.IsExpanded;
                }
            }
        }

        #endregion

        #region Load ChildViewModels Method

        /// <summary>
        /// A collapsed row that is about to expand gets its child view models loaded first, so the
        /// grid finds its children.
        /// </summary>
        private void TimeRecordingGridRowExpansionChanging(object sender, CancellableRowExpansionChangedEventArgs e)
        {
            // Children are loaded only when a collapsed row starts to expand, so collapsing never
            // loads data.
            if (!e.Row.IsExpanded)
            {
                LoadChildViewModels(e.Row.Data as ViewModel);
            }
        }

        /// <summary>
        /// Returns at once for a missing view model or one whose lazy children are already loaded;
        /// otherwise loads them under a wait cursor.
        /// </summary>
        private void LoadChildViewModels(ViewModel viewModel)
        {
            if (viewModel == null || viewModel.AreLazyChildrenLoaded)
            {
                return;
            }

            using (new WaitCursor())
            {
                ViewModelService.LoadChildViewModels(viewModel);
            }
        }

        #endregion

        #region ModelServiceId & OperationId Properties

        /// <summary>
        /// Both properties return fixed strings that name the time recording service and its record
        /// operation.
        /// </summary>
        protected string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.TimeRecordingService";

        protected string OperationId => "RecordActivityWorkingTime";

        #endregion

        #region CellEnteredEditMode Handler

        private void TimeRecordingGridCellEnteredEditMode(object sender, EditingCellEventArgs e)
        {
        }

        #endregion

        #region CellExitingEditMode Handler

        /// <summary>
        /// Commits one edited working-time cell. The wait cursor is forced at the start and reset
        /// in finally, so every early return and every error also restores the cursor.
        /// </summary>
        private void TimeRecordingGridCellExitingEditMode(object sender, ExitEditingCellEventArgs e)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, null);

                // The WorkingTimeEditor is searched inside the cell's editor element; a cell
                // without one, or whose value is not a view model, is left alone.
                WorkingTimeEditor editor = UiHelper.FindChild<WorkingTimeEditor>(e.Editor);

                if (!(e.Cell.Value is ViewModel workingTimeViewModel) || editor == null)
                {
                    return;
                }

                // A cancelled edit only cancels the editor's edit mode; nothing is recorded.
                if (e.EditingCanceled)
                {
                    editor.CancelEditMode();
                    return;
                }

                // The display value is read before FinishEditMode ends the editor's edit mode.
                double newWorkingTime = editor.DisplayValue;
                editor.FinishEditMode();

                DateTime date = DateTime.MinValue;

                if (workingTimeViewModel is ActivityWorkingTimePerDayViewModel activityWorkingTimePerDay)
                {
                    // An unchanged value, compared exactly, skips recording and leaves the
                    // summaries as they are.
                    if (activityWorkingTimePerDay.TotalActualWorkingTime == newWorkingTime)
                    {
                        return;
                    }

                    date = activityWorkingTimePerDay.Date.Date;

                    // The change is recorded against the activity parent together with the day's
                    // view model.
                    TimeRecordingService.RecordWorkingTimes(activityWorkingTimePerDay.ParentViewModel, activityWorkingTimePerDay);
                }
                else if (workingTimeViewModel is CostCenterWorkingTimePerDayViewModel costCenterWorkingTimePerDay)
                {
                    // Cost-center days are recorded only when the value changed and the day has a
                    // parent view model.
                    if (costCenterWorkingTimePerDay.WorkingTime == newWorkingTime || costCenterWorkingTimePerDay.ParentViewModel == null)
                    {
                        return;
                    }

                    date = costCenterWorkingTimePerDay.Date;

                    TimeRecordingService.RecordWorkingTimes(costCenterWorkingTimePerDay.ParentViewModel,
                        costCenterWorkingTimePerDay);
                }

                // Runs after either branch records a value; it also runs when the value is neither
                // day type, and then it does nothing unless the parent is one of the two row
                // types.
                RefreshSummary(workingTimeViewModel);
            }
            catch (Exception ex)
            {
                // The error is reported first; the topmost time recording view model is then
                // refreshed with all loaded children so the grid is rebuilt from stored data, and
                // any failure of that refresh is dropped.
                ErrorProvider.Instance.AddError(new GeneralError(ex, ex.Message));

                try
                {
                    if (e.Cell.Value is ViewModel valueViewModel)
                    {
                        ViewModelService.RefreshViewModelsWithAllLoadedChildren(
                            new[] { TimeRecordingUtil.GetTopmostTimeRecordingViewModel(valueViewModel) }, true);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        #endregion

        #region Refresh Summary methods

        /// <summary>
        /// Recalculates the totals of the row that owns the edited day: column summaries are fired
        /// for that row, and the row summary is recomputed from its per-day collection, with
        /// planned and actual totals for activities and only the actual total for cost centers.
        /// </summary>
        private void RefreshSummary(ViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return;
            }

            if (contextViewModel.ParentViewModel is ActivityTimeRecordingViewModel activityTimeRecording)
            {
                TimeRecordingUtil.FireColumnSummaryChanged(activityTimeRecording);
                activityTimeRecording.RowSummary.CalculateTotalPlannedAndTotalActual(activityTimeRecording.ActivityWorkingTimesPerDay);
            }
            else if (contextViewModel.ParentViewModel is CostCenterTimeRecordingViewModel costCenterTimeRecording)
            {
                TimeRecordingUtil.FireColumnSummaryChanged(costCenterTimeRecording);
                costCenterTimeRecording.RowSummary.CalculateTotalActual(costCenterTimeRecording.CostCenterWorkingTimesPerDay);
            }
        }

        #endregion

        #region ActiveCellChanging Handler

        /// <summary>
        /// Moving the active cell to a cell that has no cell control yet is cancelled, so the
        /// active cell never points at a cell without one.
        /// </summary>
        private void TimeRecordingGridActiveCellChanging(object sender, ActiveCellChangingEventArgs e)
        {
            if (e.NewActiveCell != null && e.NewActiveCell.Control == null)
            {
                e.Cancel = true;
            }
        }

        #endregion

        #region TimeBarBackward Handler

        private void TimeRangeBackward(object sender, RoutedEventArgs e)
        {
            // The sender must be a ContentControl whose data context yields view-model access; the
            // cast throws for any other sender.
            TimeRecordingUtil.ViewModelAccess viewModelAccess = TimeRecordingUtil.GetViewModelAccess(((ContentControl)sender).DataContext);

            if (viewModelAccess == null)
            {
                return;
            }

            using (new WaitCursor())
            {
                // The interval change runs under a wait cursor because moving the dates can reload
                // data.
                TimeRecordingUtil.MoveIntervalDatesBackward(viewModelAccess);
            }
        }

        #endregion

        #region TimeBarForward Handler

        private void TimeRangeForward(object sender, RoutedEventArgs e)
        {
            // Same preconditions as the backward handler, moving the interval the other way.
            TimeRecordingUtil.ViewModelAccess viewModelAccess = TimeRecordingUtil.GetViewModelAccess(((ContentControl)sender).DataContext);

            if (viewModelAccess == null)
            {
                return;
            }

            using (new WaitCursor())
            {
                TimeRecordingUtil.MoveIntervalDatesForward(viewModelAccess);
            }
        }

        #endregion

        #region Execute Button Action Handler

        private void ExecuteButtonAction(object sender, XamGridButtonColumnClickEventArgs e)
        {
            try
            {
                if (!(sender is XamGridButtonColumn))
                {
                    return;
                }

                if (TimeRecordingUtil.GetViewModelAccess(_xamGrid.DataContext) == null)
                {
                    return;
                }

                TimeRecordingService.TakeOverPlannedValues(e.RowData as ViewModel);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region GoToCurrentWeek Handler

        /// <summary>
        /// Sets the interval to the week that contains today's local date, with the first and last
        /// days computed by TimeRecordingUtil.
        /// </summary>
        private void GoToCurrentWeek(object sender, RoutedEventArgs e)
        {
            TimeRecordingUtil.ViewModelAccess viewModelAccess = TimeRecordingUtil.GetViewModelAccess(((ContentControl)sender).DataContext);

            if (viewModelAccess == null)
            {
                return;
            }

            DateTime firstDayOfWeek, lastDayOfWeek;
            TimeRecordingUtil.GetFirstAndLastDayOfWeek(DateTime.Now.Date, out firstDayOfWeek, out lastDayOfWeek);

            using (new WaitCursor())
            {
                TimeRecordingUtil.SetIntervalDates(viewModelAccess, firstDayOfWeek, lastDayOfWeek);
            }
        }

        #endregion

        #region CellEnteringEditMode cancel edit workflows event

        /// <summary>
        /// Runs each time a cell starts to enter edit mode, before its editor opens.
        /// </summary>
        private void TimeRecordingGridCellEnteringEditMode(object sender, BeginEditingCellEventArgs e)
        {
            // Prevent further editing of WorkingTimeEditor when the editing window is still open
            ViewModelService.ViewService.UpdateAllViews();
        }

        #endregion

        #region DataContextChanged

        /// <summary>
        /// Only a context view model that has a parent view model gets the light grid templates
        /// merged into the grid's resources; InitResources then reads every style again so later
        /// lookups find the merged entries first.
        /// </summary>
        private void TimeRecordingGridDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            XamGrid grid = sender as XamGrid;

            if (grid == null)
            {
                return;
            }

            TimeRecordingUtil.ViewModelAccess viewModelAccess = TimeRecordingUtil.GetViewModelAccess(grid.DataContext);

            if (viewModelAccess == null || viewModelAccess.ContextViewModel == null)
            {
                return;
            }

            if (viewModelAccess.ContextViewModel.ParentViewModel != null)
            {
                _xamGrid.Resources.MergedDictionaries.Add(new ResourceDictionary
                {
                    Source = new Uri("pack://application:,,,/CoreXaml;component/Themes/XamGridLightTemplates.xaml")
                });

                InitResources();
            }

        }

        #endregion

        #region XamGrid CellWidths Zoom fix

        /// <summary>
        /// Scrolling the mouse wheel ends any cell edit without cancelling it, so a pending value
        /// goes through the exiting-edit handler and is recorded before the grid scrolls; any
        /// exception thrown here is ignored.
        /// </summary>
        private void TimeRecordingGridPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                XamGrid grid = sender as XamGrid;
                if (grid == null)
                {
                    return;
                }

                grid.ExitEditMode(false);
            }
            catch
            {
                // *sigh * nothing else to do
            }
        }

        #endregion
    }
}
