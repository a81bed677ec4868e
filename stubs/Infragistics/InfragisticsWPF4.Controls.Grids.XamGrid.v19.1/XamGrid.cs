// Stand-in for Infragistics' XamGrid (InfragisticsWPF4.Controls.Grids.XamGrid.v19.1), written from the
// project's callers: a plain WPF ItemsControl that shows its items, keeps one Row per item with one
// Cell per data column, and raises the editing, sorting, grouping and column events the views handle.
// No grid rendering engine is rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Controls.Grids.Primitives;

[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Grids")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Grids.Primitives")]

namespace Infragistics.Controls.Grids
{
    /// <summary>The grid: its items become rows, its columns cells.</summary>
    public class XamGrid : ItemsControl
    {
        public static readonly DependencyProperty ColumnLayoutHeaderVisibilityProperty = DependencyProperty.Register(
            nameof(ColumnLayoutHeaderVisibility), typeof(ColumnLayoutHeaderVisibility), typeof(XamGrid),
            new PropertyMetadata(ColumnLayoutHeaderVisibility.Always));
        public static readonly DependencyProperty AutoGenerateColumnsProperty = DependencyProperty.Register(
            nameof(AutoGenerateColumns), typeof(bool), typeof(XamGrid), new PropertyMetadata(true));
        public static readonly DependencyProperty RowHeightProperty = DependencyProperty.Register(
            nameof(RowHeight), typeof(RowHeight), typeof(XamGrid), new PropertyMetadata(RowHeight.SizeToLargestCell));
        public static readonly DependencyProperty SelectedItemsSourceProperty = DependencyProperty.Register(
            nameof(SelectedItemsSource), typeof(IList), typeof(XamGrid));
        public static readonly DependencyProperty CellStyleProperty = DependencyProperty.Register(
            nameof(CellStyle), typeof(Style), typeof(XamGrid));

        private CellBase activeCell;

        public XamGrid()
        {
            Columns = new ColumnBaseCollection(null);
            Rows = new RowCollection();
            GroupBySettings = new GroupBySettings();
            SortingSettings = new SortingSettings();
            FilteringSettings = new FilteringSettings();
            SelectionSettings = new SelectionSettings();
            Columns.CollectionChanged += (s, e) => InvalidateData();
        }

        public ColumnBaseCollection Columns { get; }
        public RowCollection Rows { get; }
        public GroupBySettings GroupBySettings { get; set; }
        public SortingSettings SortingSettings { get; set; }
        public FilteringSettings FilteringSettings { get; set; }
        public SelectionSettings SelectionSettings { get; set; }

        public ColumnLayoutHeaderVisibility ColumnLayoutHeaderVisibility
        {
            get => (ColumnLayoutHeaderVisibility)GetValue(ColumnLayoutHeaderVisibilityProperty);
            set => SetValue(ColumnLayoutHeaderVisibilityProperty, value);
        }

        public bool AutoGenerateColumns
        {
            get => (bool)GetValue(AutoGenerateColumnsProperty);
            set => SetValue(AutoGenerateColumnsProperty, value);
        }

        public RowHeight RowHeight
        {
            get => (RowHeight)GetValue(RowHeightProperty);
            set => SetValue(RowHeightProperty, value);
        }

        public IList SelectedItemsSource
        {
            get => (IList)GetValue(SelectedItemsSourceProperty);
            set => SetValue(SelectedItemsSourceProperty, value);
        }

        public Style CellStyle
        {
            get => (Style)GetValue(CellStyleProperty);
            set => SetValue(CellStyleProperty, value);
        }

