/*
 * Builds and drives the employee presence XamGrid held in this resource dictionary, which shows
 * one row per presence entry with time from, time to, break, working time and overtime. When the
 * grid assigns a column layout that has no columns, the code looks up styles and templates and
 * creates the columns, adding summary-row settings on the top level only. When a time or break
 * cell leaves edit mode, the new value is validated and recorded through helper classes, the break
 * styling and last-row overtime for that date are recomputed, and the view model's running totals
 * are shifted by the change in working time. Month navigation, going to the current month and row
 * changes reapply the break styling across all dates. Culture changes arrive through a weak event
 * and relocalize the column headers and the month.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Infragistics.Controls.Grids;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Controls;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Helpers;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using LocalizationManager = Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.LocalizationManager;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Views
{
    public partial class EmployeePresencesRecordingView : ResourceDictionary, IWeakEventListener
    {
        #region const
        /// <summary>
        /// Each key is used both as a column Key and as a case in GetLocalizedColumnHeader, so that
        /// renaming one here also renames it there; the edit handler switches on the literal
        /// strings for time from, time to and break, and those literals must stay equal to these
        /// values.
        /// </summary>
        private const string DateColumnKey = "Date";
        private const string TimeFromColumnKey = "TimeFrom";
        private const string TimeToColumnKey = "TimeTo";
        private const string BreakColumnKey = "Break";
        private const string ActualWorkingTimeColumnKey = "ActualWorkingTime";
        private const string OvertimeColumnKey = "Overtime";
        /// <summary>
        /// The action column is keyed on this string, so header lookup and the columns collection
        /// both find it under this key rather than under an "Actions" key.
        /// </summary>
        private const string ActionsColumnKey = "IsAdditionalDate";
        #endregion
        
        #region private members
        /// <summary>
        /// Filled by InitResources every time a column layout is assigned; because every lookup
        /// uses an "as" cast, a missing or wrongly typed resource leaves the field null and the
        /// column falls back to the grid's default look.
        /// </summary>
        private Style _employeePresenceCellStyle;
        private Style _editableCellStyle;
        private Style _actionCellStyle;
        private Style _headerCellControl;
        private Style _dateColumnStyle;
        private DataTemplate _actionColumnButtonTemplate;
        private DataTemplate _actualWorkingTimeColumnCellTemplate;
        private DataTemplate _overtimeColumnCellTemplate;

        /// <summary>
        /// Each editable column pairs a display template (shown while not editing) with the editor
        /// template below (shown during edit mode).
        /// </summary>
        private DataTemplate _timeFromDisplayTemplate;
        private DataTemplate _timeToDisplayTemplate;
        private DataTemplate _breakDisplayTemplate;
        
        private DataTemplate _timeFromEditorTemplate;
        private DataTemplate _timeToEditorTemplate;
        private DataTemplate _breakEditorTemplate;

        /// <summary>
        /// Summary styles are looked up on the main window only, unlike the other resources, which
        /// search the grid first and then the application.
        /// </summary>
        private Style _emptySummaryColumnStyle;
        private Style _overtimeSummaryColumnStyle;
        private Style _actionSummaryColumnStyle;
        private Style _employeePresenceSummaryColumnStyle;
        private DataTemplate _dateColumnCellTemplate;
        private Style _durationSummaryColumnStyle;
        #endregion

        /// <summary>
        /// Registers through the weak event manager, so LocalizationManager.Instance does not keep
        /// this dictionary alive; notifications come back through ReceiveWeakEvent.
        /// </summary>
        public EmployeePresencesRecordingView()
        {
            CultureChangedEventManager.AddListener(LocalizationManager.Instance, this);
        }

        /// <summary>
        /// Handles a column layout being assigned to the grid (at level 0 and any child levels) and
        /// fills the layout with the presence columns when it has none yet.
        /// </summary>
        private void OnColumnLayoutAssigned(object sender, ColumnLayoutAssignedEventArgs e)
        {
            try //There is no real scenario where casting would fail.
            {
                if (!(sender is XamGrid xamGrid)) // Should never happen.
                {
                    return;
                }

                // The read-only flag comes from the named grid's DataContext, not from the sender;
                // if that DataContext is not the recording view model, the columns are built as
                // editable.
                var isReadOnly = (employeePresenceXamGrid.DataContext as EmployeePresenceRecordingViewModel)?.IsReadOnly ?? false;
                // The subscription and the resource lookup run before the column-count check, so
                // they happen on every layout assignment, including ones that return early.
                xamGrid.Rows.CollectionChanged += Rows_CollectionChanged;
                InitResources();

                var columns = e.ColumnLayout.Columns;
                // Layouts that already have columns are left untouched, so columns are only
                // created on the first assignment of an empty layout.
                if (columns.Count != 0)
                {
                    return;
                }

                var dateColumn = new TemplateColumn
                {
                    Key = DateColumnKey,
                    HeaderText = GetLocalizedColumnHeader(DateColumnKey),
                    CellStyle = _dateColumnStyle,
                    IsFixed = FixedState.Left,
                    IsReadOnly = true,
                    ItemTemplate = _dateColumnCellTemplate

                };
                // SetInitalData sets MinimumWidth to 80, so the date column's wider minimum must
                // be set after the call or it would be overwritten.
                SetInitalData(dateColumn);
                dateColumn.MinimumWidth = 100;
                
                // The three time columns take IsReadOnly from the view model; when editable, the
                // grid swaps the display template for the editor template while a cell is in edit
                // mode.
                var timeFromColumn = new TemplateColumn
                {
                    Key = TimeFromColumnKey,
                    HeaderText = GetLocalizedColumnHeader(TimeFromColumnKey),
                    CellStyle = _editableCellStyle,
                    ItemTemplate = _timeFromDisplayTemplate,
                    EditorTemplate = _timeFromEditorTemplate,
                    IsReadOnly = isReadOnly,
                };
                SetInitalData(timeFromColumn);

                var timeToColumn = new TemplateColumn
                {
                    Key = TimeToColumnKey,
                    HeaderText = GetLocalizedColumnHeader(TimeToColumnKey),
                    CellStyle = _editableCellStyle,
                    ItemTemplate = _timeToDisplayTemplate,
                    EditorTemplate = _timeToEditorTemplate,
                    IsReadOnly = isReadOnly,
                };
                SetInitalData(timeToColumn);

                var breakColumn = new TemplateColumn
                {
                    Key = BreakColumnKey,
                    HeaderText = GetLocalizedColumnHeader(BreakColumnKey),
                    CellStyle = _editableCellStyle,
                    ItemTemplate = _breakDisplayTemplate,
                    EditorTemplate = _breakEditorTemplate,
                    IsReadOnly = isReadOnly,
                };
                SetInitalData(breakColumn);

                var actualWorkingTimeColumn = new TemplateColumn
                {
                    Key = ActualWorkingTimeColumnKey,
                    HeaderText = GetLocalizedColumnHeader(ActualWorkingTimeColumnKey),
                    CellStyle = _employeePresenceCellStyle,
                    IsReadOnly = true,
                    ItemTemplate = _actualWorkingTimeColumnCellTemplate
                };
                SetInitalData(actualWorkingTimeColumn);
                
                // MaximumWidth set here survives SetInitalData because that method does not touch
                // it.
                var overtimeColumn = new TemplateColumn
                {
                    Key = OvertimeColumnKey,
                    HeaderText = GetLocalizedColumnHeader(OvertimeColumnKey),
                    CellStyle = _employeePresenceCellStyle,
                    IsReadOnly = true,
                    MaximumWidth = 190,
                    ItemTemplate = _overtimeColumnCellTemplate
                };
                SetInitalData(overtimeColumn);
                // SetInitalData resets Width to a star width of 1 and MinimumWidth to 80, so the
                // fixed 190 width and minimum are restored afterwards; with minimum, maximum and
                // width all at 190, this column keeps that width regardless of the grid's size.
                overtimeColumn.MinimumWidth = 190;
                overtimeColumn.Width = new ColumnWidth(190, false);

                // Not passed to SetInitalData, so it keeps its size-to-header width and gets
                // neither the shared header style nor the centred header text.
                var actionColumn = new TemplateColumn
                {
                    Key = ActionsColumnKey,
                    HeaderText = GetLocalizedColumnHeader(ActionsColumnKey),
                    Width = new ColumnWidth(ColumnWidth.SizeToHeader),
                    CellStyle = _actionCellStyle,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    ItemTemplate = _actionColumnButtonTemplate,
                    IsReadOnly = true,
                    IsResizable = false,
                    IsSortable = false,
                    IsSummable = false
                };

                // The order of these Add calls is the left-to-right column order of the grid.
                columns.Add(dateColumn);
                columns.Add(timeFromColumn);
                columns.Add(timeToColumn);
                columns.Add(breakColumn);
                columns.Add(actualWorkingTimeColumn);
                columns.Add(overtimeColumn);
                // In read-only mode no action column is added, although its summary settings are
                // still assigned below.
                if (!isReadOnly)
                {
                    columns.Add(actionColumn);
                }

                
                // Only the top-level layout (level 0) gets a summary row; child layouts return
                // here with their columns already added.
                if (e.Level != 0)
                {
                    return;
                }
                
                //Summary row is only visible on 0th level grid, but the color is set to all grids, thats why we need a transperent styles
                var employeePresenceSummaryRowSettings = new SummaryRowSettingsOverride()
                {
                    AllowSummaryRow = SummaryRowLocation.Bottom,
                    SummaryScope = SummaryScope.ColumnLayout
                };
                
                // One settings object is shared by the time from, time to and break columns, so
                // all three summary cells use the same empty style.
                var emptySummgaryColumnSettings =  new SummaryColumnSettings()
                {
                    SummaryRowCellStyle = _emptySummaryColumnStyle
                };
                
                var overtimeSummaryColumnSettings = new SummaryColumnSettings()
                {
                    SummaryRowCellStyle = _overtimeSummaryColumnStyle
                };
                
                SummaryColumnSettings durationSummaryColumnSettings = new SummaryColumnSettings()
                {
                    SummaryRowCellStyle = _durationSummaryColumnStyle
                };
                var actionSummaryColumnSettings = new SummaryColumnSettings()
                {
                    SummaryRowCellStyle = _actionSummaryColumnStyle
                };
                var employeePresenceSummaryColumnSettings = new SummaryColumnSettings()
                {
                    SummaryRowCellStyle = _employeePresenceSummaryColumnStyle
                };
                e.ColumnLayout.SummaryRowSettings = employeePresenceSummaryRowSettings;
                dateColumn.SummaryColumnSettings = employeePresenceSummaryColumnSettings;
                timeFromColumn.SummaryColumnSettings = emptySummgaryColumnSettings;
                timeToColumn.SummaryColumnSettings = emptySummgaryColumnSettings;
                breakColumn.SummaryColumnSettings = emptySummgaryColumnSettings;
                actualWorkingTimeColumn.SummaryColumnSettings = durationSummaryColumnSettings;
                overtimeColumn.SummaryColumnSettings = overtimeSummaryColumnSettings;
                actionColumn.SummaryColumnSettings = actionSummaryColumnSettings;
            }
            catch
            {
                //ignored
            }
        }

        /// <summary>
        /// Runs when the grid's row collection changes; if a cell on a presence entry is active, it
        /// reapplies break styling for every date and selects the last row belonging to the active
        /// entry's date.
        /// </summary>
        private void Rows_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                RowCollection rows = employeePresenceXamGrid.Rows;
                CellBase activeCell = employeePresenceXamGrid.ActiveCell;
                // Without an active cell there is no edited entry to anchor the selection to, so
                // nothing is restyled.
                if (activeCell == null || rows == null)
                {
                    return;
                }

                if (!(activeCell.Row.Data is EmployeePresenceEntryViewModel editedEntry))
                {
                    return;
                }

                var viewModel = employeePresenceXamGrid.DataContext as EmployeePresenceRecordingViewModel;
                if (viewModel == null)
                {
                    return;
                }

                var virtualEntriesForDate = EmployeePresenceXamGridHelper.GetEmployeePresencesForDate(viewModel, editedEntry);
                SetXamGridBreakStyle();
                // LastOrDefault gives null when the date has no entries; Equals(null) is then
                // false for every row, so no row is selected.
                var rowToScrollIntoview = rows.FirstOrDefault(r => r.Data.Equals(virtualEntriesForDate.LastOrDefault()));
                if (rowToScrollIntoview != null)
                    rowToScrollIntoview.IsSelected = true;
            }
            catch { /*ignored*/ }
        }

        /// <summary>
        /// Lookups go through the local TryFindResource helper (grid first, then application),
        /// except the summary styles, which come from the main window's resources.
        /// </summary>
        private void InitResources()
        {
            _employeePresenceCellStyle = TryFindResource("EmployeePresenceCellStyle") as Style;
            _editableCellStyle = TryFindResource("EmployeePresenceEditableCellStyle") as Style;
            _actionCellStyle = TryFindResource("EmployeePresenceActionCellStyle") as Style;
            _actionColumnButtonTemplate = TryFindResource("AddRowActionColumnButtonContentTemplate") as DataTemplate;
            _actualWorkingTimeColumnCellTemplate = TryFindResource("ActualWorkingTimeColumnCellTemplate") as DataTemplate;
            _overtimeColumnCellTemplate = TryFindResource("OvertimeColumnCellTemplate") as DataTemplate;
            _dateColumnCellTemplate = TryFindResource("DateColumnCellTemplate") as DataTemplate;
            _headerCellControl = TryFindResource("EmployeePresenceColumnHeaderStyle") as Style;
            _dateColumnStyle = TryFindResource("DateColumnStyle") as Style;
            _timeFromDisplayTemplate = TryFindResource("EmployeePresenceTimeFromDisplay") as DataTemplate;
            _timeToDisplayTemplate = TryFindResource("EmployeePresenceTimeToDisplay") as DataTemplate;
            _breakDisplayTemplate = TryFindResource("EmployeePresenceBreakDisplay") as DataTemplate;
            _timeFromEditorTemplate = TryFindResource("EmployeePresenceTimeFromEditor") as DataTemplate;
            _timeToEditorTemplate = TryFindResource("EmployeePresenceTimeToEditor") as DataTemplate;
            _breakEditorTemplate = TryFindResource("EmployeePresenceBreakEditor") as DataTemplate;


            _emptySummaryColumnStyle = Application.Current.MainWindow.TryFindResource("EmptySummaryColumnStyle") as Style;
            _overtimeSummaryColumnStyle  = Application.Current.MainWindow.TryFindResource("OvertimeSummaryColumnStyle") as Style;
            _durationSummaryColumnStyle = Application.Current.MainWindow.TryFindResource("ActualWorkingTimeSummaryColumnStyle") as Style;
            _actionSummaryColumnStyle  = Application.Current.MainWindow.TryFindResource("ActionSummaryColumnStyle") as Style;
            _employeePresenceSummaryColumnStyle  = Application.Current.MainWindow.TryFindResource("EmployeePresenceSummaryColumnStyle") as Style;
        }

        /// <summary>
        /// After the grid loads, it reapplies break styling and, when a row dated today is shown,
        /// scrolls that row into view and selects it.
        /// </summary>
        private void EmployeePresenceGridLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!(sender is XamGrid employeePresenceGrid))
                {
                    return;
                }

                var currentDateRow = employeePresenceGrid.Rows.FirstOrDefault(row =>
                {
                    var rowData = row.Data as EmployeePresenceEntryViewModel;
                    if (rowData == null)
                    {
                        // A row whose data is not a presence entry throws here; the exception is
                        // swallowed by the catch below, so neither the styling nor the scrolling
                        // runs for that grid.
                        throw new ArgumentException("rowData is not type of EmployeePresenceEntryViewModel");
                    }

                    // Only the calendar date is compared, so any time of day on today's date
                    // matches.
                    if (rowData.Date.Date == DateTime.Today)
                    {
                        return true;
                    }

                    return false;
                });

                // Styling runs before the today check, so it is applied even when the displayed
                // month does not contain today.
                SetXamGridBreakStyle(employeePresenceGrid);

                if (currentDateRow == null)
                {
                    return;
                }
                
                // Scrolling targets the row's first cell; selection is set after the row is
                // brought into view.
                employeePresenceGrid.ScrollCellIntoView(currentDateRow.Cells.FirstOrDefault());
                currentDateRow.IsSelected = true;
            }
            catch (Exception)
            {
                //ignored
            }
        }

        /// <summary>
        /// Applies the defaults shared by the first six columns: centred header and content, a star
        /// width of 1 so they split the remaining width equally, and a minimum width of 80 that
        /// callers may raise afterwards.
        /// </summary>
        private void SetInitalData(TemplateColumn templateColumn)
        {
            templateColumn.HeaderStyle = _headerCellControl;
            templateColumn.HeaderTextHorizontalAlignment = HorizontalAlignment.Center;
            templateColumn.HorizontalContentAlignment = HorizontalAlignment.Center;
            templateColumn.Width = new ColumnWidth(1, true);
            templateColumn.MinimumWidth = 80;
            templateColumn.IsFixable = false;
            templateColumn.IsResizable = true;
            templateColumn.IsSortable = false;
            templateColumn.IsSummable = false;
        }

        /// <summary>
        /// Searches from the grid up through its element tree first, then falls back to
        /// application-level resources; it returns null if neither has the key.
        /// </summary>
        private object TryFindResource(string resourceName)
        {
            object resource = employeePresenceXamGrid.TryFindResource(resourceName);
            if (resource == null)
            {
                resource = Application.Current.TryFindResource(resourceName);
            }

            return resource;
        }

        /// <summary>
        /// The button's parent element carries the recording view model as its DataContext;
        /// MoveToPreviousMonth's result becomes the button's own DataContext, and break styling is
        /// then reapplied to the new rows.
        /// </summary>
        private void BackwardNavigation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var backwardNavigationButton = sender as TransparentButton;
                // Returns quietly when the sender is not a TransparentButton or its parent is not
                // a FrameworkElement.
                if (!(backwardNavigationButton?.Parent is FrameworkElement backwardNavigationArrow))
                {
                    return;
                }

                var employeePresenceRecordingViewModel = backwardNavigationArrow.DataContext as EmployeePresenceRecordingViewModel;
                if (employeePresenceRecordingViewModel == null)
                {
                    return;
                }

                backwardNavigationButton.DataContext = EmployeePresenceHelper.MoveToPreviousMonth(employeePresenceRecordingViewModel);
                SetXamGridBreakStyle();

            }
            catch (Exception)
            {
                //ignored
            }
        }

        /// <summary>
        /// Mirrors BackwardNavigation_Click, using MoveToNextMonth instead of MoveToPreviousMonth.
        /// </summary>
        private void ForwardNavigation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                
                var forwardNavigationButton= sender as TransparentButton;
                if (!(forwardNavigationButton?.Parent is FrameworkElement forwardNavigationArrow))
                {
                    return;
                }

                var employeePresenceRecordingViewModel = forwardNavigationArrow.DataContext as EmployeePresenceRecordingViewModel;
                if (employeePresenceRecordingViewModel == null)
                {
                    return;
                }

                forwardNavigationButton.DataContext = EmployeePresenceHelper.MoveToNextMonth(employeePresenceRecordingViewModel);
                SetXamGridBreakStyle();
            }
            catch (Exception)
            {
                //ignored
            }
        }

        /// <summary>
        /// Runs when a cell leaves edit mode: it validates and records the new time-from, time-to
        /// or break value, then updates the date's break styling, last-row overtime and the view
        /// model's totals.
        /// </summary>
        private void EmployeePresenceGridCellExitingEditMode(object sender, ExitEditingCellEventArgs e)
        {
            try
            {
                // The cursor is forced to normal while the edit is processed; the finally block
                // resets the override on every path, including early returns and swallowed
                // exceptions.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Normal);

                var employeePresenceEntry = e.Cell.Row.Data as EmployeePresenceEntryViewModel;
                if (employeePresenceEntry == null)
                {
                    return;
                }

                if (e.Editor == null)
                {
                    return;
                }

                var editor = e.Editor as EmployeePresenceEditor;
                if (editor == null)
                {
                    return;
                }

                // A cancelled edit tells the editor to cancel and records nothing, so totals stay
                // unchanged.
                if (e.EditingCanceled)
                {
                    editor.CancelEditMode();
                    return;
                }

                // The working time before recording is kept so that only the difference is added
                // to the totals at the end; the displayed time is read before FinishEditMode is
                // called and compared with the value read after it.
                long oldWorkingTime = employeePresenceEntry.ActualWorkingTime;
                DateTime oldTime = editor.DisplayDateTime;


                var employeePresencesSource = employeePresenceXamGrid.ItemsSource as ObservableCollection<EmployeePresenceEntryViewModel>;
                if (employeePresencesSource == null)
                {
                    return;
                }

                // Whether the editor text was empty is captured before any FinishEditMode call and
                // passed to both validation and recording for the time columns.
                bool previousPresenceInEntryIsEmpty = string.IsNullOrEmpty(editor.Text);
                switch (e.Cell.Column.Key)
                {
                    case "TimeFrom":
                        #region TimeFrom
                        editor.FinishEditMode();
                        var newTimeFrom = editor.DisplayDateTime;
                        // An unchanged time normally ends processing here; the one exception is an
                        // additional-date entry without an EntityId, which falls through to
                        // validation and recording even when the time is the same.
                        if (oldTime == newTimeFrom)
                        {
                            if (employeePresenceEntry.IsAdditionalDate && employeePresenceEntry.EntityId == null)
                            {
                            }
                            else
                            { 
                                return; 
                            }
                        }
                        if (!EmployeePresenceXamGridHelper.ValidateTimeFrom(employeePresenceXamGrid, employeePresenceEntry, 
                            newTimeFrom, e.Cell.Row.Index, previousPresenceInEntryIsEmpty))
                        {
                            // On failed validation the editor shows the previous time again and
                            // the method returns before any recording or total update.
                            editor.DisplayDateTime = oldTime;
                            return;
                        }

                        EmployeePresenceHelper.RecordTimeFrom(employeePresenceEntry, employeePresencesSource, previousPresenceInEntryIsEmpty);
                        #endregion
                        break;
                    case "TimeTo":
                        #region TimeTo
                        editor.FinishEditMode();
                        var newTimeTo = editor.DisplayDateTime;
                        if (oldTime == newTimeTo)
                        {
                            if (employeePresenceEntry.IsAdditionalDate && employeePresenceEntry.EntityId == null)
                            {
                            }
                            else
                            { 
                                return; 
                            }
                        }

                        // Same flow as the time-from case, with ValidateTimeTo and RecordTimeTo.
                        if (!EmployeePresenceXamGridHelper.ValidateTimeTo(employeePresenceXamGrid, employeePresenceEntry, newTimeTo, e.Cell.Row.Index, previousPresenceInEntryIsEmpty))
                        {
                            editor.DisplayDateTime = oldTime;
                            return;
                        }
                        
                        EmployeePresenceHelper.RecordTimeTo(employeePresenceEntry, employeePresencesSource, previousPresenceInEntryIsEmpty);
                        #endregion
                        break;
                    case "Break":
                        #region Break
                        long breakMinutes;
                        // Break text that parses as a whole number is taken directly as minutes;
                        // otherwise the minutes are the editor's DisplayDateTime measured from
                        // DateTime.MinValue, for example MinValue plus 1 hour 30 gives 90.
                        if (!long.TryParse(editor.Text, out breakMinutes))
                        {
                            editor.FinishEditMode();
                            if (editor.DisplayDateTime == DateTime.MinValue)
                            {
                                breakMinutes = 0;
                            }
                            else
                            {
                                breakMinutes = (long) (editor.DisplayDateTime - DateTime.MinValue).TotalMinutes;
                            }
                        }
                        // An invalid break returns without recording and without changing the
                        // editor's displayed value.
                        if (!EmployeePresenceHelper.ValidateBreak(employeePresenceEntry, breakMinutes))
                        {
                            return;
                        }
                        // The editor is set to the accepted minute count before the break is
                        // recorded on the entry.
                        editor.DisplayTime = breakMinutes;
                        EmployeePresenceHelper.RecordBreakTime(employeePresenceEntry, employeePresencesSource);
                        #endregion
                        break;
                }

                var viewModel = employeePresenceXamGrid.DataContext as EmployeePresenceRecordingViewModel;
                if (viewModel == null)
                {
                    return;
                }

                // Styling and overtime are recomputed only for the entries sharing the edited
                // entry's date, not for the whole month.
                var employeePresencesForDate = EmployeePresenceXamGridHelper.GetEmployeePresencesForDate(viewModel, employeePresenceEntry);
                EmployeePresenceXamGridHelper.SetInvalidBreakStyle(employeePresenceXamGrid, employeePresencesForDate);

                EmployeePresenceHelper.SetOvertimeForLastRow(employeePresencesForDate);

                var employeePresenceRecordingViewModel = employeePresenceXamGrid.DataContext as EmployeePresenceRecordingViewModel;
                // The overtime total only absorbs changes on dates up to today, while the
                // working-time summary always does; for example, a working time going from 480 to
                // 510 adds 30 to both for a past date, but only to the summary for a future date.
                if (employeePresenceEntry.Date <= DateTime.Today)
                {
                    employeePresenceRecordingViewModel.TotalOvertimeForCurrentMonth += employeePresenceEntry.ActualWorkingTime - oldWorkingTime;
                }
                employeePresenceRecordingViewModel.ActualWorkingTimeSummary += employeePresenceEntry.ActualWorkingTime - oldWorkingTime;
            }
            catch (Exception)
            {
                //ignored
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            } 
        }

        /// <summary>
        /// Reapplies the invalid-break styling once per distinct calendar date in the grid,
        /// defaulting to the named grid when none is given; the list of dates seen makes several
        /// rows on one date trigger only one helper call.
        /// </summary>
        private void SetXamGridBreakStyle(XamGrid xamGrid = null)
        {
            if (xamGrid == null) xamGrid = employeePresenceXamGrid;
            var employeePresenceRecordingViewModel = xamGrid?.DataContext as EmployeePresenceRecordingViewModel;
            if (employeePresenceRecordingViewModel == null) return;
            var dates = new List<DateTime>();
            
            foreach (var row in xamGrid.Rows)
            {
                var rowData = row.Data as EmployeePresenceEntryViewModel;
                if (rowData == null)
                {
                    // A non-entry row throws out of this method; callers that wrap the call in
                    // try/catch swallow it, which leaves the later dates unstyled.
                    throw new ArgumentException("rowData is not type of EmployeePresenceEntryViewModel");
                }

                if (!dates.Contains(rowData.Date.Date))
                {
                    EmployeePresenceXamGridHelper.SetInvalidBreakStyle(xamGrid, EmployeePresenceXamGridHelper.
                        GetEmployeePresencesForDate(employeePresenceRecordingViewModel, rowData));
                    dates.Add(rowData.Date.Date);
                }
            }
        }
        
        /// <summary>
        /// Unlike the navigation handlers, refreshing does not reapply the break styling
        /// afterwards.
        /// </summary>
        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            (employeePresenceXamGrid.DataContext as EmployeePresenceRecordingViewModel)?.Refresh(false);
        }

        private void GoToCurrentMonth(object sender, RoutedEventArgs e)
        {
            var vm = employeePresenceXamGrid.DataContext as EmployeePresenceRecordingViewModel;
            // Returns when the view model already shows today's month and year, so a click on the
            // current month neither refreshes nor restyles.
            if (vm == null || (vm.CurrentTime.Month == DateTime.Today.Month && vm.CurrentTime.Year == DateTime.Today.Year))
            {
                return;
            }
            
            vm.CurrentTime = DateTime.Today;
            vm.Refresh(false);
            SetXamGridBreakStyle();
        }

        #region Localization
        /// <summary>
        /// Returns true only for culture-change notifications; returning false tells the weak event
        /// infrastructure that the event was not handled here.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(CultureChangedEventManager))
            {
                OnCultureChanged(sender, e);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The language is derived from the current culture's IETF tag before the null check, but
        /// it is only applied when the grid exists.
        /// </summary>
        private void OnCultureChanged(object sender, EventArgs eventArgs)
        {
            var language = XmlLanguage.GetLanguage(LocalizationManager.Instance.CurrentCulture.IetfLanguageTag);
            // LanguageChanged could be called before sub view initialization     
            if (employeePresenceXamGrid == null)
            {
                return;
            }

            // Setting the grid's Language makes culture-aware formatting inside the grid follow
            // the new culture.
            employeePresenceXamGrid.Language = language;

            // Root
            foreach (var column in employeePresenceXamGrid.Columns)
            {
                // Unknown keys pass through GetLocalizedColumnHeader unchanged, so any column
                // without a mapping keeps its key as its header text.
                column.HeaderText = GetLocalizedColumnHeader(column.Key);
            }
            
            var viewModel = employeePresenceXamGrid.DataContext as EmployeePresenceRecordingViewModel;
            if (viewModel == null)
            {
                return;
            }

            // After the headers, the view model is asked to update its current month, so
            // month-dependent text follows the new culture.
            viewModel.UpdateCurrentMonth();
        }

        /// <summary>
        /// Maps each column key to its localization resource key; any other key is returned as is
        /// and becomes the header text itself.
        /// </summary>
        private string GetLocalizedColumnHeader(string key)
        {
            switch (key)
            {
                case DateColumnKey:
                    return GetLocalizedString("EmployeePresencesView_HeaderText_Date");
                case TimeFromColumnKey:
                    return GetLocalizedString("EmployeePresencesView_HeaderText_TimeFrom");
                case TimeToColumnKey:
                    return GetLocalizedString("EmployeePresencesView_HeaderText_TimeTo");
                case BreakColumnKey:
                    return GetLocalizedString("EmployeePresencesView_HeaderText_Break");
                case ActualWorkingTimeColumnKey:
                    return GetLocalizedString("EmployeePresencesView_HeaderText_Duration");
                case OvertimeColumnKey:
                    return GetLocalizedString("EmployeePresencesView_HeaderText_Overtime");
                case ActionsColumnKey:
                    return GetLocalizedString("EmployeePresencesView_HeaderText_Action");
                default:
                    return key;
            }
        }

        /// <summary>
        /// The localized result is cast with "as", so a non-string result comes back as null and
        /// leaves the header empty.
        /// </summary>
        private string GetLocalizedString(string localizationKey)
        {
            string localizedValue =
                LocalizationManager.Instance.Localize(localizationKey, true) as string;
            return localizedValue;
        }
        #endregion
    }
}
