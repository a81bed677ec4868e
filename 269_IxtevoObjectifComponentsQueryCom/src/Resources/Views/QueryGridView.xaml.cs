/*
 * Code-behind for a query result grid: it turns grid events into calls on the row and grid view
 * models and on ViewModelService. It saves edited rows, creates new entities from the grid's
 * add-new row, deletes selected rows after confirmation, and keeps toolbar buttons, sorting and
 * the filter bar in step with the QueryGridViewModel. Creating a row runs across several handlers
 * that share fields. RecordAdding captures the add record and the current ids, RecordAdded copies
 * the values into the row view model, and RecordUpdating runs the save command and sets
 * _hasFocusOnAddedRow. DataSourceChanged then finds the new id, selects it and refocuses the
 * add-new row. The rich-text editor adorner is cached, and while it is shown _ardornerGotFocus
 * holds back commits and Escape on the add-new row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands;
using Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Editors;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.XamDataGridExtensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Views
{
    /// <summary>
    /// Interaction logic for QueryGridView.xaml
    /// </summary>
    public partial class QueryGridView
    {
        /// <summary>
        /// Created on the first request from a "RichTextEditor" cell and reused afterwards; the
        /// same instance is initialized again against the requesting grid on each request.
        /// </summary>
        private AdorningEditorControlBase AdorningRichTextEditor;
        private AdorningEditorControlBase AdorningRichTextViewer;
        /// <summary>
        /// Set when the add-new row is committed for saving and cleared only once the created
        /// entity has been found in a later data source, selected and scrolled into view.
        /// </summary>
        private bool _hasFocusOnAddedRow;
        /// <summary>
        /// True from the moment the rich-text editor adorner is handed out until its
        /// IsVisibleChanged reports false; while true, committing the add-new row keeps its changes
        /// instead of saving, and Escape on it is swallowed.
        /// </summary>
        private bool _ardornerGotFocus;
        private Cell _adornedCell;
        /// <summary>
        /// Entity ids of the rows just before a record was added; the next data source is compared
        /// against them to find which id is new.
        /// </summary>
        private IEnumerable<EntityId> _oldList;
        /// <summary>
        /// The grid's add-new record captured when adding starts, so RecordAdded can copy its cell
        /// values into the new row view model.
        /// </summary>
        private DataRecord _addNewRowPreCreate;
        #region DependencyProperty
        /// <summary>
        /// Attached to the grid and holding the records selected before the latest selection
        /// change; the metadata default is one empty list shared by every grid until the first
        /// change stores a fresh list per grid.
        /// </summary>
        public static readonly DependencyProperty PreviouslySelectedRecordsProperty =
            DependencyProperty.RegisterAttached("PreviouslySelectedRecords", typeof(IEnumerable<DataRecord>),
                typeof(XamDataGrid), new UIPropertyMetadata(new List<DataRecord>()));

        public static IEnumerable<DataRecord> GetPreviouslySelectedRecords(DependencyObject obj) =>
            (IEnumerable<DataRecord>)obj.GetValue(PreviouslySelectedRecordsProperty);

        /// <summary>
        /// Only the SelectedItemsChanging handler writes the snapshot; readers use the public
        /// getter.
        /// </summary>
        private static void SetPreviouslySelectedRecords(DependencyObject obj, IEnumerable<DataRecord> value) =>
            obj.SetValue(PreviouslySelectedRecordsProperty, value);
        #endregion DependencyProperty

        public QueryGridView() => InitializeComponent();

        #region Event Handler
        /// <summary>
        /// Runs before the selection changes, so the records copied here are the old selection;
        /// ToList materialises them because the live collection is about to change.
        /// </summary>
        private void XamDataGridSelectedItemsChanging(object sender, SelectedItemsChangingEventArgs e)
        {
            if (sender is not XamDataGrid xamDataGrid)
            {
                return;
            }
            SetPreviouslySelectedRecords(xamDataGrid, xamDataGrid.SelectedItems.Records.OfType<DataRecord>().ToList());
        }

        /// <summary>
        /// After the selection has changed, the calendar export button is re-evaluated for the new
        /// selection.
        /// </summary>
        private void XamDataGridSelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            if (sender is not XamDataGrid xamDataGrid)
            {
                return;
            }
            SetCalendarExportButtonIsEnabled(xamDataGrid);
        }

        private void SetCalendarExportButtonIsEnabled(XamDataGrid xamDataGrid)
        {
            if (xamDataGrid.DataContext is not QueryGridViewModel queryGridViewModel)
            {
                return;
            }
            // Rows count when they are selected or active in the view model, and each yields the
            // last dot-separated segment of its entity type id; an id ending in ".Activity" yields
            // "Activity". The query is deferred, so Count and All each evaluate it again.
            var entityTypeIds = queryGridViewModel.Rows.Where(r => r.IsSelected || r.IsActive)
                .Select(r => r.EntityId.EntityTypeId.Split('.').LastOrDefault());
            // With no selected or active rows the button is disabled; otherwise it is enabled only
            // when every such row is an Activity or a Requirement, so one row of any other type
            // disables it.
            if (entityTypeIds.Count() > 0)
            {
                CalendarExportButton.IsEnabled = entityTypeIds
                    .All(st => st == "Activity" ||
                               st == "Requirement");
            }
            else
            {
                CalendarExportButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Starts editing on the first cell of the add-new row whose field allows editing; nothing
        /// happens if the grid has no add record or no such cell.
        /// </summary>
        private void SetAddNewRecordFocus(XamDataGrid xamDataGrid)
        {
            var firstCellOfToBeCreated = xamDataGrid?.RecordManager?.CurrentAddRecord?.Cells?.FirstOrDefault(c => c.Field.AllowEditResolved);
            if (firstCellOfToBeCreated == null)
            {
                return;
            }
            // The index is kept rather than the cell, so the deferred action reads
            // CurrentAddRecord again when it runs at Background priority, after pending layout
            // work.
            var firstEditAbleCellIndex =
                xamDataGrid.RecordManager.CurrentAddRecord.Cells.IndexOf(firstCellOfToBeCreated);
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                CellValuePresenter.FromCell(xamDataGrid.RecordManager.CurrentAddRecord.Cells[firstEditAbleCellIndex]).Editor.StartEditMode();
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// Sends a row's edited values through ViewModelService and reports whether that succeeded;
        /// the row for the not-yet-created entity is not sent and returns false.
        /// </summary>
        public bool TriggerRecordUpdate(RowViewModel rowViewModel)
        {
            if (rowViewModel == null)
            {
                return false;
            }
            if (rowViewModel.IsEntityToCreateRow)
            {
                return false;
            }
            try
            {
                // In revision context the row is updated and then reloaded on its own; otherwise
                // one call updates the row together with the query result.
                if (rowViewModel.IsRevisionContext)
                {
                    ViewModelService.UpdateViewModel(rowViewModel);
                    ViewModelService.RefreshViewModel(rowViewModel);
                }
                else
                {
                    ViewModelService.UpdateViewModelAndQueryResult(rowViewModel, rowViewModel);
                }
                return true;
            }
            catch (LockRecursionException)
            {
                //if it is a recursion, do as if nothing happened
            }
            catch (Exception ex)
            {
                //any other exception will be displayed as error but the row will be refreshed
                ErrorProvider.Instance.AddError(ex);
                try
                {
                    //update failed, force database state
                    ViewModelService.RefreshViewModel(rowViewModel);
                }
                catch
                {
                    //do nothing
                }
            }
            // Reached only after an exception was caught; callers such as OnRecordUpdated then
            // cancel the grid's record update.
            return false;
        }

        /// <summary>
        /// Called after the grid commits a record edit; it decides whether the view model accepted
        /// the edit and otherwise rolls the grid record back.
        /// </summary>
        private void OnRecordUpdated(object sender, RecordUpdatedEventArgs args)
        {
            if (args.Record?.DataItem is not RowViewModel rowViewModel)
            {
                return;
            }

            // The add-new placeholder row is not saved here: it is refreshed, its boolean cells
            // are reset to false, and the grid update is cancelled. New entities are saved from
            // QueryDataGrid_OnRecordUpdating instead.
            if (rowViewModel.IsEntityToCreateRow)
            {
                rowViewModel.RefreshRow();

                //Query should accept and send a create if needed
                //AcceptChanges of Query will update "CurrentAddRecord.IsEmpty" property but CurrentAddRecord is not updated
                //do it by calling (once)AddRecordRowEnableBoolField
                AddRecordRowEnableBoolField(args.Record.DataPresenter as XamDataGrid);
                args.Record.CancelUpdate();
                return;
            }

            // Success marks the event handled; on failure CancelUpdate discards the grid's edit of
            // the record.
            if (TriggerRecordUpdate(rowViewModel))
            {
                args.Handled = true;
            }
            else
            {
                args.Record.CancelUpdate();
            }
        }

        /// <summary>
        /// Check box and combo editors commit on every change: the editor value is written into the
        /// record at once and the row is sent for update without waiting for the user to leave the
        /// record.
        /// </summary>
        private void OnCellChanged(object sender, CellChangedEventArgs args)
        {
            if (args.Editor is XamCheckEditor || args.Editor is XamComboEditor)
            {
                args.Cell?.Record?.SetCellValue(args.Cell.Field, args.Editor.Value);
                if (args.Cell?.Record?.DataItem is not RowViewModel rowViewModel)
                {
                    return;
                }
                TriggerRecordUpdate(rowViewModel);
            }
        }

        /// <summary>
        /// Supplies the adorner editor for cells whose field Tag is "RichTextEditor" or
        /// "RichTextViewer"; fields with no Tag or another Tag get no adorner from this handler.
        /// </summary>
        private void OnRequestAdorningEditor(object sender, RequestAdorningEditorRoutedEventArgs e)
        {
            try
            {
                if (e.AdornedCell?.Field?.Tag == null)
                {
                    return;
                }
                if (sender is not XamDataGrid xamDataGrid)
                {
                    return;
                }

                switch (e.AdornedCell.Field.Tag.ToString())
                {
                    case "RichTextEditor":
                        if (this.AdorningRichTextEditor == null)
                        {
                            this.AdorningRichTextEditor = new AdorningRichTextEditorControl { AssociatedGridView = this };
                        }
                        this.AdorningRichTextEditor?.Initialize(xamDataGrid);
                        e.AdorningEditor = AdorningRichTextEditor;
                        // Marks the editor as active, so add-new row commits and Escape are held
                        // back until the editor becomes hidden.
                        this._ardornerGotFocus = true;
                        if (e.AdorningEditor == null)
                        {
                            return;
                        }
                        // Removing the handler before adding it keeps exactly one subscription on
                        // the cached editor, however often it is requested.
                        e.AdorningEditor.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(this.ArdornerLostFocus);
                        e.AdorningEditor.IsVisibleChanged += new DependencyPropertyChangedEventHandler(this.ArdornerLostFocus);
                        break;
                    // The viewer leaves _ardornerGotFocus alone, so it does not hold back add-new
                    // row commits.
                    case "RichTextViewer":
                        if (this.AdorningRichTextViewer == null)
                        {
                            this.AdorningRichTextViewer = new AdorningRichTextViewerControl { AssociatedGridView = this };
                        }
                        this.AdorningRichTextViewer?.Initialize(xamDataGrid);
                        e.AdorningEditor = AdorningRichTextViewer;
                        break;
                }

                if (e.AdorningEditor == null)
                {
                    return;
                }

                if (e.AdorningEditor is not AdorningEditorControlBase adorningEditorControlBase)
                {
                    return;
                }

                // The adorned cell becomes both the editor's data context and its Record, so the
                // editor's bindings resolve against the cell being adorned.
                adorningEditorControlBase.DataContext = e.AdornedCell;
                adorningEditorControlBase.Record = e.AdornedCell;
            }
            catch (Exception exception)
            {
                // Failures while preparing the adorner are logged as warnings and are not passed
                // on to the grid.
                OutputProvider.Instance.LogWarning(exception.Message);
            }
        }

        /// <summary>
        /// Despite its name this listens to IsVisibleChanged, whose new value is a bool; only a
        /// change to false clears the flag, and becoming visible leaves it as it is.
        /// </summary>
        private void ArdornerLostFocus(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!bool.TryParse(e.NewValue?.ToString(), out var result))
            {
                return;
            }
            if (!result)
            {
                this._ardornerGotFocus = false;
            }
        }

        /// <summary>
        /// Handles a left click on a cell. After a short delay, and at SystemIdle priority, it
        /// starts edit mode; if the click landed on a check box inside a check editor, it also
        /// toggles the value and saves the row.
        /// </summary>
        private void CvpMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not CellValuePresenter cellValuePresenter)
            {
                return;
            }

            //as work around using a simple delay.
            System.Threading.Thread.Sleep(100);
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(delegate
            {
                // If the button is still held when the deferred action runs, the press is not
                // treated as a click and nothing happens.
                if (e.MouseDevice.LeftButton == MouseButtonState.Pressed)
                {
                    return;
                }
                if (!IsRecordEditable(cellValuePresenter.Record))
                {
                    return;
                }
                cellValuePresenter.StartEditMode();

                if (e.OriginalSource is not DependencyObject originalSource)
                {
                    return;
                }
                if (UiHelper.FindVisualAncestor<CheckBox>(originalSource) is not CheckBox checkBox)
                {
                    return;
                }
                if (UiHelper.FindVisualAncestor<XamCheckEditor>(checkBox) == null)
                {
                    return;
                }
                // A click on the check box toggles the value directly. A cell holding true is set
                // to false in the record, and the row is then saved through TriggerRecordUpdate,
                // as in OnCellChanged.
                if (cellValuePresenter.Editor?.Value is not bool)
                {
                    return;
                }
                if (!cellValuePresenter.IsEditingAllowed)
                {
                    return;
                }
                cellValuePresenter.Record.SetCellValue(cellValuePresenter.Field, !((bool)cellValuePresenter.Editor.Value));
                if (cellValuePresenter.Record?.DataItem is not RowViewModel rowViewModel)
                {
                    return;
                }
                TriggerRecordUpdate(rowViewModel);
            }), DispatcherPriority.SystemIdle);
        }

        /// <summary>
        /// Any left button release that reaches the grid clears its selection and focuses it,
        /// except releases inside the filter bar.
        /// </summary>
        private void DataGridMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is not XamDataGrid xamDataGrid)
            {
                return;
            }

            //click on the xamdatagrid which does not have focus -> focus is given to xamdatagrid
            //this could cause into execute ClearAllSelected, clicks done on the filter bar here should be excluded
            if (e.OriginalSource is FrameworkElement original)
            {
                if (UiHelper.TryFindParent<FilterCellValuePresenter>(original) != null)
                {
                    return;
                }
            }
            xamDataGrid.ExecuteCommand(DataPresenterCommands.ClearAllSelected);
            xamDataGrid.Focus();
        }
        private void XamDataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is not XamDataGrid xamDataGrid)
                {
                    return;
                }
                // Only the Delete key acts, and only when at least one data record is selected;
                // exceptions from deletion are reported through ErrorProvider instead of being
                // thrown on.
                var selectedRecords = xamDataGrid.SelectedItems.Records.OfType<DataRecord>().ToList();
                if (!selectedRecords.Any())
                {
                    return;
                }
                if (e.Key == Key.Delete)
                {
                    HandleDeleteRecords(selectedRecords);
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        /// <summary>
        /// After Tab, Left or Right while a cell is active, the grid's active cell is put into edit
        /// mode.
        /// </summary>
        private void XamDataGrid_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is not XamDataGrid xamDataGrid)
                {
                    return;
                }
                // Handle KeyUp events only when grid has an active cell
                if (xamDataGrid.ActiveCell == null)
                {
                    return;
                }
                if (e.Key == Key.Tab || e.Key == Key.Right || e.Key == Key.Left)
                {
                    if (xamDataGrid.ActiveCell != null)
                    {
                        SetFocusInNextCell(xamDataGrid);
                    }
                }
                //cell is not in editable state after start of tab navigation in XamDataGrid ->
                //SetFocusInNextCell called twice for the cell in editable state since it can not be in editable state
                if (e.Key == Key.Left || e.Key == Key.Right)
                {
                    // For Left and Right a second StartEditMode is issued when the first one did
                    // not leave the cell in edit mode.
                    if ((xamDataGrid.ActiveCell != null) && (!xamDataGrid.ActiveCell.IsInEditMode))
                    {
                        SetFocusInNextCell(xamDataGrid);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        /// <summary>
        /// Despite its name this does not move between cells; it starts edit mode on whichever cell
        /// the grid has already made active.
        /// </summary>
        private void SetFocusInNextCell(XamDataGrid xamDataGrid) => xamDataGrid.ExecuteCommand(DataPresenterCommands.StartEditMode);

        /// <summary>
        /// Deletes the view models behind the selected records after a confirmation dialog.
        /// </summary>
        private static void HandleDeleteRecords(IEnumerable<DataRecord> selectedRecords)
        {
            var viewModels = selectedRecords.Select(rec => rec.DataItem).OfType<RowViewModel>().ToList();
            viewModels = viewModels.Where(element => element.EntityId != null).ToList();
            // Rows without an entity id, and rows of the Project and Organization entity types,
            // are dropped without notice; if nothing remains, nothing happens.
            viewModels = viewModels
                .Where(vm => vm?.EntityId != null
                             && vm.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Project"
                             && vm.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization").ToList();

            if (!viewModels.Any())
            {
                return;
            }
            // A single row lacking delete access, or lying outside the current session context,
            // stops the whole deletion without a message.
            if (viewModels.Any(elem => !elem.HasDeleteAccessKind) || viewModels.Any(elem => !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(elem.EntityId)))
            {
                return;
            }

            string confirmCaption;
            string confirmQuestion;
            // Two or more rows get the multi-target caption and a message built from all of them;
            // exactly one row gets the single-target texts.
            if (viewModels.Count() > 1)
            {
                confirmCaption = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Caption_MultiTarget");
                confirmQuestion = viewModels.ToList<ViewModel>().GetMultiElementDeleteMessageContent(
                    "DeleteElementService_ConfirmQuestion_Content_MultiTarget",
                    "DeleteElementService_ConfirmQuestion_Content_MultiTarget_RefHint");
            }
            else
            {
                confirmCaption = LocalizationService.Localize("DeleteElementService_ConfirmQuestion_Caption_SingleTarget");
                confirmQuestion = viewModels.FirstOrDefault()
                    .GetSingleElementDeleteMessageContent(
                        "DeleteElementService_ConfirmQuestion_Content_SingleTarget");
            }
            // Deletion runs only on OK, as one DeleteElements operation that receives the
            // application view model, all remaining rows together and an empty second list.
            if (ViewModelService.ViewService.ConfirmOrCancel(confirmQuestion, confirmCaption) != DialogResult.OK)
            {
                return;
            }
            ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DeleteElementsService",
                "DeleteElements", ApplicationService.Application.ToViewModel(),
                viewModels, Enumerable.Empty<ViewModel>());
        }

        private static string GetItemName(ViewModel item)
        {
            if (item == null)
            {
                return null;
            }

            var name = item.TryGetName();
            if (!string.IsNullOrEmpty(name))
            {
                return QuotedString(name);
            }

            if (item.TryGetElementName(out name) && !string.IsNullOrEmpty(name))
            {
                return QuotedString(name);
            }

            if (item.EntityId == null || item.EntityId.StereoTypeId == null)
            {
                return null;
            }
            var localized = LocalizationManager.Instance.LocalizeString(item.EntityId.EntityTypeId);
            return !string.IsNullOrEmpty(localized) && !localized.StartsWith("@") ? localized
                : ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache(item.EntityId.StereoTypeId);
        }

        private static string GetItemNames(IEnumerable<ViewModel> items, int maxCount = 10)
        {
            var suffix = items.Select(GetItemName).Where(name => !string.IsNullOrEmpty(name)).Select(PrependDot)
                .ToList();
            if (suffix.Count() > maxCount || items.Count() > suffix.Count())
            {
                suffix = suffix.Take(maxCount).ToList();
                suffix.Add("[…]");
            }
            return string.Join(Environment.NewLine, suffix);
        }

        private static string QuotedString(string name) => string.Join(string.Empty, "\"", name, "\"");

        private static string PrependDot(string name) => string.Join(string.Empty, "• ", name);

        /// <summary>
        /// If any top-level record is expanded, all are collapsed; otherwise all are expanded, so
        /// repeated clicks alternate between the two states.
        /// </summary>
        private void ToggleExpandAll(object sender, RoutedEventArgs e)
        {
            if (sender is not TransparentButton transparentToggleButton)
            {
                return;
            }
            if (transparentToggleButton.ButtonTarget is not XamDataGrid xamDataGrid)
            {
                return;
            }
            if (xamDataGrid.Records.Any(rec => rec.IsExpanded))
            {
                xamDataGrid.Records.CollapseAll(true);
            }
            else
            {
                xamDataGrid.Records.ExpandAll(true);
            }
        }

        /// <summary>
        /// On load this wires the toolbar buttons in the surrounding ContentControl to this grid
        /// and applies the add-new and row-number settings from the view model. It also makes the
        /// add-new row position follow the vertical scroll bar.
        /// </summary>
        private void OnQueryGridViewLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is not XamDataGrid xamDataGrid)
            {
                return;
            }
            if (UiHelper.TryFindParent<ContentControl>(xamDataGrid) is not ContentControl contentControl)
            {
                return;
            }

            //Assign ButtonTarget in XAML does not work here...
            foreach (var button in UiHelper.FindVisualChildren<TransparentToggleButton>(contentControl))
            {
                button.ButtonTarget = xamDataGrid;
            }
            foreach (var button in UiHelper.FindVisualChildren<TransparentButton>(contentControl))
            {
                button.ButtonTarget = xamDataGrid;
            }

            if (xamDataGrid.DataContext is not QueryGridViewModel queryGridViewModel)
            {
                return;
            }

            xamDataGrid.FieldLayoutSettings.AllowAddNew = queryGridViewModel.ShowToCreateEntityRow;
            xamDataGrid.FieldLayoutSettings.RecordSelectorNumberType = queryGridViewModel.ShowRowNumbers
                ? RecordSelectorNumberType.VisibleIndex
                : RecordSelectorNumberType.None;
            // Boolean cells of the add-new record start at false, so their check boxes show a
            // state.
            AddRecordRowEnableBoolField(xamDataGrid);

            if (xamDataGrid.ScrollInfo == null || xamDataGrid.ScrollInfo.ScrollOwner == null)
            {
                return;
            }

            var scrollViewer = xamDataGrid.ScrollInfo.ScrollOwner;
            SetAddNewRecordLocation(scrollViewer.ComputedVerticalScrollBarVisibility, xamDataGrid);
            // Resizing the scroll viewer can show or hide the vertical scroll bar, so the add-new
            // row location is worked out again on each size change.
            xamDataGrid.ScrollInfo.ScrollOwner.SizeChanged += (s, args) => ScrollOwnerOnSizeChanged(scrollViewer, xamDataGrid);
        }

        private void ScrollOwnerOnSizeChanged(ScrollViewer scrollViewer, XamDataGrid xamDataGrid) => SetAddNewRecordLocation(scrollViewer.ComputedVerticalScrollBarVisibility, xamDataGrid);

        /// <summary>
        /// With a visible vertical scroll bar the add-new row is fixed at the bottom; otherwise it
        /// sits at the bottom of the records.
        /// </summary>
        private void SetAddNewRecordLocation(Visibility visibility, XamDataGrid xamDataGrid)
        {
            xamDataGrid.FieldLayoutSettings.AddNewRecordLocation = visibility == Visibility.Visible
                ? AddNewRecordLocation.OnBottomFixed
                : AddNewRecordLocation.OnBottom;
        }

        /// <summary>
        /// Copies the first sorted field of the top-level layout into the view model; sorting in
        /// child layouts is ignored.
        /// </summary>
        private void XamDataGridSorted(object sender, SortedEventArgs e)
        {
            if (sender is not XamDataGrid xamDataGrid)
            {
                return;
            }
            if (xamDataGrid.DataContext is not QueryGridViewModel queryGridViewModel)
            {
                return;
            }
            if (e.FieldLayout.ParentFieldLayout != null)
            {
                return;
            }

            // With no sorted field the name becomes empty and IsSortAscending becomes false,
            // because a null direction does not equal Ascending.
            var fieldSortDescription = e.FieldLayout.SortedFields.FirstOrDefault();
            queryGridViewModel.SortFieldName = fieldSortDescription?.FieldName ?? string.Empty;
            queryGridViewModel.IsSortAscending = fieldSortDescription?.Direction == ListSortDirection.Ascending;
        }

        /// <summary>
        /// Removes duplicate display texts from the filter drop-down and keeps the last occurrence
        /// of each.
        /// </summary>
        private void OnRecordFilterDropDownOpening(object sender, RecordFilterDropDownOpeningEventArgs e)
        {
            var allreadyAdded = new List<string>();
            // Walking backwards keeps the remaining indices valid after RemoveAt. For items
            // "A","B","A", index 2 records "A", index 1 records "B", and index 0 is removed.
            for (var i = e.DropDownItems.Count - 1; i >= 0; i--)
            {
                if (allreadyAdded.Contains(e.DropDownItems[i].DisplayText))
                {
                    e.DropDownItems.RemoveAt(i);
                }
                else
                {
                    allreadyAdded.Add(e.DropDownItems[i].DisplayText);
                }
            }
        }

        /// <summary>
        /// Gives the pop-out content the button's data context, so bindings inside the pop-out
        /// resolve against the outer view model.
        /// </summary>
        private void AddCommandsButton_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is not PopOutButton popOutButton)
            {
                return;
            }
            //Set the popOut content data context to parent dataContext to execute bindings to outer dataContext
            //https://stackoverflow.com/questions/747980/accessing-element-of-parents-datacontext-within-paths-of-wpf-binding (accepted Answer)
            //No other way to resolve the binding as normal
            if (popOutButton.PopOutContent is not FrameworkElement popOutContent)
            {
                return;
            }
            popOutContent.DataContext = popOutButton.DataContext;
        }

        /// <summary>
        /// Same data context hand-over as AddCommandsButton_OnLoaded, for the hierarchical query
        /// commands pop-out.
        /// </summary>
        private void DynamicHierarchicalQueryCommandsButton_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is not PopOutButton popOutButton)
            {
                return;
            }
            //Set the popOut content data context to parent dataContext to execute bindings to outer dataContext
            //https://stackoverflow.com/questions/747980/accessing-element-of-parents-datacontext-within-paths-of-wpf-binding (accepted Answer)
            //No other way to resolve the binding as normal
            if (popOutButton.PopOutContent is not FrameworkElement popOutContent)
            {
                return;
            }
            popOutContent.DataContext = popOutButton.DataContext;
        }

        /// <summary>
        /// Cancels edit mode for records whose entity is outside the current session context, using
        /// the same check as the cell click handler.
        /// </summary>
        private void OnQueryGridViewEditModeStarting(object sender, EditModeStartingEventArgs e)
        {
            if (!IsRecordEditable(e.Cell.Record))
            {
                e.Cancel = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// A null record is not editable; a record whose data item is not a RowViewModel counts as
        /// editable.
        /// </summary>
        private bool IsRecordEditable(DataRecord record)
        {
            if (record == null)
            {
                return false;
            }

            var cellTargetedDataItem = record.DataItem as RowViewModel;
            if (cellTargetedDataItem != null && !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(cellTargetedDataItem.EntityId))
            {
                return false; //can be applied only if created row is in session context
            }
            return true;
        }

        /// <summary>
        /// Ckecbox columns needs image to show the check instead of string content (to check the state of record)
        /// assign false to check box column of add new record
        /// </summary>
        /// <param name="xamDataGrid"></param>
        private void AddRecordRowEnableBoolField(XamDataGrid xamDataGrid)
        {
            if (xamDataGrid.DataContext is not QueryGridViewModel queryGridViewModel)
            {
                return;
            }
            var currentAddRecord = xamDataGrid.RecordManager?.CurrentAddRecord;
            if (currentAddRecord == null)
            {
                return;
            }
            // Only boolean columns are touched, matched to add-record cells by a field name equal
            // to the column key; columns without such a cell are skipped.
            foreach (var column in queryGridViewModel.Columns)
            {
                if (column.PropertyTypeKind != PropertyTypeKind.Boolean)
                {
                    continue;
                }

                var cell = currentAddRecord.Cells.FirstOrDefault(c => c.Field.Name == column.Key);
                if (cell == null)
                {
                    continue;
                }
                xamDataGrid.RecordManager.CurrentAddRecord.SetCellValue(cell.Field, false);
            }
        }

        /// <summary>
        /// Turns the grid's newly added row view model into the to-be-created entity and fills its
        /// Values from the add-new record captured in RecordAdding.
        /// </summary>
        private void QueryDataGrid_OnRecordAdded(object sender, RecordAddedEventArgs e)
        {
            if (sender is not XamDataGrid xamDataGrid)
            {
                return;
            }
            if (xamDataGrid.DataContext is not QueryGridViewModel queryGridViewModel)
            {
                return;
            }
            if (e.Record?.DataItem is not RowViewModel rowViewModel)
            {
                return;
            }

            rowViewModel.IsEntityToCreateRow = true;
            rowViewModel.InitNew(queryGridViewModel.EntityId, queryGridViewModel);
            rowViewModel.Values = new Dictionary<string, object>();
            // The last column gets null; every other column copies the value of the cell whose
            // field name equals its key. First throws when no such cell exists, and
            // _addNewRowPreCreate must already be set by RecordAdding.
            var columnKeyOfNewEntity = queryGridViewModel.Columns.Last().Key;

            foreach (var column in queryGridViewModel.Columns)
            {
                var value = column.Key == columnKeyOfNewEntity ? null : _addNewRowPreCreate.Cells.First(c => c.Field.Name == column.Key).Value;
                rowViewModel.Values.Add(column.Key, value);
            }
        }

        /// <summary>
        /// After the data source changes, the add-new row location is worked out again, and if a
        /// new entity was just saved, its record is found and brought into focus.
        /// </summary>
        private void QueryDataGrid_OnDataSourceChanged(object sender, RoutedPropertyChangedEventArgs<IEnumerable> e)
        {
            if (sender is not XamDataGrid xamDataGrid)
            {
                return;
            }
            if (xamDataGrid.ScrollInfo != null && xamDataGrid.ScrollInfo.ScrollOwner != null)
            {
                SetAddNewRecordLocation(xamDataGrid.ScrollInfo.ScrollOwner.ComputedVerticalScrollBarVisibility, xamDataGrid);
            }
            if (_hasFocusOnAddedRow && _oldList != null)
            {
                if (e.NewValue is not IEnumerable<RowViewModel> rowEntities)
                {
                    return;
                }
                // The new entity is the first id in the new rows that matches none of the ids
                // captured before adding, compared ignoring version; old ids {A,B} and new ids
                // {A,B,C} yield C.
                var added = rowEntities.Select(r => r.EntityId).FirstOrDefault(id =>
                    !_oldList.Any(oldId => oldId.EqualsIgnoreVersion(id)));
                if (added == null)
                {
                    return;
                }
                foreach (var newrecord in xamDataGrid.Records.OfType<DataRecord>())
                {
                    if (newrecord.DataItem is not RowViewModel viewModel)
                    {
                        continue;
                    }
                    if (viewModel.EntityId != added)
                    {
                        continue;
                    }
                    // The flag is cleared only when a record for the new id is found; otherwise it
                    // stays set for the next data source change.
                    _hasFocusOnAddedRow = false;
                    xamDataGrid.BringRecordIntoView(newrecord);
                    xamDataGrid.SelectedItems.Records.Add(newrecord);
                    // After the created row is selected, editing moves to the first editable cell
                    // of the add-new row.
                    SetAddNewRecordFocus(xamDataGrid);
                    break;
                }
            }

        }

        /// <summary>
        /// Saves the add-new row through QueryGridViewSaveEntityToCreateCommand when it is
        /// committed; updates of ordinary records pass through unchanged.
        /// </summary>
        private void QueryDataGrid_OnRecordUpdating(object sender, RecordUpdatingEventArgs e)
        {
            if (e.Record == null)
            {
                return;
            }
            if (e.Record.IsAddRecord)
            {
                if (e.Record?.DataPresenter?.DataContext is not QueryGridViewModel queryGridViewModel)
                {
                    return;
                }
                if (e.Record?.DataItem is not RowViewModel newEntity)
                {
                    return;
                }
                var command = new QueryGridViewSaveEntityToCreateCommand();
                // While the rich-text editor adorner is active, the commit is refused but the
                // typed values are kept, so the entity is not created from a half-edited row.
                if (_ardornerGotFocus)
                {
                    e.Action = RecordUpdatingAction.CancelUpdateRetainChanges;
                }
                else
                {
                    // Set before the command runs, so the data source change it causes can locate
                    // and select the created row.
                    _hasFocusOnAddedRow = true;
                    queryGridViewModel.EntityToCreateRow = newEntity;
                    try
                    {
                        command.Execute(queryGridViewModel, this);
                    }
                    catch (Exception ex)
                    {
                        ErrorProvider.Instance.AddError(ex);
                        // On failure the error is shown and the add row keeps its values.
                        e.Action = RecordUpdatingAction.CancelUpdateRetainChanges;
                    }
                }
            }
        }

        /// <summary>
        /// Captures the add-new record and the current row ids before the grid adds a record;
        /// RecordAdded and DataSourceChanged read them later.
        /// </summary>
        private void QueryDataGrid_OnRecordAdding(object sender, RecordAddingEventArgs e)
        {
            if (sender is not XamDataGrid xamDataGrid)
            {
                return;
            }
            _addNewRowPreCreate = xamDataGrid.RecordManager.CurrentAddRecord;
            if (xamDataGrid.DataContext is not QueryGridViewModel queryGridViewModel)
            {
                return;
            }
            // ToArray fixes the ids now, so later changes to BindingListRows do not alter the
            // baseline for the comparison.
            _oldList = queryGridViewModel.BindingListRows.Select(r => r.EntityId).ToArray();
        }

        /// <summary>
        /// Runs the shared keyboard navigation first, then applies the rules specific to the
        /// add-new row.
        /// </summary>
        private void QueryDataGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            XamDataGridKeyboardNavigationExtension.FlatXamDataGridOnKeyDown(sender, e);
            if (sender is not XamDataGrid xamDataGrid)
            {
                return;
            }
            if (xamDataGrid.ActiveRecord is DataRecord record)
            {
                // Escape on the add-new row is swallowed while the rich-text editor is active.
                if (record.IsAddRecord && e.Key == Key.Escape && _ardornerGotFocus == true)
                {
                    e.Handled = true;
                }
            }
            if (e.Key == Key.Tab)
            {
                if (xamDataGrid.ActiveCell == null)
                {
                    return;
                }
                // Tab in the add-new row ends edit mode and accepts the changes, which leads into
                // RecordUpdating and the save command.
                if (xamDataGrid.ActiveRecord is DataRecord _record && _record.IsAddRecord)
                {
                    xamDataGrid.ExecuteCommand(DataPresenterCommands.EndEditModeAndAcceptChanges);
                }
            }
        }

        /// <summary>
        /// The filter toggle writes its state into IsFilterBarVisible of the view model behind its
        /// target grid: Checked sets true and Unchecked sets false.
        /// </summary>
        private void FilterButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (sender is not TransparentToggleButton transparentToggleButton)
            {
                return;
            }
            if (transparentToggleButton.ButtonTarget is not XamDataGrid xamDataGrid)
            {
                return;
            }
            if (xamDataGrid.DataContext is not QueryGridViewModel queryGridViewModel)
            {
                return;
            }
            queryGridViewModel.IsFilterBarVisible = false;
        }

        private void FilterButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is not TransparentToggleButton transparentToggleButton)
            {
                return;
            }
            if (transparentToggleButton.ButtonTarget is not XamDataGrid xamDataGrid)
            {
                return;
            }
            if (xamDataGrid.DataContext is not QueryGridViewModel queryGridViewModel)
            {
                return;
            }
            queryGridViewModel.IsFilterBarVisible = true;
        }

        /// <summary>
        /// For boolean fields the drop-down gets localized True and False entries with Equals
        /// conditions, and the unique values from the data are not listed. Any exception leaves the
        /// drop-down as populated up to that point.
        /// </summary>
        private void OnRecordFilterDropDownPopulating(object sender, RecordFilterDropDownPopulatingEventArgs e)
        {
            try
            {
                if (e.Field.EditAsTypeResolved == typeof(bool))
                {
                    var trueItem = new FilterDropDownItem(new Infragistics.Windows.Controls.ComparisonCondition(Infragistics.Windows.Controls.ComparisonOperator.Equals, true),
                        LocalizationManager.Instance.LocalizeString("Generic_String_True"));
                    e.DropDownItems.Add(trueItem);
                    var falseItem = new FilterDropDownItem(new Infragistics.Windows.Controls.ComparisonCondition(Infragistics.Windows.Controls.ComparisonOperator.Equals, false),
                        LocalizationManager.Instance.LocalizeString("Generic_String_False"));
                    e.DropDownItems.Add(falseItem);
                    e.IncludeUniqueValues = false;
                }
            }
            catch
            {
                //do nothing
            }
        }

        #endregion Event Handler
    }
}
