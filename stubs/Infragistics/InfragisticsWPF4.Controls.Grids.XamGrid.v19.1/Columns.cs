// Stand-in for Infragistics' XamGrid columns (Infragistics.Controls.Grids): ColumnBase, Column,
// EditableColumn, UnboundColumn, TemplateColumn, GroupColumn, ColumnLayout, their collection and the
// column settings, with the members and virtuals the project's own columns use. Written from the callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Infragistics.Controls.Grids.Primitives;

namespace Infragistics.Controls.Grids
{
    /// <summary>What every column has: its key, header and the layout it belongs to.</summary>
    public abstract class ColumnBase : DependencyObject, INotifyPropertyChanged
    {
        public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register(
            nameof(HeaderText), typeof(string), typeof(ColumnBase),
            new PropertyMetadata(null, (d, e) => ((ColumnBase)d).OnPropertyChanged(nameof(HeaderText))));
        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register(
            nameof(Visibility), typeof(Visibility), typeof(ColumnBase), new PropertyMetadata(Visibility.Visible));

        private string key;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Key
        {
            get => key;
            set { key = value; OnPropertyChanged(); }
        }

        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        public Visibility Visibility
        {
            get => (Visibility)GetValue(VisibilityProperty);
            set => SetValue(VisibilityProperty, value);
        }

        public object Tag { get; set; }
        public Style HeaderStyle { get; set; }
        public HorizontalAlignment HeaderTextHorizontalAlignment { get; set; }
        public ColumnLayout ColumnLayout { get; internal set; }
        internal XamGrid Grid { get; set; }

        /// <summary>Whether the key must name a property of the row data.</summary>
        protected virtual bool RequiresBoundDataKey => true;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public override string ToString() => Key ?? base.ToString();
    }

    /// <summary>A column whose cells show one value per row.</summary>
    public class Column : ColumnBase
    {
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(
            nameof(Width), typeof(ColumnWidth?), typeof(Column),
            new PropertyMetadata(null, (d, e) => ((Column)d).OnPropertyChanged(nameof(Width))));

        private SortDirection isSorted;
        private double actualWidth;

        public ColumnWidth? Width
        {
            get => (ColumnWidth?)GetValue(WidthProperty);
            set => SetValue(WidthProperty, value);
        }

        /// <summary>The width in pixels the column has now: its actual width, else a pixel width given.</summary>
        public double? WidthResolved
        {
            get
            {
                if (actualWidth > 0) return actualWidth;
                var width = Width;
                if (width.HasValue && width.Value.WidthType == ColumnWidthType.Numeric) return width.Value.Value;
                return MinimumWidth > 0 ? MinimumWidth : (double?)null;
            }
        }

        public double ActualWidth
        {
            get => actualWidth;
            set { actualWidth = value; OnPropertyChanged(); OnPropertyChanged(nameof(WidthResolved)); }
        }

        public SortDirection IsSorted
        {
            get => isSorted;
            set { isSorted = value; OnPropertyChanged(); }
        }

        public double MinimumWidth { get; set; }
        public double MaximumWidth { get; set; } = double.PositiveInfinity;
        public bool IsReadOnly { get; set; }
        public bool IsResizable { get; set; } = true;
        public bool IsSortable { get; set; } = true;
        public bool IsFixable { get; set; } = true;
        public bool IsGroupable { get; set; } = true;
        public bool IsMovable { get; set; } = true;
        public bool IsSummable { get; set; } = true;
        public bool IsFilterable { get; set; } = true;
        public bool IsHideable { get; set; } = true;
        public bool IsGroupBy { get; set; }

        /// <summary>The IComparer&lt;T&gt; that sorts the column's rows; null sorts by value.</summary>
        public object SortComparer { get; set; }

        /// <summary>The IEqualityComparer&lt;T&gt; that groups the column's rows; null groups by value.</summary>
        public object GroupByComparer { get; set; }
        public FixedState IsFixed { get; set; }
        public AllowToolTips AllowToolTips { get; set; }
        public Style CellStyle { get; set; }

