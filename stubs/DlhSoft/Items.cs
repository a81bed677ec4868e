// Stand-in for DlhSoft's Gantt Chart Light Library for WPF (commercial, not served): the item model.
// Written from the project's callers: tree items with indentation and expansion, Gantt tasks with start, finish,
// completion and predecessors, and the dependency between two tasks.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace DlhSoft.Windows.Controls
{
    /// <summary>One row of a <see cref="DataTreeGrid"/>: its level in the tree comes from its indentation.</summary>
    public class DataTreeGridItem : DependencyObject, INotifyPropertyChanged
    {
        public static readonly DependencyProperty ContentProperty = Register("Content", typeof(object), null);
        public static readonly DependencyProperty IndentationProperty = Register("Indentation", typeof(int), 0);
        public static readonly DependencyProperty IsExpandedProperty = Register("IsExpanded", typeof(bool), true);
        public static readonly DependencyProperty IsHiddenProperty = Register("IsHidden", typeof(bool), false);
        public static readonly DependencyProperty TagProperty = Register("Tag", typeof(object), null);

        public event PropertyChangedEventHandler PropertyChanged;

        protected static DependencyProperty Register(string name, Type type, object defaultValue)
        {
            return DependencyProperty.Register(name, type, typeof(DataTreeGridItem), new PropertyMetadata(defaultValue));
        }

        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
        public int Indentation { get { return (int)GetValue(IndentationProperty); } set { SetValue(IndentationProperty, Math.Max(0, value)); } }
        public bool IsExpanded { get { return (bool)GetValue(IsExpandedProperty); } set { SetValue(IsExpandedProperty, value); } }
        public bool IsHidden { get { return (bool)GetValue(IsHiddenProperty); } set { SetValue(IsHiddenProperty, value); } }
        public object Tag { get { return GetValue(TagProperty); } set { SetValue(TagProperty, value); } }

        /// <summary>The grid whose Items hold this item.</summary>
        public DataTreeGrid DataTreeGrid { get; internal set; }

        /// <summary>The nearest item above this one with a smaller indentation.</summary>
        public DataTreeGridItem Parent
        {
            get
            {
                var items = Owner;
                if (items == null)
                    return null;
                for (int i = items.IndexOf(this) - 1; i >= 0; i--)
                    if (items[i].Indentation < Indentation)
                        return items[i];
                return null;
            }
        }

        /// <summary>The items right under this one: those that follow it with exactly one more indentation, up to the next
        /// item that is not deeper than it.</summary>
        public System.Collections.Generic.IEnumerable<DataTreeGridItem> Children
        {
            get
            {
                var items = Owner;
                var children = new System.Collections.Generic.List<DataTreeGridItem>();
                if (items == null)
                    return children;
                for (int i = items.IndexOf(this) + 1; i < items.Count && items[i].Indentation > Indentation; i++)
                    if (items[i].Indentation == Indentation + 1)
                        children.Add(items[i]);
                return children;
            }
        }

        public bool HasChildren
        {
            get
            {
                var items = Owner;
                if (items == null)
                    return false;
                int next = items.IndexOf(this) + 1;
                return next > 0 && next < items.Count && items[next].Indentation > Indentation;
            }
        }

        public bool IsLeaf { get { return !HasChildren; } }

        public static readonly DependencyProperty ExpanderVisibilityProperty = Register("ExpanderVisibility", typeof(Visibility), Visibility.Visible);

        public Visibility ExpanderVisibility { get { return (Visibility)GetValue(ExpanderVisibilityProperty); } set { SetValue(ExpanderVisibilityProperty, value); } }

        /// <summary>The index of the item among the rows shown (-1 when it is not shown).</summary>
        public int ActualDisplayRowIndex
        {
            get { return DataTreeGrid != null ? DataTreeGrid.Items.IndexOf(this) : -1; }
        }

        internal virtual System.Collections.Generic.IList<DataTreeGridItem> Owner
        {
            get { return DataTreeGrid != null ? DataTreeGrid.TreeItems : null; }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            OnPropertyChanged(e.Property.Name);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>A task of a Gantt chart.</summary>
    public class GanttChartItem : DataTreeGridItem
    {
        public static readonly DependencyProperty StartProperty = Register("Start", typeof(DateTime), DateTime.Today);
        public static readonly DependencyProperty FinishProperty = Register("Finish", typeof(DateTime), DateTime.Today);
        public static readonly DependencyProperty CompletionProperty = Register("Completion", typeof(double), 0.0);
        public static readonly DependencyProperty IsMilestoneProperty = Register("IsMilestone", typeof(bool), false);
        /// <summary>
        /// IsParentSummarizationEnabled and IsSummaryEnabled are only stored. Nothing in this stub
        /// computes a parent's Start, Finish or Completion from its children, unlike the library,
        /// which summarizes parent tasks.
        /// </summary>
        public static readonly DependencyProperty IsParentSummarizationEnabledProperty = Register("IsParentSummarizationEnabled", typeof(bool), true);
        public static readonly DependencyProperty BarVisibilityProperty = Register("BarVisibility", typeof(Visibility), Visibility.Visible);
        public static readonly DependencyProperty BaselineStartProperty = Register("BaselineStart", typeof(DateTime?), null);
        public static readonly DependencyProperty BaselineFinishProperty = Register("BaselineFinish", typeof(DateTime?), null);
        public static readonly DependencyProperty AssignmentsContentProperty = Register("AssignmentsContent", typeof(object), null);
        public static readonly DependencyProperty IsSummaryEnabledProperty = Register("IsSummaryEnabled", typeof(bool), true);
        public static readonly DependencyProperty IsVirtualSummaryProperty = Register("IsVirtualSummary", typeof(bool), false);

        /// <summary>The tasks right under this one.</summary>
        public new System.Collections.Generic.IEnumerable<GanttChartItem> Children
        {
            get { return System.Linq.Enumerable.OfType<GanttChartItem>(base.Children); }
        }

        public GanttChartItem()
        {
            Predecessors = new PredecessorItemCollection();
        }

        /// <summary>Raised when Start or Finish changes.</summary>
        public event EventHandler TimingChanged;

        public DateTime Start { get { return (DateTime)GetValue(StartProperty); } set { SetValue(StartProperty, value); } }
        public DateTime Finish { get { return (DateTime)GetValue(FinishProperty); } set { SetValue(FinishProperty, value < Start ? Start : value); } }
        public double Completion { get { return (double)GetValue(CompletionProperty); } set { SetValue(CompletionProperty, Math.Max(0.0, Math.Min(1.0, value))); } }
        public bool IsMilestone { get { return (bool)GetValue(IsMilestoneProperty); } set { SetValue(IsMilestoneProperty, value); } }
        public bool IsParentSummarizationEnabled { get { return (bool)GetValue(IsParentSummarizationEnabledProperty); } set { SetValue(IsParentSummarizationEnabledProperty, value); } }
        public Visibility BarVisibility { get { return (Visibility)GetValue(BarVisibilityProperty); } set { SetValue(BarVisibilityProperty, value); } }

        public DateTime? BaselineStart { get { return (DateTime?)GetValue(BaselineStartProperty); } set { SetValue(BaselineStartProperty, value); } }
        public DateTime? BaselineFinish { get { return (DateTime?)GetValue(BaselineFinishProperty); } set { SetValue(BaselineFinishProperty, value); } }
        public object AssignmentsContent { get { return GetValue(AssignmentsContentProperty); } set { SetValue(AssignmentsContentProperty, value); } }

        /// <summary>Whether the item, having children, shows them summarized as one bar.</summary>
        public bool IsSummaryEnabled { get { return (bool)GetValue(IsSummaryEnabledProperty); } set { SetValue(IsSummaryEnabledProperty, value); } }

        /// <summary>Whether the item is shown as a summary although its children are not loaded.</summary>
        public bool IsVirtualSummary { get { return (bool)GetValue(IsVirtualSummaryProperty); } set { SetValue(IsVirtualSummaryProperty, value); } }

        public PredecessorItemCollection Predecessors
        {
            get { return predecessors; }
            set
            {
                predecessors = value ?? new PredecessorItemCollection();
                predecessors.Owner = this;
            }
        }

        private PredecessorItemCollection predecessors;

        /// <summary>The chart that shows this item.</summary>
        public GanttChartView GanttChartView { get; internal set; }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == StartProperty || e.Property == FinishProperty)
                TimingChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public enum DependencyType
    {
        Unknown,
        FinishStart,
        StartStart,
        FinishFinish,
        StartFinish
    }

    /// <summary>A dependency of the owning item on another item (its predecessor).</summary>
    public class PredecessorItem : DependencyObject, INotifyPropertyChanged
    {
        public static readonly DependencyProperty ItemProperty = DependencyProperty.Register(
            "Item", typeof(GanttChartItem), typeof(PredecessorItem), new PropertyMetadata(null));
        public static readonly DependencyProperty DependencyTypeProperty = DependencyProperty.Register(
            "DependencyType", typeof(DependencyType), typeof(PredecessorItem), new PropertyMetadata(DependencyType.FinishStart));
        public static readonly DependencyProperty TagProperty = DependencyProperty.Register(
            "Tag", typeof(object), typeof(PredecessorItem), new PropertyMetadata(null));
        /// <summary>
        /// Nothing in this stub computes these points, so the property stays null unless a caller
        /// sets it, unlike the library, which fills it when it lays out dependency lines.
        /// </summary>
        public static readonly DependencyProperty ComputedDependencyLinePointsProperty = DependencyProperty.Register(
            "ComputedDependencyLinePoints", typeof(PointCollection), typeof(PredecessorItem), new PropertyMetadata(null));

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The predecessor.</summary>
        public GanttChartItem Item { get { return (GanttChartItem)GetValue(ItemProperty); } set { SetValue(ItemProperty, value); } }
        public DependencyType DependencyType { get { return (DependencyType)GetValue(DependencyTypeProperty); } set { SetValue(DependencyTypeProperty, value); } }
        public object Tag { get { return GetValue(TagProperty); } set { SetValue(TagProperty, value); } }

        /// <summary>The item that depends on <see cref="Item"/>.</summary>
        public GanttChartItem DependentItem { get; internal set; }

        /// <summary>The points of the line drawn from the predecessor to the dependent item.</summary>
        public PointCollection ComputedDependencyLinePoints
        {
            get { return (PointCollection)GetValue(ComputedDependencyLinePointsProperty); }
            set { SetValue(ComputedDependencyLinePointsProperty, value); }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            OnPropertyChanged(e.Property.Name);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>The predecessors of one item; each added predecessor learns its dependent item.</summary>
    public class PredecessorItemCollection : ObservableCollection<PredecessorItem>
    {
        private GanttChartItem owner;

        internal GanttChartItem Owner
        {
            get { return owner; }
            set
            {
                owner = value;
                foreach (var item in this)
                    item.DependentItem = value;
            }
        }

        protected override void InsertItem(int index, PredecessorItem item)
        {
            item.DependentItem = owner;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, PredecessorItem item)
        {
            item.DependentItem = owner;
            base.SetItem(index, item);
        }
    }
}
