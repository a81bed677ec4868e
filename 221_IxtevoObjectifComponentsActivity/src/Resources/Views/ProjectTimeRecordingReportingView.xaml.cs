using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;
using Infragistics.Windows.Editors;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    /// <summary>
    /// View for the project time recording projects grid.
    /// </summary>
    public partial class ProjectTimeRecordingReportingView
    {
        /// <summary>
        /// Indicates where the layout is updated.
        /// </summary>
        private bool _layoutUpdating;

        /// <summary>
        /// Indicates where the cell is scrolling into view.
        /// </summary>
        private bool _scrollingLast;

        /// <summary>
        /// Indicates where the first cell is scrolled into view.
        /// </summary>
        private bool _scrollingFirst;

        /// <summary>
        /// Gets or sets the current scroll position. 
        /// </summary>
        private double _currentScrollPosition;

        /// <summary>
        /// The maintained row.
        /// </summary>
        private RowsPanel _rowsPanel;

        /// <summary>
        /// The maintained horizontal scroll bar.
        /// </summary>
        private ScrollBar _horizontalScrollBar;

        /// <summary>
        /// AdministratorGrid administering the standard columns of the grid.
        /// </summary>
        private readonly XamGridAdministrator<XamGridEditableColumn> _gridAdministrator;

        /// <summary>
        /// Whether the date interval change event should be handled.
        /// </summary>
        private bool _handleIntervalSettingsChanged = false;

        /// <summary>
        /// The style of the cost center rows.
        /// </summary>
        private Style _costCenterRowStyle;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectTimeRecordingReportingView"/> class.
        /// </summary>
        public ProjectTimeRecordingReportingView()
        {
            InitializeComponent();

            this._gridAdministrator = new XamGridAdministrator<XamGridEditableColumn>(this.XamGridView, true)
                {
                    GetValueConverterDelegate = ActivityXamColumnsAdministratorExtension.GetValueConverter
                };

            this.InitResources();
            // Row expansion changes are not handled by the administrator here, so expanding
            // projects does not go through its own expansion logic.
            this._gridAdministrator.UnsubcribeGridRowExpansionChangingEvent(this.XamGridView);
            this._gridAdministrator.ColumnAdded += this.ColumnsAdministratorColumnAdded;
            // Rows are styled as they are created, because the grid only creates rows on demand.
            this.XamGridView.InitializeRow += this.SetCostCenterRowColor;
        }

        /// <summary>
        /// Looks up the resources used by the view.
        /// </summary>
        private void InitResources()
        {
            // TryFindResource returns null when the resource is missing, in which case cost center
            // rows keep the default cell style.
            this._costCenterRowStyle = this.TryFindResource("CostCenterRowStyle") as Style;
        }

        /// <summary>
        /// Handles the columns that were added to the grid.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="level">The level.</param>
        private void ColumnsAdministratorColumnAdded(XamGridEditableColumn column, int level)
        {
            column.HorizontalContentAlignment = HorizontalAlignment.Left;
            column.IsReadOnly = true;
            column.IsResizable = true;
            column.IsSortable = false;
            column.IsSummable = false;

            // Freeze the frist column
            var firstColumn = this.XamGridView.Columns.AllColumns.OfType<EditableColumn>().FirstOrDefault();

            // The first column in the grid becomes the fixed column that stays in place while the
            // period columns scroll horizontally; a column whose key is "name", in any case, gets
            // 210 pixels minimum, and any other first column 150.
            if (column.Key == firstColumn.Key)
            {
                column.IsFixable = true;
                column.IsFixed = Infragistics.Controls.Grids.FixedState.Fixed;
                column.MinimumWidth = (column.Key.ToLower() == "name" ? 210 : 150);
            }
            else
            {
                // Months is the fallback width rule when the grid has no view model yet, which
                // gives every period column a minimum width of 80.
                var timeScaleUnit = TimeScaleUnit.Month;
                var  viewmodel = this.XamGridView.DataContext as ProjectTimeRecordingReportingViewModel;
                if (viewmodel != null)
                {
                    timeScaleUnit = viewmodel.TimeScaleUnit;
                }
                int width;
                if (timeScaleUnit == TimeScaleUnit.Complete)
                {
                    // The complete column has a key starting with All| and gets a width needed to show the full column title
                    width = column.Key.StartsWith("All|") ? 150 : 80;
                }
                else
                {
                    width = 80;
                }
                column.MinimumWidth = (column.Key.ToLower() == "name" ? 210 : width);
                column.IsFixable = false;
            }
            // Resetting both flags makes the next layout pass scroll to the last cell and then
            // back, so the horizontal scrollbar reflects the new set of columns.
            this._scrollingLast = false;
            this._scrollingFirst = false;
        }

        /// <summary>
        /// SetCostCenterRowColor initializes row.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void SetCostCenterRowColor(object sender, InitializeRowEventArgs e)
        {
            // Only cost center rows get the separate style; project rows keep the grid default.
            if (e.Row.Data is ProjectTimeRecordingReportingCostCenterTreeViewModel)
            {
                e.Row.CellStyle = this._costCenterRowStyle;
            }
        }

        /// <summary>
        /// Localizes the headers of the groups of the grid.
        /// </summary>
        private void LocalizeGroupHeader()
        {
            // The grid ROWS are only generated on demand, but COLUMNS are already there in the beginning.  That's why the
            // header is being generated after the grid is loaded.
            // For each type of TimeScaleUnit the following is being done:
            // - Check if it is the right time scale unit
            // - Get all of the columns of the grid that are of the type 'GroupColumn'
            // - Get the localized header for the substring between the '|' :
            // 1) 'Day'   => |20130102| => localize to '2 jan.'
            // 2) 'Week'  => |201302|   => localize to 'week 02'
            // 3) 'Month' => |2013-02|  => localize to 'February'
            // 4) 'Year'  => |2013|     => localize to '2013'

            var viewmodel = this.XamGridView.DataContext as ProjectTimeRecordingReportingViewModel;

            if (viewmodel == null)
            {
                return;
            }

            var timeScaleUnit = viewmodel.TimeScaleUnit;

            switch (timeScaleUnit)
            {
                case TimeScaleUnit.Day:
                {
                    var culture = LocalizationManager.Instance.BestMatchingCulture;
                    foreach (var column in this.XamGridView.Columns.AllColumns.OfType<GroupColumn>())
                    {
                        if (column.Tag != null)
                        {
                            // Columns without a Tag are skipped because the period key is read
                            // from the Tag; day headers are formatted with the best matching UI
                            // culture.
                            column.HeaderText = viewmodel.LocalizeDayGroupHeader(column.Tag.ToString(), culture);
                        }
                    }
                }
                break;
                case TimeScaleUnit.Week:
                {
                    foreach (var column in this.XamGridView.Columns.AllColumns.OfType<GroupColumn>())
                    {
                        if (column.Tag != null)
                        {
                            column.HeaderText = viewmodel.LocalizeWeekGroupHeader(column.Tag.ToString());
                        }
                    }
                }
                break;
                case TimeScaleUnit.Month:
                {
                    foreach (var column in this.XamGridView.Columns.AllColumns.OfType<GroupColumn>())
                    {
                        if (column.Tag != null)
                        {
                            column.HeaderText = viewmodel.LocalizeMonthGroupHeader(column.Tag.ToString());
                        }
                    }
                }
                break;
                case TimeScaleUnit.Quarter:
                {
                    foreach (var column in this.XamGridView.Columns.AllColumns.OfType<GroupColumn>())
                    {
                        if (column.Tag != null)
                        {
                            column.HeaderText = viewmodel.LocalizeQuarterGroupHeader(column.Tag.ToString());
                        }
                    }
                }
                break;
                case TimeScaleUnit.Year:
                {
                    foreach (var column in this.XamGridView.Columns.AllColumns.OfType<GroupColumn>())
                    {
                        if (column.Tag != null)
                        {
                            column.HeaderText = viewmodel.LocalizeYearGroupHeader(column.Tag.ToString());
                        }
                    }
                }
                break;
                case TimeScaleUnit.Complete:
                {
                    var culture = LocalizationManager.Instance.BestMatchingCulture;
                    foreach (var column in this.XamGridView.Columns.AllColumns.OfType<GroupColumn>())
                    {
                        if (column.Tag != null)
                        {
                            // In total mode every group column gets the same localized header,
                            // regardless of its Tag.
                            column.HeaderText = viewmodel.LocalizeCompleteGroupHeader();
                        }
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Handles the SourceUpdated event of the XdteIntervalStartDate control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataTransferEventArgs"/> instance containing the event data.</param>
        private void XdteIntervalStartDate_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Update the grid when the interval start date changes.
            var intervalStartDateControl = sender as XamDateTimeEditor;

            if (intervalStartDateControl == null)
            {
                return;
            }

            var viewmodel = intervalStartDateControl.DataContext as ProjectTimeRecordingReportingViewModel;

            if (viewmodel == null)
            {
                return;
            }

            // Both date editors go through the same confirmation path, so a costly range can be
            // declined whichever date was changed.
            this.UpdateViewModel(viewmodel);
        }

        /// <summary>
        /// Handles the SourceUpdated event of the XdteIntervalEndDate control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataTransferEventArgs"/> instance containing the event data.</param>
        private void XdteIntervalEndDate_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Update the grid when the interval end date changes.
            var intervalEndDateControl = sender as XamDateTimeEditor;

            if (intervalEndDateControl == null)
            {
                return;
            }

            var viewmodel = intervalEndDateControl.DataContext as ProjectTimeRecordingReportingViewModel;

            if (viewmodel == null)
            {
                return;
            }

            this.UpdateViewModel(viewmodel);
        }

        /// <summary>
        /// Updates the specified view model.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        private void UpdateViewModel(ProjectTimeRecordingReportingViewModel contextViewModel)
        {
            // When the recalculation is costly and the user declines, the interval change is reset
            // first; Update still runs afterwards, so the grid is rebuilt from the restored
            // interval rather than the rejected one.
            if (contextViewModel.IsExpensiveCalculation() && !ViewModelService.ViewService.Confirm(LocalizationService.Localize("TimeRecordingReportingView_MessageBox_Message").ToString(), LocalizationService.Localize("TimeRecordingReportingView_MessageBox_Title").ToString(), this))
            {
                contextViewModel.ResetIntervalChange();
            }

            contextViewModel.Update();
        }

        /// <summary>
        /// Handles the Click event of the TimerangeBackwardButton button.
        /// Updates the data of the grid according to the clicked timerange:
        /// the grid will show one year earlier than the current year.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void TimerangeBackwardButton_Click(object sender, RoutedEventArgs e)
        {
            var currentButton = sender as Button;

            if (currentButton == null)
            {
                return;
            }

            var viewmodel = currentButton.DataContext as ProjectTimeRecordingReportingViewModel;

            if (viewmodel == null)
            {
                return;
            }

            // Update the grid data when the timerange gets adjusted.
            viewmodel.Update(ProjectTimeRecordingReportingViewModel.UpdateKind.Backward);
        }

        /// <summary>
        /// Handles the Click event of the TimerangeCurrentButton button.
        /// Updates the data of the grid according to the clicked timerange:
        /// the grid will show the data of the current year as it's timerange.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void TimerangeCurrentButton_Click(object sender, RoutedEventArgs e)
        {
            var currentButton = sender as Button;

            if (currentButton == null)
            {
                return;
            }

            var viewmodel = currentButton.DataContext as ProjectTimeRecordingReportingViewModel;

            if (viewmodel == null)
            {
                return;
            }

            // Update the grid data when the timerange gets adjusted.
            viewmodel.Update(ProjectTimeRecordingReportingViewModel.UpdateKind.Current);
        }

        /// <summary>
        /// Handles the Click event of the TimerangeForwardButton button.
        /// Updates the data of the grid according to the clicked timerange:
        /// the grid will show the data of the next year (after the current one).
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void TimerangeForwardButton_Click(object sender, RoutedEventArgs e)
        {
            var currentButton = sender as Button;

            if (currentButton == null)
            {
                return;
            }

            var viewmodel = currentButton.DataContext as ProjectTimeRecordingReportingViewModel;

            if (viewmodel == null)
            {
                return;
            }

            // Update the grid data when the timerange gets adjusted.
            viewmodel.Update(ProjectTimeRecordingReportingViewModel.UpdateKind.Forward);
        }

        /// <summary>
        /// Handles the Loaded event of the ContentControl control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ContentControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The rows panel and scrollbar exist only once the grid's template has been applied,
            // so they are looked up on Loaded rather than in the constructor.
            this._rowsPanel = UiHelper.FindVisualChildren<RowsPanel>(this.XamGridView).FirstOrDefault();

            if (this._rowsPanel != null)
            {
                // Unsubscribing before subscribing keeps a single handler when Loaded fires more
                // than once, for example when the view is re-attached to the visual tree.
                this._rowsPanel.LayoutUpdated -= this._rowsPanel_LayoutUpdated;
                this._rowsPanel.LayoutUpdated += this._rowsPanel_LayoutUpdated;
            }

            // Columns already exist at this point even though rows are generated later, so the
            // headers can be localized straight away.
            this.LocalizeGroupHeader();

            var viewmodel = this.XamGridView.DataContext as ProjectTimeRecordingReportingViewModel;

            if (viewmodel != null)
            {
                // The same unsubscribe-then-subscribe pattern stops the headers from being
                // localized twice per reload.
                viewmodel.PropertyChanged -= this.Reloaded;
                viewmodel.PropertyChanged += this.Reloaded;
            }

            this._horizontalScrollBar = UiHelper.FindVisualChildByName<ScrollBar>(this.XamGridView, "HorizontalScrollBar");
            // Until this flag is set, time scale selection changes raised during initialization
            // are ignored by cbTimeScale_SelectionChanged.
            this._handleIntervalSettingsChanged = true; // Initialization is completed, set flag.
        }

        /// <summary>
        /// Indicates whether the view is updated after a reload.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void Reloaded(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A reload rebuilds the group columns, so their headers have to be localized again.
            if (e.PropertyName == "Reloaded")
            {
                // rebuild the group header.
                this.LocalizeGroupHeader();
            }
        }

        /// <summary>
        /// Handles the resizing of a column.
        /// </summary>
        /// <param name="sender">Grid.</param>
        /// <param name="e">Argument with the width.</param>
        private void XamGridView_OnColumnResized(object sender, ColumnResizedEventArgs e)
        {
            var viewModel = this.XamGridView.DataContext as ProjectTimeRecordingReportingViewModel;
            if (viewModel == null)
            {
                return;
            }

            foreach (var col in e.Columns)
            {
                // A resized width is copied back only to the view model column with the same key;
                // columns unknown to the view model are ignored.
                var gridColumn = viewModel.GridColumns.FirstOrDefault(c => c.Key == col.Key);
                if (gridColumn != null)
                {
                    // Columns without an explicit width are skipped because their width cannot be
                    // copied.
                    if (col.Width != null)
                    {
                        gridColumn.SetColumnWidth(col.Width.Value.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the LayoutUpdated event of the _rowsPanel control containing the rows of the grid.
        /// - The amount of indentation for the name column must match the indentation of the ExpansionIndicatorCellControl control
        /// - The first and the last cell are scrolled into view after loading 
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _rowsPanel_LayoutUpdated(object sender, EventArgs e)
        {
            // This guard returns only while the flag is set; the finally block below clears it at
            // the end of each pass.
            if (this._layoutUpdating)
            {
                return;
            }

            // Any exception from the scrolling step is swallowed, so a failure there never stops
            // the indentation step below from running in the same layout pass.
            try
            {
                // The two flags make the scrolling a two-step sequence over successive layout
                // passes: the first pass scrolls the last cell into view so the horizontal
                // scrollbar appears, and a later pass puts the scrollbar back to the stored
                // position. Both flags are cleared whenever a column is added, so the sequence
                // runs again after the columns are rebuilt.
                if (!this._scrollingLast || !this._scrollingFirst)
                {
                    var firstRow = this.XamGridView.Rows.FirstOrDefault();

                    if (firstRow != null)
                    {
                        if (!this._scrollingLast)
                        {
                            // Scroll the last cell of the grid into view so the horizontal scrollbar is displayed.
                            var lastCell = firstRow.Cells.OfType<CellBase>().LastOrDefault();

                            if (lastCell != null)
                            {
                                this.XamGridView.ScrollCellIntoView(lastCell);
                            }

                            this._scrollingLast = true;
                        }
                        else if (!this._scrollingFirst)
                        {
                            // Scroll the view horizontally into to its initial position.
                            this._horizontalScrollBar.Value = this._currentScrollPosition;
                            this._scrollingFirst = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                var cellsPanels = UiHelper.FindVisualChildren<CellsPanel>(this.XamGridView);

                foreach (var cellsPanel in cellsPanels)
                {
                    if (cellsPanel == null && cellsPanel.Visibility == Visibility.Collapsed)
                    {
                        continue;
                    }

                    if (cellsPanel.Row is Row)
                    {
                        ExpansionIndicatorCellControl expansionIndicatorCell = null;
                        if (cellsPanel.Row.Control != null && cellsPanel.Row.Control.Children != null)
                        {
                            expansionIndicatorCell = cellsPanel.Row.Control.Children.OfType<ExpansionIndicatorCellControl>().FirstOrDefault();
                            if (expansionIndicatorCell != null)
                            {
                                // The indicator is raised above the first cell, which it overlaps
                                // once it is shifted by the negative margin below.
                                Panel.SetZIndex(expansionIndicatorCell, 2); // must be above the first cell.
                            }
                        }

                        // Align the first cell with all the others.
                        var cell = cellsPanel.Row.Cells.FirstOrDefault();
                        // Group cells and rows whose cell has no control yet are skipped, because
                        // only the first data cell carries the indented content presenter.
                        if (cell == null || cell.Control == null || cell.Control is GroupCellControl)
                        {
                            continue;
                        }

                        var presenter = UiHelper.FindVisualChild<ContentPresenter>(cell.Control);
                        if (presenter != null)
                        {
                            // Each tree level indents the first cell by 20 pixels, e.g. level 2
                            // gives a 40 pixel left margin, and the content is narrowed by the
                            // same amount so it still fits the column.
                            double indentation = 20 * cellsPanel.Row.Level;
                            var width = cell.Column.ActualWidth - indentation;

                            // The cell is left untouched when the indentation is as wide as the
                            // column or wider, so a narrow column never gets a zero or negative
                            // content width.
                            if (width > 0)
                            {
                                presenter.Width = width;
                                presenter.Margin = new Thickness(indentation, 0, 0, 0); // ActualWidth can be 0 because the column is not fixed for some rows
                                cell.Control.Tag = cell.Control.ActualWidth;

                                if (expansionIndicatorCell != null)
                                {
                                    var expansionIndicator = UiHelper.FindVisualChild<Infragistics.Controls.Primitives.ExpansionIndicator>(expansionIndicatorCell);

                                    if (expansionIndicator != null)
                                    {
                                        // Child rows shift the expansion indicator by a further 20
                                        // pixels, e.g. at level 1 the right margin is -(20 + 20) =
                                        // -40, so the indicator stays in line with the indented
                                        // name.
                                        double extra = cellsPanel.Row.Level > 0 ? 20 : 0;
                                        expansionIndicator.Margin = new Thickness(0, 0, -(indentation + extra), 0);
                                    }
                                }
                            }
                        }
                    }
                    else if (cellsPanel.Row != null && cellsPanel.Row.Level > 0)
                    {
                        if (cellsPanel.Row.Control != null
                            && cellsPanel.Row.Control.Children != null
                            && (cellsPanel.Row.Control.Children.OfType<HeaderCellControl>().Any()
                            || cellsPanel.Row.Control.Children.OfType<GroupHeaderCellControl>().Any()))
                        {
                            // Only the header of the top-level band is kept visible; header rows
                            // of child bands are collapsed so the hierarchy reads as a single
                            // table.
                            cellsPanel.Visibility = Visibility.Collapsed; // Hide the header cells of the child rows, only row 0 header needs to be displayed
                        }
                    }
                }
            }
            finally
            {
                // The flag is always cleared here, even when the indentation step throws.
                this._layoutUpdating = false;
            }
        }

        /// <summary>
        /// Handles the user selected time scale.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event with time scale settings.</param>
        private void cbTimeScale_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is ComboBox comboBox))
            {
                return;
            }

            var viewmodel = comboBox.DataContext as ProjectTimeRecordingReportingViewModel;
            // Selection changes are ignored before Loaded completes, while the view model is
            // refreshing, and while it resets the interval settings, so a reset of the combo box
            // cannot start another update.
            if (!this._handleIntervalSettingsChanged || viewmodel == null || viewmodel.IsRefreshing || viewmodel.ResettingIntervalSettings)
            {
                return;
            }

            // Update the start and end date and than update the grid's groups
            // Changing the user intervall on which the grid is presented, requires the grid's groups to be updated.
            viewmodel.UpdateDateIntervalAfterTimeUnitChanged();
            this.UpdateViewModel(viewmodel);
        }
    }
}