        /// <summary>The style of the column's cells: its own, else the grid's.</summary>
        public Style CellStyleResolved => CellStyle ?? Grid?.CellStyle;

        public HorizontalAlignment HorizontalContentAlignment { get; set; } = HorizontalAlignment.Stretch;
        public DataTemplate GroupByItemTemplate { get; set; }
        public SummaryColumnSettings SummaryColumnSettings { get; set; } = new SummaryColumnSettings();
        public IValueConverter ValueConverter { get; set; }
        public object ValueConverterParameter { get; set; }
        public FilterColumnSettings FilterColumnSettings { get; } = new FilterColumnSettings();

        /// <summary>Whether cells of this column can be edited.</summary>
        protected virtual bool IsEditable => !IsReadOnly;

        /// <summary>Whether the cell's own read-only flag decides, rather than the column's.</summary>
        protected virtual bool UseReadOnlyFlag => true;

        /// <summary>The provider that makes the display and editor elements of this column's cells.</summary>
        protected virtual ColumnContentProviderBase GenerateContentProvider() => new TextColumnContentProvider();

        /// <summary>Makes the cell this column has in a row of the given type.</summary>
        protected virtual CellBase GenerateDataCell(RowBase row) => new Cell(row, this);

        internal ColumnContentProviderBase CreateContentProvider() => GenerateContentProvider();
        internal CellBase CreateDataCell(RowBase row) => GenerateDataCell(row);
        internal bool CanEdit => UseReadOnlyFlag ? !IsReadOnly && IsEditable : IsEditable;
    }

    /// <summary>A column whose cells can be edited.</summary>
    public abstract class EditableColumn : Column
    {
        /// <summary>The template of the editor in the filter row.</summary>
        public DataTemplate FilterEditorTemplate { get; set; }

        /// <summary>The template of the editor in the add-new row.</summary>
        public DataTemplate AddNewRowEditorTemplate { get; set; }

        public EditingSettingsBaseOverride EditingSettings { get; set; } = new EditingSettingsBaseOverride();
    }

    /// <summary>A column whose cells show the row data's property named by the key as text.</summary>
    public class TextColumn : EditableColumn
    {
    }

    /// <summary>A column with no property of its own on the row data; its cells show the template.</summary>
    public class UnboundColumn : EditableColumn
    {
        public DataTemplate ItemTemplate { get; set; }
        public DataTemplate EditorTemplate { get; set; }

        protected override bool RequiresBoundDataKey => false;
        protected override ColumnContentProviderBase GenerateContentProvider() => new UnboundColumnContentProvider();
    }

    /// <summary>A column bound to a property whose cells show a template.</summary>
    public class TemplateColumn : EditableColumn
    {
        public DataTemplate ItemTemplate { get; set; }
        public DataTemplate EditorTemplate { get; set; }

        protected override bool RequiresBoundDataKey => false;
        protected override ColumnContentProviderBase GenerateContentProvider() => new UnboundColumnContentProvider();
    }

    /// <summary>A column that groups other columns under one header.</summary>
    public class GroupColumn : Column
    {
        public ObservableCollection<Column> Columns { get; } = new ObservableCollection<Column>();

        /// <summary>Every column in the group, the ones in inner groups included.</summary>
        public ReadOnlyKeyedColumnBaseCollection<Column> AllColumns =>
            new ReadOnlyKeyedColumnBaseCollection<Column>(Columns.SelectMany(c => c is GroupColumn g ? new Column[] { g }.Concat(g.AllColumns) : new[] { c }).ToList());
        protected override bool RequiresBoundDataKey => false;
    }

    /// <summary>The columns of a child band, matched to the row data's property named by Key.</summary>
    public class ColumnLayout : ColumnBase
    {
        public ColumnLayout()
        {
            Columns = new ColumnBaseCollection(this);
        }

