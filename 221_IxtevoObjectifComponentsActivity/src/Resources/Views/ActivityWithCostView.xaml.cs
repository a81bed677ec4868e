/*
 * Code-behind for a WPF view whose Infragistics XamGrid shows activities with costs spread over
 * time buckets. The constructor creates a grid administrator, and its ColumnAdded event sets each
 * new column's flags and minimum width. Loaded attaches handlers for rows-panel layout, view-model
 * property changes and culture changes, and the last two relabel the grouped time-bucket headers.
 * The date editors, the time scale combo box and the backward, current and forward buttons all
 * call the view model's Update. Every rows-panel layout pass runs a two-step horizontal scroll,
 * guarded by shared flags that column creation resets, and then indents first-column content by
 * row level.
 */
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;
using Infragistics.Windows.Editors;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    public partial class ActivityWithCostView
    {
        /// <summary>
        /// Created with the grid and configured once in the constructor; its ColumnAdded event is
        /// what calls ColumnsAdministratorColumnAdded for each column it builds.
        /// </summary>
        private readonly XamGridAdministrator<XamGridEditableColumn> _gridAdministrator;

        public ActivityWithCostView() {
            InitializeComponent();
            // The two delegates let the administrator obtain value converters and column data
            // types from ActivityXamColumnsAdministratorExtension rather than its own defaults.
            _gridAdministrator = new XamGridAdministrator<XamGridEditableColumn>(activityWithCostView, true)
            {
                GetValueConverterDelegate = ActivityXamColumnsAdministratorExtension.GetValueConverter,
                UpdateColumnDataTypeDelegate = ActivityXamColumnsAdministratorExtension.UpdateColumnDataType
            };
            _gridAdministrator.ColumnAdded += ColumnsAdministratorColumnAdded;

            // Unloaded only detaches the culture handler; the rows-panel and view-model handlers
            // stay attached, and Loaded removes each handler before adding it, so repeated loads
            // never stack duplicates.
            Unloaded += OnViewUnloaded;
        }

        private void OnViewUnloaded(object sender, RoutedEventArgs e) {
            // After this, a culture change no longer relabels this view until Loaded re-attaches
            // the handler.
            LocalizationManager.Instance.CultureChanged -= OnCultureChanged;
        }
        
        private RowsPanel _rowsPanel;
        private ScrollBar _horizontalScrollBar;

        private void ActivityWithCostView_Loaded(object sender, RoutedEventArgs e) {
            // The first RowsPanel found in the visual tree; if none exists yet, no layout handling
            // is attached on this load.
            _rowsPanel = UiHelper.FindVisualChildren<RowsPanel>(activityWithCostView).FirstOrDefault();
            if (_rowsPanel != null) {
                // Removing before adding keeps exactly one subscription when the view is loaded
                // more than once.
                _rowsPanel.LayoutUpdated -= _rowsPanel_LayoutUpdated;
                _rowsPanel.LayoutUpdated += _rowsPanel_LayoutUpdated;
            }
            // Headers are localized immediately, so the view does not wait for a culture change or
            // a "Reloaded" notification.
            LocalizeGroupHeader();

            if (activityWithCostView.DataContext is ActivityWithCostViewModel activityWithCostViewModel) {
                activityWithCostViewModel.PropertyChanged -= Reloaded;
                activityWithCostViewModel.PropertyChanged += Reloaded;
            }
            var localizationManager = LocalizationManager.Instance;
            localizationManager.CultureChanged -= OnCultureChanged;
            localizationManager.CultureChanged += OnCultureChanged;
            // Looked up by name in the visual tree; the second scroll step in
            // _rowsPanel_LayoutUpdated writes the saved position into this bar.
            _horizontalScrollBar = UiHelper.FindVisualChildByName<ScrollBar>(activityWithCostView, "HorizontalScrollBar");
        }

        private void Reloaded(object sender, PropertyChangedEventArgs e) { 
            // Only the "Reloaded" property name triggers relabeling; every other property change
            // of the view model is ignored.
            if (e.PropertyName == "Reloaded") {
                LocalizeGroupHeader();
            }
        }

        /// <summary>
        /// Rewrites HeaderText of every group column that has a Tag by passing the Tag's string to
        /// the view model's localizer for the current TimeScaleUnit. Day and Complete also pass the
        /// best matching culture. A unit outside these six cases leaves the headers unchanged, and
        /// so does a DataContext that is not an ActivityWithCostViewModel.
        /// </summary>
        private void LocalizeGroupHeader() {
            if (!(activityWithCostView.DataContext is ActivityWithCostViewModel activityWithCostViewModel)) {
                return;
            }

            switch (activityWithCostViewModel.TimeScaleUnit) {
                case TimeScaleUnit.Day:
                    var cultureInfo = LocalizationManager.Instance.BestMatchingCulture;
                    foreach (var column in activityWithCostView.Columns.AllColumns.OfType<GroupColumn>()) {
                        if (column.Tag != null) {
                            column.HeaderText = activityWithCostViewModel.LocalizeDayGroupHeader(column.Tag.ToString(), cultureInfo);
                        }
                    }
                    break;
                case TimeScaleUnit.Week:
                    foreach (var column in activityWithCostView.Columns.AllColumns.OfType<GroupColumn>()) {
                        if (column.Tag != null) {
                            column.HeaderText = activityWithCostViewModel.LocalizeWeekGroupHeader(column.Tag.ToString());
                        }
                    }
                    break;
                case TimeScaleUnit.Month:
                    foreach (var column in activityWithCostView.Columns.AllColumns.OfType<GroupColumn>()) {
                        if (column.Tag != null) {
                            column.HeaderText = activityWithCostViewModel.LocalizeMonthGroupHeader(column.Tag.ToString());
                        }
                    }
                    break;
                case TimeScaleUnit.Quarter:
                    foreach (var column in activityWithCostView.Columns.AllColumns.OfType<GroupColumn>()) {
                        if (column.Tag != null) {
                            column.HeaderText = activityWithCostViewModel.LocalizeQuarterGroupHeader(column.Tag.ToString());
                        }
                    }
                    break;
                case TimeScaleUnit.Year:
                    foreach (var column in activityWithCostView.Columns.AllColumns.OfType<GroupColumn>()) {
                        if (column.Tag != null) {
                            column.HeaderText = activityWithCostViewModel.LocalizeYearGroupHeader(column.Tag.ToString());
                        }
                    }
                    break;
                case TimeScaleUnit.Complete:
                    // cultureInfo was declared in the Day section; all switch sections share one
                    // scope, so here it is assigned rather than redeclared.
                    cultureInfo = LocalizationManager.Instance.BestMatchingCulture;
                    foreach (var column in activityWithCostView.Columns.AllColumns.OfType<GroupColumn>()) {
                        if (column.Tag != null) {
                            column.HeaderText = activityWithCostViewModel.LocalizeCompleteGroupHeader(column.Tag.ToString(), cultureInfo);
                        }
                    }
                    break;
            }
        }

        private void OnCultureChanged(object sender, EventArgs e) {
            // Triggers the localization of the group header
            LocalizeGroupHeader();
            // Triggers the localization of the time scale unit combobox
            var index = cbTimeScale.SelectedIndex;
            // Refreshing the ItemsSource binding rebuilds the combo items in the new culture; the
            // index saved beforehand is restored next, so the same time scale stays selected.
            cbTimeScale.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
            cbTimeScale.SelectedIndex = index;
        }

        private void ColumnsAdministratorColumnAdded(XamGridEditableColumn column, int level) {
            column.HorizontalContentAlignment = HorizontalAlignment.Left;
            column.IsReadOnly = false;
            column.IsResizable = true;
            column.IsSortable = false;
            column.IsSummable = false;

            // The column is compared with the first editable column by key; a match is fixed to
            // the left and becomes the only fixable column, while every other column gets
            // IsFixable false.
            var firstColumn = activityWithCostView.Columns.AllColumns.OfType<EditableColumn>().FirstOrDefault();
            if (column.Key == firstColumn.Key) {
                column.IsFixable = true;
                column.IsFixed = FixedState.Left;
                // Case-insensitive key check, so "Name" or "NAME" gets 210 and any other first
                // column key gets 150.
                column.MinimumWidth = column.Key.ToLower() == "name" ? 210 : 150;
            } else {
                // Month is the fallback when there is no view model, and it yields the same widths
                // as any unit other than Complete.
                var timeScaleUnit = TimeScaleUnit.Month;
                if (activityWithCostView.DataContext is ActivityWithCostViewModel activityWithCostViewModel) {
                    timeScaleUnit = activityWithCostViewModel.TimeScaleUnit;
                }
                // A "name" key gets 210 whatever the unit. Under Complete, keys starting with
                // "All|" get 150 and other keys get 80. Under any other unit, "All|Cost" also gets
                // only 80.
                column.MinimumWidth = column.Key.ToLower() == "name" ? 210 :
                    timeScaleUnit == TimeScaleUnit.Complete ? column.Key.StartsWith("All|") ? 150 : 80 
                        : 80;
                column.IsFixable = false;
            }
            // Resetting both flags makes the next layout passes repeat the scroll sequence with
            // the new column set.
            _scrollingLast = false;
            _scrollingFirst = false;
        }

        /// <summary>
        /// SourceUpdated runs after the binding has written the edited end date into the view
        /// model, so Update sees the new value; any exception it throws is swallowed.
        /// </summary>
        private void XdteIntervalEndDate_SourceUpdated(object sender, DataTransferEventArgs e) {
            try {
                if (!(sender is XamDateTimeEditor xamDateTimeEditor)) {
                    return;
                }
                if (!(xamDateTimeEditor.DataContext is ActivityWithCostViewModel activityWithCostViewModel)) {
                    return;
                }
                activityWithCostViewModel.Update();
            }
            catch (Exception) {
                // ignored
            }
        }

        /// <summary>
        /// Same as the end-date handler, for the start date.
        /// </summary>
        private void XdteIntervalStartDate_SourceUpdated(object sender, DataTransferEventArgs e) {
            try {
                if (!(sender is XamDateTimeEditor xamDateTimeEditor)) {
                    return;
                }
                if (!(xamDateTimeEditor.DataContext is ActivityWithCostViewModel activityWithCostViewModel)) {
                    return;
                }
                activityWithCostViewModel.Update();
            }
            catch (Exception) {
                // Ignore
            }
        }

        /// <summary>
        /// Runs after the selected time scale has been written to the view model, then recomputes
        /// through Update.
        /// </summary>
        private void CbTimeScale_SourceUpdated(object sender, DataTransferEventArgs e) {
            try {
                if (!(sender is ComboBox comboBox)) {
                    return;
                }
                if (!(comboBox.DataContext is ActivityWithCostViewModel activityWithCostViewModel)) {
                    return;
                }
                activityWithCostViewModel.Update();
            }
            catch (Exception) {
                // ignored
            }
        }

        /// <summary>
        /// Sends Backward to the view model; the view model decides how far the time range moves.
        /// Exceptions are swallowed.
        /// </summary>
        private void TimerangeBackwardButton_Click(object sender, RoutedEventArgs e) {
            try {
                if (!(sender is Button button)) {
                    return;
                }

                if (!(button.DataContext is ActivityWithCostViewModel activityWithCostViewModel)) {
                    return;
                }

                activityWithCostViewModel.Update(ActivityWithCostViewModel.UpdateKind.Backward);
            }
            catch (Exception) {
                // Ignore
            }
        }

        /// <summary>
        /// Sends Current to the view model, which resets the range from its own logic.
        /// </summary>
        private void TimerangeCurrentButton_Click(object sender, RoutedEventArgs e) {
            try {
                if (!(sender is Button button)) {
                    return;
                }

                if (!(button.DataContext is ActivityWithCostViewModel activityWithCostViewModel)) {
                    return;
                }

                activityWithCostViewModel.Update(ActivityWithCostViewModel.UpdateKind.Current);
            } catch (Exception) {
                // Ignore
            }
        } 

        /// <summary>
        /// Sends Forward, mirroring the backward button.
        /// </summary>
        private void TimerangeForwardButton_Click(object sender, RoutedEventArgs e) {
            try {
                if (!(sender is Button button)) {
                    return;
                }

                if (!(button.DataContext is ActivityWithCostViewModel activityWithCostViewModel)) {
                    return;
                }

                activityWithCostViewModel.Update(ActivityWithCostViewModel.UpdateKind.Forward);
            }
            catch (Exception) {
                // Ignore
            }
        }

        /// <summary>
        /// Last horizontal position reported by the Scroll event; the second scroll step restores
        /// it after the grid has been scrolled to its last cell.
        /// </summary>
        private double _currentScrollPosition;

        private void ActivityWithCostView_Scroll(object sender, ScrollEventArgs e) {
            _currentScrollPosition = e.NewValue;
        }

        private bool _layoutUpdating;
        /// <summary>
        /// Scroll-step flags: _scrollingLast is set after scrolling to the last cell,
        /// _scrollingFirst after restoring _currentScrollPosition. ColumnsAdministratorColumnAdded
        /// clears both.
        /// </summary>
        private bool _scrollingLast;
        private bool _scrollingFirst;

        private void _rowsPanel_LayoutUpdated(object sender, EventArgs e) {
            if (_layoutUpdating) { return; }

            // Scroll to rightmost position to ensure the right alignment
            try {
                // Each layout pass does at most one step: scroll the first row's last cell into
                // view, then on a later pass set the scroll bar back to the saved position. With
                // no rows, neither step runs and both flags stay false.
                if (!_scrollingLast || !_scrollingFirst) {
                    var firstRow = activityWithCostView.Rows.FirstOrDefault();
                    if (firstRow != null) {
                        if (!_scrollingLast) {
                            var cell = firstRow.Cells.OfType<CellBase>().LastOrDefault();
                            if (cell != null) {
                                activityWithCostView.ScrollCellIntoView(cell);
                            }
                            _scrollingLast = true;
                        } else if (!_scrollingFirst) {
                            _horizontalScrollBar.Value = _currentScrollPosition;
                            _scrollingFirst = true;
                        }
                    }
                }
            } catch (Exception) {
                // Ignore
            }

            try {
                // Runs on every layout pass, independent of the scroll steps above.
                foreach (var cellsPanel in UiHelper.FindVisualChildren<CellsPanel>(activityWithCostView)) {
                    if (cellsPanel == null) { continue; }
                    if (!(cellsPanel.Row is Row dataRow)) {
                        // Non-data rows nested below level 0 that contain header or group-header
                        // cells are collapsed, hiding their header rows.
                        if (cellsPanel.Row != null &&
                            (cellsPanel.Row.Level > 0 &&
                             (cellsPanel.Row.Control != null && cellsPanel.Row.Control.Children != null &&
                              (cellsPanel.Row.Control.Children.OfType<HeaderCellControl>().Any() ||
                               cellsPanel.Row.Control.Children.OfType<GroupHeaderCellControl>().Any())))) {
                            cellsPanel.Visibility = Visibility.Collapsed;
                        }
                        continue;
                    }

                    ExpansionIndicatorCellControl cell = null;
                    if (dataRow.Control != null && dataRow.Control.Children != null) {
                        cell = dataRow.Control.Children.OfType<ExpansionIndicatorCellControl>().FirstOrDefault();
                        if (cell != null) {
                            // Z-index 2 lifts the expansion indicator above the neighbouring cell
                            // controls.
                            Panel.SetZIndex(cell, 2);
                        }
                    }

                    var firstCell = dataRow.Cells.FirstOrDefault();
                    // Group cells and cells without a control are left unindented.
                    if (firstCell == null || firstCell.Control == null || firstCell.Control is GroupCellControl) { continue; }

                    var contentPresenter = UiHelper.FindVisualChild<ContentPresenter>(firstCell.Control);
                    if (contentPresenter == null) { continue; }

                    // Indent is 20 per level. For a level 2 row in a 210-wide column, offset 40
                    // gives content width 170 and left margin 40. A width of 40 or less gives a
                    // content width of 0 or below, and the row is skipped.
                    var curLevelOffset = 20 * cellsPanel.Row.Level;
                    var curContentWidth = firstCell.Column.ActualWidth - curLevelOffset;
                    if (curContentWidth <= 0) { continue; }

                    contentPresenter.Width = curContentWidth;
                    contentPresenter.Margin = new Thickness(curLevelOffset, 0, 0, 0);
                    // The Tag receives the first cell control's rendered width from this pass.
                    firstCell.Control.Tag = firstCell.Control.ActualWidth;

                    if (cell == null) { continue; }

                    var expansionIndicator = UiHelper.FindVisualChild<Infragistics.Controls.Primitives.ExpansionIndicator>(cell);
                    if (expansionIndicator == null) { continue; }

                    // Rows below level 0 get 20 extra: level 2 yields a right margin of -(40 + 20)
                    // = -60, while level 0 yields 0.
                    var additionalOffset = cellsPanel.Row.Level > 0 ? 20 : 0;
                    expansionIndicator.Margin = new Thickness(0, 0, -(curLevelOffset + additionalOffset), 0);
                }
            }
            finally {
                // Runs even when the loop throws, leaving _layoutUpdating false for the next pass.
                _layoutUpdating = false;
            }
        }

        /// <summary>
        /// Copies each resized column's numeric width to the view-model grid column with the same
        /// key. Columns without a match or without a width value are skipped, and a DataContext of
        /// another type ignores the resize.
        /// </summary>
        private void ActivityWithCostView_ColumnResized(object sender, ColumnResizedEventArgs e) {
            if (!(activityWithCostView.DataContext is ActivityWithCostViewModel activityWithCostViewModel)) {
                return;
            }
            foreach (var col in e.Columns) {
                var gridCol = activityWithCostViewModel.GridColumns.FirstOrDefault(c => c.Key == col.Key);
                if (gridCol == null) continue;
                if (!col.Width.HasValue) continue;

                gridCol.SetColumnWidth(col.Width.Value.Value);
            }
        }
    }
}
