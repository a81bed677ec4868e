// Stand-in for Infragistics' XamGrid rows, cells and their controls (Infragistics.Controls.Grids and
// .Primitives): a row holds its data item and one cell per data column; a cell's control is a plain
// ContentControl, a row's control a plain panel of cell controls. Written from the project's callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Infragistics.Controls.Grids.Primitives;

namespace Infragistics.Controls.Grids
{
    /// <summary>What every row has: its data, its cells, its control and the manager of its row list.</summary>
    public abstract class RowBase : INotifyPropertyChanged
    {
        private CellBaseCollection cells;

        protected RowBase(int index, RowsManagerBase manager, object data)
        {
            Index = index;
            Manager = manager;
            Data = data;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int Index { get; internal set; }
        public object Data { get; }
        public RowsManagerBase Manager { get; }
        public abstract RowType RowType { get; }
        public CellsPanel Control { get; internal set; }
        public ColumnLayout ColumnLayout => Manager?.ColumnLayout;
        public RowBase ParentRow { get; internal set; }
        public bool IsSelected { get; set; }
        public bool IsActive { get; internal set; }
        public Style CellStyle { get; set; }

        /// <summary>How deep the row's band is: 0 for the grid's own rows.</summary>
        public int Level => Manager?.Level ?? 0;

        /// <summary>One cell per data column of the row's layout.</summary>
        public CellBaseCollection Cells => cells ?? (cells = new CellBaseCollection(
            (Manager?.Columns?.DataColumns ?? (IEnumerable<Column>)new List<Column>()).Select(CreateCell).ToList()));

        /// <summary>Makes the row's cell of the column.</summary>
        internal virtual CellBase CreateCell(Column column) => column.CreateDataCell(this);

        internal XamGrid Grid => Manager?.Grid;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>The cells of a row, also found by the column's key.</summary>
    public class CellBaseCollection : ReadOnlyCollection<CellBase>
    {
        internal CellBaseCollection(IList<CellBase> cells) : base(cells) { }

        public CellBase this[string key] => this.FirstOrDefault(c => c.Column?.Key == key);
        public CellBase this[Column column] => this.FirstOrDefault(c => ReferenceEquals(c.Column, column));
    }

    /// <summary>A data row: its item, and the child bands of its child collections.</summary>
    public class Row : ExpandableRowBase
    {
        public Row(int index, RowsManagerBase manager, object data) : base(index, manager, data)
        {
            ChildBands = new ChildBandCollection();
        }

        public override RowType RowType => RowType.DataRow;
        public ChildBandCollection ChildBands { get; }
        public override bool HasChildren => ChildBands.Any(b => b.Rows.Count > 0);

        /// <summary>The data columns of the row's layout, found by key.</summary>
        public ReadOnlyKeyedColumnBaseCollection<Column> Columns =>
            Manager?.Columns?.DataColumns ?? new ReadOnlyKeyedColumnBaseCollection<Column>(new List<Column>());
    }

    /// <summary>The rows of a child collection under one row, laid out by one column layout.</summary>
    public class ChildBand : ExpandableRowBase
    {
        public ChildBand(int index, RowsManagerBase manager, Row parentRow, RowsManager rowsManager) : base(index, manager, null)
        {
            ParentRow = parentRow;
            Rows = new RowCollection(rowsManager);
        }

        public override RowType RowType => RowType.ChildBand;
        public RowCollection Rows { get; }
        public override bool HasChildren => Rows.Count > 0;
    }

    public class ChildBandCollection : ObservableCollection<ChildBand> { }

    /// <summary>The header row of a group of rows with one value of the grouped column.</summary>
    public class GroupByRow : Row
    {
        public GroupByRow(int index, RowsManagerBase manager, GroupByDataContext groupByData) : base(index, manager, groupByData)
        {
            GroupByData = groupByData;
            Rows = new RowCollection(manager as RowsManager);
        }

        public override RowType RowType => RowType.GroupByRow;
        public GroupByDataContext GroupByData { get; }
        public RowCollection Rows { get; }
        public override bool HasChildren => Rows.Count > 0;
    }

    /// <summary>The value a group of rows shares, and its rows' data.</summary>
    public class GroupByDataContext
    {
        public object Value { get; set; }
        public IList<object> Records { get; set; } = new List<object>();
        public int Count => Records.Count;
    }

    /// <summary>The filter row: one filter cell per data column.</summary>
    public class FilterRow : RowBase
    {
        public FilterRow(RowsManagerBase manager) : base(-1, manager, null) { }

        public override RowType RowType => RowType.FilterRow;

        internal override CellBase CreateCell(Column column) => new FilterRowCell(this, column);
    }

    /// <summary>The header row of a layout.</summary>
    public class HeaderRow : RowBase
    {
        public HeaderRow(RowsManagerBase manager) : base(-1, manager, null) { }
        public override RowType RowType => RowType.HeaderRow;
    }

    /// <summary>What a list of rows shares: its grid, level, layout and columns.</summary>
    public abstract class RowsManagerBase
    {
        public int Level { get; internal set; }
        public ColumnLayout ColumnLayout { get; internal set; }
        internal ColumnBaseCollection Columns => ColumnLayout?.Columns;
        internal XamGrid Grid { get; set; }
    }

    /// <summary>Manages the data rows of one band: its filter row and the column grouped by.</summary>
    public class RowsManager : RowsManagerBase
    {
        private FilterRow filterRowTop;

        internal RowsManager(XamGrid grid, ColumnLayout layout, int level)
        {
            Grid = grid;
            ColumnLayout = layout;
            Level = level;
        }

        public FilterRow FilterRowTop => filterRowTop ?? (filterRowTop = new FilterRow(this));
        public Column GroupedColumn { get; internal set; }
    }

    /// <summary>The rows of a grid or band.</summary>
    public class RowCollection : ObservableCollection<Row>
    {
        internal RowCollection(RowsManager manager)
        {
            Manager = manager;
        }

        internal RowsManager Manager { get; }

        internal void Reset(IList<Row> rows)
        {
            Items.Clear();
            foreach (var row in rows) Items.Add(row);
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }
    }

    /// <summary>What every cell has: its row, column, control and selection.</summary>
    public abstract class CellBase : INotifyPropertyChanged
    {
        private bool isSelected;

        protected CellBase(RowBase row, Column column)
        {
            Row = row;
            Column = column;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public RowBase Row { get; }
        public Column Column { get; }
        public CellControl Control { get; internal set; }
        public Style Style { get; set; }

        public bool IsSelected
        {
            get => isSelected;
            set { isSelected = value; OnPropertyChanged(); }
        }

        /// <summary>Whether the cell is its grid's active cell; cleared, the grid has no active cell.</summary>
        public bool IsActive
        {
            get => isActive;
            set
            {
                if (isActive == value) return;
                isActive = value;
                OnPropertyChanged();
                if (!value) ActiveCellCleared?.Invoke(this, EventArgs.Empty);
            }
        }

        internal event EventHandler ActiveCellCleared;
        private bool isActive;

        /// <summary>The value of the row data's property named by the column's key.</summary>
        public virtual object Value
        {
            get
            {
                var data = Row?.Data;
                var key = Column?.Key;
                if (data == null || string.IsNullOrEmpty(key)) return null;
                var property = TypeDescriptor.GetProperties(data).Find(key, false);
                return property?.GetValue(data);
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>A data cell: its value, editing state and the key under which its control is reused.</summary>
    public class Cell : CellBase
    {
        private bool isEditing;

        protected internal Cell(RowBase row, Column column) : base(row, column) { }

        public bool IsEditing
        {
            get => isEditing;
            internal set { isEditing = value; OnPropertyChanged(); OnPropertyChanged(nameof(IsInEditMode)); }
        }

        public bool IsInEditMode => IsEditing;
        public bool IsDataChanged { get; internal set; }
        public Style EditorStyleResolved => Column?.CellStyle;

        /// <summary>The editing settings of the column, which the cell follows.</summary>
        protected EditingSettingsBaseOverride EditingSettings => (Column as EditableColumn)?.EditingSettings;

        /// <summary>The key under which cells may share one control: the column's cell type and key.</summary>
        protected virtual string RecyclingIdentifier => GetType().Name + "_" + Column?.Key;

        /// <summary>Handles a mouse press on the cell; says whether a drag selection begins.</summary>
        protected virtual DragSelectType OnCellMouseDown(MouseEventArgs e)
        {
            var grid = Row?.Grid;
            if (grid == null) return DragSelectType.None;
            grid.ActiveCell = this;
            return ReferenceEquals(grid.ActiveCell, this) ? DragSelectType.Cell : DragSelectType.None;
        }

        internal string RecyclingKey => RecyclingIdentifier;
        internal ColumnContentProviderBase ContentProvider { get; set; }
        internal DragSelectType HandleMouseDown(MouseEventArgs e) => OnCellMouseDown(e);
    }

    /// <summary>A cell of the filter row; a change of its operand or value filters the grid's rows again.</summary>
    public class FilterRowCell : Cell
    {
        private FilterOperand filteringOperand;
        private object filterValue;

        protected internal FilterRowCell(RowBase row, Column column) : base(row, column) { }

        /// <summary>The operand chosen for the cell, else the first of the column's row filter operands.</summary>
        public FilterOperand FilteringOperandResolved
        {
            get => filteringOperand ?? Column?.FilterColumnSettings.RowFilterOperands.FirstOrDefault();
            set
            {
                filteringOperand = value;
                OnPropertyChanged();
                Row?.Grid?.OnFilterRowCellChanged(this);
            }
        }

        public object FilterValue
        {
            get => filterValue;
            set
            {
                filterValue = value;
                OnPropertyChanged();
                Row?.Grid?.OnFilterRowCellChanged(this);
            }
        }
    }

    /// <summary>A filter on the rows of a band: the column, its operand and the value filtered by.</summary>
    public class RowsFilter
    {
        public Column Column { get; set; }
        public FilterOperand Operand { get; set; }
        public object Value { get; set; }
    }

    /// <summary>The filters set on a band's rows.</summary>
    public class RowFiltersCollection : ObservableCollection<RowsFilter>
    {
    }

    /// <summary>The control that shows one cell: a plain ContentControl.</summary>
    public class CellControl : ContentControl
    {
        public CellBase Cell { get; internal set; }
        public Column Column => Cell?.Column;
    }
}

namespace Infragistics.Controls.Grids.Primitives
{
    /// <summary>A row that can be expanded to show its children.</summary>
    public abstract class ExpandableRowBase : RowBase
    {
        private bool isExpanded;

        protected ExpandableRowBase(int index, RowsManagerBase manager, object data) : base(index, manager, data) { }

        public virtual bool HasChildren => false;

        /// <summary>The filters of the rows under this one.</summary>
        public RowFiltersCollection RowFiltersCollection { get; } = new RowFiltersCollection();

        /// <summary>Whether the row shows its children; a change asks the grid's RowExpansionChanging first.</summary>
        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                if (isExpanded == value) return;
                var grid = Grid;
                if (grid != null && !grid.OnRowExpansionChanging(this)) return;
                isExpanded = value;
                OnPropertyChanged();
                grid?.OnRowExpansionChanged(this);
            }
        }
    }

    /// <summary>A summary row's cell.</summary>
    public class SummaryRowCell : Cell
    {
        protected internal SummaryRowCell(RowBase row, Column column) : base(row, column) { }
    }

    /// <summary>A group-by area's cell for one grouped column.</summary>
    public class GroupCell : CellBase
    {
        protected internal GroupCell(RowBase row, GroupColumn column) : base(row, column) { }

        public new GroupColumn Column => (GroupColumn)base.Column;
    }

    /// <summary>The panel that lays out a row's cell controls.</summary>
    public class CellsPanel : StackPanel
    {
        public CellsPanel()
        {
            Orientation = Orientation.Horizontal;
        }

        public RowBase Row { get; internal set; }
    }

    /// <summary>The panel that lays out the grid's rows.</summary>
    public class RowsPanel : StackPanel
    {
    }

    /// <summary>The panel that shows a grouped column in the group-by area.</summary>
    public class GroupColumnPanel : StackPanel
    {
        public GroupCell Cell { get; internal set; }
    }

    public class HeaderCellControl : CellControl { }
    public class ExpansionIndicatorCellControl : CellControl { }
    public class GroupCellControl : CellControl { }
    public class GroupHeaderCellControl : CellControl { }

    /// <summary>Makes the elements that show and edit a column's cells.</summary>
    public abstract class ColumnContentProviderBase
    {
        /// <summary>The element that shows the cell's value, bound with the given binding.</summary>
        public abstract FrameworkElement ResolveDisplayElement(Cell cell, Binding cellBinding);

        /// <summary>Fits the display element to the cell after it is attached.</summary>
        public virtual void AdjustDisplayElement(Cell cell)
        {
        }

        /// <summary>The element that edits the cell's value.</summary>
        protected abstract FrameworkElement ResolveEditorControl(Cell cell, object editorValue, double availableWidth, double availableHeight, Binding editorBinding);

        /// <summary>The value the editor holds now.</summary>
        public abstract object ResolveValueFromEditor(Cell cell);

        /// <summary>Called when the editor has been taken away from the cell.</summary>
        public virtual void EditorRemoved()
        {
        }

        /// <summary>Clears what the provider holds for a cell before its control is reused.</summary>
        public virtual void ResetContent()
        {
        }

        public FrameworkElement ResolveEditor(Cell cell, object editorValue, double availableWidth, double availableHeight, Binding editorBinding) =>
            ResolveEditorControl(cell, editorValue, availableWidth, availableHeight, editorBinding);
    }

    /// <summary>Shows the cell's value as text and edits it in a TextBox.</summary>
    public class TextColumnContentProvider : ColumnContentProviderBase
    {
        private TextBox editor;

        public override FrameworkElement ResolveDisplayElement(Cell cell, Binding cellBinding)
        {
            var text = new TextBlock();
            if (cellBinding != null) text.SetBinding(TextBlock.TextProperty, cellBinding);
            return text;
        }

        protected override FrameworkElement ResolveEditorControl(Cell cell, object editorValue, double availableWidth, double availableHeight, Binding editorBinding)
        {
            editor = new TextBox { Text = editorValue?.ToString() };
            if (editorBinding != null) editor.SetBinding(TextBox.TextProperty, editorBinding);
            return editor;
        }

        public override object ResolveValueFromEditor(Cell cell) => editor?.Text;
    }

    /// <summary>Shows an unbound or template column's cell through the column's item template.</summary>
    public class UnboundColumnContentProvider : ColumnContentProviderBase
    {
        private ContentControl editor;

        public override FrameworkElement ResolveDisplayElement(Cell cell, Binding cellBinding)
        {
            var template = (cell?.Column as UnboundColumn)?.ItemTemplate ?? (cell?.Column as TemplateColumn)?.ItemTemplate;
            return new ContentPresenter { ContentTemplate = template, Content = cell?.Row?.Data };
        }

        protected override FrameworkElement ResolveEditorControl(Cell cell, object editorValue, double availableWidth, double availableHeight, Binding editorBinding)
        {
            var template = (cell?.Column as UnboundColumn)?.EditorTemplate ?? (cell?.Column as TemplateColumn)?.EditorTemplate;
            if (template == null) return null;
            editor = new ContentControl { ContentTemplate = template, Content = cell.Row?.Data };
            return editor;
        }

        public override object ResolveValueFromEditor(Cell cell) => editor?.Content;
    }
}
