// Stand-in for Infragistics' XamGrid (InfragisticsWPF4.Controls.Grids.XamGrid.v19.1), written from the
// project's callers: a plain WPF ItemsControl that shows its items, keeps one Row per item with one
// Cell per data column, filters the items it shows by the filters set, and raises the editing, sorting,
// filtering, grouping and column events the views handle. No grid rendering engine is rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Infragistics.Controls.Grids.Primitives;

[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Grids")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Grids.Primitives")]

namespace Infragistics.Controls.Grids
{
    /// <summary>The grid: its items become rows, shown as panels of cell controls, one per data column; a row's
    /// child collections named by the column layouts among its columns become child bands.</summary>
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

        private readonly ColumnLayout rootLayout;
        private readonly HashSet<ColumnLayout> assignedLayouts = new HashSet<ColumnLayout>();
        private readonly Dictionary<object, Row> rowsByItem = new Dictionary<object, Row>(ReferenceEqualityComparer.Instance);
        private CellBase activeCell;
        private SortingSettings sortingSettings;
        private FilteringSettings filteringSettings;
        private bool isFiltered;
        private GroupBySettings groupBySettings;
        private List<Column> groupedColumns = new List<Column>();
        private SelectionSettings selectionSettings;
        private SelectedRowsCollection selectedRows = new SelectedRowsCollection();
        private SelectedCellsCollection selectedCells = new SelectedCellsCollection();

        public XamGrid()
        {
            rootLayout = new ColumnLayout { Key = string.Empty };
            rootLayout.Columns.Grid = this;
            Rows = new RowCollection(new RowsManager(this, rootLayout, 0));
            FilteringSettings = new FilteringSettings();
            SelectionSettings = new SelectionSettings();
            SortingSettings = new SortingSettings();
            GroupBySettings = new GroupBySettings();
            Columns.CollectionChanged += (s, e) => InvalidateData();
        }

        public ColumnBaseCollection Columns => rootLayout.Columns;
        public RowCollection Rows { get; }

        /// <summary>The filters; a change of its RowFiltersCollection filters the shown items again.</summary>
        public FilteringSettings FilteringSettings
        {
            get => filteringSettings;
            set
            {
                if (filteringSettings != null) filteringSettings.RowFiltersCollection.CollectionChanged -= OnRowFiltersChanged;
                filteringSettings = value ?? new FilteringSettings();
                filteringSettings.RowFiltersCollection.CollectionChanged += OnRowFiltersChanged;
                ApplyFilter();
            }
        }

        /// <summary>The selection; a change of its SelectedRows or SelectedCells raises SelectedRowsCollectionChanged or SelectedCellsCollectionChanged.</summary>
        public SelectionSettings SelectionSettings
        {
            get => selectionSettings;
            set
            {
                if (selectionSettings != null) selectionSettings.SelectedRows.CollectionChanged -= OnSelectedRowsChanged;
                if (selectionSettings != null) selectionSettings.SelectedCells.CollectionChanged -= OnSelectedCellsChanged;
                selectionSettings = value ?? new SelectionSettings();
                selectionSettings.SelectedRows.CollectionChanged += OnSelectedRowsChanged;
                selectionSettings.SelectedCells.CollectionChanged += OnSelectedCellsChanged;
                selectedRows = new SelectedRowsCollection();
                foreach (var row in selectionSettings.SelectedRows) selectedRows.Add(row);
                selectedCells = new SelectedCellsCollection();
                foreach (var cell in selectionSettings.SelectedCells) selectedCells.Add(cell);
            }
        }

        /// <summary>The sort state; a column added to its SortedColumns sorts the rows (ColumnSorting may cancel).</summary>
        public SortingSettings SortingSettings
        {
            get => sortingSettings;
            set
            {
                if (sortingSettings != null) sortingSettings.SortedColumns.CollectionChanged -= OnSortedColumnsChanged;
                sortingSettings = value ?? new SortingSettings();
                sortingSettings.SortedColumns.CollectionChanged += OnSortedColumnsChanged;
            }
        }