        /// <summary>The cell with the focus; changing it raises ActiveCellChanging (cancellable) and ActiveCellChanged.</summary>
        public CellBase ActiveCell
        {
            get => activeCell;
            set
            {
                if (ReferenceEquals(activeCell, value)) return;
                var changing = new ActiveCellChangingEventArgs { NewActiveCell = value, PreviousActiveCell = activeCell };
                ActiveCellChanging?.Invoke(this, changing);
                if (changing.Cancel) return;
                var previous = activeCell;
                activeCell = value;
                if (previous != null)
                {
                    previous.ActiveCellCleared -= OnActiveCellCleared;
                    previous.IsActive = false;
                }
                if (value != null)
                {
                    value.IsActive = true;
                    value.ActiveCellCleared += OnActiveCellCleared;
                }
                ActiveCellChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnActiveCellCleared(object sender, EventArgs e)
        {
            if (ReferenceEquals(sender, activeCell)) ActiveCell = null;
        }

        /// <summary>The data item of the active cell's row; set, the first cell of the item's row becomes active (null clears).</summary>
        public object ActiveItem
        {
            get => activeCell?.Row?.Data;
            set
            {
                var row = value == null ? null : Rows.FirstOrDefault(r => Equals(r.Data, value));
                ActiveCell = row?.Cells.FirstOrDefault();
            }
        }

        public event EventHandler<CancellableRowExpansionChangedEventArgs> RowExpansionChanging;
        public event EventHandler<RowExpansionChangedEventArgs> RowExpansionChanged;
        public event EventHandler<BeginEditingCellEventArgs> CellEnteringEditMode;
        public event EventHandler<EditingCellEventArgs> CellEnteredEditMode;
        public event EventHandler<ExitEditingCellEventArgs> CellExitingEditMode;
        public event EventHandler<CellExitedEditingEventArgs> CellExitedEditMode;
        public event EventHandler<ColumnResizedEventArgs> ColumnResized;
        public event EventHandler<ColumnLayoutAssignedEventArgs> ColumnLayoutAssigned;
        public event EventHandler<CellControlAttachedEventArgs> CellControlAttached;
        public event EventHandler<SortingCancellableEventArgs> ColumnSorting;
        public event EventHandler<SortedColumnEventArgs> ColumnSorted;
        public event EventHandler<EventArgs> ActiveCellChanged;
        public event EventHandler<ActiveCellChangingEventArgs> ActiveCellChanging;
        public event EventHandler<InitializeRowEventArgs> InitializeRow;
        public event EventHandler<GroupByCollectionChangedEventArgs> GroupByCollectionChanged;
        public event EventHandler<SelectionCollectionChangedEventArgs<SelectedRowsCollection>> SelectedRowsCollectionChanged;
        public event EventHandler<CellClickedEventArgs> CellDoubleClicked;
        public event EventHandler<CancellableFilteringEventArgs> Filtering;

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            if (oldValue is INotifyCollectionChanged oldObservable) oldObservable.CollectionChanged -= OnSourceChanged;
            if (newValue is INotifyCollectionChanged newObservable) newObservable.CollectionChanged += OnSourceChanged;
            InvalidateData();
        }

        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e) => InvalidateData();

        /// <summary>Builds the rows again from the items: one Row per item, its cells per data column.</summary>
        public void InvalidateData() => InvalidateData(true);

        public void InvalidateData(bool resetScrollPosition)
        {
            var previous = Rows.ToDictionary(r => r.Data ?? r, r => r, ReferenceEqualityComparer.Instance);
            if (AutoGenerateColumns && Columns.Count == 0 && ItemsSource != null)
            {
                var first = ItemsSource.Cast<object>().FirstOrDefault();
                if (first != null)
                    foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(first))
                        Columns.Add(new Column { Key = property.Name });
            }
            var rows = new List<Row>();
            int index = 0;
            foreach (var item in (IEnumerable)ItemsSource ?? Items)
            {
                if (item != null && previous.TryGetValue(item, out var existing))
                {
                    existing.Index = index++;
                    rows.Add(existing);
                    continue;
                }
                var row = new Row(index++, Rows.Manager, item, Columns);
                rows.Add(row);
                InitializeRow?.Invoke(this, new InitializeRowEventArgs { Row = row });
            }
            Rows.Reset(rows);
            if (activeCell != null && !rows.Contains(activeCell.Row)) activeCell = null;
        }

        /// <summary>Makes the cell active and puts it in edit mode, when the events let it.</summary>
        public bool EnterEditMode(CellBase cellBase)
        {
            if (!(cellBase is Cell cell) || cell.IsEditing) return false;
            var entering = new BeginEditingCellEventArgs { Cell = cell };
            CellEnteringEditMode?.Invoke(this, entering);
            if (entering.Cancel) return false;
            ActiveCell = cell;
            cell.IsEditing = true;
            CellEnteredEditMode?.Invoke(this, new EditingCellEventArgs { Cell = cell, Editor = cell.Control?.Content as FrameworkElement });
            return true;
        }

        public bool ExitEditMode(bool cancel)
        {
            if (!(activeCell is Cell cell) || !cell.IsEditing) return true;
            var exiting = new ExitEditingCellEventArgs { Cell = cell, EditingCanceled = cancel, Editor = cell.Control?.Content as FrameworkElement };
            CellExitingEditMode?.Invoke(this, exiting);
            if (exiting.Cancel) return false;
            cell.IsEditing = false;
            CellExitedEditMode?.Invoke(this, new CellExitedEditingEventArgs { Cell = cell });
            return true;
        }

