/*
 * Extends the XamTreeGrid base so that record selection, activation and expansion stay in step
 * with the ViewModel objects bound as data items. It also adds keyboard type-ahead search,
 * in-place renaming, auto-scroll while dragging and an optional toggle-style multi-selection
 * strategy. Grid events flow into handlers that write IsSelected and IsExpanded to view models,
 * and view model PropertyChanged notifications flow back through SyncRecordWithViewModel. The
 * _isSynchronizingViewModels flag is set around each direction so one side's update does not echo
 * back. Filtering can set a flag that cancels expand and collapse until typing, dragging, editing
 * or the toggle command clears it, and some behaviour reaches non-public grid members by
 * reflection and by inspecting the call stack.
 */
using Infragistics.Windows.Controls;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors.Events;
using Infragistics.Windows.Editors.UIAutomationPeers;
using Infragistics.Windows.Selection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
   /// <summary>
   /// Interaction logic for ElementTreeGrid.xaml
   /// </summary>
   public partial class ElementTreeGrid : XamTreeGrid, ISelectionHost
   {
      /// <summary>
      /// When true, each filter change sets _preventRecordExpandCollapse, after which
      /// RecordExpanding and RecordCollapsing cancel every expand or collapse until
      /// ResetPreventRecordExpandCollapse runs.
      /// </summary>
      public static readonly DependencyProperty PreventRecordExpandCollapseOnFilteringProperty =
         DependencyProperty.RegisterAttached("PreventRecordExpandCollapseOnFiltering", typeof(bool), typeof(ElementTreeGrid), new PropertyMetadata(false));

      public bool PreventRecordExpandCollapseOnFiltering
      {
         get { return (bool)GetValue(PreventRecordExpandCollapseOnFilteringProperty); }
         set { SetValue(PreventRecordExpandCollapseOnFilteringProperty, value); }
      }
      /// <summary>
      /// Clears the filter-driven block on expand and collapse; it is called on text input, drag
      /// over, edit mode starting, the ToggleRecordIsExpanded command and recursive
      /// load-and-expand, so any of these actions re-enables expansion.
      /// </summary>
      public void ResetPreventRecordExpandCollapse() => _preventRecordExpandCollapse = false;

      /// <summary>
      /// Identifies the RecordDoubleClick routed event.
      /// </summary>
      public static RoutedEvent RecordDoubleClickEvent =
          EventManager.RegisterRoutedEvent("RecordDoubleClick", RoutingStrategy.Direct,
          typeof(RoutedEventHandler), typeof(ElementTreeGrid));

      /// <summary>
      /// Occurs when the mouse button is double-clicked over a record.
      /// </summary>
      public event RoutedEventHandler RecordDoubleClick
      {
         add { AddHandler(RecordDoubleClickEvent, value); }
         remove { RemoveHandler(RecordDoubleClickEvent, value); }
      }

      /// <summary>
      /// Switches record selection between single and extended modes through
      /// OnIsMultiSelectionChanged, and also decides whether keyboard search may leave other
      /// records selected.
      /// </summary>
      public static readonly DependencyProperty IsMultiSelectionProperty =
         DependencyProperty.RegisterAttached("IsMultiSelection", typeof(bool), typeof(ElementTreeGrid), new PropertyMetadata(false, OnIsMultiSelectionChanged));

      public bool IsMultiSelection
      {
         get { return (bool)GetValue(IsMultiSelectionProperty); }
         set { SetValue(IsMultiSelectionProperty, value); }
      }

      /// <summary>
      /// When false, the text input and edit mode handlers return early, leaving typing, renaming
      /// and filter-cell selection restore to the base grid.
      /// </summary>
      public static readonly DependencyProperty HandleEditingProperty =
         DependencyProperty.RegisterAttached("HandleEditing", typeof(bool), typeof(ElementTreeGrid), new PropertyMetadata(true));

      public bool HandleEditing
      {
         get { return (bool)GetValue(HandleEditingProperty); }
         set { SetValue(HandleEditingProperty, value); }
      }

      /// <summary>
      /// When false, RecordExpanding still cancels during container generation or while filtering
      /// blocks expansion, but it skips the on-demand loading of children.
      /// </summary>
      public static readonly DependencyProperty HandleRecordExpandingProperty =
         DependencyProperty.RegisterAttached("HandleRecordExpanding", typeof(bool), typeof(ElementTreeGrid), new PropertyMetadata(true));

      public bool HandleRecordExpanding
      {
         get { return (bool)GetValue(HandleRecordExpandingProperty); }
         set { SetValue(HandleRecordExpandingProperty, value); }
      }

      public static readonly DependencyProperty HandleRecordNavigationProperty =
         DependencyProperty.RegisterAttached("HandleRecordNavigation", typeof(bool), typeof(ElementTreeGrid), new PropertyMetadata(true));

      public bool HandleRecordNavigation
      {
         get { return (bool)GetValue(HandleRecordNavigationProperty); }
         set { SetValue(HandleRecordNavigationProperty, value); }
      }

      /// <summary>
      /// Together with IsMultiSelection, makes keyboard search move only the active record instead
      /// of replacing the selection, and makes GetSelectionStrategyForItem substitute
      /// SelectionStrategyMultiple for the extended strategy.
      /// </summary>
      public static readonly DependencyProperty IsSelectionStrategyMultipleProperty =
         DependencyProperty.RegisterAttached("IsSelectionStrategyMultiple", typeof(bool), typeof(ElementTreeGrid), new PropertyMetadata(false));

      public bool IsSelectionStrategyMultiple
      {
         get { return (bool)GetValue(IsSelectionStrategyMultipleProperty); }
         set { SetValue(IsSelectionStrategyMultipleProperty, value); }
      }

      /// <summary>
      /// When false, SearchItemByLetter clears its buffer and reports no match for every key.
      /// </summary>
      public static readonly DependencyProperty IsKeyboardSearchEnabledProperty =
         DependencyProperty.RegisterAttached("IsKeyboardSearchEnabled", typeof(bool), typeof(ElementTreeGrid), new PropertyMetadata(true));

      public bool IsKeyboardSearchEnabled
      {
         get { return (bool)GetValue(IsKeyboardSearchEnabledProperty); }
         set { SetValue(IsKeyboardSearchEnabledProperty, value); }
      }

      public static readonly DependencyProperty ShowCheckBoxesProperty =
         DependencyProperty.RegisterAttached("ShowCheckBoxes", typeof(bool), typeof(ElementTreeGrid), new PropertyMetadata(false));

      public bool ShowCheckBoxes
      {
         get { return (bool)GetValue(ShowCheckBoxesProperty); }
         set { SetValue(ShowCheckBoxesProperty, value); }
      }

      /// <summary>
      /// When true, DataSourceChanged moves keyboard focus to the grid after each data source
      /// change.
      /// </summary>
      public static readonly DependencyProperty IsFocusRequestedWhenLoadedProperty =
         DependencyProperty.RegisterAttached("IsFocusRequestedWhenLoaded", typeof(bool), typeof(ElementTreeGrid), new PropertyMetadata(true));

      public bool IsFocusRequestedWhenLoaded
      {
         get { return (bool)GetValue(IsFocusRequestedWhenLoadedProperty); }
         set { SetValue(IsFocusRequestedWhenLoadedProperty, value); }
      }

      /// <summary>
      /// Read in the Loaded handler: true forces the layout tagged DefaultFieldLayout to be the
      /// default, and false removes that layout so another one is resolved.
      /// </summary>
      public static readonly DependencyProperty IsDefaultFieldLayoutUsedProperty =
         DependencyProperty.RegisterAttached("IsDefaultFieldLayoutUsed", typeof(bool), typeof(ElementTreeGrid), new PropertyMetadata(true));

      public bool IsDefaultFieldLayoutUsed
      {
         get { return (bool)GetValue(IsDefaultFieldLayoutUsedProperty); }
         set { SetValue(IsDefaultFieldLayoutUsedProperty, value); }
      }

      /// <summary>
      /// Maps the two flags to a selection type: browser mode uses the AutoDrag variants, otherwise
      /// plain Single or Extended. Does nothing before FieldLayoutSettings exists;
      /// OnIsBrowserChanged applies the same mapping, so either change brings the selection type up
      /// to date.
      /// </summary>
      private static void OnIsMultiSelectionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
      {
         if (!(obj is ElementTreeGrid elementTreeGrid) || elementTreeGrid.FieldLayoutSettings == null)
         {
            return;
         }

         if (elementTreeGrid.IsBrowser)
         {
            elementTreeGrid.FieldLayoutSettings.SelectionTypeRecord = elementTreeGrid.IsMultiSelection ? SelectionType.ExtendedAutoDrag : SelectionType.SingleAutoDrag;
         }
         else
         {
            elementTreeGrid.FieldLayoutSettings.SelectionTypeRecord = elementTreeGrid.IsMultiSelection ? SelectionType.Extended : SelectionType.Single;
         }
      }

      /// <summary>
      /// Switches the grid between a plain list look and a browser look with hidden labels, no
      /// indentation, drag and drop, horizontal scrolling and F2 and Delete handling.
      /// </summary>
      public static readonly DependencyProperty IsBrowserProperty =
         DependencyProperty.RegisterAttached("IsBrowser", typeof(bool), typeof(ElementTreeGrid), new PropertyMetadata(false, OnIsBrowserChanged));

      public bool IsBrowser
      {
         get { return (bool)GetValue(IsBrowserProperty); }
         set { SetValue(IsBrowserProperty, value); }
      }

      /// <summary>
      /// Applies all browser-mode settings in one pass. The F2 and Delete flags are combined with
      /// OR, so turning browser mode on sets them but turning it off leaves them as they were.
      /// Indent is 0 in browser mode and 15 otherwise, and AutoFit is the inverse of IsBrowser,
      /// matching the horizontal scroll bar being Auto only in browser mode.
      /// </summary>
      private static void OnIsBrowserChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
      {
         if (!(obj is ElementTreeGrid elementTreeGrid) || elementTreeGrid.FieldLayoutSettings == null || elementTreeGrid.ViewSettings == null)
         {
            return;
         }
         elementTreeGrid.AllowEditNameOnF2KeyPressed |= elementTreeGrid.IsBrowser;
         elementTreeGrid.AllowDeleteItemsOnDelKeyPressed |= elementTreeGrid.IsBrowser;
         elementTreeGrid.FieldLayoutSettings.LabelLocation = elementTreeGrid.IsBrowser ? LabelLocation.Hidden : LabelLocation.Default;
         elementTreeGrid.ViewSettings.IndentPerLevel = elementTreeGrid.IsBrowser ? 0 : 15;
         if (elementTreeGrid.IsBrowser)
         {
            elementTreeGrid.FieldLayoutSettings.SelectionTypeRecord = elementTreeGrid.IsMultiSelection ? SelectionType.ExtendedAutoDrag : SelectionType.SingleAutoDrag;
         }
         else
         {
            elementTreeGrid.FieldLayoutSettings.SelectionTypeRecord = elementTreeGrid.IsMultiSelection ? SelectionType.Extended : SelectionType.Single;
         }

         elementTreeGrid.AllowDrop = elementTreeGrid.IsBrowser;
         ScrollViewer.SetHorizontalScrollBarVisibility(elementTreeGrid, elementTreeGrid.IsBrowser ? ScrollBarVisibility.Auto : ScrollBarVisibility.Disabled);
         elementTreeGrid.AutoFit = !elementTreeGrid.IsBrowser;
      }

      /// <summary>
      /// Identifies the <see cref="AllowDeleteItemsOnDelKeyPressed"/> dependency property.
      /// </summary>
      public static readonly DependencyProperty AllowDeleteItemsOnDelKeyPressedProperty =
          DependencyProperty.RegisterAttached("AllowDeleteItemsOnDelKeyPressed", typeof(bool), typeof(ElementTreeGrid), new PropertyMetadata(false));

      /// <summary>
      /// Set to true whenever IsBrowser changes to true on a grid whose settings objects exist.
      /// </summary>
      public bool AllowDeleteItemsOnDelKeyPressed
      {
         get { return (bool)GetValue(AllowDeleteItemsOnDelKeyPressedProperty); }
         set { SetValue(AllowDeleteItemsOnDelKeyPressedProperty, value); }
      }

      public static readonly DependencyProperty AllowEditNameOnF2KeyPressedProperty =
          DependencyProperty.RegisterAttached("AllowEditNameOnF2KeyPressed", typeof(bool), typeof(ElementTreeGrid), new PropertyMetadata(false));

      public bool AllowEditNameOnF2KeyPressed
      {
         get { return (bool)GetValue(AllowEditNameOnF2KeyPressedProperty); }
         set { SetValue(AllowEditNameOnF2KeyPressedProperty, value); }
      }

      /// <summary>
      /// The default value in the metadata is a single Style instance, shared by every grid that
      /// does not set its own value.
      /// </summary>
      public static readonly DependencyProperty BrowserItemToolTipStyleProperty =
          DependencyProperty.RegisterAttached("BrowserItemToolTipStyle", typeof(Style), typeof(ElementTreeGrid), new PropertyMetadata(new Style()));

      public Style BrowserItemToolTipStyle
      {
         get { return (Style)GetValue(BrowserItemToolTipStyleProperty); }
         set { SetValue(BrowserItemToolTipStyleProperty, value); }
      }

      /// <summary>
      /// When true, the first filter change loads child view models of the DataContext view model
      /// before filtering; this happens at most once per grid.
      /// </summary>
      public static readonly DependencyProperty LoadChildrenOnFilteringProperty =
         DependencyProperty.RegisterAttached("LoadChildrenOnFiltering", typeof(bool), typeof(ElementTreeGrid), new PropertyMetadata(false));

      public bool LoadChildrenOnFiltering
      {
         get { return (bool)GetValue(LoadChildrenOnFilteringProperty); }
         set { SetValue(LoadChildrenOnFilteringProperty, value); }
      }

      /// <summary>
      /// When true, the filter drop-down of every field omits the special Blanks operand.
      /// </summary>
      public static readonly DependencyProperty HideBlankRecordFilterProperty =
         DependencyProperty.RegisterAttached("HideBlankRecordFilter", typeof(bool), typeof(ElementTreeGrid), new PropertyMetadata(false));

      public bool HideBlankRecordFilter
      {
         get { return (bool)GetValue(HideBlankRecordFilterProperty); }
         set { SetValue(HideBlankRecordFilterProperty, value); }
      }

      /// <summary>
      /// When false, record activation requested while _isSynchronizingViewModels is set is
      /// cancelled, so syncing selection does not move the active record.
      /// </summary>
      public static readonly DependencyProperty ActivateRecordsWithSyncProperty =
         DependencyProperty.RegisterAttached("ActivateRecordsWithSync", typeof(bool), typeof(ElementTreeGrid), new PropertyMetadata(true));

      public bool ActivateRecordsWithSync
      {
         get { return (bool)GetValue(ActivateRecordsWithSyncProperty); }
         set { SetValue(ActivateRecordsWithSyncProperty, value); }
      }

      /// <summary>
      /// When false, expanding a record whose view model has unloaded lazy children is cancelled
      /// instead of loading them.
      /// </summary>
      public static readonly DependencyProperty LoadChildrenOnExpandingProperty =
         DependencyProperty.RegisterAttached("LoadChildrenOnExpanding", typeof(bool), typeof(ElementTreeGrid), new PropertyMetadata(true));

      public bool LoadChildrenOnExpanding
      {
         get => (bool)GetValue(LoadChildrenOnExpandingProperty);
         set => SetValue(LoadChildrenOnExpandingProperty, value);
      }

      /// <summary>
      /// Type-ahead buffer: characters typed in sequence accumulate here and are matched as a
      /// prefix. Any non-alphanumeric key, a failed search or a selection change not made by the
      /// search clears it.
      /// </summary>
      private readonly StringBuilder _pressedKeysBuffer = new StringBuilder();
      /// <summary>
      /// Snapshot of the record selection taken when a filter cell activates, so EditModeStarted
      /// can restore it once editing of that cell starts; it is cleared at the start of each
      /// selection change and on view model selection updates.
      /// </summary>
      private readonly List<Record> _oldRecordSelection = new List<Record>();

      public ElementTreeGrid()
      {
         InitializeComponent();
      }

      //EVENTS
      private void ElementTreeGrid_Loaded(object sender, RoutedEventArgs e)
      {
         if (!(sender is ElementTreeGrid elementTreeGrid))
         {
            return;
         }

         // Only a layout whose Tag equals the string DefaultFieldLayout counts; SingleOrDefault
         // throws if more than one layout carries that tag.
         var defaultFieldLayout = elementTreeGrid.FieldLayouts.SingleOrDefault(layout => layout.Tag != null && layout.Tag.Equals("DefaultFieldLayout"));

         if (defaultFieldLayout != null)
         {
            if (IsDefaultFieldLayoutUsed)
            {
               // force use
               defaultFieldLayout.IsDefault = true;
            }
            else
            {
               // remove default field layout
               elementTreeGrid.FieldLayouts.Remove(defaultFieldLayout);

               // re-set the data context of the element tree grid to cause the correct field layout to
               // be resolved
               if (elementTreeGrid.DataContext != null)
               {
                  // Setting DataContext to null and back makes the grid bind its data again, so
                  // records pick a layout from the remaining field layouts.
                  var dc = elementTreeGrid.DataContext;
                  elementTreeGrid.DataContext = null;
                  elementTreeGrid.DataContext = dc;
               }
            }
         }
      }

      /// <summary>
      /// Runs for each record the grid initializes: copies the view model state onto the record and
      /// subscribes to the view model's PropertyChanged.
      /// </summary>
      private void ElementTreeGrid_InitializeRecord(object sender, InitializeRecordEventArgs e)
      {
         if (!(e.Record is DataRecord dataRecord))
         {
            return;
         }

         if (!(dataRecord.DataItem is ViewModel viewModel))
         {
            return;
         }

         SyncRecordWithViewModel(dataRecord, viewModel);
         // Removing before adding keeps exactly one subscription when a record for the same view
         // model is initialized again.
         viewModel.PropertyChanged -= ViewModel_PropertyChanged;
         viewModel.PropertyChanged += ViewModel_PropertyChanged;
      }
      /// <summary>
      /// Pushes IsSelected or IsSelectedThreeState changes made on the view model side back to the
      /// matching record. Notifications raised while a sync is running are ignored, so the grid's
      /// own writes to IsSelected do not loop back.
      /// </summary>
      private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (!IsLoaded)
         {
            return;
         }

         if (_isSynchronizingViewModels || e.PropertyName != "IsSelected" && e.PropertyName != "IsSelectedThreeState")
         {
            return;
         }

         if (!(sender is ViewModel viewModel))
         {
            return;
         }

         // A view model with no record in the grid is skipped.
         var dataRecord = GetRecordFromDataItem(viewModel, true);
         if (dataRecord == null)
         {
            return;
         }

         // Any saved filter-cell selection is discarded because the view model now dictates the
         // selection.
         _oldRecordSelection.Clear();
         SyncRecordWithViewModel(dataRecord, viewModel);
      }

      /// <summary>
      /// Copies selection, activation and expansion from a view model to its record. The flag stays
      /// set for the whole copy so SelectedItemsChanging ignores the resulting selection change,
      /// and the finally block clears it even on the early return or an exception.
      /// </summary>
      private void SyncRecordWithViewModel(DataRecord dataRecord, ViewModel viewModel)
      {
         if (dataRecord == null || viewModel == null)
         {
            return;
         }

         try
         {
            _isSynchronizingViewModels = true;

            dataRecord.IsSelected = viewModel.IsSelected;

            // After a rename, EditModeEnding sets _editModeSetIsActive; the first sync that finds
            // the record still active keeps it active and consumes the flag. In every other case
            // the record's IsActive is set from its selection state.
            if (_editModeSetIsActive && dataRecord.IsActive)
            {
               dataRecord.IsActive = true;
               _editModeSetIsActive = false;
            }
            else
            {
               dataRecord.IsActive = dataRecord.IsSelected;
            }

            // IsExpanded is read by reflection, so any view model type with a bool IsExpanded
            // property drives expansion and types without one leave it untouched. A non-bool
            // property makes the cast throw, which the empty catch swallows.
            var isExpandedPropertyInfo = viewModel.GetType().GetProperty("IsExpanded");
            if (isExpandedPropertyInfo == null)
            {
               return;
            }

            dataRecord.IsExpanded = (bool)isExpandedPropertyInfo.GetValue(viewModel, null);
         }
         catch
         {
            // Exceptions are ignored
         }
         finally
         {
            _isSynchronizingViewModels = false;
         }
      }

      /// <summary>
      /// Cancels expansion while the grid is generating containers or filtering has blocked it;
      /// otherwise loads the view model's lazy children on demand before the record opens.
      /// </summary>
      private void ElementTreeGrid_RecordExpanding(object sender, RecordExpandingEventArgs e)
      {
         if (IsGeneratingContainers() || _preventRecordExpandCollapse)
         {
            e.Cancel = true;
            e.Handled = true;
            return;
         }

         if (!HandleRecordExpanding)
         {
            return;
         }

         if (!(sender is XamTreeGrid))
         {
            return;
         }

         if (!(e.Record is DataRecord dataRecord))
         {
            return;
         }

         // Children that are already loaded need no work, and a view model without a SubElements
         // property has no children to load.
         if (!(dataRecord.DataItem is ViewModel viewModel) || viewModel.AreLazyChildrenLoaded)
         {
            return;
         }

         if (viewModel.GetType().GetProperty("SubElements") == null)
         {
            //We don't have any children
            return;
         }

         try
         {
            // With on-demand loading turned off, a record whose children are not loaded stays
            // collapsed.
            if (!LoadChildrenOnExpanding)
            {
               e.Cancel = true;
               e.Handled = true;
               return;
            }

            // The busy cursor is set for the type of the topmost view model and reset in finally,
            // also when loading throws and the expansion is cancelled.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, viewModel.TopMostViewModel.GetType());
            ViewModelService.LoadChildViewModels(viewModel);

            // Moves keyboard focus to the presenter of the record being expanded, if it has one.
            var recordPresenter = RecordPresenter.FromRecord(dataRecord);
            recordPresenter?.Focus();
         }
         catch (Exception ex)
         {
            e.Cancel = true;
            ErrorProvider.Instance.LogError(ex.Message, ex);
         }
         finally
         {
            ViewModelService.CursorService.ResetOverrideCursor();
         }
      }

      /// <summary>
      /// Routes a single typed character to keyboard search, starting from the active record, or
      /// from the first top-level record when none is active. Multi-character compositions and
      /// input whose source is a TextBox, such as an open editor, are left alone.
      /// </summary>
      private void ElementTreeGrid_PreviewTextInput(object sender, TextCompositionEventArgs e)
      {
         if (!HandleEditing)
         {
            return;
         }

         if (string.IsNullOrEmpty(e.Text) || e.Text.Length > 1)
         {
            return;
         }

         RecordPresenter recordPresenter = null;

         if (ActiveRecord != null)
         {
            recordPresenter = RecordPresenter.FromRecord(ActiveRecord);
         }

         // If I am able to get a reference to 'DataRecordPresenter in some way,
         // then I can set the Writable Cell.
         else if (Records.Count > 0)
         {
            // Can take the 1st DataRecordPresenter and try to set its Writable Cell
            recordPresenter = RecordPresenter.FromRecord(Records[0]);
         }

         if (recordPresenter == null || e.OriginalSource is TextBox)
         {
            return;
         }

         ResetPreventRecordExpandCollapse();
         OnDataRecordPresenterPreviewTextInput(recordPresenter, e);

      }

      /// <summary>
      /// Public entry point for keyboard search from a record presenter. It checks that the
      /// presenter is a DataRecordPresenter inside an ElementTreeGrid, hands the first character to
      /// SearchItemByLetter, and marks the input handled only if a record was found.
      /// </summary>
      public void OnDataRecordPresenterPreviewTextInput(object sender, TextCompositionEventArgs e)
      {
         if (string.IsNullOrEmpty(e.Text) || e.Text.Length > 1)
         {
            return;
         }

         DataRecordPresenter dataRecordPresenter = sender as DataRecordPresenter;

         if (dataRecordPresenter == null)
         {
            return;          // sender should be DataRecordPresenter.
         }

         // DataRecord presenter's Record is 'DataRecord'.

         // sender's DataPresenter is 'XamTreeGrid'.

         ElementTreeGrid elementTreeGrid = dataRecordPresenter.DataPresenter as ElementTreeGrid;

         if (elementTreeGrid == null)
         {
            return;          // Sender's DataPresenter should be a XamTreeGrid
         }

         var dataRecord = dataRecordPresenter.Record as DataRecord;

         if (dataRecord == null || e.OriginalSource is TextBox)
         {
            return;
         }

         ResetPreventRecordExpandCollapse();
         if (SearchItemByLetter(e.Text[0], dataRecord, elementTreeGrid))
         {
            e.Handled = true;
         }
      }

      /// <summary>
      /// Finds the next visible record whose first cell text starts with the buffered characters,
      /// selects and activates it, and returns whether one was found. Visible records are listed in
      /// tree order, so the search walks the tree as shown with expanded branches only.
      /// </summary>
      private bool SearchItemByLetter(char pressedChar, DataRecord dataRecord, ElementTreeGrid treeGrid)
      {
         if (!IsKeyboardSearchEnabled || !char.IsLetterOrDigit(pressedChar) || dataRecord == null || treeGrid == null)
         {
            _pressedKeysBuffer.Clear(); // Only chars are processed, reset buffer if something else was pressed
            return false;
         }

         // The current record must be among the visible ones; if it is not, the buffer is reset
         // and nothing is selected.
         var visibleRecords = GetAllVisibleRecords(treeGrid);
         int currentIndex = visibleRecords.IndexOf(dataRecord);

         if (currentIndex < 0) // should not happen
         {
            _pressedKeysBuffer.Clear();
            return false;
         }

         _pressedKeysBuffer.Append(pressedChar);

         // An active but unselected record that already matches the buffer is selected in place
         // rather than jumping to the next match. This does not apply when multi-selection and the
         // multiple strategy are both on.
         if (dataRecord.IsActive && !dataRecord.IsSelected)
         {
            if (!IsMultiSelection || !IsSelectionStrategyMultiple)
            {
               if (_pressedKeysBuffer.Length > 0 && dataRecord.Cells.Any() && IsMatchingRecord(dataRecord.Cells.FirstOrDefault().Value as string, pressedChar))
               {
                  try
                  {
                     _selectionChangedWithKeyboardSearch = true;
                     treeGrid.SelectedItems.Records.Clear();
                     dataRecord.IsSelected = true;
                  }
                  finally
                  {
                     _selectionChangedWithKeyboardSearch = false;
                  }

                  return true;
               }
            }
         }

         bool firstIteration = true;
         // With one buffered character the scan starts after the current record, so repeated
         // presses step forward; with more characters it starts at the current record, so typing
         // ab while on Abc stays there. Reaching Count sets i to -1 so the increment wraps to 0,
         // and the scan stops on returning to the start. Example: 5 records, current index 3,
         // buffer a checks indexes 4, 0, 1, 2.
         for (int i = _pressedKeysBuffer.Length > 1 ? currentIndex : currentIndex + 1; i != currentIndex || firstIteration; i++)
         {
            firstIteration = false;
            if (i == visibleRecords.Count)
            {
               i = -1;
               continue;
            }

            var record = visibleRecords.ElementAt(i);
            var cell = record.Cells.FirstOrDefault();

            if (cell == null)
            {
               continue;
            }

            if (!(cell.Value is string recordValue) || string.IsNullOrEmpty(recordValue))
            {
               continue;
            }

            if (!IsMatchingRecord(recordValue, pressedChar))
            {
               continue;
            }

            // Brings the match into view before selecting it. When multi-selection and the
            // multiple strategy are both on, the selection is left as is and only the active
            // record moves.
            treeGrid.BringRecordIntoView(record);
            try
            {
               // Marks the selection change as coming from search so SelectedItemsChanging keeps
               // the buffer.
               _selectionChangedWithKeyboardSearch = true;
               if (!IsMultiSelection || !IsSelectionStrategyMultiple)
               {
                  treeGrid.SelectedItems.Records.Clear();
                  record.IsSelected = true;
               }
            }
            finally
            {
               _selectionChangedWithKeyboardSearch = false;
            }
            record.IsActive = true;

            return true;
         }

         // Repeating a letter with no two-letter match, such as a then a with no name starting aa,
         // falls back to a fresh single-letter search for a, which moves to the next record
         // starting with a.
         if (_pressedKeysBuffer.Length == 2 && _pressedKeysBuffer[0] == _pressedKeysBuffer[1])
         {
            _pressedKeysBuffer.Clear();
            return SearchItemByLetter(pressedChar, dataRecord, treeGrid);
         }

         _pressedKeysBuffer.Clear();
         return false;
      }

      /// <summary>
      /// Compares the whole buffer, not just pressedChar, as a case-insensitive invariant-culture
      /// prefix; empty or null text does not match.
      /// </summary>
      private bool IsMatchingRecord(string recordValue, char pressedChar)
      {
         if (string.IsNullOrEmpty(recordValue))
         {
            return false;
         }

         return _pressedKeysBuffer.Length > 0 && recordValue.StartsWith(_pressedKeysBuffer.ToString(), StringComparison.InvariantCultureIgnoreCase);
      }

      /// <summary>
      /// Returns null for a null grid; otherwise a flat list of the data records reachable from
      /// ViewableRecords.
      /// </summary>
      private List<DataRecord> GetAllVisibleRecords(ElementTreeGrid treeGrid)
      {
         if (treeGrid == null)
         {
            return null;
         }
         List<DataRecord> visibleRecords = new List<DataRecord>();
         AddVisibleRecordsRecursively(treeGrid.ViewableRecords, ref visibleRecords);
         return visibleRecords;
      }

      /// <summary>
      /// Depth-first pre-order walk: a record is added before its children, and children are
      /// visited only when the record is expanded. Records that are not data records are not added,
      /// but their expanded children still are.
      /// </summary>
      private void AddVisibleRecordsRecursively(IEnumerable<Record> childRecords, ref List<DataRecord> visibleRecords)
      {
         foreach (var record in childRecords)
         {
            if (record == null)
            {
               continue;
            }

            if (record is DataRecord dataRecord)
            {
               visibleRecords.Add(dataRecord);
            }

            if (record.IsExpanded && record.ViewableChildRecords != null)
            {
               AddVisibleRecordsRecursively(record.ViewableChildRecords, ref visibleRecords);
            }
         }
      }

      /// <summary>
      /// Mirrors a pending grid selection change onto view models: each currently selected view
      /// model is set unselected, then each view model in the new selection is set selected. It
      /// returns at once while a sync from the view models is running, which keeps the two
      /// directions from feeding each other.
      /// </summary>
      private void ElementTreeGrid_SelectedItemsChanging(object sender, SelectedItemsChangingEventArgs e)
      {
         if (_isSynchronizingViewModels)
         {
            return;
         }

         if (!(sender is XamTreeGrid xamTreeGrid))
         {
            return;
         }

         _oldRecordSelection.Clear();

         // If the change comes from a filter cell being activated, the current selection is saved
         // first so EditModeStarted can put it back; the flag is consumed here.
         if (_filterCellIsActivating)
         {
            _oldRecordSelection.AddRange(xamTreeGrid.SelectedItems.Records.Cast<Record>());
            _filterCellIsActivating = false;
         }

         if (!_selectionChangedWithKeyboardSearch)
         {
            _pressedKeysBuffer.Clear(); // Reset buffer, if selection changed by user or something else - doesn't matter rather by keyboard search or not.
         }

         try
         {
            // Set while writing IsSelected so ViewModel_PropertyChanged ignores the notifications
            // those writes raise.
            _isSynchronizingViewModels = true;

            foreach (var record in xamTreeGrid.SelectedItems.Records)
            {
               if (!record.IsDataRecord)
               {
                  continue;
               }

               var viewModel = ((DataRecord)record).DataItem as ViewModel;
               if (viewModel != null)
               {
                  viewModel.IsSelected = false;
               }

            }

            foreach (var record in e.NewSelection.Records)
            {
               if (!record.IsDataRecord)
               {
                  continue;
               }

               var viewModel = ((DataRecord)record).DataItem as ViewModel;
               if (viewModel != null)
               {
                  viewModel.IsSelected = true;
               }
            }
         }
         finally
         {
            _isSynchronizingViewModels = false;
         }
      }

      /// <summary>
      /// After the data source changes, scrolls to the first selected child of the DataContext view
      /// model, optionally focuses the grid, and syncs each record in Records from its view model.
      /// </summary>
      private void ElementTreeGrid_DataSourceChanged(object sender, RoutedPropertyChangedEventArgs<System.Collections.IEnumerable> e)
      {
         if (!(sender is ElementTreeGrid elementTreeGrid))
         {
            return;
         }

         var viewModel = elementTreeGrid.DataContext as ViewModel;
         if (viewModel == null)
         {
            return;
         }

         var firstSelectedChildViewModel = viewModel.GetSelectedChildren(true).FirstOrDefault();
         if (firstSelectedChildViewModel != null)
         {
            elementTreeGrid.BringDataItemIntoView(firstSelectedChildViewModel, true);
         }
         if (IsFocusRequestedWhenLoaded)
         {
            elementTreeGrid.Focus();
         }

         IEnumerable<DataRecord> dataRecords = Enumerable.Empty<DataRecord>();

         // Any exception while listing Records leaves the list empty, so no record is synced.
         try
         {
            dataRecords = elementTreeGrid.Records.OfType<DataRecord>().ToList();
         }
         catch (IndexOutOfRangeException)
         {
            // must be catched to avoid application crash
         }
         catch (Exception)
         {
            // must be catched to avoid application crash
         }

         foreach (var dataRecord in dataRecords)
         {
            SyncRecordWithViewModel(dataRecord, dataRecord.DataItem as ViewModel);
         }
      }

      /// <summary>
      /// Handles two cases. For a filter cell with a saved selection, it restores that selection,
      /// updates the view models and raises SelectedItemsChanging and SelectedItemsChanged itself.
      /// For other cells, it ends edit mode at once unless the grid is in browser mode and the
      /// field allows editing; otherwise it notes that editing started so the name editor selects
      /// its text.
      /// </summary>
      private void ElementTreeGrid_EditModeStarted(object sender, EditModeStartedEventArgs e)
      {
         if (!HandleEditing)
         {
            return;
         }

         if (!(sender is ElementTreeGrid elementTreeGrid))
         {
            return;
         }

         if (e.Cell is FilterCell && _oldRecordSelection.Any())
         {
            try
            {
               _isSynchronizingViewModels = true;

               elementTreeGrid.SelectedItems.Records.Clear();
               // Re-adds the saved records without raising the grid's own selection events; those
               // are raised below through the non-public event argument constructors found by
               // reflection.
               elementTreeGrid.SelectedItems.Records.AddRange(_oldRecordSelection.ToArray(), false, false);

               foreach (var record in elementTreeGrid.SelectedItems.Records.OfType<DataRecord>().Where(rec => rec.DataItem is ViewModel))
               {
                  ((ViewModel)record.DataItem).IsSelected = record.IsSelected;
               }

               // If either constructor was not found, the selection is still restored but no
               // events are raised.
               if (changingArgsConstructorInfo == null || changedArgsConstructorInfo == null)
               {
                  return;
               }

               // call to internal method to raise the same events as in the base class method
               var changingArgs =
                   changingArgsConstructorInfo.Invoke(new[] { e.Cell.GetType(), null })
                       as SelectedItemsChangingEventArgs;
               var changedArgs =
                   changedArgsConstructorInfo.Invoke(new[] { e.Cell.GetType() })
                       as SelectedItemsChangedEventArgs;

               // Each argument object gets its routed event and source set before RaiseEvent is
               // called.
               if (changingArgs != null)
               {
                  changingArgs.RoutedEvent = DataPresenterBase.SelectedItemsChangingEvent;
                  changingArgs.Source = elementTreeGrid;

                  elementTreeGrid.RaiseEvent(changingArgs);
               }

               if (changedArgs != null)
               {
                  changedArgs.RoutedEvent = DataPresenterBase.SelectedItemsChangedEvent;
                  changedArgs.Source = elementTreeGrid;

                  elementTreeGrid.RaiseEvent(changedArgs);
               }
            }
            finally
            {
               _isSynchronizingViewModels = false;
            }
         }

         // Check are cell/record/data valid
         if (e.Cell == null || e.Cell.Record == null)
         {
            return;
         }

         if (!(e.Cell is FilterCell)) // Must have in case user initialize filtering by column header, that does not allow edit by default but on case record does selected/active that must allow edit
         {
            if (!elementTreeGrid.IsBrowser || !e.Cell.Field.AllowEdit.GetValueOrDefault())
            {
               // End edit mode, editing is only allowed in the browser for editable fields
               elementTreeGrid.ExecuteCommand(DataPresenterCommands.EndEditModeAndDiscardChanges);
               return;
            }
         }

         // Consumed by NameTextEditor_TextChanged on the next text change.
         _editModeStarted = true;
      }

      /// <summary>
      /// Decides whether an edit becomes a rename: outside browser mode, when another cell is
      /// activated, or for a non-editable field, the changes are discarded. Otherwise the typed
      /// name is validated and passed to the rename operation, and validation or service failures
      /// are reported through ErrorProvider.
      /// </summary>
      private void ElementTreeGrid_EditModeEnding(object sender, EditModeEndingEventArgs e)
      {
         if (!HandleEditing)
         {
            return;
         }
         // Reset before any other check, so a select-all request from this edit cannot carry over
         // to a later one.
         _editModeStarted = false;

         if (!(sender is ElementTreeGrid elementTreeGrid))
         {
            return;
         }

         if (e.Cell is FilterCell)
         {
            return;
         }

         if ((!elementTreeGrid.IsBrowser) || (e.Reason == EditModeEndingReason.OtherCellActivated) || (e.Cell != null && !(e.Cell.Field.AllowEdit.GetValueOrDefault())))
         {
            e.AcceptChanges = false;
            return;
         }

         // An edit that ends while a sync is running is cancelled, keeping the editor open.
         e.Cancel = _isSynchronizingViewModels;
         if (e.Cancel || e.Cell == null || e.Cell.Record == null)
         {
            return;
         }

         // Editing is switched off for the field as a whole, not just this cell, before the rename
         // runs.
         e.Cell.Field.AllowEdit = false;
         if (!(e.Cell.Record.DataItem is ViewModel viewModel))
         {
            return;
         }

         try
         {
            // The new name is read from the TextBox named NameTextEditor inside the grid, not from
            // the cell value; without that TextBox no rename happens.
            var textBox = UiHelper.FindVisualChildByName<TextBox>(e.Cell.DataPresenter, "NameTextEditor");
            if (textBox == null)
            {
               return;
            }

            var renameElementViewModel = new RenameElementViewModel();
            renameElementViewModel.Init(viewModel.EntityId, viewModel.OwnerEntityId);
            renameElementViewModel.ElementName = textBox.Text;

            if (!renameElementViewModel.IsValid)
            {
               throw new Exception(LocalizationService.Localize("RenameElement_Exception_EnterValidName"));
            }

            // The rename runs through the view model service, addressed by service type name and
            // method name, with the element's view model, the rename parameters and an empty list
            // of extra view models.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.RenameElementService",
                                              "RenameElement", viewModel, renameElementViewModel, Enumerable.Empty<ViewModel>());
            // Lets the next record sync keep this record active.
            _editModeSetIsActive = true;
         }
         catch (Exception ex)
         {
            ErrorProvider.Instance.AddError(ex);
         }
      }


      /// <summary>
      /// Selects all editor text on the first text change after edit mode starts, so typing
      /// replaces the old name; later changes leave the selection alone.
      /// </summary>
      private void NameTextEditor_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
      {
         if (!_editModeStarted)
         {
            return;
         }

         _editModeStarted = false;

         if (!(sender is TextBox textBox))
         {
            return;
         }

         textBox.SelectAll();
      }

      /// <summary>
      /// Auto-scrolls while dragging within 50 pixels of the top or bottom edge. Without Ctrl it
      /// scrolls one line per DragOver event; with Ctrl it scrolls one page per event, two pages
      /// once Ctrl has been held more than 5 seconds, and three after 10 seconds.
      /// </summary>
      private void ElementTreeGrid_DragOver(object sender, DragEventArgs e)
      {
         ResetPreventRecordExpandCollapse();

         if (!(sender is ElementTreeGrid treeGrid))
         {
            return;
         }

         if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
         {
            // The timestamp is refreshed on each event without Ctrl, so the duration measures how
            // long Ctrl has been held. If Ctrl is held from the first event, the field still has
            // its default value and the multiplier is 3 at once.
            _dragStarted = DateTime.UtcNow;
         }

         var pos = e.GetPosition(treeGrid);
         var dragDuration = DateTime.UtcNow - _dragStarted;
         var multiplier = 1;

         if (dragDuration > TimeSpan.FromSeconds(10))
         {
            multiplier = 3;
         }
         else if (dragDuration > TimeSpan.FromSeconds(5))
         {
            multiplier = 2;
         }

         if (pos.Y < 50)
         {
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
               for (int i = 0; i < multiplier; i++)
               {
                  treeGrid.ScrollInfo.PageUp();
               }
            }
            else
            {
               treeGrid.ScrollInfo.LineUp();
            }
         }
         else if (pos.Y > treeGrid.ActualHeight - 50)
         {
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
               for (int i = 0; i < multiplier; i++)
               {
                  treeGrid.ScrollInfo.PageDown();
               }
            }
            else
            {
               treeGrid.ScrollInfo.LineDown();
            }
         }
      }

      /// <summary>
      /// Writes the collapsed state back to the view model's IsExpanded property, if it has one.
      /// </summary>
      private void ElementTreeGrid_RecordCollapsed(object sender, RecordCollapsedEventArgs e)
      {
         if (!(sender is XamTreeGrid))
         {
            return;
         }

         if (!(e.Record is DataRecord dataRecord))
         {
            return;
         }

         if (!(dataRecord.DataItem is ViewModel viewModel))
         {
            return;
         }

         var isExpandedPropertyInfo = viewModel.GetType().GetProperty("IsExpanded");

         if (isExpandedPropertyInfo != null)
         {
            isExpandedPropertyInfo.SetValue(viewModel, false, null);
         }
      }

      /// <summary>
      /// Writes the expanded state back to the view model's IsExpanded property, if it has one.
      /// </summary>
      private void ElementTreeGrid_RecordExpanded(object sender, RecordExpandedEventArgs e)
      {
         if (!(sender is XamTreeGrid))
         {
            return;
         }

         if (!(e.Record is DataRecord dataRecord))
         {
            return;
         }

         if (!(dataRecord.DataItem is ViewModel viewModel))
         {
            return;
         }

         var isExpandedPropertyInfo = viewModel.GetType().GetProperty("IsExpanded");

         if (isExpandedPropertyInfo != null)
         {
            isExpandedPropertyInfo.SetValue(viewModel, true, null);
         }
      }

      /// <summary>
      /// Looked up once: the non-public constructors of the selection event args, taking a Type
      /// and, for the changing args, a selection holder. Either one is null when no such
      /// constructor is found, and EditModeStarted then raises no events.
      /// </summary>
      private static readonly ConstructorInfo changingArgsConstructorInfo =
        typeof(SelectedItemsChangingEventArgs).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.CreateInstance,
        null, new[] { typeof(Type), typeof(DataPresenterBase.SelectedItemHolder) }, null);

      private static readonly ConstructorInfo changedArgsConstructorInfo =
        typeof(SelectedItemsChangedEventArgs).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.CreateInstance,
        null, new[] { typeof(Type) }, null);

      /// <summary>
      /// Non-public FieldLayout method that picks the selection strategy for an item; when it is
      /// not found, GetSelectionStrategyForItem returns null.
      /// </summary>
      private static MethodInfo _getSelectionStrategyForItemPropertyInfo =
          typeof(FieldLayout).GetMethod("GetSelectionStrategyForItem", BindingFlags.Instance | BindingFlags.NonPublic);

      /// <summary>
      /// Because the class lists ISelectionHost again, this explicit implementation replaces the
      /// inherited one for calls through the interface. It finds the item's FieldLayout from a
      /// Record, Cell or Field, asks that layout for a strategy, and swaps an extended strategy for
      /// SelectionStrategyMultiple when IsSelectionStrategyMultiple is set.
      /// </summary>
      SelectionStrategyBase ISelectionHost.GetSelectionStrategyForItem(ISelectableItem item)
      {
         if (_getSelectionStrategyForItemPropertyInfo == null)
         {
            return null;
         }

         FieldLayout fieldLayout = null;

         if (item is Record)
         {
            fieldLayout = ((Record)item).FieldLayout;
         }
         else if (item is Cell)
         {
            fieldLayout = ((Cell)item).Record.FieldLayout;
         }
         else if (item is Field)
         {
            fieldLayout = ((Field)item).Owner;
         }

         if (fieldLayout == null)
         {
            return null;
         }

         var selectionStrategy =
            _getSelectionStrategyForItemPropertyInfo.Invoke(fieldLayout, new object[] { item })
               as SelectionStrategyBase;

         if (IsSelectionStrategyMultiple && selectionStrategy is SelectionStrategyExtended)
         {
            return new SelectionStrategyMultiple(this);
         }

         return selectionStrategy;
      }

      /// <summary>
      /// Remembers whether the cell being activated is a filter cell; SelectedItemsChanging reads
      /// this to save the selection.
      /// </summary>
      private void ElementTreeGrid_CellActivating(object sender, CellActivatingEventArgs e)
      {
         _filterCellIsActivating = e.Cell is FilterCell;
      }

      /// <summary>
      /// Sets the same filter-cell flag when edit mode begins. The filter expand block is lifted
      /// first, even when HandleEditing is false.
      /// </summary>
      private void ElementTreeGrid_EditModeStarting(object sender, EditModeStartingEventArgs e)
      {
         ResetPreventRecordExpandCollapse();
         if (!HandleEditing)
         {
            return;
         }

         _filterCellIsActivating = e.Cell is FilterCell;
      }

      /// <summary>
      /// Set by filtering when PreventRecordExpandCollapseOnFiltering is true; blocks expand and
      /// collapse until it is reset.
      /// </summary>
      private bool _preventRecordExpandCollapse;
      /// <summary>
      /// True while selection flows between records and view models in either direction; handlers
      /// that would echo the change check it and stop.
      /// </summary>
      private bool _isSynchronizingViewModels;
      /// <summary>
      /// Runs before each filter change. Children are loaded at most once per grid, since
      /// _loadedChildrenForFilter is not cleared anywhere in this class.
      /// </summary>
      private void ElementTreeGrid_RecordFilterChanging(object sender, RecordFilterChangingEventArgs e)
      {
         if (PreventRecordExpandCollapseOnFiltering)
         {
            _preventRecordExpandCollapse = true;
         }

         if (!LoadChildrenOnFiltering || _loadedChildrenForFilter)
         {
            return;
         }

         if (!(sender is XamTreeGrid elementTreeGrid))
         {
            return;
         }

         var viewModel = elementTreeGrid.DataContext as ViewModel;
         if (viewModel == null)
         {
            return;
         }
         ViewModelService.LoadChildViewModels(viewModel, int.MaxValue);
         _loadedChildrenForFilter = true;
      }

      /// <summary>
      /// Loads child view models of the record's view model, then expands the record and every
      /// descendant that has viewable children, all under a busy cursor. Errors are logged and the
      /// cursor is reset.
      /// </summary>
      internal void LoadAndExpandRecordRecursively(DataRecord dataRecord)
      {
         ResetPreventRecordExpandCollapse();
         var viewModel = dataRecord.DataItem as ViewModel;
         if (viewModel == null)
         {
            return;
         }
         try
         {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, viewModel.TopMostViewModel.GetType());
            ViewModelService.LoadChildViewModels(viewModel, int.MaxValue);
            ExpandRecordRecursively(dataRecord);
         }
         catch (Exception ex)
         {
            ErrorProvider.Instance.LogError(ex.Message, ex);
         }
         finally
         {
            ViewModelService.CursorService.ResetOverrideCursor();
         }
      }

      /// <summary>
      /// Expands only records that have viewable children, then recurses into each child; leaf
      /// records stay collapsed.
      /// </summary>
      private void ExpandRecordRecursively(Record record)
      {
         ResetPreventRecordExpandCollapse();
         if (record.ViewableChildRecords.Any())
         {
            record.IsExpanded = true;
            foreach (var childRecord in record.ViewableChildRecords)
            {
               ExpandRecordRecursively(childRecord);
            }
         }
      }

      /// <summary>
      /// Removes the Blanks special operand, recognised by the full name of its nested type, from
      /// the filter drop-down. Iterating a copy made by ToList allows removal from the original
      /// list.
      /// </summary>
      private void ElementTreeGrid_RecordFilterDropDownPopulating(object sender, RecordFilterDropDownPopulatingEventArgs e)
      {
         if (!HideBlankRecordFilter)
         {
            return;
         }

         foreach (var record in e.DropDownItems.ToList())
         {
            if (record.IsSpecialOperand && record.Value.GetType().FullName == "Infragistics.Windows.Controls.SpecialFilterOperandFactory+BlanksOperand")
            {
               e.DropDownItems.Remove(record);
            }
         }
      }

      /// <summary>
      /// Cancels activation only when ActivateRecordsWithSync is false and a sync is in progress.
      /// </summary>
      private void ElementTreeGrid_RecordActivatingDirect(object sender, RecordActivatingEventArgs e)
      {
         if (!ActivateRecordsWithSync && _isSynchronizingViewModels)
         {
            e.Cancel = true;
         }
      }

      /// <summary>
      /// Uses the same guard as RecordExpanding; collapsing needs no loading, so nothing else
      /// happens.
      /// </summary>
      private void ElementTreeGrid_RecordCollapsing(object sender, RecordCollapsingEventArgs e)
      {
         if (IsGeneratingContainers() || _preventRecordExpandCollapse)
         {
            e.Cancel = true;
            e.Handled = true;
            return;
         }

      }

      /// <summary>
      /// Detects whether the current call came from the grid recycling a container for an item or
      /// from a data record refreshing its cell values, by scanning the stack for those method and
      /// type names. Because &amp;&amp; binds tighter than ||, either name pair alone is enough.
      /// The whole stack is walked on every expand or collapse event.
      /// </summary>
      private static bool IsGeneratingContainers()
      {
         var stackFrames = new StackTrace().GetFrames();
         foreach (System.Diagnostics.StackFrame stackFrame in stackFrames)
         {
            var methodBase = stackFrame.GetMethod();
            if (methodBase.Name == "ConnectContainerToItem"
                && methodBase.DeclaringType.FullName == "Infragistics.Windows.Virtualization.RecyclingItemContainerGenerator"
                || methodBase.Name == "RefreshCellValues"
                && methodBase.DeclaringType.FullName == "Infragistics.Windows.DataPresenter.DataRecord")
            {
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Toggling expansion by command lifts the filter block while the command is executing.
      /// </summary>
      private void ElementTreeGrid_ExecutingCommand(object sender, ExecutingCommandEventArgs e)
      {
         if (!(sender is ElementTreeGrid treeGrid))
         {
            return;
         }

         if (e.Command == DataPresenterCommands.ToggleRecordIsExpanded)
         {
            treeGrid.ResetPreventRecordExpandCollapse();
         }
      }

      /// <summary>
      /// Extended selection in which a plain click toggles the clicked item without clearing the
      /// others, and Shift+click selects or deselects a range depending on the pivot item's state.
      /// </summary>
      protected class SelectionStrategyMultiple : SelectionStrategyExtended
      {
         public SelectionStrategyMultiple(ISelectionHost selectionHost) : base(selectionHost)
         {
         }
         /// <summary>
         /// Returns false when the item cannot be selected with the current selection or cannot be
         /// activated. Items that are already selected, not selectable or force-dragged wait for a
         /// drag or a cancellable change; with Shift the range is applied at once and false is
         /// returned.
         /// </summary>
         protected override bool ProcessMouseLeftButtonDown(ISelectableItem item, MouseEventArgs e, bool forceDrag)
         {
            var result = true;
            bool shiftKeyPressed = IsShiftKeyPressed;

            if (!SelectionHost.IsItemSelectableWithCurrentSelection(item))
            {
               return false;
            }

            Point pnt = GetMousePointInRootElementCoordinates(e);

            InitialXPos = pnt.X;
            InitialYPos = pnt.Y;
            CurrentSelectableItem = item;
            result = true;

            if (!SelectionHost.ActivateItem(item, true))
            {
               return false;
            }

            if (item.IsSelected || !item.IsSelectable || forceDrag)
            {
               if (item.IsDraggable)
               {
                  CurrentSelectionState = SelectionState.AwaitingDrag;
               }
               else
               {
                  CurrentSelectionState = SelectionState.AwaitingCancellableSelectionChange;
               }

               if (shiftKeyPressed && (CurrentSelectionState == SelectionState.AwaitingDrag || CurrentSelectionState == SelectionState.AwaitingSelectionChange))
               {
                  SelectionHost.ClearSnapshot();
                  SelectionHost.SnapshotSelection(item);

                  // First check the state of the pivot item BEFORE setting the pivot item
                  result = SelectionHost.GetPivotItem(item).IsSelected;

                  if (result)
                  {
                     SelectionHost.SelectRange(item, false);
                  }
                  else
                  {
                     SelectionHost.DeselectRange(item);
                  }

                  return false;
               }
            }
            else
            {
               CurrentSelectionState = SelectionState.AwaitingCancellableSelectionChange;
            }

            SelectionHost.SetPivotItem(item, shiftKeyPressed);

            if (item.IsSelected && item.IsDraggable)
            {
               result = false;
            }

            if (!forceDrag)
            {
               CurrentSelectionState = SelectionState.SelectionChanged;
            }

            // With a shift key pressed the state of the pivot item decides, otherwise the selection of the item is toggled
            result = shiftKeyPressed ? SelectionHost.GetPivotItem(item).IsSelected : !item.IsSelected;
            SelectionHost.ClearSnapshot();
            SelectionHost.SnapshotSelection(item);

            if (shiftKeyPressed)
            {
               if (result)
               {
                  SelectionHost.SelectRange(item, false);
               }
               else
               {
                  SelectionHost.DeselectRange(item);
               }
            }
            else
            {
               if (result)
               {
                  SelectionHost.SelectItem(item, false);
               }
               else
               {
                  SelectionHost.DeselectItem(item);
               }
            }

            // Reports success when deselecting, or when selecting has not reached the maximum
            // number of selected items.
            return !result || !SelectionHost.IsMaxSelectedItemsReached(item);
         }

         /// <summary>
         /// Always passes controlKeyDown as true to the extended strategy, so keyboard selection
         /// follows its Ctrl-key behaviour.
         /// </summary>
         public override bool SelectItemViaKeyboard(ISelectableItem item, bool shiftKeyDown, bool controlKeyDown, bool forceToggle)
         {
            return base.SelectItemViaKeyboard(item, shiftKeyDown, true, forceToggle);
         }
      }
      private const bool EnableFullKeyboardSearch = true;
      private const bool EnableFullKeyboardSearchSpecialMode = true;
      /// <summary>
      /// True only while keyboard search changes the selection, so SelectedItemsChanging keeps the
      /// type-ahead buffer.
      /// </summary>
      private bool _selectionChangedWithKeyboardSearch;


      /// <summary>
      /// Set when an editable cell enters edit mode, and cleared by the first editor text change or
      /// when edit mode ends.
      /// </summary>
      private bool _editModeStarted;
      /// <summary>
      /// Set after a rename request is sent; makes the next sync keep the active record active.
      /// </summary>
      private bool _editModeSetIsActive;

      /// <summary>
      /// Time of the last DragOver without Ctrl; used to grow the page-scroll multiplier.
      /// </summary>
      private DateTime _dragStarted;

      /// <summary>
      /// Set when a filter cell activates or enters edit mode, and consumed by
      /// SelectedItemsChanging.
      /// </summary>
      private bool _filterCellIsActivating;
      /// <summary>
      /// Set once children have been loaded for filtering.
      /// </summary>
      private bool _loadedChildrenForFilter;
   }
}