        /// <summary>The grouping; a change of its GroupByColumns raises GroupByCollectionChanged.</summary>
        public GroupBySettings GroupBySettings
        {
            get => groupBySettings;
            set
            {
                if (groupBySettings != null) groupBySettings.GroupByColumns.CollectionChanged -= OnGroupByColumnsChanged;
                groupBySettings = value ?? new GroupBySettings();
                groupBySettings.GroupByColumns.CollectionChanged += OnGroupByColumnsChanged;
            }
        }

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
        public event EventHandler<SelectionCollectionChangedEventArgs<SelectedCellsCollection>> SelectedCellsCollectionChanged;
        public event EventHandler<CellClickedEventArgs> CellDoubleClicked;
        public event EventHandler<CancellableFilteringEventArgs> Filtering;

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            if (oldValue is INotifyCollectionChanged oldObservable) oldObservable.CollectionChanged -= OnSourceChanged;
            if (newValue is INotifyCollectionChanged newObservable) newObservable.CollectionChanged += OnSourceChanged;
            InvalidateData();
            ApplyFilter();
        }

        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e) => InvalidateData();

        /// <summary>Builds the rows again from the items: one Row per item (kept for items already shown), with its child bands.</summary>
        public void InvalidateData() => InvalidateData(true);

        public void InvalidateData(bool resetScrollPosition)
        {
            var items = (ItemsSource ?? (IEnumerable)new object[0]).Cast<object>().ToList();
            if (items.Count > 0) AssignLayout(rootLayout, 0, items[0].GetType());
            if (AutoGenerateColumns && Columns.Count == 0 && items.Count > 0)
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(items[0]))
                    if (property.PropertyType == typeof(string) || !typeof(IEnumerable).IsAssignableFrom(property.PropertyType))
                        Columns.Add(new TextColumn { Key = property.Name });
            Rows.Reset(BuildRows(items, Rows.Manager, null));
            rowsByItem.Clear();
            // Only root rows are indexed here, and only root items get containers, so rows built
            // into child bands never get a panel and are never shown in this stub, unlike XamGrid,
            // which shows a row's child bands when the row is expanded.
            foreach (var row in Rows.Where(r => r.Data != null && !rowsByItem.ContainsKey(r.Data))) rowsByItem[row.Data] = row;
            if (activeCell != null && !Rows.Contains(activeCell.Row as Row)) ActiveCell = null;
        }

        private List<Row> BuildRows(IList<object> items, RowsManager manager, Row parent)
        {
            var existing = (parent == null ? (IEnumerable<Row>)Rows : parent.ChildBands.SelectMany(b => b.Rows))
                .Where(r => r.Data != null && ReferenceEquals(r.Manager, manager))
                .GroupBy(r => r.Data, ReferenceEqualityComparer.Instance).ToDictionary(g => g.Key, g => g.First(), ReferenceEqualityComparer.Instance);
            var rows = new List<Row>();
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (item != null && existing.TryGetValue(item, out var row))
                {
                    row.Index = i;
                    rows.Add(row);
                    BuildChildBands(row, manager);
                    continue;
                }
                row = new Row(i, manager, item) { ParentRow = parent };
                BuildChildBands(row, manager);
                rows.Add(row);
                InitializeRow?.Invoke(this, new InitializeRowEventArgs { Row = row });
            }
            return rows;
        }

        /// <summary>For each column layout among the row's columns, the rows of the data's collection property named by the layout's key.</summary>
        private void BuildChildBands(Row row, RowsManager manager)
        {
            var layouts = (manager.Columns ?? new ColumnBaseCollection(null)).OfType<ColumnLayout>().ToList();
            foreach (var band in row.ChildBands.Where(b => !layouts.Contains(b.Rows.Manager.ColumnLayout)).ToList()) row.ChildBands.Remove(band);
            if (row.Data == null) return;
            foreach (var layout in layouts)
            {
                var property = string.IsNullOrEmpty(layout.Key) ? null : TypeDescriptor.GetProperties(row.Data).Find(layout.Key, false);
                if (!(property?.GetValue(row.Data) is IEnumerable children) || children is string) continue;
                var childItems = children.Cast<object>().ToList();
                var band = row.ChildBands.FirstOrDefault(b => ReferenceEquals(b.Rows.Manager.ColumnLayout, layout));
                if (band == null)
                {
                    band = new ChildBand(row.ChildBands.Count, manager, row, new RowsManager(this, layout, manager.Level + 1));
                    row.ChildBands.Add(band);
                }
                if (childItems.Count > 0) AssignLayout(layout, manager.Level + 1, childItems[0].GetType());
                band.Rows.Reset(BuildRows(childItems, band.Rows.Manager, row));
            }
        }

        /// <summary>Raises ColumnLayoutAssigned the first time a layout is given data.</summary>
        private void AssignLayout(ColumnLayout layout, int level, Type dataType)
        {
            if (!assignedLayouts.Add(layout)) return;
            ColumnLayoutAssigned?.Invoke(this, new ColumnLayoutAssignedEventArgs { ColumnLayout = layout, Level = level, Key = layout.Key, DataType = dataType });
        }

        protected override DependencyObject GetContainerForItemOverride() => new CellsPanel();
        protected override bool IsItemItsOwnContainerOverride(object item) => item is CellsPanel;

        /// <summary>Fills the row's panel with a cell control per cell, its content from the column's content provider.</summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (!(element is CellsPanel panel) || item == null || !rowsByItem.TryGetValue(item, out var row)) return;
            panel.Row = row;
            panel.DataContext = item;
            row.Control = panel;
            panel.Children.Clear();
            foreach (var cell in row.Cells.OfType<Cell>())
            {
                var control = new CellControl { Cell = cell, Style = row.CellStyle ?? cell.Style ?? cell.Column.CellStyleResolved };
                cell.Control = control;
                cell.ContentProvider = cell.Column.CreateContentProvider();
                control.Content = cell.ContentProvider?.ResolveDisplayElement(cell, CellBinding(cell));
                control.PreviewMouseLeftButtonDown += (s, e) => cell.HandleMouseDown(e);
                control.MouseDoubleClick += (s, e) =>
                {
                    CellDoubleClicked?.Invoke(this, new CellClickedEventArgs { Cell = cell });
                    EnterEditMode(cell);
                };
                control.SizeChanged += (s, e) => OnCellSizeChanged(cell.Column, e.NewSize.Width);
                panel.Children.Add(control);
                CellControlAttached?.Invoke(this, new CellControlAttachedEventArgs { Cell = cell });
                cell.ContentProvider?.AdjustDisplayElement(cell);
            }
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            if (element is CellsPanel panel)
            {
                foreach (var cell in panel.Row?.Cells.OfType<Cell>() ?? Enumerable.Empty<Cell>()) cell.ContentProvider?.ResetContent();
                if (panel.Row != null) panel.Row.Control = null;
                panel.Children.Clear();
            }
            base.ClearContainerForItemOverride(element, item);
        }

        /// <summary>F2 edits the active cell, Enter keeps the edit, Escape drops it.</summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Handled) return;
            if (e.Key == Key.F2 && activeCell is Cell cell && !cell.IsEditing) e.Handled = EnterEditMode(cell);
            else if (e.Key == Key.Enter && activeCell is Cell editing && editing.IsEditing) e.Handled = ExitEditMode(false);
            else if (e.Key == Key.Escape && activeCell is Cell cancelled && cancelled.IsEditing) e.Handled = ExitEditMode(true);
        }

        /// <summary>Makes the cell active and shows its editor, when the events and the column let it.</summary>
        public bool EnterEditMode(CellBase cellBase)
        {
            if (!(cellBase is Cell cell) || cell.IsEditing || !cell.Column.CanEdit) return false;
            var entering = new BeginEditingCellEventArgs { Cell = cell };
            CellEnteringEditMode?.Invoke(this, entering);
            if (entering.Cancel) return false;
            ActiveCell = cell;
            if (!ReferenceEquals(activeCell, cell)) return false;
            var control = cell.Control;
            var editor = cell.ContentProvider?.ResolveEditor(cell, cell.Value, control?.ActualWidth ?? 0, control?.ActualHeight ?? 0, CellBinding(cell, BindingMode.TwoWay));
            if (editor != null && control != null) control.Content = editor;
            cell.IsEditing = true;
            CellEnteredEditMode?.Invoke(this, new EditingCellEventArgs { Cell = cell, Editor = editor });
            return true;
        }

        /// <summary>Leaves edit mode: CellExitingEditMode may keep it; an accepted value is written to the row's data.</summary>
        public bool ExitEditMode(bool cancel)
        {
            if (!(activeCell is Cell cell) || !cell.IsEditing) return true;
            var editor = cell.Control?.Content as FrameworkElement;
            var value = cell.ContentProvider == null ? null : cell.ContentProvider.ResolveValueFromEditor(cell);
            var exiting = new ExitEditingCellEventArgs { Cell = cell, EditingCanceled = cancel, Editor = editor, NewValue = value };
            CellExitingEditMode?.Invoke(this, exiting);
            if (exiting.Cancel) return false;
            if (!exiting.EditingCanceled && cell.Column.Key != null && cell.Row?.Data != null)
            {
                var property = TypeDescriptor.GetProperties(cell.Row.Data).Find(cell.Column.Key, false);
                if (property != null && !property.IsReadOnly && !Equals(property.GetValue(cell.Row.Data), exiting.NewValue))
                {
                    property.SetValue(cell.Row.Data, ConvertTo(exiting.NewValue, property.PropertyType));
                    cell.IsDataChanged = true;
                }
            }
            cell.IsEditing = false;
            cell.ContentProvider?.EditorRemoved();
            if (cell.Control != null) cell.Control.Content = cell.ContentProvider?.ResolveDisplayElement(cell, CellBinding(cell));
            CellExitedEditMode?.Invoke(this, new CellExitedEditingEventArgs { Cell = cell });
            return true;
        }

        /// <summary>
        /// Nothing happens for a cell whose control was never created, such as a cell of a child
        /// band row, unlike XamGrid, which scrolls the cell's row into view first.
        /// </summary>
        public void ScrollCellIntoView(CellBase cell) => cell?.Control?.BringIntoView();

        private static Binding CellBinding(Cell cell, BindingMode mode = BindingMode.OneWay) =>
            string.IsNullOrEmpty(cell.Column?.Key) ? null : new Binding(cell.Column.Key) { Source = cell.Row?.Data, Mode = mode };

        private static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            var converter = TypeDescriptor.GetConverter(target);
            return converter.CanConvertFrom(value.GetType()) ? converter.ConvertFrom(value) : Convert.ChangeType(value, target, System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>A cell control's new width is its column's: ColumnResized reports a changed width.</summary>
        private void OnCellSizeChanged(Column column, double width)
        {
            // Fires whenever a cell control's laid-out width differs from the column's by half a
            // pixel or more, so ordinary layout passes raise ColumnResized too, unlike XamGrid,
            // where it follows the user resizing a column.
            if (column == null || Math.Abs(column.ActualWidth - width) < 0.5) return;
            column.ActualWidth = width;
            ColumnResized?.Invoke(this, new ColumnResizedEventArgs(new ReadOnlyCollection<Column>(new[] { column })));
        }

        /// <summary>Sorts by the sorted columns: each added column asks ColumnSorting, takes its direction and raises ColumnSorted.</summary>
        private void OnSortedColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
                foreach (var column in Columns.DataColumns.Where(c => !sortingSettings.SortedColumns.Contains(c))) column.IsSorted = SortDirection.None;
            foreach (var column in e.OldItems?.OfType<Column>() ?? Enumerable.Empty<Column>()) column.IsSorted = SortDirection.None;
            foreach (var column in e.NewItems?.OfType<Column>().ToList() ?? new List<Column>())
            {
                var previous = column.IsSorted;
                var direction = previous == SortDirection.None ? sortingSettings.FirstSortDirection : previous;
                var sorting = new SortingCancellableEventArgs { Column = column, NewSortDirection = direction, PreviousSortDirection = previous };
                ColumnSorting?.Invoke(this, sorting);
                if (sorting.Cancel)
                {
                    sortingSettings.SortedColumns.Remove(column);
                    continue;
                }
                column.IsSorted = sorting.NewSortDirection;
                ColumnSorted?.Invoke(this, new SortedColumnEventArgs { Column = column, PreviousSortDirection = previous });
            }
            ApplySort();
        }

        /// <summary>Orders the shown items by the sorted columns' keys and directions.</summary>
        internal void ApplySort()
        {
            Items.SortDescriptions.Clear();
            foreach (var column in sortingSettings.SortedColumns.Where(c => c.IsSorted != SortDirection.None && !string.IsNullOrEmpty(c.Key)))
                Items.SortDescriptions.Add(new SortDescription(column.Key,
                    column.IsSorted == SortDirection.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending));
        }

        /// <summary>A filter row cell of the grid's own rows changed: Filtering may cancel; else the column's filter
        /// becomes the cell's operand and value (none when the operand wants a value and has none).</summary>
        internal void OnFilterRowCellChanged(FilterRowCell cell)
        {
            // Filter row cells of child bands are ignored, so child band rows are never filtered
            // in this stub, unlike XamGrid, which filters each band by its own filter row.
            if (!ReferenceEquals(cell.Row?.Manager, Rows.Manager)) return;
            var filters = filteringSettings.RowFiltersCollection;
            var current = filters.FirstOrDefault(f => ReferenceEquals(f.Column, cell.Column));
            var operand = cell.FilteringOperandResolved;
            var value = cell.FilterValue;
            var active = operand != null && (!operand.RequiresFilteringInput || !string.IsNullOrEmpty(value?.ToString()));
            if (current == null ? !active : active && ReferenceEquals(current.Operand, operand) && Equals(current.Value, value)) return;
            var filtering = new CancellableFilteringEventArgs();
            Filtering?.Invoke(this, filtering);
            if (filtering.Cancel) return;
            if (current != null) filters.Remove(current);
            if (active) filters.Add(new RowsFilter { Column = cell.Column, Operand = operand, Value = value });
        }

        private void OnRowFiltersChanged(object sender, NotifyCollectionChangedEventArgs e) => ApplyFilter();

        /// <summary>Shows only the items that pass the expression of every filter's operand for its value (a
        /// view's filter the grid did not set is left alone while the grid has none).</summary>
        private void ApplyFilter()
        {
            if (!Items.CanFilter) return;
            var tests = filteringSettings.RowFiltersCollection
                .Select(f => f.Operand?.FilteringExpression(f.Value) as LambdaExpression)
                .Where(l => l != null && l.Parameters.Count == 1 && l.ReturnType == typeof(bool))
                .Select(l => new { l.Parameters[0].Type, Test = l.Compile() })
                .ToList();
            if (tests.Count == 0 && !isFiltered) return;
            Items.Filter = tests.Count == 0 ? null : (Predicate<object>)(item =>
                tests.All(t => !t.Type.IsInstanceOfType(item) || (bool)t.Test.DynamicInvoke(item)));
            isFiltered = tests.Count > 0;
        }

        private void OnGroupByColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var previous = groupedColumns;
            groupedColumns = groupBySettings.GroupByColumns.ToList();
            // Only the event is raised: rows are never grouped in this stub, unlike XamGrid, which
            // shows the rows under group-by rows for the grouped columns.
            GroupByCollectionChanged?.Invoke(this, new GroupByCollectionChangedEventArgs(previous, groupedColumns));
        }

        private void OnSelectedRowsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var previous = selectedRows;
            selectedRows = new SelectedRowsCollection();
            foreach (var row in selectionSettings.SelectedRows) selectedRows.Add(row);
            foreach (var row in previous.Where(r => !selectedRows.Contains(r))) row.IsSelected = false;
            foreach (var row in selectedRows) row.IsSelected = true;
            SelectedRowsCollectionChanged?.Invoke(this, new SelectionCollectionChangedEventArgs<SelectedRowsCollection>(previous, selectedRows));
        }

        private void OnSelectedCellsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var previous = selectedCells;
            selectedCells = new SelectedCellsCollection();
            foreach (var cell in selectionSettings.SelectedCells) selectedCells.Add(cell);
            SelectedCellsCollectionChanged?.Invoke(this, new SelectionCollectionChangedEventArgs<SelectedCellsCollection>(previous, selectedCells));
        }

        private void OnActiveCellCleared(object sender, EventArgs e)
        {
            if (ReferenceEquals(sender, activeCell)) ActiveCell = null;
        }

        internal bool OnRowExpansionChanging(ExpandableRowBase row)
        {
            var e = new CancellableRowExpansionChangedEventArgs { Row = row };
            RowExpansionChanging?.Invoke(this, e);
            return !e.Cancel;
        }

        internal void OnRowExpansionChanged(ExpandableRowBase row) =>
            RowExpansionChanged?.Invoke(this, new RowExpansionChangedEventArgs { Row = row });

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
            // Dynamic is read as SizeToLargestCell in this stub, while XamGrid keeps Dynamic as a
            // row height type of its own.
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