        public void ScrollCellIntoView(CellBase cell) => cell?.Control?.BringIntoView();

        /// <summary>Sorts by the column: raises ColumnSorting, sets its direction and ColumnSorted.</summary>
        protected internal void SortColumn(Column column, SortDirection direction)
        {
            var sorting = new SortingCancellableEventArgs { Column = column, NewSortDirection = direction, PreviousSortDirection = column.IsSorted };
            ColumnSorting?.Invoke(this, sorting);
            if (sorting.Cancel) return;
            column.IsSorted = direction;
            ColumnSorted?.Invoke(this, new SortedColumnEventArgs { Column = column, PreviousSortDirection = sorting.PreviousSortDirection });
        }

        protected internal void OnColumnResized(IList<Column> columns) =>
            ColumnResized?.Invoke(this, new ColumnResizedEventArgs(new ReadOnlyCollection<Column>(columns)));

        protected internal void OnCellControlAttached(Cell cell) =>
            CellControlAttached?.Invoke(this, new CellControlAttachedEventArgs { Cell = cell });

        protected internal void OnColumnLayoutAssigned(ColumnLayoutAssignedEventArgs e) => ColumnLayoutAssigned?.Invoke(this, e);

        protected internal void OnGroupByCollectionChanged(IList<Column> previous, IList<Column> current) =>
            GroupByCollectionChanged?.Invoke(this, new GroupByCollectionChangedEventArgs(previous, current));

        protected internal bool OnRowExpansionChanging(ExpandableRowBase row)
        {
            var e = new CancellableRowExpansionChangedEventArgs { Row = row };
            RowExpansionChanging?.Invoke(this, e);
            return !e.Cancel;
        }

        protected internal void OnRowExpansionChanged(ExpandableRowBase row) =>
            RowExpansionChanged?.Invoke(this, new RowExpansionChangedEventArgs { Row = row });

        protected internal void OnSelectedRowsChanged(SelectedRowsCollection previous, SelectedRowsCollection current) =>
            SelectedRowsCollectionChanged?.Invoke(this, new SelectionCollectionChangedEventArgs<SelectedRowsCollection>(previous, current));

        protected internal void OnCellDoubleClicked(Cell cell) => CellDoubleClicked?.Invoke(this, new CellClickedEventArgs { Cell = cell });

        protected internal void OnFiltering(CancellableFilteringEventArgs e) => Filtering?.Invoke(this, e);

        private sealed class ReferenceEqualityComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceEqualityComparer Instance = new ReferenceEqualityComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }

    /// <summary>The height rows take: a fixed pixel value or sized to the largest cell.</summary>
    [TypeConverter(typeof(RowHeightConverter))]
    public struct RowHeight
    {
        public RowHeight(double value) { Value = value; IsSizeToLargestCell = false; }
        public double Value { get; private set; }
        public bool IsSizeToLargestCell { get; private set; }
        public static RowHeight SizeToLargestCell => new RowHeight { IsSizeToLargestCell = true, Value = double.NaN };
    }

    public class RowHeightConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            var text = value as string;
            if (text == null) return base.ConvertFrom(context, culture, value);
            if (string.Equals(text.Trim(), "Dynamic", StringComparison.OrdinalIgnoreCase) || string.Equals(text.Trim(), "SizeToLargestCell", StringComparison.OrdinalIgnoreCase))
                return RowHeight.SizeToLargestCell;
            return new RowHeight(double.Parse(text, System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public enum ColumnLayoutHeaderVisibility { Always, SiblingsExist, Never }
    public enum SortDirection { None, Ascending, Descending }
    public enum FixedState { NotFixed, Left, Right, Fixed }
    public enum RowType { DataRow, HeaderRow, FooterRow, AddNewRow, FilterRow, GroupByRow, SummaryRow, GroupByAreaRow, ColumnLayoutHeaderRow, FixedAdornerRow, ChildBand }
    public enum GroupByAreaLocation { Hidden, Top, Bottom }
    public enum FilterUIType { None, FilterRowTop, FilterRowBottom, FilterMenu }
    public enum FilteringScope { ChildBand, ColumnLayout }
    public enum SummaryRowLocation { None, Top, Bottom, Both }
    public enum SummaryScope { ChildBand, ColumnLayout }
    public enum AllowToolTips { Never, Always, Overflow }
    public enum DragSelectType { None, Cell, Row }
    public enum MouseEditingAction { None, SingleClick, DoubleClick }
}
