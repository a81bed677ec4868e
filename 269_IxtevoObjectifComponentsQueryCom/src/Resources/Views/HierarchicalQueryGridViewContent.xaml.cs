/*
 * Code-behind for a hierarchical query grid that handles the events of an Infragistics
 * XamTreeGrid. For rich-text cells it hands out overlay editors. It picks between a rich-text
 * control and a plain-text-column control based on the view model's ShowRTFAsPlainText flag and on
 * whether the cell is editable, and caches each control for reuse. Click, key and edit-mode
 * handlers share the _preventEdit and _doubleClicked flags, so a single click starts editing and a
 * double click does not. Check-box and combo changes are written to the record and pushed to the
 * view model through TriggerRecordUpdate. Other handlers copy sort, filter-bar and selection state
 * into the HierarchicalQueryGridViewModel, and expand, collapse or reload child rows.
 */
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Utils;
using Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Editors;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.XamDataGridExtensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Data;
using Infragistics.Windows;
using System.Collections.Generic;
using System.Diagnostics;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using CheckBox = System.Windows.Controls.CheckBox;
using Control = System.Windows.Controls.Control;
using ControlHostEditor = Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.ControlHostEditor;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using TextEditorBase = Infragistics.Windows.Editors.TextEditorBase;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Views
{
   public partial class HierarchicalQueryGridViewContent
   {
      /// <summary>
      /// The four overlay controls are created on first request and then kept, so all rich-text
      /// cells of this view share one instance of each. Each request re-initializes the control
      /// with the requesting grid.
      /// </summary>
      private AdorningEditorControlBase AdorningRichTextEditor;
      private AdorningEditorControlBase AdorningRichTextPlainTextColumnEditor;
      private AdorningEditorControlBase AdorningRichTextViewer;
      private AdorningEditorControlBase AdorningRichTextPlainTextColumnViewer;

      /// <summary>
      /// Set to true in InitAdorningRichTextEditor once an editor has been assigned, and cleared by
      /// AdornerLostFocus when that editor becomes invisible.
      /// </summary>
      private bool _adornerGotFocus;
      /// <summary>
      /// Set by a double click and read by the next EditModeStarting, which cancels that edit and
      /// then clears the flag, so exactly one edit start is suppressed.
      /// </summary>
      private bool _preventEdit;
      /// <summary>
      /// Set by PreviewMouseDoubleClick and read in the deferred part of the left-button handler,
      /// where it stops StartEditMode; that deferred part clears it again at its end.
      /// </summary>
      private bool _doubleClicked;

      /// <summary>
      /// Defaults to false. OnDataContextChanged reads it: when false, record selectors go above
      /// the cell area; when true and the view model has no parent, record selectors are hidden.
      /// </summary>
      public static readonly DependencyProperty IsEmbeddedProperty = DependencyProperty.Register(nameof(IsEmbedded), typeof(bool), typeof(HierarchicalQueryGridViewContent), new PropertyMetadata(false));
      public bool IsEmbedded
      {
         get => (bool)GetValue(IsEmbeddedProperty);
         set => SetValue(IsEmbeddedProperty, value);
      }

      public HierarchicalQueryGridViewContent()
      {
         InitializeComponent();
      }

      private void ElementTreeGrid_InitializeRecord(object sender, InitializeRecordEventArgs e)
      {
         // Only data records are re-sorted; other record kinds are ignored.
         if (!(e.Record is DataRecord record))
            return;
         // Places the newly initialized record where the current sort order puts it.
         record.RefreshSortPosition();
      }

      private void OnRequestAdorningEditor(object sender, RequestAdorningEditorRoutedEventArgs e)
      {
         try
         {
            // A field without a Tag gets no overlay; the Tag text later decides which overlay kind
            // is used.
            if (e.AdornedCell?.Field?.Tag == null)
               return;

            if (!(sender is XamTreeGrid xamGrid))
               return;

            // A read-only cell whose value is null, blank or not a string gets no overlay at all.
            // An editable cell always gets one, so an empty cell can still be typed into.
            var isReadOnly = !IsCellEditable(e.AdornedCell);
            if (isReadOnly)
            {
               if (string.IsNullOrWhiteSpace(e.AdornedCell?.Value as string))
                  return;
            }

            // This may leave AdorningEditor unset, for an unknown Tag or when the plain-text RTF
            // lookup returns null; the type check below then ends the request.
            InitAdorningEditor(e, xamGrid, isReadOnly);

            if (!(e.AdorningEditor is AdorningEditorControlBase adorningEditor))
               return;

            // DataContext and Record both get the cell, so the overlay's bindings and its own code
            // work on the same Cell.
            adorningEditor.DataContext = e.AdornedCell;

            adorningEditor.Record = e.AdornedCell;
         }
         catch (Exception exception)
         {
            // Errors are logged as a warning and not rethrown, so the routed event completes
            // normally.
            OutputProvider.Instance.LogWarning(exception.Message);
         }
      }

      private void InitAdorningEditor(
         RequestAdorningEditorRoutedEventArgs eventArgs,
         XamTreeGrid xamGrid,
         bool isReadOnly)
      {
         var eventArgsAdornedCell = eventArgs.AdornedCell;
         var hierarchicalGridViewModel = xamGrid.DataContext as HierarchicalQueryGridViewModel;
         // This is false when the grid's DataContext is not a HierarchicalQueryGridViewModel, so
         // plain-text mode then never applies.
         var showsRTFAsPlainText = hierarchicalGridViewModel is { ShowRTFAsPlainText: true };

         // The cell value and its column are looked up only in plain-text mode. Otherwise both
         // stay null and the Init methods use the rich-text controls.
         CellValueViewModel cellValueViewModel = showsRTFAsPlainText ? GetCellValueViewModel(eventArgsAdornedCell) : null;
         ColumnViewModel cellValuePropertyName =
            showsRTFAsPlainText ? GetCellValuePropertyName(hierarchicalGridViewModel, cellValueViewModel) : null;

         // A "RichTextEditor" tag on a read-only cell is served by the viewer. Any tag other than
         // the two cases leaves the event without an editor.
         switch (eventArgsAdornedCell.Field.Tag.ToString())
         {
            case "RichTextEditor":
               if (isReadOnly)
               {
                  InitAdorningRichTextViewer(xamGrid, eventArgs, cellValueViewModel, cellValuePropertyName, showsRTFAsPlainText);
                  return;
               }

               InitAdorningRichTextEditor(xamGrid, eventArgs, cellValueViewModel, cellValuePropertyName, showsRTFAsPlainText);
               break;
            case "RichTextViewer":
               InitAdorningRichTextViewer(xamGrid, eventArgs, cellValueViewModel, cellValuePropertyName, showsRTFAsPlainText);
               break;
         }
      }

      /// <summary>
      /// Returns the first column whose Key equals the cell value's ColumnKey. It returns null when
      /// either argument is null or when no column matches.
      /// </summary>
      private ColumnViewModel GetCellValuePropertyName(HierarchicalQueryGridViewModel hierarchicalQueryGridViewModel, CellValueViewModel cellValueViewModel)
      {
         if (hierarchicalQueryGridViewModel == null)
            return null;
         if (cellValueViewModel == null)
            return null;

         return hierarchicalQueryGridViewModel.Columns.FirstOrDefault(c => c.Key == cellValueViewModel.ColumnKey);
      }

      private CellValueViewModel GetCellValueViewModel(Cell adornedCell)
      {
         // The field name is the key for looking up the cell value in the row view model; a
         // missing name gives null.
         var cellKey = adornedCell?.Field?.Name;
         if (string.IsNullOrEmpty(cellKey))
            return null;
         var record = adornedCell.Record;
         // Records whose data item is not a HierarchicalQueryRowViewModel give a null cell value.
         var hierarchicalQueryRowViewModel = record?.DataItem as HierarchicalQueryRowViewModel;
         var cellValueViewModel = hierarchicalQueryRowViewModel?.CellValue(cellKey);
         return cellValueViewModel;
      }

      /// <summary>
      /// The plain-text-column viewer is used only when plain-text mode is on and both the cell
      /// value and its column were found. In every other case the shared rich-text viewer is used,
      /// even in plain-text mode.
      /// </summary>
      private void InitAdorningRichTextViewer(XamTreeGrid xamGrid, RequestAdorningEditorRoutedEventArgs eventArgs, CellValueViewModel cellValueViewModel, ColumnViewModel columnViewModel, bool displaysAsPlainText)
      {
         if (!displaysAsPlainText || cellValueViewModel == null || columnViewModel == null)
         {
            if (AdorningRichTextViewer == null)
            {
               AdorningRichTextViewer = new AdorningRichTextViewerControl();
               AdorningRichTextViewer.AssociatedGridView = this;
            }

            // Initialize runs on every request, not only when the control is created, so the
            // cached control always gets the grid that raised the event.
            AdorningRichTextViewer?.Initialize(xamGrid);

            eventArgs.AdorningEditor = AdorningRichTextViewer;
         }
         else
         {
            // When the service returns null, no editor is assigned and the cell shows no overlay.
            var hierarchicalQueryRtfCellValueViewModel = PlainTextRtfCellValueService.QueryRtfColumnValue(cellValueViewModel, columnViewModel);
            if (hierarchicalQueryRtfCellValueViewModel == null)
               return;
            if (AdorningRichTextPlainTextColumnViewer == null)
            {
               AdorningRichTextPlainTextColumnViewer = new AdorningRichTextViewerPlainTextColumnControl();
               AdorningRichTextPlainTextColumnViewer.AssociatedGridView = this;
            }

            AdorningRichTextPlainTextColumnViewer?.Initialize(xamGrid);

            eventArgs.AdorningEditor = AdorningRichTextPlainTextColumnViewer;

            // The field always holds the type created above, so this cast succeeds and the control
            // receives the RTF value after it has been handed to the event.
            if (AdorningRichTextPlainTextColumnViewer is not AdorningRichTextViewerPlainTextColumnControl adorningRichTextPlainTextColumnViewer)
               return;
            adorningRichTextPlainTextColumnViewer.RtfValue = hierarchicalQueryRtfCellValueViewModel;
         }
      }

      /// <summary>
      /// Follows the same choice as InitAdorningRichTextViewer, but uses the editing controls and
      /// also tracks when the editor becomes invisible.
      /// </summary>
      private void InitAdorningRichTextEditor(
         XamTreeGrid xamGrid,
         RequestAdorningEditorRoutedEventArgs eventArgs,
         CellValueViewModel cellValueViewModel,
         ColumnViewModel columnViewModel,
         bool displaysAsPlainText)
      {
         if (!displaysAsPlainText || cellValueViewModel == null || columnViewModel == null)
         {
            if (AdorningRichTextEditor == null)
            {
               AdorningRichTextEditor = new AdorningRichTextEditorControl();
               AdorningRichTextEditor.AssociatedGridView = this;
            }

            AdorningRichTextEditor?.Initialize(xamGrid);

            eventArgs.AdorningEditor = AdorningRichTextEditor;
         }
         else
         {
            var hierarchicalQueryRtfCellValueViewModel =
               PlainTextRtfCellValueService.QueryRtfColumnValue(cellValueViewModel, columnViewModel);
            if (hierarchicalQueryRtfCellValueViewModel == null)
               return;
            if (AdorningRichTextPlainTextColumnEditor == null)
            {
               AdorningRichTextPlainTextColumnEditor = new AdorningRichTextEditorPlainTextColumnControl();
               AdorningRichTextPlainTextColumnEditor.AssociatedGridView = this;
            }

            AdorningRichTextPlainTextColumnEditor?.Initialize(xamGrid);

            eventArgs.AdorningEditor = AdorningRichTextPlainTextColumnEditor;

            if (AdorningRichTextPlainTextColumnEditor is AdorningRichTextEditorPlainTextColumnControl
                adorningRichTextPlainTextColumnEditor)
            {
               adorningRichTextPlainTextColumnEditor.RtfValue = hierarchicalQueryRtfCellValueViewModel;
            }
         }

         // This line is reached only after an editor was assigned, because the plain-text branch
         // returns early when the RTF value lookup is null.
         _adornerGotFocus = true;

         if (eventArgs.AdorningEditor == null)
            return;

         // The cached control is handed out on every request. Removing the handler before adding
         // it keeps exactly one subscription; without the removal, each request would add another
         // handler.
         eventArgs.AdorningEditor.IsVisibleChanged -= AdornerLostFocus;
         eventArgs.AdorningEditor.IsVisibleChanged += AdornerLostFocus;
      }

      private void AdornerLostFocus(object sender, DependencyPropertyChangedEventArgs e)
      {
         // NewValue is a boxed bool; any value whose text does not parse as a bool ends the
         // handler.
         if (!bool.TryParse(e.NewValue?.ToString(), out var visible))
            return;
         // Only a change to invisible clears the flag; a change to visible leaves it as it is.
         if (!visible)
            _adornerGotFocus = false;
      }

      /// <summary>
      /// Moves the PropertyChanged subscription from the old view model to the new one, so only the
      /// current model triggers layout rebuilds. After that it sets where record selectors appear.
      /// </summary>
      private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         // When the sender is not this view type, xamGrid stays null and only the subscription is
         // switched.
         var view = sender as HierarchicalQueryGridViewContent;
         var xamGrid = view?.ElementTreeGrid;

         if (e.OldValue is HierarchicalQueryGridViewModel oldViewModel)
            oldViewModel.PropertyChanged -= HierarchicalQueryGridView_PropertyChanged;

         if (!(e.NewValue is HierarchicalQueryGridViewModel viewModel))
            return;

         viewModel.PropertyChanged += HierarchicalQueryGridView_PropertyChanged;

         if (xamGrid == null)
            return;

         // Not embedded means selectors above the cell area. Embedded and top-level means no
         // selectors. Embedded with a parent view model leaves the setting unchanged.
         if (!view.IsEmbedded)
         {
            xamGrid.FieldLayoutSettings.RecordSelectorLocation = RecordSelectorLocation.AboveCellArea;
            return;
         }

         if (viewModel.ParentViewModel == null)
            xamGrid.FieldLayoutSettings.RecordSelectorLocation = RecordSelectorLocation.None;
      }

      /// <summary>
      /// A change to Columns or to ShowRTFAsPlainText rebuilds the field layouts of ElementTreeGrid
      /// from the current columns. Errors are passed to the ErrorProvider and do not escape the
      /// notification.
      /// </summary>
      private void HierarchicalQueryGridView_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         try
         {
            switch (e.PropertyName)
            {
               case "Columns":
               case "ShowRTFAsPlainText":
                  if (!(sender is HierarchicalQueryGridViewModel hierarchicalQueryGridViewModel))
                     return;

                  QueryGridViewLoader.UpdateFieldLayouts(ElementTreeGrid, hierarchicalQueryGridViewModel.Columns, true);
                  break;
            }
         }
         catch (Exception exception)
         {
            ErrorProvider.Instance.AddError(exception);
         }
      }

      private void ElementTreeGrid_Sorted(object sender, SortedEventArgs e)
      {
         var elementTreeGrid = sender as ElementTreeGrid;

         if (elementTreeGrid == null)
            return;

         elementTreeGrid.ResetPreventRecordExpandCollapse();

         var viewModel = elementTreeGrid.DataContext as HierarchicalQueryGridViewModel;
         if (viewModel == null)
            return;

         // Only a sort on the root field layout is written back; sorting a child band leaves the
         // view model unchanged.
         if (e.FieldLayout.ParentFieldLayout != null)
            return;

         // Only the first sorted field is recorded. A single descending sort on a field "Name"
         // gives SortFieldName "Name" and IsSortAscending false. With no sort at all, the result
         // is an empty name and false.
         var sortDescription = e.FieldLayout.SortedFields.FirstOrDefault();
         viewModel.SortFieldName = sortDescription?.FieldName ?? string.Empty;
         viewModel.IsSortAscending = sortDescription != null && sortDescription.Direction == ListSortDirection.Ascending;
      }

      private void ElementTreeGrid_EditModeStarting(object sender, EditModeStartingEventArgs e)
      {
         // Cells of the filter row are never cancelled and get no combo sync.
         if (e.Cell is FilterCell)
            return;

         // An edit is cancelled for a non-editable cell, and for the first edit that starts after
         // a double click.
         if (!IsCellEditable(e.Cell) || _preventEdit)
         {
            e.Cancel = true;
            e.Handled = true;
         }

         // The combo sync and the flag reset run even when the edit was cancelled.
         InitSelectedComboValue(e.Editor);

         _preventEdit = false;
      }

      /// <summary>
      /// Matches the combo's SelectedIndex and SelectedItem to its current Value when ItemsSource
      /// is a Dictionary&lt;long, string&gt;. The value is parsed from its string form, so "42" and
      /// 42 both match key 42. The index counts positions in dictionary enumeration: with keys 5, 9
      /// and 12 and value 9, SelectedIndex becomes 1 and SelectedItem becomes the pair for 9.
      /// </summary>
      private void InitSelectedComboValue(ValueEditor editor)
      {
         if (!(editor is XamComboEditor combo))
            return;

         if (editor.Value == null)
            return;

         if (!long.TryParse(editor.Value.ToString(), out var selectedValueInt))
            return;

         if (!(combo.ItemsSource is Dictionary<long, string> items))
            return;

         // Thanks to the ContainsKey check, the loop runs only when a match exists, so the counter
         // always stops on that match.
         if (items.ContainsKey(selectedValueInt))
         {
            var counter = 0;
            foreach (var pair in items)
            {
               if (pair.Key == selectedValueInt)
               {
                  combo.SelectedIndex = counter;
                  combo.SelectedItem = pair;
                  break;
               }

               counter++;
            }
         }
      }

      /// <summary>
      /// A cell is editable only when its data item is a row view model that holds a value for the
      /// field and that value reports IsEditable. Any null along the way gives false.
      /// </summary>
      private bool IsCellEditable(Cell cell)
      {
         return IsCellEditable(cell?.Record?.DataItem as HierarchicalQueryRowViewModel, cell?.Field?.Name);
      }

      private bool IsCellEditable(HierarchicalQueryRowViewModel rowViewModel, string fieldName)
      {
         var cellValue = rowViewModel?.CellValue(fieldName);

         if (cellValue == null)
            return false;

         return cellValue.IsEditable();
      }

      private void CellValuePresenter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
         if (!(sender is CellValuePresenter cellValuePresenter))
            return;

         //first click just select the cell.
         if (cellValuePresenter is TreeCellValuePresenter || cellValuePresenter.Editor is ControlHostEditor.ControlHostEditor)
         {
            var cell = cellValuePresenter
                       .Record
                       ?.Cells
                       ?.FirstOrDefault(c => c.Field == cellValuePresenter.Field);

            if (cell != null)
            {
               cellValuePresenter.DataPresenter.ActiveCell = cell;
            }
         }

         // Blocks the UI thread for 100 ms before the rest of the handling is queued.
         Thread.Sleep(100);

         // At SystemIdle priority the callback runs after pending input work. A
         // PreviewMouseDoubleClick that arrives in the meantime has therefore already set
         // _doubleClicked.
         Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() =>
         {
            // While the button is still held down, nothing happens except the reset of
            // _doubleClicked at the end.
            if (e.MouseDevice.LeftButton == MouseButtonState.Released)
            {
               //multi-click (2+)
               if (_doubleClicked || e.ClickCount > 1)
               {
                  //do nothing

               }
               else if (!(cellValuePresenter is TreeCellValuePresenter) &&
                        !(cellValuePresenter.Editor is ControlHostEditor.ControlHostEditor))
               {
                  // A single click on an ordinary cell enters edit mode directly.
                  cellValuePresenter.StartEditMode();
               }

               // A click on a check box inside a XamCheckEditor flips the bool directly and pushes
               // the row to the view model. This runs whether the click was single or double.
               if (e.OriginalSource is DependencyObject dependencyObject)
               {
                  var checkBox = UiHelper.FindVisualAncestor<CheckBox>(dependencyObject);
                  if (checkBox != null)
                  {
                     var checkEditor = UiHelper.FindVisualAncestor<XamCheckEditor>(checkBox);
                     {
                        if (checkEditor != null)
                        {
                           if (cellValuePresenter.Editor?.Value is bool value)
                           {
                              if (cellValuePresenter.IsEditingAllowed)
                              {
                                 var rowViewModel = cellValuePresenter.Record?.DataItem as HierarchicalQueryRowViewModel;
                                 if (rowViewModel == null || !IsCellEditable(rowViewModel, cellValuePresenter.Field?.Name))
                                    return;
                                 // Writes the negated value, so false becomes true, and then sends
                                 // the row through TriggerRecordUpdate.
                                 cellValuePresenter.Record?.SetCellValue(
                                    cellValuePresenter.Field,
                                    !value,
                                    true);
                                 TriggerRecordUpdate(rowViewModel);
                              }
                           }
                        }
                     }
                  }
               }
            }

            // Cleared after each deferred run, so the next click is treated as a single click
            // again.
            _doubleClicked = false;
         }), DispatcherPriority.SystemIdle);
      }

      /// <summary>
      /// After Tab, Right or Left, edit mode starts on the newly active cell, but only when that
      /// cell is editing or is a check-box field. Filter cells and a missing active cell are
      /// ignored, and errors go to the ErrorProvider.
      /// </summary>
      private void ElementTreeGrid_KeyUp(object sender, KeyEventArgs e)
      {
         try
         {
            var elementTreeGrid = sender as ElementTreeGrid;

            if (elementTreeGrid?.ActiveCell == null)
               return;

            if (elementTreeGrid.ActiveCell is FilterCell)
               return;

            elementTreeGrid.ResetPreventRecordExpandCollapse();

            if (e.Key == Key.Tab || e.Key == Key.Right || e.Key == Key.Left)
            {
               if (elementTreeGrid.ActiveCell != null)
               {
                  if (elementTreeGrid.ActiveCell.IsInEditMode ||
                      elementTreeGrid.ActiveCell.Field.EditorTypeResolved == typeof(XamCheckEditor))
                  {
                     SetFocusInNextCell(elementTreeGrid);
                  }
               }
            }
         }
         catch (Exception exception)
         {
            ErrorProvider.Instance.AddError(exception);
         }
      }

      /// <summary>
      /// Runs the grid's StartEditMode command, which acts on the current ActiveCell; callers pick
      /// that cell beforehand.
      /// </summary>
      private void SetFocusInNextCell(DataPresenterBase xamTreeGrid)
      {
         xamTreeGrid.ExecuteCommand(DataPresenterCommands.StartEditMode);
      }

      /// <summary>
      /// Pushes a row's edits through ViewModelService. A revision-context row is updated and then
      /// refreshed; any other row goes through UpdateViewModelAndQueryResult, with the row passed
      /// as both arguments. It returns true only when these calls finish without an exception.
      /// </summary>
      public bool TriggerRecordUpdate(HierarchicalQueryRowViewModel rowViewModel)
      {
         if (rowViewModel == null)
            return false;

         try
         {
            if (rowViewModel.IsRevisionContext)
            {
               ViewModelService.UpdateViewModel(rowViewModel);
               ViewModelService.RefreshViewModel(rowViewModel, 0);
            }
            else
            {
               ViewModelService.UpdateViewModelAndQueryResult(rowViewModel, rowViewModel);
            }

            return true;
         }
         catch (LockRecursionException)
         {
         }
         catch (Exception ex)
         {
            ErrorProvider.Instance.AddError(ex);
            // After any other error is reported, the row is refreshed; errors raised by that
            // refresh are swallowed.
            try
            {
               ViewModelService.RefreshViewModel(rowViewModel, 0);
            }
            catch
            {
               // ignored
            }
         }

         return false;
      }

      private void ElementTreeGrid_RecordUpdated(object sender, RecordUpdatedEventArgs args)
      {
         var rowViewModel = args.Record?.DataItem as HierarchicalQueryRowViewModel;
         if (rowViewModel == null)
            return;
         // The active cell is taken before the update so it can be assigned again afterwards.
         var activeCell = args.Record.DataPresenter?.ActiveCell;
         // A successful update marks the event handled; a failed one cancels the record's pending
         // changes.
         if (TriggerRecordUpdate(rowViewModel))
         {
            args.Handled = true;
         }
         else
         {
            args.Record.CancelUpdate();
         }

         try
         {
            // Errors raised while restoring the active cell are ignored.
            args.Record.DataPresenter.ActiveCell = activeCell;
         }
         catch
         {
            // do nothing
         }
      }

      private void ElementTreeGrid_CellChanged(object sender, CellChangedEventArgs args)
      {
         if (args.Cell == null || args.Cell is FilterCell)
            return;

         // Check editors and non-editable combos write their value to the record on every change
         // instead of waiting for edit mode to end. The same cell is then made active and put back
         // into edit mode.
         if (args.Editor is XamCheckEditor || args.Editor is XamComboEditor { IsEditable: false })
         {
            args.Cell.Record?.SetCellValue(args.Cell.Field, args.Editor.Value, true);

            if (!(sender is ElementTreeGrid elementTreeGrid))
               return;

            if (args.Editor is XamComboEditor)
            {
               // The combo's selection is matched again to the value just written.
               InitSelectedComboValue(args.Editor);
            }

            elementTreeGrid.ActiveCell = args.Cell;
            SetFocusInNextCell(elementTreeGrid);
         }
      }

      private void ElementTreeGrid_EditModeEnded(object sender, EditModeEndedEventArgs args)
      {
         if (args.Cell is FilterCell)
            return;

         // Only ControlHostEditor cells write their value here; other editors are left to the
         // grid.
         if (!(args.Editor is ControlHostEditor.ControlHostEditor))
            return;

         // Value and OriginalValue are of type object, so != compares references: two separately
         // boxed 5s count as different and the value is written anyway.
         if (args.Editor.Value != args.Editor.OriginalValue)
         {
            args.Cell.Record.SetCellValue(args.Cell.Field, args.Editor.Value, true);
         }

         // Keeps the edited cell active after edit mode ends.
         args.Cell.DataPresenter.ActiveCell = args.Cell;
      }

      /// <summary>
      /// Runs in the tunneling phase. It sets both flags, so the deferred click handling skips
      /// StartEditMode and the next EditModeStarting is cancelled once.
      /// </summary>
      private void CellValuePresenter_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
      {
         _preventEdit = true;
         _doubleClicked = true;
      }

      /// <summary>
      /// F2 pressed with no active cell activates the first cell of the active data record and
      /// starts editing it, unless a cell of that record is already editing. With an active cell
      /// present, F2 is left to the grid. Errors are ignored.
      /// </summary>
      private void ElementTreeGrid_PreviewKeyDown(object sender, KeyEventArgs e)
      {
         try
         {
            if (e.Key != Key.F2)
               return;

            if (!(sender is ElementTreeGrid elementTreeGrid))
               return;

            if (elementTreeGrid.ActiveCell != null)
               return;

            elementTreeGrid.ResetPreventRecordExpandCollapse();

            if (!(elementTreeGrid.ActiveRecord is DataRecord dataRecord))
               return;

            if (dataRecord.Cells.Any(cell => cell.IsInEditMode))
               return;

            elementTreeGrid.ActiveCell = dataRecord.Cells.FirstOrDefault();
            SetFocusInNextCell(elementTreeGrid);
         }
         catch
         {
            // do nothing
         }
      }

      private void AddCommandsButton_OnLoaded(object sender, RoutedEventArgs e)
      {
         if (!(sender is PopOutButton popOutButton))
            return;

         if (!(popOutButton.PopOutContent is FrameworkElement element))
            return;

         // Copies the button's DataContext to its pop-out content, so bindings there resolve
         // against the same object as the button.
         element.DataContext = popOutButton.DataContext;
      }

      private void DynamicHierarchicalQueryCommandsButton_OnLoaded(object sender, RoutedEventArgs e)
      {
         if (!(sender is PopOutButton popOutButton))
            return;

         if (!(popOutButton.PopOutContent is FrameworkElement element))
            return;

         // Same copy as in AddCommandsButton_OnLoaded, for the dynamic commands button.
         element.DataContext = popOutButton.DataContext;
      }

      private void FilterButton_Unchecked(object sender, RoutedEventArgs e)
      {
         UpdateFilterBarVisible(sender, false);
      }

      private void FilterButton_Checked(object sender, RoutedEventArgs e)
      {
         UpdateFilterBarVisible(sender, true);
      }

      /// <summary>
      /// The toggle button's ButtonTarget, which ElementTreeGrid_Loaded assigns, leads to the grid
      /// and its view model. If any link in that chain fails, IsFilterBarVisible is left unchanged.
      /// </summary>
      private void UpdateFilterBarVisible(object toggleButton, bool isFilterBarVisible)
      {
         if (!(toggleButton is TransparentToggleButton transparentToggleButton))
            return;

         if (!(transparentToggleButton.ButtonTarget is XamTreeGrid hierarchicalGrid))
            return;

         if (!(hierarchicalGrid.DataContext is HierarchicalQueryGridViewModel viewModel))
            return;

         viewModel.IsFilterBarVisible = isFilterBarVisible;
      }

      /// <summary>
      /// Removes drop-down entries whose DisplayText appeared earlier in the scan. The scan runs
      /// from last to first, so RemoveAt never shifts an index still to be visited and the last
      /// occurrence of each text is kept. For example, [A, B, A] becomes [B, A].
      /// </summary>
      private void OnRecordFilterDropDownOpening(object sender, RecordFilterDropDownOpeningEventArgs e)
      {
         var alreadySeen = new List<string>();
         for (var index = e.DropDownItems.Count - 1; index >= 0; index--)
         {
            if (alreadySeen.Contains(e.DropDownItems[index].DisplayText))
            {
               e.DropDownItems.RemoveAt(index);
            }
            else
            {
               alreadySeen.Add(e.DropDownItems[index].DisplayText);
            }
         }
      }

      /// <summary>
      /// If any record in the grid's Records collection is expanded, everything is collapsed.
      /// Otherwise all child rows are loaded and everything is expanded. The finally block resets
      /// the cursor even after the early returns.
      /// </summary>
      private void ToggleExpandAll(object sender, RoutedEventArgs e)
      {
         try
         {
            if (!(sender is TransparentButton transparentButton))
               return;

            if (!(transparentButton.ButtonTarget is ElementTreeGrid elementTreeGrid))
               return;

            elementTreeGrid.ResetPreventRecordExpandCollapse();

            if (!(elementTreeGrid.DataContext is HierarchicalQueryGridViewModel viewModel))
               return;

            if (elementTreeGrid.Records.Any(rec => rec.IsExpanded))
            {
               CollapseAll(elementTreeGrid);
            }
            else
            {
               LoadAll(elementTreeGrid, viewModel, true);
            }
         }
         catch (Exception exception)
         {
            ErrorProvider.Instance.LogError(exception.Message, exception);
         }
         finally
         {
            ViewModelService.CursorService.ResetOverrideCursor();
         }
      }

      /// <summary>
      /// Sets a wait cursor but does not reset it; ToggleExpandAll and ReloadAll reset it in their
      /// finally blocks. Child view models are loaded with int.MaxValue as the limit.
      /// </summary>
      private void LoadAll(
        ElementTreeGrid xamTreeGrid,
        HierarchicalQueryGridViewModel contextViewModel,
        bool expandAll)
      {
         xamTreeGrid.ResetPreventRecordExpandCollapse();
         ViewModelService.CursorService.StronglyOverrideCursor(
            CursorState.Wait,
            contextViewModel.GetType());
         ViewModelService.LoadChildViewModels(contextViewModel, int.MaxValue);

         // Filters are refreshed after loading, so the newly loaded rows pass through any active
         // filters.
         RefreshFilters(xamTreeGrid);

         if (expandAll)
         {
            xamTreeGrid.Records.ExpandAll(true);
         }
      }

      private void RefreshFilters(XamTreeGrid xamTreeGrid)
      {
         // Only the first field layout is refreshed, and only when it has at least one record
         // filter.
         var fieldLayout = xamTreeGrid.FieldLayouts.FirstOrDefault();
         if (fieldLayout?.RecordFilters?.Any() == true)
         {
            fieldLayout.RecordFilters.Refresh();
         }
      }

      private void CollapseAll(ElementTreeGrid xamTreeGrid)
      {
         xamTreeGrid.ResetPreventRecordExpandCollapse();
         xamTreeGrid.Records.CollapseAll(true);
      }

      private void ElementTreeGrid_Loaded(object sender, RoutedEventArgs e)
      {
         try
         {
            //Explicitly set the button targets, because the targets in the xaml-file are broken after saving the file with a smart drawing tool like Expression Design.
            if (!(sender is XamTreeGrid xamTreeGrid))
               return;

            // Only buttons that are visual children of the nearest ContentControl ancestor are
            // retargeted. Any error is ignored.
            if (!(xamTreeGrid.TryFindParent<ContentControl>() is { } contentControl))
               return;

            foreach (var togglebutton in contentControl.FindVisualChildren<TransparentToggleButton>())
            {
               togglebutton.ButtonTarget = xamTreeGrid;
            }

            foreach (var transparentButton in contentControl.FindVisualChildren<TransparentButton>())
            {
               transparentButton.ButtonTarget = xamTreeGrid;
            }
         }
         catch
         {
            // do nothing
         }
      }

      private void ElementTreeGrid_RecordFilterChanged(object sender, RecordFilterChangedEventArgs e)
      {
         try
         {
            // Makes the row-count multi-binding update its target text whenever the record filter
            // changes. Errors are ignored.
            if (txtRowCountInHierarchy != null)
            {
               BindingOperations
                  .GetMultiBindingExpression(txtRowCountInHierarchy, TextBlock.TextProperty)?.UpdateTarget();
            }
         }
         catch
         {
            // do nothing
         }
      }

      private void ReloadAll(object sender, RoutedEventArgs e)
      {
         try
         {
            if (!(sender is TransparentButton transparentButton))
               return;

            if (!(transparentButton.ButtonTarget is ElementTreeGrid elementTreeGrid))
               return;

            elementTreeGrid.ResetPreventRecordExpandCollapse();
            if (!(elementTreeGrid.DataContext is HierarchicalQueryGridViewModel viewModel))
               return;

            // Reloads all child rows without changing which records are expanded.
            LoadAll(elementTreeGrid, viewModel, false);
         }
         catch (Exception exception)
         {
            ErrorProvider.Instance.LogError(exception.Message, exception);
         }
         finally
         {
            ViewModelService.CursorService.ResetOverrideCursor();
         }
      }

      private void ElementTreeGridSelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
      {
         var elementTreeGrid = sender as ElementTreeGrid;
         if (elementTreeGrid == null)
            return;

         SetCalendarExportButtonIsEnabled(elementTreeGrid);
      }

      /// <summary>
      /// The calendar export button is enabled only when at least one row in the whole hierarchy is
      /// selected or active, and every such row's type is Activity or Requirement. The type is the
      /// text after the last '.' of EntityTypeId, so "A.B.Activity" counts as Activity.
      /// </summary>
      private void SetCalendarExportButtonIsEnabled(ElementTreeGrid elementTreeGrid)
      {
         if (!(elementTreeGrid.DataContext is HierarchicalQueryGridViewModel viewModel))
            return;

         var hierarchyStack = new Stack<EntityId>();
         var types = new HashSet<string>();
         AddSelectedTypesOfRows(types, hierarchyStack, viewModel.Rows);
         CalendarExportButton.IsEnabled = types.Any() && types.All(st =>
            st == "Activity"
            || st == "Requirement"
         );
      }

      /// <summary>
      /// Walks the rows depth-first. The stack holds the entity ids of the current row's ancestors.
      /// A row whose id already appears among its ancestors is skipped together with its children,
      /// which stops the recursion on cyclic hierarchies. The same entity is still visited in
      /// separate branches.
      /// </summary>
      private void AddSelectedTypesOfRows(
         HashSet<string> selectedTypes,
         Stack<EntityId> currentHierarchy,
         IEnumerable<HierarchicalQueryRowViewModel> rows)
      {
         foreach (var hierarchicalQueryRowViewModel in rows)
         {
            if (currentHierarchy.Contains(hierarchicalQueryRowViewModel.EntityId))
               continue;
            if (hierarchicalQueryRowViewModel.IsSelected || hierarchicalQueryRowViewModel.IsActive)
            {
               selectedTypes.Add(hierarchicalQueryRowViewModel.EntityId.EntityTypeId.Split('.').LastOrDefault());
            }

            currentHierarchy.Push(hierarchicalQueryRowViewModel.EntityId);
            AddSelectedTypesOfRows(selectedTypes, currentHierarchy, hierarchicalQueryRowViewModel.Rows);
            currentHierarchy.Pop();
         }
      }

      private void ElementTreeGrid_RecordFilterDropDownPopulating(object sender, RecordFilterDropDownPopulatingEventArgs e)
      {
         try
         {
            // Boolean fields get two localized equality filters, true and false, and unique values
            // are turned off, so the list of data values is not added. Errors are ignored.
            if (e.Field.EditAsTypeResolved == typeof(bool))
            {
               var dropdownItem = new FilterDropDownItem(
                  new ComparisonCondition(ComparisonOperator.Equals, true),
                  LocalizationManager.Instance.LocalizeString("Generic_String_True"));
               e.DropDownItems.Add(dropdownItem);

               dropdownItem = new FilterDropDownItem(
                  new ComparisonCondition(ComparisonOperator.Equals, false),
                  LocalizationManager.Instance.LocalizeString("Generic_String_False"));
               e.DropDownItems.Add(dropdownItem);

               e.IncludeUniqueValues = false;
            }
         }
         catch
         {
            /* Do nothing*/
         }
      }
   }
}
