// Stand-in for DlhSoft's Gantt Chart Light Library for WPF (commercial, not served): the controls.
// Written from the project's callers: a tree grid of items, a chart that maps a timeline page onto pixels by an
// hour width and draws each task as a bar, and the control that puts both side by side. Drawing is kept plain.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DlhSoft.Windows.Controls
{
    public enum ScaleType
    {
        Years,
        Quarters,
        Months,
        Weeks,
        Days,
        Hours,
        Year,
        Quarter,
        Month,
        Week,
        Day,
        Hour
    }

    public enum TimeScaleTextFormat
    {
        Default,
        MonthNameYear,
        MonthAbbreviatedNameYear
    }

    /// <summary>One header band of the timeline.</summary>
    public class Scale : DependencyObject
    {
        public static readonly DependencyProperty ScaleTypeProperty = DependencyProperty.Register(
            "ScaleType", typeof(ScaleType), typeof(Scale), new PropertyMetadata(ScaleType.Month));
        public static readonly DependencyProperty HeaderContentFormatProperty = DependencyProperty.Register(
            "HeaderContentFormat", typeof(TimeScaleTextFormat), typeof(Scale), new PropertyMetadata(TimeScaleTextFormat.Default));

        public Scale()
        {
            Intervals = new ObservableCollection<ScaleInterval>();
        }

        public ScaleType ScaleType { get { return (ScaleType)GetValue(ScaleTypeProperty); } set { SetValue(ScaleTypeProperty, value); } }
        public TimeScaleTextFormat HeaderContentFormat { get { return (TimeScaleTextFormat)GetValue(HeaderContentFormatProperty); } set { SetValue(HeaderContentFormatProperty, value); } }
        public ObservableCollection<ScaleInterval> Intervals { get; private set; }
    }

    /// <summary>One interval of a scale, with the text shown in its header.</summary>
    public class ScaleInterval
    {
        public ScaleInterval(DateTime start, DateTime finish)
        {
            TimeInterval = new DlhSoft.Windows.Data.TimeInterval(start, finish);
        }

        public DlhSoft.Windows.Data.TimeInterval TimeInterval { get; private set; }

        public object HeaderContent { get; set; }
    }

    public class ScaleCollection : ObservableCollection<Scale>
    {
    }

    /// <summary>What dragging a thumb of a task bar changes; the project names the roles in two ways.</summary>
    public enum DragTaskThumbRole
    {
        Left,
        Center,
        Right,
        Completion,
        Start = Left,
        Move = Center,
        Complete = Completion
    }

    /// <summary>A handle on a task bar that moves its start, its finish or the whole task.</summary>
    public class DragTaskThumb : Thumb
    {
        public static readonly DependencyProperty RoleProperty = DependencyProperty.Register(
            "Role", typeof(DragTaskThumbRole), typeof(DragTaskThumb), new PropertyMetadata(DragTaskThumbRole.Center));

        public DragTaskThumbRole Role { get { return (DragTaskThumbRole)GetValue(RoleProperty); } set { SetValue(RoleProperty, value); } }
    }

    public class CreatingDependencyLineEventArgs : EventArgs
    {
        public CreatingDependencyLineEventArgs(GanttChartItem ganttChartItem, PredecessorItem predecessorItem)
        {
            GanttChartItem = ganttChartItem;
            PredecessorItem = predecessorItem;
        }

        /// <summary>The dependent item.</summary>
        public GanttChartItem GanttChartItem { get; private set; }

        public PredecessorItem PredecessorItem { get; private set; }

        public bool Cancel { get; set; }
    }

    /// <summary>Decides whether a dependency of <paramref name="dependentItem"/> on <paramref name="item"/> may be created.</summary>
    public delegate bool DependencyCreationValidator(GanttChartItem dependentItem, GanttChartItem item);

    /// <summary>A column of a <see cref="DataTreeGrid"/>.</summary>
    public class DataTreeGridColumn : DataGridTemplateColumn
    {
    }

    /// <summary>A data grid whose rows are <see cref="DataTreeGridItem"/>s; collapsed items hide their children.</summary>
    public class DataTreeGrid : DataGrid
    {
        private readonly ObservableCollection<DataTreeGridItem> treeItems = new ObservableCollection<DataTreeGridItem>();

        public DataTreeGrid()
        {
            AutoGenerateColumns = false;
            var view = CollectionViewSource.GetDefaultView(treeItems);
            view.Filter = item => IsShown((DataTreeGridItem)item);
            ItemsSource = view;
            treeItems.CollectionChanged += OnTreeItemsChanged;
        }

        /// <summary>All items, hidden ones included, in tree order.</summary>
        public ObservableCollection<DataTreeGridItem> TreeItems { get { return treeItems; } }

        private bool IsShown(DataTreeGridItem item)
        {
            if (item.IsHidden)
                return false;
            for (var parent = item.Parent; parent != null; parent = parent.Parent)
                if (!parent.IsExpanded)
                    return false;
            return true;
        }

        private void OnTreeItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (DataTreeGridItem item in e.OldItems)
                {
                    item.PropertyChanged -= OnItemPropertyChanged;
                    item.DataTreeGrid = null;
                }
            if (e.NewItems != null)
                foreach (DataTreeGridItem item in e.NewItems)
                {
                    item.DataTreeGrid = this;
                    item.PropertyChanged += OnItemPropertyChanged;
                }
        }

        private void OnItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsExpanded" || e.PropertyName == "IsHidden" || e.PropertyName == "Indentation")
                ((System.ComponentModel.ICollectionView)ItemsSource).Refresh();
        }
    }
}