        public ColumnBaseCollection Columns { get; }
        public Visibility HeaderVisibility { get; set; } = Visibility.Visible;
        public ColumnLayoutHeaderVisibility? ColumnLayoutHeaderVisibility { get; set; }
        public double Indentation { get; set; }
        public SummaryRowSettingsOverride SummaryRowSettings { get; set; } = new SummaryRowSettingsOverride();
    }

    /// <summary>The data context of an unbound column's cell: the row's data and the column's key.</summary>
    public class UnboundColumnDataContext : INotifyPropertyChanged
    {
        private object value;

        public event PropertyChangedEventHandler PropertyChanged;

        public object RowData { get; set; }
        public string ColumnKey { get; set; }

        public object Value
        {
            get => value;
            set { this.value = value; OnPropertyChanged(nameof(Value)); }
        }

        protected virtual void OnPropertyChanged(string propertyName) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>The columns of a grid or layout, found by key.</summary>
    public class ColumnBaseCollection : ObservableCollection<ColumnBase>
    {
        public ColumnBaseCollection(ColumnLayout columnLayout)
        {
            ColumnLayout = columnLayout;
        }

        public ColumnLayout ColumnLayout { get; }
        internal XamGrid Grid { get; set; }

        /// <summary>Every column, the ones inside group columns included.</summary>
        public ReadOnlyKeyedColumnBaseCollection<ColumnBase> AllColumns =>
            new ReadOnlyKeyedColumnBaseCollection<ColumnBase>(Flatten(this).ToList());

        /// <summary>The columns that show data: every Column, the ones in group columns included.</summary>
        public ReadOnlyKeyedColumnBaseCollection<Column> DataColumns =>
            new ReadOnlyKeyedColumnBaseCollection<Column>(Flatten(this).OfType<Column>().Where(c => !(c is GroupColumn)).ToList());

        public ColumnBase this[string key] => this.FirstOrDefault(c => c.Key == key);

        protected override void InsertItem(int index, ColumnBase item)
        {
            item.ColumnLayout = ColumnLayout;
            item.Grid = Grid;
            if (item is ColumnLayout layout) layout.Columns.Grid = Grid;
            base.InsertItem(index, item);
        }

        private static IEnumerable<ColumnBase> Flatten(IEnumerable<ColumnBase> columns)
        {
            foreach (var column in columns)
            {
                yield return column;
                if (column is GroupColumn group)
                    foreach (var inner in group.AllColumns) yield return inner;
            }
        }
    }

    /// <summary>A read-only list of columns, also found by key.</summary>
    public class ReadOnlyKeyedColumnBaseCollection<T> : ReadOnlyCollection<T> where T : ColumnBase
    {
        public ReadOnlyKeyedColumnBaseCollection(IList<T> list) : base(list) { }

        public T this[string key] => this.FirstOrDefault(c => c.Key == key);

        /// <summary>All the columns, as a list.</summary>
        public IList<T> All => this.ToList();
    }

    public enum ColumnWidthType { Auto, SizeToHeader, SizeToCells, Numeric, Star, InitialAuto }

    /// <summary>A column's width: pixels, a star share, or sized to its header.</summary>
    public struct ColumnWidth
    {
        public ColumnWidth(double value, bool isStar)
        {
            Value = value;
            WidthType = isStar ? ColumnWidthType.Star : ColumnWidthType.Numeric;
        }

        public ColumnWidth(ColumnWidth other)
        {
            Value = other.Value;
            WidthType = other.WidthType;
        }

        public double Value { get; private set; }
        public ColumnWidthType WidthType { get; private set; }

        /// <summary>A number of pixels.</summary>
        public static implicit operator ColumnWidth(double pixels) => new ColumnWidth(pixels, false);

