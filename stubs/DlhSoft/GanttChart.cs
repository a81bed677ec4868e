// Stand-in for DlhSoft's Gantt Chart Light Library for WPF (commercial, not served): the chart and the combined
// grid-and-chart control. Written from the project's callers. The chart maps the timeline page onto pixels through
// the hour width (pixels per hour) and draws each shown task as a plain bar; everything else is kept plain.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DlhSoft.Windows.Controls
{
    /// <summary>The chart part: a scrollable timeline page with one bar per task.</summary>
    public class GanttChartView : ItemsControl
    {
        /// <summary>The arguments of GanttChartDataGrid.CreatingDependencyLine, as the project also names them.</summary>
        public class CreatingDependencyLineEventArgs : DlhSoft.Windows.Controls.CreatingDependencyLineEventArgs
        {
            public CreatingDependencyLineEventArgs(GanttChartItem ganttChartItem, PredecessorItem predecessorItem)
                : base(ganttChartItem, predecessorItem)
            {
            }
        }

        public static readonly DependencyProperty HeaderHeightProperty = Register("HeaderHeight", typeof(double), 0.0);

        public static readonly DependencyProperty HourWidthProperty = Register("HourWidth", typeof(double), 2.5);
        public static readonly DependencyProperty TimelinePageStartProperty = Register("TimelinePageStart", typeof(DateTime), DateTime.Today.AddDays(-7));
        public static readonly DependencyProperty TimelinePageFinishProperty = Register("TimelinePageFinish", typeof(DateTime), DateTime.Today.AddDays(49));
        public static readonly DependencyProperty DisplayedTimeProperty = Register("DisplayedTime", typeof(DateTime), DateTime.Today);
        /// <summary>
        /// Scales defaults to null and nothing in this stub draws it, so the chart has no time
        /// scale header, unlike the library, which draws its header rows from Scales.
        /// </summary>
        public static readonly DependencyProperty ScalesProperty = Register("Scales", typeof(ScaleCollection), null);
        public static readonly DependencyProperty ItemHeightProperty = Register("ItemHeight", typeof(double), 22.0);

        private readonly Canvas canvas = new Canvas { Background = Brushes.Transparent };
        private IList<GanttChartItem> items;

        public GanttChartView() : this(new ObservableCollection<GanttChartItem>())
        {
        }

        internal GanttChartView(IList<GanttChartItem> items)
        {
            Build();
            SetItems(items);
        }

        internal void SetItems(IList<GanttChartItem> newItems)
        {
            var old = items as INotifyCollectionChanged;
            if (old != null)
                old.CollectionChanged -= OnItemsCollectionChanged;
            items = newItems ?? new ObservableCollection<GanttChartItem>();
            ItemsSource = items;
            var observable = items as INotifyCollectionChanged;
            if (observable != null)
                observable.CollectionChanged += OnItemsCollectionChanged;
            if (ScrollViewer != null)
                Redraw();
        }

        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Redraw();
        }

        private void Build()
        {
            // The chart draws itself (below), so the item control's template is not used.
            Template = null;
            ScrollViewer = new ScrollViewer
            {
                HorizontalScrollBarVisibility = ScrollBarVisibility.Visible,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Content = canvas
            };
            ScrollViewer.ScrollChanged += (s, e) => SetCurrentValue(DisplayedTimeProperty, GetDateTime(ScrollViewer.HorizontalOffset));
            AddVisualChild(ScrollViewer);
        }

        private static DependencyProperty Register(string name, Type type, object defaultValue)
        {
            return DependencyProperty.Register(name, type, typeof(GanttChartView),
                new FrameworkPropertyMetadata(defaultValue, (d, e) => (d as GanttChartView)?.OnTimelineChanged(e)));
        }

        public ScrollViewer ScrollViewer { get; private set; }

        public new IList<GanttChartItem> Items { get { return items; } }

        public double HourWidth { get { return (double)GetValue(HourWidthProperty); } set { SetValue(HourWidthProperty, value); } }
        public DateTime TimelinePageStart { get { return (DateTime)GetValue(TimelinePageStartProperty); } set { SetValue(TimelinePageStartProperty, value); } }
        public DateTime TimelinePageFinish { get { return (DateTime)GetValue(TimelinePageFinishProperty); } set { SetValue(TimelinePageFinishProperty, value); } }
        public DateTime DisplayedTime { get { return (DateTime)GetValue(DisplayedTimeProperty); } set { SetValue(DisplayedTimeProperty, value); } }
        public ScaleCollection Scales { get { return (ScaleCollection)GetValue(ScalesProperty); } set { SetValue(ScalesProperty, value); } }
        public double ItemHeight { get { return (double)GetValue(ItemHeightProperty); } set { SetValue(ItemHeightProperty, value); } }

        /// <summary>The horizontal position of a time on the timeline page.</summary>
        public double GetPosition(DateTime dateTime)
        {
            return (dateTime - TimelinePageStart).TotalHours * HourWidth;
        }

        /// <summary>The time at a horizontal position on the timeline page.</summary>
        public DateTime GetDateTime(double position)
        {
            if (HourWidth <= 0)
                return TimelinePageStart;
            var ticks = TimelinePageStart.Ticks + (long)(position / HourWidth * TimeSpan.TicksPerHour);
            return new DateTime(Math.Max(DateTime.MinValue.Ticks, Math.Min(DateTime.MaxValue.Ticks, ticks)));
        }

        /// <summary>Sets the timeline page to the given range.</summary>
        public void SetTimelinePage(DateTime start, DateTime finish)
        {
            if (finish < start)
                throw new ArgumentException("The page must not finish before it starts.");
            TimelinePageStart = start;
            TimelinePageFinish = finish;
        }

        private void OnTimelineChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == DisplayedTimeProperty)
            {
                var offset = GetPosition((DateTime)e.NewValue);
                if (Math.Abs(offset - ScrollViewer.HorizontalOffset) > 0.5)
                    ScrollViewer.ScrollToHorizontalOffset(offset);
                return;
            }
            Redraw();
        }

        /// <summary>Draws one bar per shown task, from its start to its finish, the completed part darker.</summary>
        internal void Redraw()
        {
            canvas.Children.Clear();
            canvas.Width = Math.Max(0, GetPosition(TimelinePageFinish));
            // Rows are filtered only by IsHidden and BarVisibility, so the children of a collapsed
            // item still get bars here. Summary items get the same plain bar from their own Start
            // and Finish. No baseline bars or dependency lines are drawn. The library hides the
            // rows of collapsed items and draws summary, baseline and dependency shapes.
            var shown = items.Where(i => !i.IsHidden && i.BarVisibility == Visibility.Visible).ToList();
            canvas.Height = shown.Count * ItemHeight;
            for (int row = 0; row < shown.Count; row++)
            {
                var item = shown[row];
                item.GanttChartView = this;
                double left = GetPosition(item.Start);
                double width = Math.Max(item.IsMilestone ? ItemHeight / 2 : 1, GetPosition(item.Finish) - left);
                var bar = new Rectangle { Width = width, Height = ItemHeight / 2, Fill = Brushes.SteelBlue, DataContext = item };
                var done = new Rectangle { Width = width * item.Completion, Height = ItemHeight / 2, Fill = Brushes.Navy, DataContext = item };
                foreach (var rectangle in new[] { bar, done })
                {
                    Canvas.SetLeft(rectangle, left);
                    Canvas.SetTop(rectangle, row * ItemHeight + ItemHeight / 4);
                    canvas.Children.Add(rectangle);
                }
            }
        }

        protected override int VisualChildrenCount { get { return 1; } }

        protected override Visual GetVisualChild(int index)
        {
            return ScrollViewer;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            ScrollViewer.Measure(constraint);
            return ScrollViewer.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            ScrollViewer.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }
    }

    /// <summary>The tree grid of tasks and their Gantt chart side by side (its content, under the template's content presenter).</summary>
    public class GanttChartDataGrid : ContentControl
    {
        public static readonly DependencyProperty HourWidthProperty = GanttChartView.HourWidthProperty.AddOwner(typeof(GanttChartDataGrid));
        public static readonly DependencyProperty TimelinePageStartProperty = GanttChartView.TimelinePageStartProperty.AddOwner(typeof(GanttChartDataGrid));
        public static readonly DependencyProperty TimelinePageFinishProperty = GanttChartView.TimelinePageFinishProperty.AddOwner(typeof(GanttChartDataGrid));
        public static readonly DependencyProperty DisplayedTimeProperty = GanttChartView.DisplayedTimeProperty.AddOwner(typeof(GanttChartDataGrid));
        public static readonly DependencyProperty ScalesProperty = GanttChartView.ScalesProperty.AddOwner(typeof(GanttChartDataGrid));

        private readonly Grid root = new Grid();
        private ObservableCollection<GanttChartItem> items;
        private int updateLevel;

        public GanttChartDataGrid()
        {
            DataTreeGrid = new DataTreeGrid();
            GanttChartView = new GanttChartView(null);
            foreach (var property in new[] { HourWidthProperty, TimelinePageStartProperty, TimelinePageFinishProperty, DisplayedTimeProperty, ScalesProperty })
                GanttChartView.SetBinding(property, new System.Windows.Data.Binding(property.Name) { Source = this, Mode = System.Windows.Data.BindingMode.TwoWay });
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            var splitter = new GridSplitter { Width = 4, HorizontalAlignment = HorizontalAlignment.Stretch };
            Grid.SetColumn(splitter, 1);
            Grid.SetColumn(GanttChartView, 2);
            root.Children.Add(DataTreeGrid);
            root.Children.Add(splitter);
            root.Children.Add(GanttChartView);
            Content = root;
            // The working week and day settings are only stored, and nothing in this stub
            // schedules or draws by them, whereas the library bases its working-time computations
            // on them.
            WorkingWeekStart = DayOfWeek.Monday;
            WorkingDayStart = new DlhSoft.Windows.Data.TimeOfDay(TimeSpan.FromHours(8));
            WorkingDayFinish = new DlhSoft.Windows.Data.TimeOfDay(TimeSpan.FromHours(16));
            VisibleDayStart = DlhSoft.Windows.Data.TimeOfDay.MinValue;
            VisibleDayFinish = DlhSoft.Windows.Data.TimeOfDay.MaxValue;
            Items = new ObservableCollection<GanttChartItem>();
        }

        /// <summary>Raised before a dependency line drawn by the user becomes a predecessor (drawing lines is not part of
        /// this stand-in, so it is not raised here).</summary>
        public event EventHandler<GanttChartView.CreatingDependencyLineEventArgs> CreatingDependencyLine;

        /// <summary>Raised when a property of one of the items changes; the sender is the item.</summary>
        public event System.ComponentModel.PropertyChangedEventHandler ItemPropertyChanged;

        public event EventHandler<DataGridRowEventArgs> LoadingRow { add { DataTreeGrid.LoadingRow += value; } remove { DataTreeGrid.LoadingRow -= value; } }
        public event EventHandler<DataGridRowEventArgs> UnloadingRow { add { DataTreeGrid.UnloadingRow += value; } remove { DataTreeGrid.UnloadingRow -= value; } }
        public event EventHandler<DataGridRowEditEndingEventArgs> RowEditEnding { add { DataTreeGrid.RowEditEnding += value; } remove { DataTreeGrid.RowEditEnding -= value; } }
        public event EventHandler<DataGridCellEditEndingEventArgs> CellEditEnding { add { DataTreeGrid.CellEditEnding += value; } remove { DataTreeGrid.CellEditEnding -= value; } }
        public event EventHandler<DataGridBeginningEditEventArgs> BeginningEdit { add { DataTreeGrid.BeginningEdit += value; } remove { DataTreeGrid.BeginningEdit -= value; } }
        public event EventHandler<EventArgs> CurrentCellChanged { add { DataTreeGrid.CurrentCellChanged += value; } remove { DataTreeGrid.CurrentCellChanged -= value; } }

        public DataTreeGrid DataTreeGrid { get; private set; }
        public GanttChartView GanttChartView { get; private set; }

        /// <summary>The tasks, in tree order.</summary>
        public ObservableCollection<GanttChartItem> Items
        {
            get { return items; }
            set
            {
                if (items != null)
                {
                    items.CollectionChanged -= OnItemsChanged;
                    foreach (var item in items)
                        item.PropertyChanged -= OnItemPropertyChanged;
                }
                items = value;
                DataTreeGrid.TreeItems.Clear();
                GanttChartView.SetItems(items);
                if (items == null)
                    return;
                items.CollectionChanged += OnItemsChanged;
                foreach (var item in items)
                {
                    DataTreeGrid.TreeItems.Add(item);
                    item.PropertyChanged += OnItemPropertyChanged;
                }
            }
        }

        public ObservableCollection<DataGridColumn> Columns { get { return DataTreeGrid.Columns; } }
        public GanttChartItem SelectedItem { get { return DataTreeGrid.SelectedItem as GanttChartItem; } set { DataTreeGrid.SelectedItem = value; } }
        public List<GanttChartItem> SelectedItems { get { return DataTreeGrid.SelectedItems.OfType<GanttChartItem>().ToList(); } }
        public object SelectedValue { get { return DataTreeGrid.SelectedValue; } set { DataTreeGrid.SelectedValue = value; } }
        public object CurrentItem { get { return DataTreeGrid.CurrentItem; } set { DataTreeGrid.CurrentItem = value; } }
        public DataGridCellInfo CurrentCell { get { return DataTreeGrid.CurrentCell; } set { DataTreeGrid.CurrentCell = value; } }
        public DataGridColumn CurrentColumn { get { return DataTreeGrid.CurrentColumn; } set { DataTreeGrid.CurrentColumn = value; } }

        public double HourWidth { get { return (double)GetValue(HourWidthProperty); } set { SetValue(HourWidthProperty, value); } }
        public DateTime TimelinePageStart { get { return (DateTime)GetValue(TimelinePageStartProperty); } set { SetValue(TimelinePageStartProperty, value); } }
        public DateTime TimelinePageFinish { get { return (DateTime)GetValue(TimelinePageFinishProperty); } set { SetValue(TimelinePageFinishProperty, value); } }
        public DateTime DisplayedTime { get { return (DateTime)GetValue(DisplayedTimeProperty); } set { SetValue(DisplayedTimeProperty, value); } }
        public ScaleCollection Scales { get { return (ScaleCollection)GetValue(ScalesProperty); } set { SetValue(ScalesProperty, value); } }

        public DayOfWeek WorkingWeekStart { get; set; }
        public DlhSoft.Windows.Data.TimeOfDay WorkingDayStart { get; set; }
        public DlhSoft.Windows.Data.TimeOfDay WorkingDayFinish { get; set; }
        public DlhSoft.Windows.Data.TimeOfDay VisibleDayStart { get; set; }
        public DlhSoft.Windows.Data.TimeOfDay VisibleDayFinish { get; set; }

        /// <summary>Whether a milestone stands at the end of its day rather than at its start.</summary>
        public bool AreMilestonesFinishTimes { get; set; }

        /// <summary>The step to which dragged times are rounded.</summary>
        public TimeSpan UpdateScaleInterval { get; set; }

        /// <summary>By how much the timeline page grows when the user scrolls past its end.</summary>
        public TimeSpan UpdateTimelinePageAmount { get; set; }

        /// <summary>
        /// The validator is never called, and AreMilestonesFinishTimes, UpdateScaleInterval and
        /// UpdateTimelinePageAmount are only stored. The stub has no bar dragging, and it never
        /// grows the timeline page on scrolling. Setting these properties therefore has no effect
        /// here, unlike in the library.
        /// </summary>
        public DependencyCreationValidator DependencyCreationValidator { get; set; }

        public void SetTimelinePage(DateTime start, DateTime finish)
        {
            GanttChartView.SetTimelinePage(start, finish);
        }

        public void ScrollIntoView(object item)
        {
            DataTreeGrid.ScrollIntoView(item);
        }

        public void ScrollIntoView(object item, DataGridColumn column)
        {
            DataTreeGrid.ScrollIntoView(item, column);
        }

        /// <summary>The items at the top level of the tree.</summary>
        public IEnumerable<GanttChartItem> GetRoots()
        {
            return items == null ? Enumerable.Empty<GanttChartItem>() : items.Where(item => item.Indentation == 0).ToList();
        }

        /// <summary>Suspends redrawing while many items change; calls nest.</summary>
        public void BeginUpdateItems()
        {
            updateLevel++;
        }

        public void EndUpdateItems()
        {
            if (updateLevel > 0 && --updateLevel == 0)
                GanttChartView.Redraw();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var tree = DataTreeGrid.TreeItems;
            if (e.OldItems != null)
                foreach (GanttChartItem item in e.OldItems)
                    item.PropertyChanged -= OnItemPropertyChanged;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    for (int i = 0; i < e.NewItems.Count; i++)
                        tree.Insert(e.NewStartingIndex + i, (GanttChartItem)e.NewItems[i]);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (GanttChartItem item in e.OldItems)
                        tree.Remove(item);
                    break;
                default:
                    tree.Clear();
                    foreach (var item in items)
                        tree.Add(item);
                    break;
            }
            if (e.NewItems != null)
                foreach (GanttChartItem item in e.NewItems)
                    item.PropertyChanged += OnItemPropertyChanged;
        }

        private void OnItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ItemPropertyChanged?.Invoke(sender, e);
            if (updateLevel == 0)
                GanttChartView.Redraw();
        }
    }
}
