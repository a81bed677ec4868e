/*
 * Extends a Gantt chart data grid with stepped time-scale levels from Years down to Days, zooming
 * by hour width, panning with the Space key, syncing row selection between the tree grid and the
 * chart, closing date editors on keyboard and mouse events, and exporting one page at a time.
 * OnApplyTemplate finds the inner chart view, tree grid and scroll viewer, stores them in fields,
 * wires event handlers and bindings, and most later members read those fields, so they expect the
 * template to have been applied first. The zoom paths share CurrentScales, CurrentMinorScaleType,
 * the Min/Default/Max hour widths and the ZoomOperationRunning flag. A typical zoom finds the date
 * under the pointer with GetZoomCenter, changes scales or hour width, then scrolls so that same
 * date sits under the pointer again. Header captions for quarter, week and month scales are
 * rewritten once, then kept current by collection-changed handlers.
 */
using DlhSoft.Windows.Controls;
using Infragistics.Windows.Editors;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Templates;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Brushes = Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Brushes;
using DragEventArgs = System.Windows.DragEventArgs;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Controls
{
    public class ExtendedGanttChartDataGrid : GanttChartDataGrid
    {
        /// <summary>
        /// Direction for one-level scale steps in AdjustScalesToMinorScaleType: Out moves to a
        /// coarser level such as Months to Quarters, In moves to a finer one.
        /// </summary>
        private enum ZoomDirection
        {
            Out,
            In
        }

        /// <summary>
        /// Inner chart view, tree grid and scroll viewer found in OnApplyTemplate; they stay null
        /// if the template has no chart view.
        /// </summary>
        private GanttChartView _ganttChartView;
        private ScrollViewer _scrollViewer;
        private DataTreeGrid _dataTreeGrid;
        /// <summary>
        /// Resource key of the scale set now shown. AdjustScalesToMinorScaleType reads it to choose
        /// the next level, and SetScalesIgnoringZoomRanges updates it only when the scale
        /// collection really changes.
        /// </summary>
        protected ComponentResourceKey CurrentScales { get; set; }
        /// <summary>
        /// Role of the task thumb under the last left press, or null when the press was elsewhere;
        /// it is cleared again on button up.
        /// </summary>
        private DragTaskThumbRole? _currentDragTaskThumbRole;

        /// <summary>
        /// Pointer position in scroll-viewer coordinates where a Space-drag pan began; null when no
        /// pan is running, which makes the mouse-move handler do nothing.
        /// </summary>
        protected Point? StartDragPoint { get; set; }
        /// <summary>
        /// Scroll offsets saved at the start of a pan, to which the pointer's travel is added.
        /// </summary>
        protected double StartOffsetX { get; set; }
        protected double StartOffsetY { get; set; }
        /// <summary>
        /// Clamp range and reset value for HourWidth. SetScalesAndZoomRanges sets them for each
        /// scale level, SetHourWidth and the size handler clamp into Min..Max, and
        /// AdjustZoomToFitTimeRange can open the range for a while.
        /// </summary>
        protected double MinHourWidth { get; set; }
        protected double DefaultHourWidth { get; set; }
        protected double MaxHourWidth { get; set; }
        /// <summary>
        /// The least width the chart keeps when the hour width is fitted to a target size; 0 unless
        /// set, so the fitted chart width never goes below zero.
        /// </summary>
        protected double MinChartWidth { get; set; }
        /// <summary>
        /// Start-up settings read only in OnApplyTemplate, so they take effect only if set before
        /// the template is applied.
        /// </summary>
        internal MinorScaleType InitialScaleType { get; set; }
        internal DateTime InitialVisibleTimelineStartDate { get; set; }
        /// <summary>
        /// When above zero, replaces the scale's default hour width at template time and in the
        /// initial scale switch.
        /// </summary>
        internal double InitialHourWidth { get; set; }

        /// <summary>
        /// Resolved once at type initialization from application resources, so an Application with
        /// this resource must exist before the class is first used.
        /// </summary>
        private static readonly Brush GanttGridRowFocusBrush = Application.Current.FindResource(Brushes.MediumGrayTwoAlpha50ColorBrush) as Brush;

        /// <summary>
        /// Invoked when a template has been applied.
        /// </summary>
        public event EventHandler TemplateApplied;

        /// <summary>
        /// Builds a new list with freshly localized captions on every read, ordered from the
        /// coarsest level to the finest, for a scale picker.
        /// </summary>
        public List<KeyValuePair<MinorScaleType, string>> SelectableGanttChartScales
        {
            get
            {
                return new List<KeyValuePair<MinorScaleType, string>>
                {
                    new KeyValuePair<MinorScaleType, string>(MinorScaleType.Years, LocalizationManager.Instance.LocalizeString("Cvt_TimeScale_Years")),
                    new KeyValuePair<MinorScaleType, string>(MinorScaleType.Quarters, LocalizationManager.Instance.LocalizeString("Cvt_TimeScale_Quarters")),
                    new KeyValuePair<MinorScaleType, string>(MinorScaleType.Months, LocalizationManager.Instance.LocalizeString("Cvt_TimeScale_Months")),
                    new KeyValuePair<MinorScaleType, string>(MinorScaleType.Weeks, LocalizationManager.Instance.LocalizeString("Cvt_TimeScale_Weeks")),
                    new KeyValuePair<MinorScaleType, string>(MinorScaleType.Days, LocalizationManager.Instance.LocalizeString("Cvt_TimeScale_Days")),
                };
            }
        }
                   
        /// <summary>
        /// Write-only: assigning a pair switches to its scale level around the date at the
        /// viewport's horizontal center; assigning the current level does nothing.
        /// </summary>
        public KeyValuePair<MinorScaleType, string> NewlySelectedScaleType
        {
            set
            {
                if (value.Key != CurrentMinorScaleType)
                {
                    // Y is irrelevant for the zoom center; only X maps to a date.
                    var viewportCenter = new Point(_scrollViewer.ViewportWidth / 2, 0);
                    var zoomCenter = GetZoomCenter(this, viewportCenter);

                    // Hour width 0 means the new level's default width is used.
                    SetScaleTypeSettings(value.Key, zoomCenter, 0);
                    // GetPosition returns the center date's new x after rescaling; subtracting
                    // half the viewport width puts it back in the middle of the view.
                    _scrollViewer.ScrollToHorizontalOffset(_ganttChartView.GetPosition(zoomCenter) - viewportCenter.X);
                }
            }
        }

        /// <summary>
        /// Initial values match the Months entry of SetScalesAndZoomRanges, the level
        /// OnApplyTemplate starts from; the HourWidth of 0.2 is replaced by DefaultHourWidth when
        /// the template is applied.
        /// </summary>
        public ExtendedGanttChartDataGrid()
        {
            HourWidth = 0.2;
            DefaultHourWidth = 0.175;
            MinHourWidth = 0.1;
            MaxHourWidth = 4;
            InitialScaleType = MinorScaleType.Months;
        }

        public static readonly DependencyProperty IsAutoSearchEnabledProperty =
            DependencyProperty.Register("IsAutoSearchEnabled", typeof(bool), typeof(ExtendedGanttChartDataGrid),
            new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsAutoSearchActiveProperty =
            DependencyProperty.Register("IsAutoSearchActive", typeof(bool), typeof(ExtendedGanttChartDataGrid),
            new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty AutoSearchSelectedTextProperty =
            DependencyProperty.Register("AutoSearchSelectedText", typeof(string), typeof(ExtendedGanttChartDataGrid),
            new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty AutoSearchAvailableTextColumnsProperty =
            DependencyProperty.Register("AutoSearchAvailableTextColumns", typeof(List<GridColumnViewModel>), typeof(ExtendedGanttChartDataGrid),
            new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty AutoSearchSelectedTextColumnProperty =
            DependencyProperty.Register("AutoSearchSelectedTextColumn", typeof(string), typeof(ExtendedGanttChartDataGrid),
            new FrameworkPropertyMetadata(null));
        
        /// <summary>
        /// Set true while SetScaleTypeSettings or AdjustZoomToFitTimeRange change scales, page and
        /// width; scroll changes are ignored while it is true.
        /// </summary>
        public static readonly DependencyProperty ZoomOperationRunningProperty =
            DependencyProperty.Register("ZoomOperationRunning", typeof(bool), typeof(ExtendedGanttChartDataGrid),
            new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty CurrentMinorScaleTypeProperty =
            DependencyProperty.Register("CurrentMinorScaleType", typeof(MinorScaleType), typeof(ExtendedGanttChartDataGrid),
            new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Bound one-way to the chart view's timeline page start and finish in OnApplyTemplate;
        /// each change recomputes the visible end through OnSelectedTimeRangeChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedTimeRangeStartProperty =
            DependencyProperty.Register("SelectedTimeRangeStart", typeof(DateTime), typeof(ExtendedGanttChartDataGrid),
            new FrameworkPropertyMetadata(DateTime.MinValue, new PropertyChangedCallback(OnSelectedTimeRangeChanged)));
        public static readonly DependencyProperty SelectedTimeRangeEndProperty =
            DependencyProperty.Register("SelectedTimeRangeEnd", typeof(DateTime), typeof(ExtendedGanttChartDataGrid),
            new FrameworkPropertyMetadata(DateTime.MinValue, new PropertyChangedCallback(OnSelectedTimeRangeChanged)));
        /// <summary>
        /// Start is bound to the chart view's displayed time; the end is written by
        /// SetVisibleTimeRange and AdjustZoomToFitTimeRange.
        /// </summary>
        public static readonly DependencyProperty VisibleTimeRangeStartProperty =
            DependencyProperty.Register("VisibleTimeRangeStart", typeof(DateTime), typeof(ExtendedGanttChartDataGrid),
            new FrameworkPropertyMetadata(DateTime.MinValue));
        public static readonly DependencyProperty VisibleTimeRangeEndProperty =
            DependencyProperty.Register("VisibleTimeRangeEnd", typeof(DateTime), typeof(ExtendedGanttChartDataGrid),
            new FrameworkPropertyMetadata(DateTime.MinValue));

        /// <summary>
        /// Bound to the inner chart view's actual width, so the chart width can be read without
        /// reaching into the template.
        /// </summary>
        public static readonly DependencyProperty ActualGanttChartWidthProperty =
            DependencyProperty.Register("ActualGanttChartWidth", typeof(double), typeof(ExtendedGanttChartDataGrid), new PropertyMetadata(0.0));


        /// <summary>
        /// Registers the cell mouse-down handler as a class handler, so it applies to every
        /// DataGridCell in the application, not just cells inside this control.
        /// </summary>
        static ExtendedGanttChartDataGrid()
        {
            EventManager.RegisterClassHandler(typeof(DataGridCell), Mouse.MouseDownEvent,
                new MouseButtonEventHandler(OnDataTreeGridPreviewMouseLeftButtonDown));
        }

        public MinorScaleType CurrentMinorScaleType
        {
            get { return (MinorScaleType)GetValue(CurrentMinorScaleTypeProperty); }
            set { SetValue(CurrentMinorScaleTypeProperty, value); }
        }

        public bool ZoomOperationRunning
        {
            get { return (bool)GetValue(ZoomOperationRunningProperty); }
            set { SetValue(ZoomOperationRunningProperty, value); }
        }

        public DateTime SelectedTimeRangeStart
        {
            get { return (DateTime)GetValue(SelectedTimeRangeStartProperty); }
            set { SetValue(SelectedTimeRangeStartProperty, value); }
        }

        public DateTime SelectedTimeRangeEnd
        {
            get { return (DateTime)GetValue(SelectedTimeRangeEndProperty); }
            set { SetValue(SelectedTimeRangeEndProperty, value); }
        }

        public DateTime VisibleTimeRangeStart
        {
            get { return (DateTime)GetValue(VisibleTimeRangeStartProperty); }
            set { SetValue(VisibleTimeRangeStartProperty, value); }
        }

        public DateTime VisibleTimeRangeEnd
        {
            get { return (DateTime)GetValue(VisibleTimeRangeEndProperty); }
            set { SetValue(VisibleTimeRangeEndProperty, value); }
        }

        public double ActualGanttChartWidth
        {
            get { return (double)GetValue(ActualGanttChartWidthProperty); }
            set { SetValue(ActualGanttChartWidthProperty, value); }
        }

        public bool IsAutoSearchEnabled
        {
            get { return (bool)GetValue(IsAutoSearchEnabledProperty); }
            set { SetValue(IsAutoSearchEnabledProperty, value); }
        }

        public bool IsAutoSearchActive
        {
            get { return (bool)GetValue(IsAutoSearchActiveProperty); }
            set { SetValue(IsAutoSearchActiveProperty, value); }
        }

        public string AutoSearchSelectedText
        {
            get { return (string)GetValue(AutoSearchSelectedTextProperty); }
            set { SetValue(AutoSearchSelectedTextProperty, value); }
        }

        public List<GridColumnViewModel> AutoSearchAvailableTextColumns
        {
            get { return (List<GridColumnViewModel>)GetValue(AutoSearchAvailableTextColumnsProperty); }
            set { SetValue(AutoSearchAvailableTextColumnsProperty, value); }
        }

        public string AutoSearchSelectedTextColumn
        {
            get { return (string)GetValue(AutoSearchSelectedTextColumnProperty); }
            set { SetValue(AutoSearchSelectedTextColumnProperty, value); }
        }

        /// <summary>
        /// Set by the preview left-button handler from the thumb under the pointer and reset to
        /// null on left-button up.
        /// </summary>
        public DragTaskThumbRole? CurrentDragTaskThumbRole
        {
            get
            {
                return _currentDragTaskThumbRole;
            }
            set
            {
                _currentDragTaskThumbRole = value;
            }
        }

        /// <summary>
        /// Each template application adds the handlers again and resets the level to Months. If no
        /// chart view is found it returns before the tree grid, scroll viewer and bindings are set
        /// up, and TemplateApplied is not raised.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Wheel and double-click zoom, Space-drag panning, key handling for date editors, and
            // the size clamp all start from these handlers. The left-button-up handler is added
            // for both the preview and the bubbling event, and it only resets state, so running it
            // twice leaves the same result.
            PreviewMouseWheel += OnGanttDataGridPreviewMouseWheelZoomScales;
            PreviewKeyDown += OnGanttDataGridPreviewKeyDown;
            PreviewMouseLeftButtonDown += OnGanttDataGridPreviewLeftMouseButtonDown;
            PreviewMouseLeftButtonUp += OnGanttDataGridMouseLeftButtonUp;
            PreviewMouseMove += OnGanttDataGridMouseMove;
            LostFocus += OnGanttDataGridLostFocus;
            MouseDoubleClick += OnGanttDataGridMouseDoubleClick;
            MouseLeftButtonUp += OnGanttDataGridMouseLeftButtonUp; 
            SizeChanged += OnGanttDataGridSizeChanged;

            CurrentScales = GanttChartScales.Months;
            // The base grid asks this validator whether a dependency may be drawn between two
            // items.
            DependencyCreationValidator = CanCreateDependency;

            ZoomOperationRunning = false;
            CurrentMinorScaleType = MinorScaleType.Months;

            _ganttChartView = UiHelper.FindChild<GanttChartView>(this);
            if (_ganttChartView == null)
            {
                return;
            }
            _ganttChartView.PreviewMouseLeftButtonDown += OnGanttChartViewPreviewMouseLeftButtonDown;

            _dataTreeGrid = UiHelper.FindChild<DataTreeGrid>(this);
            if (_dataTreeGrid != null)
            {
                _dataTreeGrid.PreviewDragOver += OnDataTreeGridDragOver;
                _dataTreeGrid.Drop += OnDataTreeGridDrop;
                _dataTreeGrid.SelectionChanged += OnDataTreeGridSelectionChanged;
            }

            // Viewport size and scroll changes both recompute the visible end date.
            _scrollViewer = _ganttChartView.ScrollViewer;
            _scrollViewer.SizeChanged += OnViewPortSizeChanged;
            _scrollViewer.ScrollChanged += OnScrollViewerScrollChanged;

            // An initial hour width replaces the Months default before SetHourWidth(0) applies it.
            if (InitialHourWidth > 0)
            {
                DefaultHourWidth = InitialHourWidth;
            }
            SetHourWidth(0);

            // These bindings copy the chart view's timeline page and displayed time into this
            // control's properties, so their change callbacks run whenever the chart pages or
            // scrolls.
            var timelinePageStartBinding = new Binding { Path = new PropertyPath(GanttChartView.TimelinePageStartProperty), Source = _ganttChartView };
            var timelinePageFinishBinding = new Binding { Path = new PropertyPath(GanttChartView.TimelinePageFinishProperty), Source = _ganttChartView };
            var displayedTimeBinding = new Binding { Path = new PropertyPath(GanttChartView.DisplayedTimeProperty), Source = _ganttChartView };

            SetBinding(SelectedTimeRangeStartProperty, timelinePageStartBinding);
            SetBinding(SelectedTimeRangeEndProperty, timelinePageFinishBinding);
            SetBinding(VisibleTimeRangeStartProperty, displayedTimeBinding);

            var actualGanttChartWidthBinding = new Binding { Path = new PropertyPath(ActualWidthProperty), Source = _ganttChartView };
            SetBinding(ActualGanttChartWidthProperty, actualGanttChartWidthBinding);

            // Switches to the wanted starting level around the middle of the current page; for a
            // page of 200 days the center is 100 days after its start.
            if (InitialScaleType != CurrentMinorScaleType)
            {
                var zoomCenter = TimelinePageStart.AddTicks((TimelinePageFinish.Ticks - TimelinePageStart.Ticks) / 2);
                SetScaleTypeSettings(InitialScaleType, zoomCenter, InitialHourWidth);
            }

            // The start date is applied only if it lies within the page, after any scale switch
            // has set that page.
            if (InitialVisibleTimelineStartDate >= TimelinePageStart && InitialVisibleTimelineStartDate <= TimelinePageFinish)
            {
                DisplayedTime = InitialVisibleTimelineStartDate;
                SetVisibleTimeRange();
            }

            RaiseTemplateApplied();
        }

        private void RaiseTemplateApplied()
        {
            // Raise event
            if (TemplateApplied != null)
            {
                TemplateApplied(this, new EventArgs());
            }
        }

        /// <summary>
        /// Both ends of a new dependency must carry a Tag that yields a valid activity for control
        /// flow; if either does not, the dependency is refused.
        /// </summary>
        private bool CanCreateDependency(GanttChartItem dependentItem, GanttChartItem item)
        {
            // Set validator for dependencies
            var sourceActivity = dependentItem.Tag.GetValidActivityViewModelForControlFlow();
            if (sourceActivity == null)
            {
                // Not allowed start object
                return false;
            }

            var targetActivity = item.Tag.GetValidActivityViewModelForControlFlow();
            if (targetActivity == null)
            {
                // Not allowed end object
                return false;
            }

            // Allow to draw a control flow for the provided source and target activities
            return true;
        }

        /// <summary>
        /// Mirrors the tree grid selection into the chart by highlighting the chart row of the
        /// first added item.
        /// </summary>
        private void OnDataTreeGridSelectionChanged(object sender, SelectionChangedEventArgs mouseEventArgs)
        {
            var dataTreeGrid = sender as DataTreeGrid;
            if (dataTreeGrid == null)
            {
                return;
            }

            if (mouseEventArgs.AddedItems.Count == 0)
            {
                // No value has been selected.
                return;
            }

            var rowsContainer = _ganttChartView.FindVisualChildByName<ItemsControl>("RowsContainer");
            if (rowsContainer == null)
            {
                return;
            }

            // Returns -1 when the row container is not generated, in which case the highlight
            // below is only cleared.
            int index = GetItemIndexForGanttChartView(mouseEventArgs.AddedItems[0], dataTreeGrid);

            // Mark or remove rows as selected in gantt grid
            HighlightGanttGridRowSelectedIndex(rowsContainer, index);
        }

        /// <summary>
        /// The adorner last highlighted and the Background it had then, so only one chart row stays
        /// highlighted.
        /// </summary>
        private ExtendedItemAdorner _oldSelectedItemsAdorner;
        private Brush _oldBackgroundColor;

        /// <summary>
        /// Uses the chart's display row index to find the row's container, then its selection
        /// adorner.
        /// </summary>
        private void HighlightGanttGridRowSelectedIndex(ItemsControl rowsContainer, int selectedIndex)
        {
            // Reset background color from old selection
            if (_oldSelectedItemsAdorner != null && _oldBackgroundColor != null)
            {
                // The restored value is the Background read when this adorner was highlighted.
                _oldSelectedItemsAdorner.SelectedBackgroundBrush = _oldBackgroundColor;
            }

            if (selectedIndex < 0)
            {
                return;
            }

            // Mark new selected item
            var itemPresenter = rowsContainer.ItemContainerGenerator.ContainerFromIndex(selectedIndex) as ContentPresenter;
            if (itemPresenter == null)
            {
                return;
            }

            var selectionAdorner = itemPresenter.FindChild<ExtendedItemAdorner>();
            if (selectionAdorner == null)
            {
                return;
            }

            _oldSelectedItemsAdorner = selectionAdorner;
            // Saved before the focus brush is applied so the next call can undo it.
            _oldBackgroundColor = selectionAdorner.Background;

            selectionAdorner.SelectedBackgroundBrush = GanttGridRowFocusBrush;
        }

        /// <summary>
        /// A single click on any cell is marked handled unless both Ctrl and Shift are held, which
        /// keeps the grid's own click selection from running; double clicks and Ctrl+Shift clicks
        /// pass through.
        /// </summary>
        private static void OnDataTreeGridPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs mouseEventArgs)
        {
            // Enables multiselection in the gantt grid
            if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != (ModifierKeys.Control | ModifierKeys.Shift))
            {
                mouseEventArgs.Handled = mouseEventArgs.ClickCount <= 1;
            }
        }

        /// <summary>
        /// Maps a left press in the chart to a tree grid row and selects it. A press on a task bar
        /// is found through the rows container, one on a milestone through the tasks container; a
        /// press on neither leaves the index at -1 and the selection unchanged.
        /// </summary>
        private void OnGanttChartViewPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs mouseEventArgs)
        {
            var ganttChartView = sender as GanttChartView;
            if (ganttChartView == null)
            {
                return;
            }
            var index = -1;
            // Check click on Task
            var visualRowsContainer = (mouseEventArgs.OriginalSource as DependencyObject).TryFindParent<ItemsControl>("RowsContainer");
            // Set Selected Row
            if (visualRowsContainer != null)
            {
                index = GetItemIndexForDataTreegrid(visualRowsContainer, mouseEventArgs.OriginalSource as DependencyObject);
            }
            else
            {
                // Check click on Milestone of Task
                var visualTasksContainer = (mouseEventArgs.OriginalSource as DependencyObject).TryFindParent<ItemsPresenter>("TasksContainer");
                if (visualTasksContainer != null)
                {
                    index = GetItemIndexForDataTreegrid(ganttChartView, mouseEventArgs.OriginalSource as DependencyObject);
                }

            }

            // The selection change then runs OnDataTreeGridSelectionChanged, which highlights the
            // chart row.
            SetSelectedRow(index);
        }

        /// <summary>
        /// Clearing to -1 before setting the index makes the grid raise SelectionChanged even when
        /// the same row is clicked again, so the chart highlight is reapplied.
        /// </summary>
        private void SetSelectedRow(int index)
        {
            // Exit if no element is found
            if (index == -1)
            {
                return;
            }

            // Clear the selection
            _dataTreeGrid.SelectedIndex = -1;
            // Select the item
            _dataTreeGrid.SelectedIndex = index;
        }

        /// <summary>
        /// Position of the first item in the tree grid's ItemsSource equal to the given item, or -1
        /// if none is equal.
        /// </summary>
        private int GetIndexByItem(GanttChartItem ganttChartItem)
        {
            var allItems = _dataTreeGrid.ItemsSource.Cast<GanttChartItem>().ToList();
            var allCurrentGanttItems = allItems
                .Where(item => Equals(item, ganttChartItem));
            foreach (var item in allCurrentGanttItems)
            {
                return allItems.IndexOf(item);
            }

            return -1;
        }

        /// <summary>
        /// Maps a tree grid item to the chart's display row through its generated row container; a
        /// row without a container gives -1.
        /// </summary>
        private static int GetItemIndexForGanttChartView(object selectedItem, DataTreeGrid dataTreeGrid)
        {
            var index = -1;

            // Get the selected container
            var dataGridRow = dataTreeGrid.ItemContainerGenerator.ContainerFromItem(selectedItem) as DataGridRow;
            if (dataGridRow == null)
            {
                return index;
            }
            // Get the current row
            var ganttChartItem = dataGridRow.DataContext as GanttChartItem;
            if (ganttChartItem == null)
            {
                return index;
            }
            index = ganttChartItem.ActualDisplayRowIndex;
            return index;
        }

        /// <summary>
        /// Finds the nearest ContentPresenter above the clicked element. If its DataContext is a
        /// chart item, returns that item's position in the grid. Otherwise takes the presenter's
        /// index in the items control and picks the item showing that display row, searching from
        /// the end. If that gives nothing, it calls itself again starting from the presenter so the
        /// search moves up the tree; it stops with -1 when no presenter or no owning chart grid is
        /// found.
        /// </summary>
        private int GetItemIndexForDataTreegrid(ItemsControl itemsControl, DependencyObject dependencyObject)
        {
            var index = -1;

            // Get the selected container
            var source = dependencyObject.TryFindParent<ContentPresenter>();
            if (source == null)
            {
                return index;
            }

            // Get the current row
            var ganttChartItem = source.DataContext as GanttChartItem;
            if (ganttChartItem != null)
            {
                // Return the selected row
                return GetIndexByItem(ganttChartItem);
            }

            // Fetch gantt chart grid
            var ganttChartDataGrid = itemsControl.TryFindParent<GanttChartDataGrid>();
            if (ganttChartDataGrid == null)
            {
                return index;
            }

            // Get the index of the current row
            index = itemsControl.ItemContainerGenerator.IndexFromContainer(source);

            // Check if a valid element is found
            if (index >= 0)
            {
                // Get the selected item starting from the bottom grid
                var item = ganttChartDataGrid.Items.Reverse()
                    .FirstOrDefault(i => i.ActualDisplayRowIndex == index);

                // Get the selected row
                if (item != null)
                {
                    index = GetIndexByItem(item);
                }
            }

            // A found index ends the upward search.
            if (index != -1)
            {
                // Exit the loop when we have found an element
                return index;
            }
            // Move to parent ItemControl
            return GetItemIndexForDataTreegrid(itemsControl, source);
        }

        /// <summary>
        /// Auto-scrolls vertically while a drag hovers near the top or bottom edge of the tree
        /// grid; each drag-over event moves 0.5 px, or 1.5 px when Ctrl alone is held.
        /// </summary>
        private void OnDataTreeGridDragOver(object sender, DragEventArgs mouseButtonEventArgs)
        {
            var sourceItemsControl = sender as DataTreeGrid;
            if (sourceItemsControl == null)
            {
                return;
            }

            var ganttChartDataGrid = sourceItemsControl.TryFindParent<ExtendedGanttChartDataGrid>();
            if (ganttChartDataGrid == null)
            {
                return;
            }

            var scrollViewer = _dataTreeGrid.FindChild<ScrollViewer>();
            if (scrollViewer == null)
            {
                return;
            }

            // Only the Top value of 48 px and the Bottom value of 28 px are read below.
            var scrollThreshold = new Thickness(21, 48, 28, 28);
            var scrollDelta = Keyboard.Modifiers == ModifierKeys.Control ? 1.5 : 0.5;

            // Drag and drop of single task
            var mousePosition = mouseButtonEventArgs.GetPosition(sourceItemsControl);
            var currentOffsetY = mousePosition.Y;

            // Scroll from Top
            if (currentOffsetY < scrollThreshold.Top)
            {
                // Calculate new value
                var newOffset = scrollViewer.VerticalOffset - scrollDelta;

                // Scroll to top
                scrollViewer.ScrollToVerticalOffset(newOffset);
            }
            // Scroll from Bottom
            else if (currentOffsetY > sourceItemsControl.ActualHeight - scrollThreshold.Bottom) // checks for ActualHeight and ActualWidth because above Scrollviewer is not getting calculated in the Resultsview on ResultsTab as expected in the VisualTree
            {
                // Calculate new value
                var newOffset = _scrollViewer.VerticalOffset + scrollDelta;

                // Scroll to new postion
                _scrollViewer.ScrollToVerticalOffset(newOffset);
            }

            // Left unhandled so other drag-over handlers still decide on the drop.
            mouseButtonEventArgs.Handled = false;
        }

        /// <summary>
        /// After a drop the tree grid selection is cleared.
        /// </summary>
        private void OnDataTreeGridDrop(object sender, DragEventArgs mouseEventArgs)
        {
            var dataTreeGrid = sender as DataTreeGrid;
            if (dataTreeGrid == null)
            {
                return;
            }

            // Clear the selection
            dataTreeGrid.SelectedIndex = -1;
        }

        /// <summary>
        /// Losing focus ends a pan so later moves do nothing.
        /// </summary>
        public void OnGanttDataGridLostFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            StartDragPoint = null;
        }

        /// <summary>
        /// Pans while the left press that started it is active and Space is still held; the
        /// pointer's travel since the press is added to the saved offsets.
        /// </summary>
        private void OnGanttDataGridMouseMove(object sender, MouseEventArgs mouseEventArgs)
        {
            if (!StartDragPoint.HasValue)
            {
                // No valid drag point provided.
                return;
            }

            if (!Keyboard.IsKeyDown(Key.Space))
            {
                // The space key to start dragging the chart is not pressed.
                return;
            }

            var ganttDataGrid = sender as ExtendedGanttChartDataGrid;
            if (ganttDataGrid == null)
            {
                return;
            }

            var location = mouseEventArgs.GetPosition(_scrollViewer);
            var deltax = (StartDragPoint.Value.X - location.X);
            var deltaY = (StartDragPoint.Value.Y - location.Y);

            // Dragging the pointer 30 px to the left gives deltax 30, so the horizontal offset
            // grows by 30 and the content follows the pointer.
            _scrollViewer.ScrollToHorizontalOffset(StartOffsetX + deltax);
            _scrollViewer.ScrollToVerticalOffset(StartOffsetY + deltaY);
        }

        /// <summary>
        /// Records the task thumb role for every left press, then starts a pan only when Space is
        /// held and the press lies inside the viewport.
        /// </summary>
        private void OnGanttDataGridPreviewLeftMouseButtonDown(object sender, MouseButtonEventArgs mouseEventArgs)
        {
            var ganttDataGrid = sender as ExtendedGanttChartDataGrid;
            if (ganttDataGrid == null)
            {
                return;
            }

            var thumb = UiHelper.TryFindParent<DragTaskThumb>(mouseEventArgs.OriginalSource as DependencyObject);
            if (thumb != null)
            {
                ganttDataGrid.CurrentDragTaskThumbRole = thumb.Role;
            }
            else
            {
                ganttDataGrid.CurrentDragTaskThumbRole = null;
            }

            if (!Keyboard.IsKeyDown(Key.Space))
            {
                // The space key to start dragging the chart is not pressed.
                return;
            }

            if (_scrollViewer == null)
            {
                return;
            }

            var location = mouseEventArgs.GetPosition(_scrollViewer);
            // The viewport test keeps presses on the scroll bars from starting a pan.
            if (location.X <= _scrollViewer.ViewportWidth && location.Y < _scrollViewer.ViewportHeight)
            {
                _scrollViewer.Cursor = Cursors.SizeAll;
                StartDragPoint = location;
                StartOffsetX = _scrollViewer.HorizontalOffset;
                StartOffsetY = _scrollViewer.VerticalOffset;
                // Capturing the mouse on the scroll viewer keeps move events arriving while the
                // pointer leaves it, until button up releases the capture.
                Mouse.Capture(_scrollViewer);
            }
        }

        /// <summary>
        /// Ends a thumb drag and a pan: clears the thumb role, restores the arrow cursor, releases
        /// capture and clears the start point.
        /// </summary>
        private void OnGanttDataGridMouseLeftButtonUp(object sender, MouseButtonEventArgs mouseEventArgs)
        {
            var ganttDataGrid = sender as ExtendedGanttChartDataGrid;
            if (ganttDataGrid == null)
            {
                return;
            }

            ganttDataGrid.CurrentDragTaskThumbRole = null;

            if (_scrollViewer != null)
            {
                _scrollViewer.Cursor = Cursors.Arrow;
                _scrollViewer.ReleaseMouseCapture();
            }

            StartDragPoint = null;
        }

        /// <summary>
        /// Handles Tab and Return for date editors first, then, while Ctrl or Space is held, marks
        /// repeated key events handled so a held arrow key does not keep scrolling during zoom or
        /// pan.
        /// </summary>
        public void OnGanttDataGridPreviewKeyDown(object sender, KeyEventArgs args)
        {
            var ganttChartDataGrid = sender as ExtendedGanttChartDataGrid;
            if (ganttChartDataGrid == null)
            {
                return;
            }

            if (TryExitXamDateTimeEditorEditMode(ganttChartDataGrid, args))
            {
                // Edit mode exit, key handled.
                return;
            }

            // Suppress scrolling by left-right-arrow-keys, when zooming or moving the gantt chart programmatically
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control || Keyboard.IsKeyDown(Key.Space))
            {
                // Suppress repeating input of left-right-arrow key input even partially handled by the child control
                args.Handled = args.IsRepeat;
            }
        }

        /// <summary>
        /// For Tab and Return only. Tab ends the editor's edit mode only when the cursor is at the
        /// last section, or at the first section when going back with Left Shift; it returns true
        /// without marking the key handled, so normal focus movement still happens. Return ends
        /// edit mode, commits the row and marks the key handled. Returns false whenever nothing was
        /// done.
        /// </summary>
        private bool TryExitXamDateTimeEditorEditMode(ExtendedGanttChartDataGrid ganttChartDataGrid, KeyEventArgs args)
        {
            var isTabHandling = args.Key == Key.Tab;
            switch (args.Key)
            {
                case Key.Tab:
                case Key.Return:
                    if (!(args.OriginalSource is DependencyObject))
                    {
                        // No valid origin specified.
                        return false;
                    }

                    // For Return only the editor itself counts as the source; for Tab a focused
                    // sections list also leads to its parent editor.
                    var dateTimeEditor = args.OriginalSource as XamDateTimeEditor;
                    if (isTabHandling)
                    {
                        if (dateTimeEditor == null)
                        {
                            var sectionsList = args.OriginalSource as SectionsList;
                            if (sectionsList != null)
                            {
                                dateTimeEditor = sectionsList.TryFindParent<XamDateTimeEditor>();
                            }
                        }

                        if (dateTimeEditor == null)
                        {
                            return false;
                        }

                        // Tab inside the editor's sections is left to the editor to move between
                        // sections.
                        if (!CanExitXamDateTimeEditorEditModeOnTabNavigation(dateTimeEditor))
                        {
                            // We are navigation sections using the tab key, key handled.
                            return false;
                        }
                    }

                    if (dateTimeEditor == null || !dateTimeEditor.IsInEditMode)
                    {
                        return false;
                    }

                    // Exit the edit mode to close the calendar.
                    dateTimeEditor.EndEditMode(true, true);
                    // For Tab the row edit stays open.
                    if (isTabHandling)
                    {
                        return true;
                    }

                    var dataTreeGrid = dateTimeEditor.TryFindParent<DataTreeGrid>();
                    if (dataTreeGrid == null)
                    {
                        return false;
                    }

                    // Commit the editing of the row.
                    dataTreeGrid.CommitEdit(DataGridEditingUnit.Row, exitEditingMode: true);

                    // Marking it handled stops Return from reaching other key handlers.
                    args.Handled = true;
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the editor's edit info by reflection, including non-public properties, to compare
        /// its current section with the end section in the tab direction. Returns false if the
        /// editor or edit info is missing, or the current section is not that end section; returns
        /// true when the current section is that end section or cannot be read.
        /// </summary>
        private bool CanExitXamDateTimeEditorEditModeOnTabNavigation(XamDateTimeEditor editor)
        {
            if (editor == null)
            {
                return false;
            }

            var editInfo = GetPropertyValue<object>(editor.GetType(), editor, "EditInfo");
            if (editInfo == null)
            {
                return false;
            }

            var editInfoType = editInfo.GetType();
            var editInfoProperties = GetProperties(editInfoType);

            var currentSection = GetPropertyValue<SectionBase>(editInfoType, editInfoProperties, editInfo, "CurrentSection");
            var firstSection = GetPropertyValue<SectionBase>(editInfoType, editInfoProperties, editInfo, "FirstSection");
            var lastSection = GetPropertyValue<SectionBase>(editInfoType, editInfoProperties, editInfo, "LastSection");

            // With Left Shift held, tabbing goes backwards, so the first section is the end.
            var endSectionForNextTab = Keyboard.IsKeyDown(Key.LeftShift) ? firstSection : lastSection;

            if (currentSection != null
                && currentSection != endSectionForNextTab)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A double click on the timeline header moves one scale level: the upper half of the
        /// header zooms out and the lower half zooms in, keeping the date under the pointer in
        /// place. Any exception during this is swallowed.
        /// </summary>
        private void OnGanttDataGridMouseDoubleClick(object sender, MouseButtonEventArgs mouseEventArgs)
        {
            try
            {
                var ganttChartDataGrid = sender as ExtendedGanttChartDataGrid;
                if (ganttChartDataGrid == null || !ganttChartDataGrid.IsVisible)
                {
                    // Ignore double click event
                    return;
                }

                // With a 40 px header, y from 0 to 40 is accepted; y below 20 zooms out and y from
                // 20 zooms in.
                var headerHeight = (double)_ganttChartView.GetValue(GanttChartView.HeaderHeightProperty);
                var position = mouseEventArgs.GetPosition(ganttChartDataGrid._ganttChartView);
                if (position.Y < 0 || position.Y > headerHeight)
                {
                    // Exit minor scale type adjustment, required position not in header.
                    return;
                }
                if (position.X < 0 || position.X >= _ganttChartView.ActualWidth)
                {
                    // Exit minor scale type adjustment, required position not in time range.
                    return;
                }

                // The date under the pointer, taken before the scale changes so it can be scrolled
                // back under it.
                var zoomCenter = GetZoomCenter(ganttChartDataGrid, position);

                ganttChartDataGrid.AdjustScalesToMinorScaleType(position.Y < headerHeight / 2
                    ? ZoomDirection.Out
                    : ZoomDirection.In, (zoomCenter));

                // The new x of that date minus the pointer's x puts the same date back under the
                // pointer.
                _scrollViewer.ScrollToHorizontalOffset(ganttChartDataGrid._ganttChartView.GetPosition(zoomCenter) - position.X);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Wheel zoom by hour width, anchored at the pointer. It is then marked handled so the
        /// wheel does not also scroll the view.
        /// </summary>
        private void OnGanttDataGridPreviewMouseWheelZoomScales(object sender, MouseWheelEventArgs mouseEventArgs)
        {
            var ganttChartDataGrid = sender as ExtendedGanttChartDataGrid;
            if (ganttChartDataGrid == null)
            {
                return;
            }

            var position = mouseEventArgs.GetPosition(ganttChartDataGrid._ganttChartView);
            // Without Ctrl the wheel zooms only over the header band; with Ctrl only the
            // horizontal bounds below are checked.
            if ((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
            {
                // Only zoom scales when control button is pressed.
                if (position.Y < 0 || position.Y > (double)_ganttChartView.GetValue(GanttChartView.HeaderHeightProperty))
                {
                    // Ignore mouse wheel event
                    return;
                }
            }
            if (position.X < 0 || position.X >= _ganttChartView.ActualWidth)
            {
                // Ignore mouse wheel event
                return;
            }

            var zoomCenter = GetZoomCenter(ganttChartDataGrid, position);

            var oldHourWidth = ganttChartDataGrid.HourWidth;

            // The wheel delta scales the width proportionally, e.g. one notch of 120 makes it 18
            // percent wider.
            ganttChartDataGrid.SetHourWidth(mouseEventArgs.Delta);

            // When zooming out leaves 120 px or less to scroll, the page finish is moved further
            // out.
            if (_scrollViewer.ScrollableWidth <= 120 && mouseEventArgs.Delta < 0)
            {
                ReadjustScaleZoom();
            }
            // Only the Quarters and Years levels change their month captions with the hour width.
            if (CurrentMinorScaleType == MinorScaleType.Quarters || CurrentMinorScaleType == MinorScaleType.Years)
            {
                ChangeScaleCaptionAferZoom(ganttChartDataGrid, oldHourWidth);
            }
            _scrollViewer.ScrollToHorizontalOffset(ganttChartDataGrid._ganttChartView.GetPosition(zoomCenter) - position.X);

            mouseEventArgs.Handled = true;
        }

        /// <summary>
        /// Switches month header captions in the Quarters and Years scale sets when the hour width
        /// crosses 0.080 or 0.035. Crossing above 0.080 gives full month names; crossing down to
        /// 0.035 or below gives one letter per month; rising above 0.035 or falling to 0.080 or
        /// below gives abbreviated names. The branches are tried in order, so a jump from 0.09 to
        /// 0.03 takes the one-letter branch. Quarter headers are reformatted at the end whenever
        /// the level is Quarters.
        /// </summary>
        private void ChangeScaleCaptionAferZoom(ExtendedGanttChartDataGrid ganttChartDataGrid, double oldHourWidth)
        {
            var targetTscale = CurrentMinorScaleType == MinorScaleType.Quarters ? GanttChartScales.Quarters : GanttChartScales.Years;

            // E.g. an old width of 0.07 and a new width of 0.09 take this branch.
            if (oldHourWidth <= 0.080 && ganttChartDataGrid.HourWidth > 0.080)
            {
                if ((TryFindResourceByKey(targetTscale) is ScaleCollection scaleCollection))
                {
                    // The month scale is looked up in the resource's collection, and that
                    // collection is then set as Scales.
                    var currentScaleCollection = scaleCollection.ToList();
                    var currentScale = currentScaleCollection.FirstOrDefault(scale => scale.ScaleType == ScaleType.Month);
                    if (currentScale != null)
                    {
                        currentScale.HeaderContentFormat = TimeScaleTextFormat.MonthNameYear;
                    }

                    Scales = scaleCollection;
                }
            }
            else if (oldHourWidth > 0.035 && ganttChartDataGrid.HourWidth <= 0.035)
            {

                // Here the month captions of the scale set now shown are rewritten, and the
                // handler keeps later month intervals to one letter.
                if (TryFindResourceByKey(targetTscale) is ScaleCollection)
                {
                    var targetScale = Scales.FirstOrDefault(scale => scale.ScaleType == ScaleType.Month);
                    if (targetScale != null)
                    {
                        // Removing before adding keeps one subscription when this runs on every
                        // zoom step.
                        targetScale.Intervals.CollectionChanged -= MonthScaleIntervalsChangedHandler;
                        targetScale.Intervals.CollectionChanged += MonthScaleIntervalsChangedHandler;

                        foreach (var interval in targetScale.Intervals)
                        {
                            FormatMonthScaleInterval(interval);
                        }
                    }
                }
            }
            else if ((oldHourWidth <= 0.035 && ganttChartDataGrid.HourWidth > 0.035) || (oldHourWidth > 0.080 && ganttChartDataGrid.HourWidth <= 0.080))
            {
                // E.g. 0.09 to 0.07 or 0.03 to 0.04 land here.
                if (TryFindResourceByKey(targetTscale) is ScaleCollection targetScaleCollection)
                {
                    var targetCaleCollection = targetScaleCollection.ToList();
                    var targetScale = targetCaleCollection.FirstOrDefault(scale => scale.ScaleType == ScaleType.Month);
                    if (targetScale != null)
                    {
                        targetScale.HeaderContentFormat = TimeScaleTextFormat.MonthAbbreviatedNameYear;
                    }

                    Scales = targetScaleCollection;
                }
            }

            // Quarter headers are reformatted here because a new Scales collection brings
            // unformatted intervals.
            if (CurrentMinorScaleType == MinorScaleType.Quarters)
            {
                var quarterScale = Scales.FirstOrDefault(scale => scale.ScaleType == ScaleType.Quarter);
                if (quarterScale != null)
                {
                    quarterScale.Intervals.CollectionChanged -= QuarterScaleIntervalsChangedHandler;
                    quarterScale.Intervals.CollectionChanged += QuarterScaleIntervalsChangedHandler;

                    foreach (var interval in quarterScale.Intervals)
                    {
                        FormatQuarterScaleInterval(interval);
                    }
                }
            }
        }

        /// <summary>
        /// Looks in this element's resources and those of its ancestors first, then in application
        /// resources; returns null if neither has the key.
        /// </summary>
        private object TryFindResourceByKey(ComponentResourceKey resourceName)
        {
            var targetScales = TryFindResource(resourceName);
            if (targetScales == null)
            {
                targetScales = Application.Current.TryFindResource(resourceName);
            }
            return targetScales;
        }
        /// <summary>
        /// Readjusting the Zoom UI when change the Zoom level
        /// </summary>
        public void ReadjustScaleZoom()
        {
            // Lengthens the page by three times UpdateTimelinePageAmount; e.g. at the Months
            // level, 62 days gives 186 more days. An amount of exactly 365 days adds three
            // calendar years instead.
            var updateTimelinePageAmountDays = UpdateTimelinePageAmount.TotalDays;
            if (updateTimelinePageAmountDays == 365)
            {
                TimelinePageFinish = TimelinePageFinish.AddYears(3);
                return;
            }

            TimelinePageFinish = TimelinePageFinish.AddDays(updateTimelinePageAmountDays * 3);
        }

        /// <summary>
        /// Keeps HourWidth within the level's range after a resize, taking the chart view's current
        /// width as the value to clamp.
        /// </summary>
        private void OnGanttDataGridSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            var ganttDataGrid = sender as ExtendedGanttChartDataGrid;
            if (ganttDataGrid == null)
            {
                return;
            }
            ganttDataGrid.HourWidth = Math.Max(ganttDataGrid.MinHourWidth, Math.Min(ganttDataGrid.MaxHourWidth, _ganttChartView.HourWidth));
        }

        /// <summary>
        /// Runs when the bound page start or finish changes, so the visible end is recomputed for
        /// the new page.
        /// </summary>
        private static void OnSelectedTimeRangeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs earg)
        {
            var ganttDataGrid = sender as ExtendedGanttChartDataGrid;
            if (ganttDataGrid == null)
            {
                return;
            }
            ganttDataGrid.SetVisibleTimeRange();
        }

        private void OnViewPortSizeChanged(object sender, SizeChangedEventArgs mouseEventArgs)
        {
            var scrollViewer = sender as ScrollViewer;
            if (scrollViewer == null)
            {
                return;
            }
            SetVisibleTimeRange();
        }

        /// <summary>
        /// Skipped during a zoom operation, so scroll changes caused by rescaling do not recompute
        /// the visible end.
        /// </summary>
        private void OnScrollViewerScrollChanged(object sender, ScrollChangedEventArgs scrollChangedEvent)
        {
            var scrollViewer = sender as ScrollViewer;
            if (scrollViewer == null || ZoomOperationRunning)
            {
                return;
            }
            SetVisibleTimeRange();
        }

        /// <summary>
        /// A delta of 0 resets HourWidth to DefaultHourWidth. Otherwise the chart view's width
        /// changes by width × 1.2 × delta / 800 and is clamped to Min..Max: 0.2 with delta 120
        /// gives 0.236, with delta −120 gives 0.164.
        /// </summary>
        private void SetHourWidth(double delta)
        {
            if (delta == 0)
            {
                HourWidth = DefaultHourWidth;
                return;
            }

            double currentHourWidth = _ganttChartView.HourWidth;

            // A width of zero stays zero through the multiply and is lifted to MinHourWidth by the
            // clamp.
            double direction = currentHourWidth > 0 ? 1.2 : 2.4;
            currentHourWidth += currentHourWidth * direction * delta / 800;
            currentHourWidth = Math.Max(MinHourWidth, Math.Min(MaxHourWidth, currentHourWidth));

            // The width is not assigned when it is unchanged or when the clamped result is zero,
            // which can happen while MinHourWidth is 0.
            if (HourWidth != currentHourWidth && currentHourWidth > 0)
            {
                HourWidth = currentHourWidth;
            }
        }

        /// <summary>
        /// Picks the level one step coarser or finer from CurrentScales; at Years going out or at
        /// Days going in no step exists and nothing changes.
        /// </summary>
        private void AdjustScalesToMinorScaleType(ZoomDirection zoomDirection, DateTime zoomCenter)
        {
            var newMinorScaleType = CurrentMinorScaleType;
            if (zoomDirection == ZoomDirection.Out)
            {
                if (CurrentScales.Equals(GanttChartScales.Quarters))
                {
                    newMinorScaleType = MinorScaleType.Years;
                }
                else if (CurrentScales.Equals(GanttChartScales.Months))
                {
                    newMinorScaleType = MinorScaleType.Quarters;

                }
                else if (CurrentScales.Equals(GanttChartScales.Weeks))
                {
                    newMinorScaleType = MinorScaleType.Months;
                }
                else if (CurrentScales.Equals(GanttChartScales.Days))
                {
                    newMinorScaleType = MinorScaleType.Weeks;
                }
            }
            else if (CurrentScales.Equals(GanttChartScales.Years))
            {
                newMinorScaleType = MinorScaleType.Quarters;
            }
            else if (CurrentScales.Equals(GanttChartScales.Quarters))
            {
                newMinorScaleType = MinorScaleType.Months;
            }
            else if (CurrentScales.Equals(GanttChartScales.Months))
            {
                newMinorScaleType = MinorScaleType.Weeks;
            }
            else if (CurrentScales.Equals(GanttChartScales.Weeks))
            {
                newMinorScaleType = MinorScaleType.Days;
            }

            // Only an actual level change rebuilds scales and page, centered on the given date.
            if (newMinorScaleType != CurrentMinorScaleType)
            {
                SetScaleTypeSettings(newMinorScaleType, zoomCenter, 0);
            }
        }

        /// <summary>
        /// Switches to a scale level: sets its scales and hour width range, builds a page around
        /// the zoom center, applies the default or given hour width, then sets the page and formats
        /// headers. An hourWidth above zero replaces the level's default width.
        /// </summary>
        private void SetScaleTypeSettings(MinorScaleType newMinorScaleType, DateTime zoomCenter, double hourWidth)
        {
            // Starting from the current page means a level without a case keeps its page.
            DateTime timelinePageStart = TimelinePageStart;
            DateTime timelinePageFinish = TimelinePageFinish;

            // Raised before scales and page change so the scroll handler ignores the scroll
            // changes these cause.
            ZoomOperationRunning = true;

            // Set the respective scale and zoom ranges
            SetScalesAndZoomRanges(newMinorScaleType);

            switch (newMinorScaleType)
            {
                case MinorScaleType.Years:
                    // With dated items, the page covers every dated item plus one year before and two
                    // after, and always includes the zoom center.
                    if (Items.Any(item => item.Start != DateTime.MinValue && item.Finish != DateTime.MinValue))
                    {
                        // Items with an unset start or finish are left out.
                        var minStartDateTime = Items.Where(item => item.Start != DateTime.MinValue && item.Finish != DateTime.MinValue).Select(item => item.Start).Min();
                        var maxFinishDateTime = Items.Where(item => item.Start != DateTime.MinValue && item.Finish != DateTime.MinValue).Select(item => item.Finish).Max();

                        // E.g. items from month 3 of year N to month 8 of year N+1 with the center
                        // inside that span give a page from month 3 of year N−1 to month 8 of year
                        // N+3.
                        timelinePageStart = minStartDateTime > zoomCenter ? zoomCenter.AddYears(-1) : minStartDateTime.AddYears(-1);
                        timelinePageFinish = maxFinishDateTime < zoomCenter ? zoomCenter.AddYears(2) : maxFinishDateTime.AddYears(2);
                    }
                    else
                    {
                        // With no dated items the page spans three years each side of the center.
                        timelinePageStart = zoomCenter.AddYears(-3);
                        timelinePageFinish = zoomCenter.AddYears(3);
                    }
                    CurrentMinorScaleType = MinorScaleType.Years;
                    break;

                case MinorScaleType.Quarters:
                    // Quarters uses the same page rule as Years.
                    if (Items.Any(item => item.Start != DateTime.MinValue && item.Finish != DateTime.MinValue))
                    {
                        var minStartDateTime = Items.Where(item => item.Start != DateTime.MinValue && item.Finish != DateTime.MinValue).Select(item => item.Start).Min();
                        var maxFinishDateTime = Items.Where(item => item.Start != DateTime.MinValue && item.Finish != DateTime.MinValue).Select(item => item.Finish).Max();

                        timelinePageStart = minStartDateTime > zoomCenter ? zoomCenter.AddYears(-1) : minStartDateTime.AddYears(-1);
                        timelinePageFinish = maxFinishDateTime < zoomCenter ? zoomCenter.AddYears(2) : maxFinishDateTime.AddYears(2);
                    }
                    else
                    {
                        timelinePageStart = zoomCenter.AddYears(-3);
                        timelinePageFinish = zoomCenter.AddYears(3);
                    }
                    CurrentMinorScaleType = MinorScaleType.Quarters;
                    break;
                // Fixed windows around the center: 6 months each side for Months, 42 days (six
                // weeks) each side for Weeks, 7 days each side for Days.
                case MinorScaleType.Months:
                    timelinePageStart = zoomCenter.AddMonths(-6);
                    timelinePageFinish = zoomCenter.AddMonths(6);
                    CurrentMinorScaleType = MinorScaleType.Months;
                    break;
                case MinorScaleType.Weeks:
                    timelinePageStart = zoomCenter.AddDays(-42);
                    timelinePageFinish = zoomCenter.AddDays(42);
                    CurrentMinorScaleType = MinorScaleType.Weeks;
                    break;
                case MinorScaleType.Days:
                    timelinePageStart = zoomCenter.AddDays(-7);
                    timelinePageFinish = zoomCenter.AddDays(7);
                    CurrentMinorScaleType = MinorScaleType.Days;
                    break;
            }

            // Set after SetScalesAndZoomRanges so it replaces the level's default rather than
            // being overwritten by it.
            if (hourWidth > 0)
            {
                DefaultHourWidth = hourWidth;
            }

            SetHourWidth(0);

            // The page is assigned after the width so the bound range callbacks see the new scale.
            TimelinePageStart = timelinePageStart;
            TimelinePageFinish = timelinePageFinish;

            ZoomOperationRunning = false;

            // Headers are formatted last, once the page has produced its intervals.
            FormatScaleIntervals();
        }

        /// <summary>
        /// Sets default, minimum and maximum hour width for the level; e.g. Days allows 4 to 32
        /// with default 16, Years 0.005 to 1 with default 0.1. The scale set is switched
        /// afterwards.
        /// </summary>
        private void SetScalesAndZoomRanges(MinorScaleType newMinorScaleType)
        {
            // Set the variable that depends on the selected zoom directly.
            switch (newMinorScaleType)
            {
                case MinorScaleType.Years:
                    DefaultHourWidth = 0.1;
                    MinHourWidth = 0.005;
                    MaxHourWidth = 1;
                    break;
                case MinorScaleType.Quarters:
                    DefaultHourWidth = 0.15;
                    MinHourWidth = 0.025;
                    MaxHourWidth = 1;
                    break;
                case MinorScaleType.Months:
                    DefaultHourWidth = 0.175;
                    MinHourWidth = 0.1;
                    MaxHourWidth = 4;
                    break;
                case MinorScaleType.Weeks:
                    DefaultHourWidth = 1;
                    MinHourWidth = 0.5;
                    MaxHourWidth = 10;
                    break;
                case MinorScaleType.Days:
                    DefaultHourWidth = 16;
                    MinHourWidth = 4;
                    MaxHourWidth = 32;
                    break;
            }

            // Update scales.
            SetScalesIgnoringZoomRanges(newMinorScaleType);
        }

        /// <summary>
        /// Selects the scale resource, page growth amount and update interval for the level, and
        /// always records the level. The scale set, CurrentScales and the two amounts are only
        /// applied when the resource is found and differs from the current Scales.
        /// </summary>
        private void SetScalesIgnoringZoomRanges(MinorScaleType newMinorScaleType)
        {
            ComponentResourceKey targetScales = null;
            // Starting from the current values means an unmatched level keeps them.
            var updateTimelinePageAmount = UpdateTimelinePageAmount;
            var updateScaleInterval = UpdateScaleInterval;
            switch (newMinorScaleType)
            {
                case MinorScaleType.Years:
                    targetScales = GanttChartScales.Years;
                    updateTimelinePageAmount = TimeSpan.FromDays(180);
                    updateScaleInterval = TimeSpan.FromDays(7);
                    CurrentMinorScaleType = MinorScaleType.Years;
                    break;
                case MinorScaleType.Quarters:
                    targetScales = GanttChartScales.Quarters;
                    updateTimelinePageAmount = TimeSpan.FromDays(90);
                    updateScaleInterval = TimeSpan.FromDays(7);
                    CurrentMinorScaleType = MinorScaleType.Quarters;
                    break;
                case MinorScaleType.Months:
                    targetScales = GanttChartScales.Months;
                    updateTimelinePageAmount = TimeSpan.FromDays(62);
                    updateScaleInterval = TimeSpan.FromDays(1);
                    CurrentMinorScaleType = MinorScaleType.Months;
                    break;
                case MinorScaleType.Weeks:
                    targetScales = GanttChartScales.Weeks;
                    updateTimelinePageAmount = TimeSpan.FromDays(21);
                    updateScaleInterval = TimeSpan.FromHours(2);
                    CurrentMinorScaleType = MinorScaleType.Weeks;
                    break;
                case MinorScaleType.Days:
                    targetScales = GanttChartScales.Days;
                    updateTimelinePageAmount = TimeSpan.FromDays(3);
                    updateScaleInterval = TimeSpan.FromMinutes(15);
                    CurrentMinorScaleType = MinorScaleType.Days;
                    break;
            }

            if (targetScales == null)
            {
                return;
            }

            if (TryFindResourceByKey(targetScales) is ScaleCollection targetScaleCollection)
            {
                // Returning here also keeps the current page amount and interval.
                if (Scales.Equals(targetScaleCollection))
                {
                    return; // Scales are unchanged.
                }

                Scales = targetScaleCollection;
                CurrentScales = targetScales;
                UpdateTimelinePageAmount = updateTimelinePageAmount;
                UpdateScaleInterval = updateScaleInterval;
            }

        }

        /// <summary>
        /// Rewrites quarter headers as "Qn year" in any scale set that has a quarter scale, and
        /// week headers as week numbers only at the Weeks level. Each scale also gets a handler so
        /// intervals added later are formatted as well.
        /// </summary>
        private void FormatScaleIntervals()
        {
            // Format quarter scale intervals.
            var quarterScale = Scales.FirstOrDefault(scale => scale.ScaleType == ScaleType.Quarter);
            if (quarterScale != null)
            {
                // Removing before adding keeps one subscription across repeated calls.
                quarterScale.Intervals.CollectionChanged -= QuarterScaleIntervalsChangedHandler;
                quarterScale.Intervals.CollectionChanged += QuarterScaleIntervalsChangedHandler;

                foreach (var interval in quarterScale.Intervals)
                {
                    FormatQuarterScaleInterval(interval);
                }
            }

            if (CurrentMinorScaleType == MinorScaleType.Weeks)
            {
                // Format week scale intervals.
                var weekScale = Scales.FirstOrDefault(scale => scale.ScaleType == ScaleType.Week);
                if (weekScale != null)
                {
                    weekScale.Intervals.CollectionChanged -= WeekScaleIntervalsChangedHandler;
                    weekScale.Intervals.CollectionChanged += WeekScaleIntervalsChangedHandler;

                    foreach (var interval in weekScale.Intervals)
                    {
                        FormatWeekScaleInterval(interval);
                    }
                }
            }
        }

        /// <summary>
        /// Formats intervals as the chart adds them; only the first item of an add is formatted,
        /// and other changes are ignored.
        /// </summary>
        private void QuarterScaleIntervalsChangedHandler(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs changes)
        {
            if (changes.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                return;
            }

            var intervals = sender as System.Collections.ObjectModel.ObservableCollection<ScaleInterval>;
            if (intervals == null)
            {
                return;
            }

            // Format new interval
            FormatQuarterScaleInterval(intervals[changes.NewStartingIndex]);
        }

        /// <summary>
        /// Months 1–3 give Q1, 4–6 Q2, 7–9 Q3 and 10–12 Q4; an interval starting in month 5 gets
        /// "Q2" followed by its year.
        /// </summary>
        private void FormatQuarterScaleInterval(ScaleInterval interval)
        {
            // Get month of given interval start
            var quarterIdentifier = "";
            switch (interval.TimeInterval.Start.Month)
            {
                case 1:
                case 2:
                case 3:
                    quarterIdentifier = "Q1";
                    break;
                case 4:
                case 5:
                case 6:
                    quarterIdentifier = "Q2";
                    break;
                case 7:
                case 8:
                case 9:
                    quarterIdentifier = "Q3";
                    break;
                case 10:
                case 11:
                case 12:
                    quarterIdentifier = "Q4";
                    break;
            }
            interval.HeaderContent = String.Format("{0} {1}", quarterIdentifier, interval.TimeInterval.Start.Year);
        }

        private void WeekScaleIntervalsChangedHandler(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs changes)
        {
            if (changes.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                return;
            }

            var intervals = sender as System.Collections.ObjectModel.ObservableCollection<ScaleInterval>;
            if (intervals == null)
            {
                return;
            }

            // Format new interval
            FormatWeekScaleInterval(intervals[changes.NewStartingIndex]);
        }

        /// <summary>
        /// The header is the localized week abbreviation followed by the week number from
        /// GetWeekOfYear.
        /// </summary>
        private void FormatWeekScaleInterval(ScaleInterval interval)
        {
            // Get week of given interval start.
            var weekOfYear = GetWeekOfYear(interval.TimeInterval.Start);
            interval.HeaderContent = String.Format("{0} {1}", LocalizationManager.Instance.Localize("ProjectPlanGanttChartView_CalendarWeek_Abbreviation"), weekOfYear);
        }

        /// <summary>
        /// Week numbers with Monday as the first day and the first four-day week as week 1, using
        /// the invariant calendar. A result of 53 becomes 1 when the year's last day falls on a
        /// Monday, Tuesday or Wednesday, since that last partial week belongs to the next year's
        /// first week.
        /// </summary>
        private int GetWeekOfYear(DateTime date)
        {
            int week;
            var cultureInfo = CultureInfo.InvariantCulture;
            var ciIsoWeek = cultureInfo.Calendar.GetWeekOfYear(
                date,
                CalendarWeekRule.FirstFourDayWeek,
                DayOfWeek.Monday);

            if (ciIsoWeek == 53)
            {
                // If date is last day of the year and part of first week (after a GetWeekOfYear this is recognized as week 53)
                var lastDayOfTheYear = new DateTime(date.Year, 12, 31);

                var dayOfWeek = cultureInfo.Calendar.GetDayOfWeek(lastDayOfTheYear);

                if (dayOfWeek == DayOfWeek.Monday || dayOfWeek == DayOfWeek.Tuesday || dayOfWeek == DayOfWeek.Wednesday)
                {
                    // When Monday, Tuesday or Wenesday is last day of year - the week count correct (set to Calendar Week 1)
                    ciIsoWeek = 1;
                }
            }

            week = ciIsoWeek;

            return week;
        }

        /// <summary>
        /// Keeps month intervals added later at one letter, the same as FormatMonthScaleInterval.
        /// </summary>
        private void MonthScaleIntervalsChangedHandler(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs changes)
        {
            if (changes.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                return;
            }

            var intervals = sender as System.Collections.ObjectModel.ObservableCollection<ScaleInterval>;
            if (intervals == null)
            {
                return;
            }

            // Format new interval
            FormatMonthScaleInterval(intervals[changes.NewStartingIndex]);
        }

        /// <summary>
        /// Shortens the header to its first character, or uses the first letter of the culture's
        /// abbreviated month name when no header is set. A header that is already one letter stays
        /// the same, so repeated calls are harmless.
        /// </summary>
        private void FormatMonthScaleInterval(ScaleInterval interval)
        {

            if (interval.HeaderContent != null)
            {
                interval.HeaderContent = interval.HeaderContent.ToString()[0];
                return;
            }
            // Get month of given interval start
            interval.HeaderContent = interval.TimeInterval.Start.ToString("MMM")[0];
        }


        /// <summary>
        /// Converts an x in viewport coordinates to a date by adding the horizontal scroll offset;
        /// with offset 500 and x 200 it returns the date at content x 700.
        /// </summary>
        public DateTime GetZoomCenter(ExtendedGanttChartDataGrid ganttChartDataGrid, Point position)
        {
            var scrollX = _scrollViewer != null ? _scrollViewer.HorizontalOffset : 0;
            return ganttChartDataGrid._ganttChartView.GetDateTime(scrollX + position.X);
        }

        /// <summary>
        /// Sets VisibleTimeRangeEnd to the date at the viewport's right edge and extends the page
        /// finish when that date lies beyond it, so resizing or scrolling right keeps growing the
        /// page.
        /// </summary>
        private void SetVisibleTimeRange()
        {
            var scrollX = _scrollViewer != null ? _scrollViewer.HorizontalOffset : 0;
            if (_scrollViewer == null)
            {
                return;
            }

            var visibleTimeRange = _ganttChartView.GetDateTime(scrollX + _scrollViewer.ViewportWidth);
            VisibleTimeRangeEnd = visibleTimeRange;

            if (TimelinePageFinish < VisibleTimeRangeEnd)
            {
                TimelinePageFinish = VisibleTimeRangeEnd;
            }
        }

        /// <summary>
        /// Scrolls the given grid's viewer; does nothing before that grid's template is applied.
        /// </summary>
        public void ScrollToHorizontalOffset(ExtendedGanttChartDataGrid ganttChartDataGrid, double offset)
        {
            if (ganttChartDataGrid._scrollViewer == null)
            {
                return;
            }

            ganttChartDataGrid._scrollViewer.ScrollToHorizontalOffset(offset);
        }

        /// <summary>
        /// Sets the displayed position of the gantt chart executing the respective timescale setting.
        /// </summary>
        /// <param name="position">A position within the gantt chart, customarily a date time used for the zoom center.</param>
        /// <param name="relativePosition">The relative position of the time span between timeline start and finish. 0 = Start, 1 = Finish.</param>
        public void SetTimelinePosition(DateTime position, double relativePosition)
        {
            // Outside 0..1 the call throws before anything changes.
            if (relativePosition < 0 || relativePosition > 1)
            {
                throw new ArgumentOutOfRangeException("relativePosition", "The value has to be between 0.0 and 1.0.");
            }

            // The page length is kept; only its placement around the position changes.
            var totalTicks = TimelinePageFinish - TimelinePageStart;
            var timeOffset = GetTimeOffset();

            DateTime newTimelinePageStart;
            DateTime newTimelinePageFinish;
            var fractionOfTimelineTimeSpan = TimeSpan.FromTicks(Convert.ToInt64(totalTicks.Ticks * relativePosition));

            // At 0 the position is shown near the left edge, with a small margin from
            // GetTimeOffset, e.g. 7 days before it at the Months level. At Quarters and Years the
            // page instead starts on the first day of the month before the position's month, e.g.
            // month 4 for a position in month 5.
            if (relativePosition == 0)
            {
                if (CurrentMinorScaleType == MinorScaleType.Quarters || CurrentMinorScaleType == MinorScaleType.Years)
                {
                    // Set position to 1st of month for better readability.
                    newTimelinePageStart = new DateTime(position.Year, position.Month, 1).AddMonths(-1);
                }
                else
                {
                    newTimelinePageStart = position - timeOffset;
                }
                newTimelinePageFinish = newTimelinePageStart + totalTicks;

            }
            else if (relativePosition == 1)
            {
                if (CurrentMinorScaleType == MinorScaleType.Quarters || CurrentMinorScaleType == MinorScaleType.Years)
                {
                    // Set position to 1st of month for better readability.
                    newTimelinePageFinish = new DateTime(position.Year, position.Month, 1).AddMonths(1);
                }
                else
                {
                    newTimelinePageFinish = position + timeOffset;
                }
                newTimelinePageStart = newTimelinePageFinish - totalTicks;
            }
            else
            {
                // Between the ends the position sits at that fraction of the page; with a 100-day
                // page and 0.25 the page starts 25 days before it.
                newTimelinePageStart = position - fractionOfTimelineTimeSpan;
                newTimelinePageFinish = newTimelinePageStart + totalTicks;
            }

            // The page is reset only when its start actually moves.
            if (TimelinePageStart != newTimelinePageStart)
            {
                SetTimelinePage(newTimelinePageStart, newTimelinePageFinish);
            }

            // Scroll.
            if (_scrollViewer != null)
            {
                // Scrolls to the same fraction of the scrollable width, e.g. 0.5 scrolls to the
                // middle.
                _scrollViewer.ScrollToHorizontalOffset(_scrollViewer.ScrollableWidth * relativePosition);
            }
        }

        /// <summary>
        /// Margin left around the position by SetTimelinePosition for each level; 0 for any other
        /// value.
        /// </summary>
        private TimeSpan GetTimeOffset()
        {
            switch (CurrentMinorScaleType)
            {
                case MinorScaleType.Quarters:
                    return TimeSpan.FromDays(30);
                case MinorScaleType.Months:
                    return TimeSpan.FromDays(7);
                case MinorScaleType.Years:
                    return TimeSpan.FromDays(90);
                case MinorScaleType.Weeks:
                    return TimeSpan.FromDays(3);
                case MinorScaleType.Days:
                    return TimeSpan.FromHours(4);
            }

            return TimeSpan.Zero;
        }

        /// <summary>
        /// Fits the given range into a target width. It picks the level from minorScaleType, or
        /// from the range length when that is negative, sets that level's scales and range, then
        /// computes the hour width that fills the target. The width only grows unless
        /// alwaysUpdateHourWidth is set. Zoom limits are opened during the calculation and restored
        /// only if resetZoomBoundariesAfterwards is true; otherwise they stay at 0 and
        /// Int32.MaxValue for later zooming.
        /// </summary>
        public void AdjustZoomToFitTimeRange(DateTime timeRangeStart, DateTime timeRangeEnd, double ganttChartTargetWidth,
            bool resetZoomBoundariesAfterwards = true, bool waitForRenderCompletion = true, long minorScaleType = -1, bool alwaysUpdateHourWidth = false)
        {
            ZoomOperationRunning = true;
            // Captured before any change so the caption switch compares against the width in
            // effect on entry.
            var oldHourWidth = HourWidth;

            VisibleTimeRangeStart = timeRangeStart;
            VisibleTimeRangeEnd = timeRangeEnd;
            DisplayedTime = timeRangeStart;

            // Non-negative values are cast straight to the level enum.
            if (minorScaleType >= 0)
            {
                CurrentMinorScaleType = (MinorScaleType)minorScaleType;
            }
            else
            {
                CurrentMinorScaleType = GetDesiredMinorScaleTypeForTimeRange(timeRangeEnd - timeRangeStart);
            }

            // Set required scales and zoom ranges for minor scale type.
            SetScalesAndZoomRanges(CurrentMinorScaleType);

            // Backup zoom ranges.
            var oldMinHourWidth = MinHourWidth;
            var oldMaxHourWidth = MaxHourWidth;

            // Use unlimited zoom ranges.
            MinHourWidth = 0;
            // Opening the limits lets the computed width be applied even outside the level's usual
            // range.
            MaxHourWidth = Int32.MaxValue;

            // Adjust zoom, [waitForRenderCompletion = false] to increase performance (requires at least 100 ms)
            var requiredHourWidth = CalculateRequiredHourWidthToFillSize(ganttChartTargetWidth, waitForRenderCompletion);

            if (alwaysUpdateHourWidth)
            {
                HourWidth = requiredHourWidth;
            }
            else
            {
                // The current width is kept if it is already wider than required.
                HourWidth = Math.Max(HourWidth, requiredHourWidth);
            }

            ChangeScaleCaptionAferZoom(this, oldHourWidth);

            if (resetZoomBoundariesAfterwards)
            {
                // Restore zoom ranges
                MinHourWidth = oldMinHourWidth;
                MaxHourWidth = oldMaxHourWidth;
            }

            ZoomOperationRunning = false;
        }

        /// <summary>
        /// Chooses the level from the range length: up to 3 days Days, up to 30 Weeks, up to 150
        /// Months, up to 365 Quarters, longer Years; e.g. 45 days gives Months and 200 days gives
        /// Quarters.
        /// </summary>
        private MinorScaleType GetDesiredMinorScaleTypeForTimeRange(TimeSpan timeRange)
        {
            if (timeRange <= TimeSpan.FromDays(3))
            {
                return MinorScaleType.Days;
            }

            if (timeRange <= TimeSpan.FromDays(30))
            {
                return MinorScaleType.Weeks;
            }

            if (timeRange <= TimeSpan.FromDays(150))
            {
                return MinorScaleType.Months;
            }

            if (timeRange <= TimeSpan.FromDays(365))
            {
                return MinorScaleType.Quarters;
            }

            return MinorScaleType.Years;
        }

        /// <summary>
        /// Optionally lets pending higher-priority dispatcher work, such as layout, finish before
        /// measuring. Errors while waiting are ignored.
        /// </summary>
        public double CalculateRequiredHourWidthToFillSize(double targetWidth, bool waitForRenderCompletion)
        {
            if (waitForRenderCompletion)
            {
                try
                {
                    // Invoking an empty action at Background priority blocks until queued work of
                    // higher priority has run.
                    Application.Current.Dispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.Background);
                }
                catch
                {
                    // Ignored 
                }
            }

            return CalculateRequiredHourWidthToFillSize(targetWidth);
        }

        /// <summary>
        /// Returns the hour width that makes the whole grid fill targetWidth, assuming the chart's
        /// width scales linearly with hour width. Returns 0 when the grid or chart measures as zero
        /// width.
        /// </summary>
        public double CalculateRequiredHourWidthToFillSize(double targetWidth)
        {
            // Measuring with unlimited space makes DesiredSize report the natural full width
            // instead of the space on offer.
            Measure(new Size(double.PositiveInfinity,double.PositiveInfinity));

            if (DesiredSize.Width.Equals(0))
            {
                return 0;
            }
            var chartWidth = GanttChartView.DesiredSize.Width;
            // The part beside the chart is the larger of the measured remainder and the tree
            // grid's actual width plus 15 px.
            var otherWidth = Math.Max(DesiredSize.Width - chartWidth, DataTreeGrid.ActualWidth + 15);
            if (chartWidth.Equals(0))
            {
                return 0;
            }
            // E.g. target 1200, other part 400, chart 1600 at hour width 0.2: (1200 − 400) × 0.2 /
            // 1600 = 0.1.
            return Math.Max(targetWidth - otherWidth, MinChartWidth) * HourWidth / chartWidth;
        }
        
        /// <summary>
        /// Draws one page of the measured grid for export: the page at the given row and column
        /// when the grid is cut into pages of the target size, e.g. page (1, 2) of 500x400 pages
        /// shows the area from x 1000 and y 400.
        /// </summary>
        public Visual GetExportDrawingVisual(Size targetSize, int verticalPageIndex, int horizontalPageIndex)
        {
            // Page column selects x, page row selects y, each a whole multiple of the page size.
            var pageArea = new Rect(horizontalPageIndex * targetSize.Width, verticalPageIndex * targetSize.Height, targetSize.Width, targetSize.Height);
            var drawingVisual = new DrawingVisual();
            using (var drawingContext = drawingVisual.RenderOpen())
            {
                // An absolute viewbox in this control's coordinates with no stretch draws the area
                // at full scale, pinned to the top-left corner.
                var pageBrush = new VisualBrush(this)
                {
                    Viewbox = pageArea,
                    ViewboxUnits = BrushMappingMode.Absolute,
                    Stretch = Stretch.None,
                    AlignmentX = AlignmentX.Left,
                    AlignmentY = AlignmentY.Top
                };
                // The page is drawn at the origin with the page's size.
                drawingContext.DrawRectangle(pageBrush, null, new Rect(targetSize));
            }

            return drawingVisual;
        }

        /// <summary>
        /// Looks up a property by name on the type, including non-public instance properties, and
        /// returns its value as TType. Returns null when an input is null or the type has no
        /// properties.
        /// </summary>
        private TType GetPropertyValue<TType>(Type objectType, object objectTypeInstance, string propertyName)
            where TType : class
        {
            if (objectType == null || objectTypeInstance == null)
            {
                return null;
            }

            var objectTypeProperties = GetProperties(objectType);
            if (objectTypeProperties.Length == 0)
            {
                return null;
            }

            return GetPropertyValue<TType>(objectType, objectTypeProperties, objectTypeInstance, propertyName);
        }

        /// <summary>
        /// Returns null for any missing input, an empty name, an unknown property, or a value that
        /// is not a TType.
        /// </summary>
        private TType GetPropertyValue<TType>(Type objectType, PropertyInfo[] objectTypeProperties, object objectTypeInstance, string propertyName)
            where TType : class
        {
            if (objectType == null || objectTypeProperties == null || objectTypeInstance == null)
            {
                return null;
            }

            if (objectTypeProperties.Length == 0)
            {
                return null;
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                return null;
            }

            // If several properties share the name, the first in the array is used.
            var propertyInfo = Array.Find(objectTypeProperties, p => p.Name == propertyName);
            if (propertyInfo == null)
            {
                return null;
            }

            return propertyInfo.GetValue(objectTypeInstance, null) as TType;
        }

        /// <summary>
        /// Public and non-public instance properties; a null type gives an empty array.
        /// </summary>
        private PropertyInfo[] GetProperties(Type objectType)
        {
            if (objectType == null)
            {
                return new List<PropertyInfo>().ToArray();
            }

            return objectType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        /// <summary>
        /// While the grid is editing, commits the row when focus leaves a date editor or text box
        /// inside the tree grid. Focus moving from an editor to its own sections list or calendar,
        /// or from a sections list to the calendar or back to its own editor, stays inside the
        /// editor and is ignored. Sources that are neither editors, sections lists nor text boxes
        /// are ignored.
        /// </summary>
        public void CloseEditorOnPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs keyboardEventArgs)
        {
            if (!CustomizedViewTypeKeyDownExtension.GetIsEditing(this))
            {
                return;
            }

            var sourceVisual = keyboardEventArgs.OriginalSource as DependencyObject;
            if (sourceVisual == null)
            {
                return;
            }

            XamDateTimeEditor editor = null;
            var visual = sourceVisual as XamDateTimeEditor;
            // The editor itself lost focus; it must be in edit mode and focus must not be moving
            // into its sections or calendar.
            if (visual != null)
            {
                if (!visual.IsInEditMode)
                {
                    return;
                }

                if (keyboardEventArgs.NewFocus is SectionsList)
                {
                    return;
                }

                if (keyboardEventArgs.NewFocus is XamMonthCalendar)
                {
                    return;
                }

                editor = visual;
            }
            else
            {
                // A sections list lost focus; its templated parent is the editor to close.
                var sectionList = sourceVisual as SectionsList;
                if (sectionList != null)
                {
                    if (keyboardEventArgs.NewFocus is XamMonthCalendar)
                    {
                        return;
                    }

                    var parentEditor = sectionList.TemplatedParent as XamDateTimeEditor;
                    if (parentEditor == null || !parentEditor.IsInEditMode)
                    {
                        return;
                    }

                    if (parentEditor == keyboardEventArgs.NewFocus)
                    {
                        return;
                    }

                    editor = parentEditor;
                }
                else if (!(sourceVisual is TextBox))
                {
                    return;
                }
            }

            // Only editors inside a tree grid are committed.
            var dataTreeGrid = UiHelper.TryFindParent<DataTreeGrid>(sourceVisual);
            if (dataTreeGrid == null)
            {
                return;
            }

            // For a text box no editor is set, so only the row is committed.
            editor?.EndEditMode(true, true);
            dataTreeGrid.CommitEdit(DataGridEditingUnit.Row, exitEditingMode: true);
        }

        /// <summary>
        /// While the grid is editing, a left press outside any text box, date editor or sections
        /// list commits the tree grid row. Presses inside a date editor, or inside a text box in a
        /// grid cell, keep the edit open. The event's Source must be an instance of this grid.
        /// </summary>
        public void CloseEditorOnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            if (!CustomizedViewTypeKeyDownExtension.GetIsEditing(this))
            {
                return;
            }

            var sourceVisual = mouseButtonEventArgs.OriginalSource as FrameworkElement;
            if (sourceVisual == null)
            {
                return;
            }

            var ganttChartDataGrid = mouseButtonEventArgs.Source as ExtendedGanttChartDataGrid;
            if (ganttChartDataGrid == null)
            {
                return;
            }


            var source = mouseButtonEventArgs.OriginalSource;
            // A press directly on an editing element keeps the edit open.
            if (source is TextBox
                || source is XamDateTimeEditor
                || source is SectionsList)
            {
                return;
            }

            var dateTimeEditor = sourceVisual.TryFindParent<XamDateTimeEditor>();
            if (dateTimeEditor != null)
            {
                return;
            }

            // A text box outside any grid cell does not keep the edit open, so the row is still
            // committed.
            var textBox = sourceVisual.TryFindParent<TextBox>();
            if (textBox != null)
            {
                var gridCell = textBox.TryFindParent<DataGridCell>();
                if (gridCell != null)
                {
                    return;
                }
            }

            _dataTreeGrid?.CommitEdit(DataGridEditingUnit.Row, exitEditingMode: true);
        }
    }
}