        public static ColumnWidth SizeToHeader => new ColumnWidth { Value = 1, WidthType = ColumnWidthType.SizeToHeader };
        public static ColumnWidth Auto => new ColumnWidth { Value = 1, WidthType = ColumnWidthType.Auto };
        public static ColumnWidth Star => new ColumnWidth(1, true);
    }

    /// <summary>The summary row cell's look for one column.</summary>
    public class SummaryColumnSettings : DependencyObject
    {
        public Style SummaryRowCellStyle { get; set; }
    }

    /// <summary>The filter operands one column offers in the filter row.</summary>
    public class FilterColumnSettings : DependencyObject
    {
        public ObservableCollection<FilterOperand> RowFilterOperands { get; } = new ObservableCollection<FilterOperand>();
    }

    /// <summary>A filter operand: its display name, and the expression it filters with.</summary>
    public abstract class FilterOperand : DependencyObject
    {
        private string displayName;

        /// <summary>The name shown for the operand: the one set, else the operand's default.</summary>
        public string DisplayName
        {
            get => displayName ?? DefaultDisplayName;
            set => displayName = value;
        }

        public DataTemplate Icon { get; set; }
        protected virtual string DefaultDisplayName => GetType().Name;
        public virtual bool RequiresFilteringInput => true;
        public virtual System.Linq.Expressions.Expression FilteringExpression(object value) => null;
    }

    /// <summary>Editing settings that a column or cell sets for itself.</summary>
    public class EditingSettingsBaseOverride : DependencyObject
    {
        public MouseEditingAction? IsMouseActionEditingEnabled { get; set; }

        /// <summary>The mouse action that starts editing: the one set here, else a double click.</summary>
        public MouseEditingAction IsMouseActionEditingEnabledResolved => IsMouseActionEditingEnabled ?? MouseEditingAction.DoubleClick;
    }

    /// <summary>The summary row a layout shows for itself.</summary>
    public class SummaryRowSettingsOverride : DependencyObject
    {
        public SummaryRowLocation? AllowSummaryRow { get; set; }
        public SummaryScope? SummaryScope { get; set; }
    }

    /// <summary>Whether and where the group-by area shows, and which columns are grouped.</summary>
    public class GroupBySettings : DependencyObject
    {
        public GroupByAreaLocation AllowGroupByArea { get; set; } = GroupByAreaLocation.Hidden;
        public ObservableCollection<Column> GroupByColumns { get; } = new ObservableCollection<Column>();
        public bool IsGroupable { get; set; } = true;
    }

    /// <summary>The sort state of a grid: the sorted columns and the direction a first click sorts in.</summary>
    public class SortingSettings : DependencyObject
    {
        public SortedColumnsCollection SortedColumns { get; } = new SortedColumnsCollection();
        public SortDirection FirstSortDirection { get; set; } = SortDirection.Ascending;
    }

    /// <summary>The sorted columns in sort order.</summary>
    public class SortedColumnsCollection : ObservableCollection<Column>
    {
    }

    /// <summary>Whether a filter row shows, and the filters set.</summary>
    public class FilteringSettings : DependencyObject
    {
        public FilterUIType AllowFiltering { get; set; }
        public FilteringScope FilteringScope { get; set; }
        public RowFiltersCollection RowFiltersCollection { get; } = new RowFiltersCollection();
    }

    /// <summary>The selected rows, cells and columns of a grid.</summary>
    public class SelectionSettings : DependencyObject
    {
        public SelectedRowsCollection SelectedRows { get; } = new SelectedRowsCollection();
        public SelectedCellsCollection SelectedCells { get; } = new SelectedCellsCollection();
        public SelectedColumnsCollection SelectedColumns { get; } = new SelectedColumnsCollection();
    }

    public class SelectedRowsCollection : ObservableCollection<Row> { }
    public class SelectedCellsCollection : ObservableCollection<Cell> { }
    public class SelectedColumnsCollection : ObservableCollection<Column> { }
}
