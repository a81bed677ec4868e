// Stand-in for Infragistics' DataPresenter data model (namespace Infragistics.Windows.DataPresenter):
// records over the data items, their cells, fields and field layouts with their settings, as the
// project's grids use them. Written from the callers; a record's cell value is read from and written to
// the data item's property named by the field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Infragistics.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>A row of a data presenter: a data record, or another kind of record.</summary>
    public abstract class Record : INotifyPropertyChanged, ISelectableItem
    {
        private bool isSelected;
        private bool isExpanded;
        private bool isActive;

        protected Record(DataPresenterBase dataPresenter, FieldLayout fieldLayout, Record parentRecord, RecordCollection parentCollection)
        {
            DataPresenter = dataPresenter;
            FieldLayout = fieldLayout;
            ParentRecord = parentRecord;
            ParentCollection = parentCollection;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public DataPresenterBase DataPresenter { get; }
        public FieldLayout FieldLayout { get; internal set; }
        public Record ParentRecord { get; }
        public RecordCollection ParentCollection { get; }
        public virtual bool IsDataRecord => false;
        public virtual bool HasChildren => false;
        public bool IsEnabled { get; set; } = true;
        public bool? IsFilteredOut { get; internal set; }
        public int Index => ParentCollection?.IndexOf(this) ?? -1;

        /// <summary>The child records that are shown, i.e. not filtered out.</summary>
        public virtual ViewableRecordCollection ViewableChildRecords => new ViewableRecordCollection(new List<Record>());

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected == value) return;
                if (DataPresenter != null) DataPresenter.SetRecordSelected(this, value);
                else SetIsSelected(value);
            }
        }

        public bool IsActive
        {
            get => isActive;
            set
            {
                if (value && DataPresenter != null) DataPresenter.ActiveRecord = this;
                else if (!value && DataPresenter != null && ReferenceEquals(DataPresenter.ActiveRecord, this)) DataPresenter.ActiveRecord = null;
                else SetIsActive(value);
            }
        }

        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                if (isExpanded == value) return;
                if (DataPresenter != null && !DataPresenter.OnRecordExpansionChanging(this, value)) return;
                isExpanded = value;
                OnPropertyChanged();
                DataPresenter?.OnRecordExpansionChanged(this, value);
            }
        }

        bool ISelectableItem.IsSelectable => IsEnabled;
        bool ISelectableItem.IsDraggable => false;
        bool ISelectableItem.IsTabStop => true;

        internal void SetIsSelected(bool value)
        {
            isSelected = value;
            OnPropertyChanged(nameof(IsSelected));
        }

        internal void SetIsActive(bool value)
        {
            isActive = value;
            OnPropertyChanged(nameof(IsActive));
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>A record over one data item.</summary>
    public class DataRecord : Record
    {
        private RecordCollection childRecords;
        private CellCollection cells;
        private readonly Dictionary<Field, object> pendingValues = new Dictionary<Field, object>();

        internal DataRecord(DataPresenterBase dataPresenter, FieldLayout fieldLayout, object dataItem, Record parentRecord, RecordCollection parentCollection, bool isAddRecord = false)
            : base(dataPresenter, fieldLayout, parentRecord, parentCollection)
        {
            DataItem = dataItem;
            IsAddRecord = isAddRecord;
        }

        public object DataItem { get; internal set; }
        public bool IsAddRecord { get; }
        public override bool IsDataRecord => true;
        public DataRecord ParentDataRecord => ParentRecord as DataRecord;
        public CellCollection Cells => cells ?? (cells = new CellCollection(this));

        /// <summary>The records of the data item's child collection (its first enumerable property that isn't text).</summary>
        public RecordCollection ChildRecords => childRecords ?? (childRecords = CreateChildRecords());

        public override bool HasChildren => ChildRecords.Count > 0;

        /// <summary>
        /// Builds a new list from ChildRecords at each read, so a collection already handed out
        /// does not follow later filtering or added records; Infragistics' ViewableRecordCollection
        /// is a live view that the presenter keeps current and that raises collection-change
        /// notifications.
        /// </summary>
        public override ViewableRecordCollection ViewableChildRecords =>
            new ViewableRecordCollection(ChildRecords.Where(r => r.IsFilteredOut != true).ToList());

        /// <summary>The field's value for this record, read from the data item.</summary>
        public object GetCellValue(Field field)
        {
            if (field == null) throw new ArgumentNullException(nameof(field));
            if (pendingValues.TryGetValue(field, out var pending)) return pending;
            return field.GetValue(DataItem);
        }

        public void SetCellValue(Field field, object value) => SetCellValue(field, value, true);

        /// <summary>Writes the field's value to the data item, raising CellChanged and RecordUpdated through the presenter.</summary>
        public void SetCellValue(Field field, object value, bool suppressUndo)
        {
            // The suppressUndo argument is never read in this stub, so every call behaves the
            // same; in Infragistics it decides whether the change is recorded in the presenter's
            // undo history.
            if (field == null) throw new ArgumentNullException(nameof(field));
            field.SetValue(DataItem, value);
            pendingValues.Remove(field);
            DataPresenter?.OnCellChanged(Cells[field]);
        }

        /// <summary>Drops the values not yet written to the data item.</summary>
        public void CancelUpdate()
        {
            pendingValues.Clear();
            (DataItem as IEditableObject)?.CancelEdit();
        }

        /// <summary>Moves the record to where the presenter's sort puts it.</summary>
        public void RefreshSortPosition() => ParentCollection?.RefreshSort();

        private RecordCollection CreateChildRecords()
        {
            var collection = new RecordCollection(DataPresenter, this);
            if (DataItem == null) return collection;
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(DataItem))
            {
                if (property.PropertyType == typeof(string) || !typeof(IEnumerable).IsAssignableFrom(property.PropertyType)) continue;
                if (!(property.GetValue(DataItem) is IEnumerable items)) continue;
                var layout = DataPresenter?.FieldLayouts.FirstOrDefault(l => l.ParentFieldName == property.Name) ?? FieldLayout;
                foreach (var item in items) collection.AddRecord(new DataRecord(DataPresenter, layout, item, this, collection));
                break;
            }
            return collection;
        }
    }

    /// <summary>Records of one level, in display order.</summary>
    public class RecordCollection : ReadOnlyObservableCollection<Record>
    {
        private readonly ObservableCollection<Record> items;

        internal RecordCollection(DataPresenterBase dataPresenter, Record parentRecord) : this(new ObservableCollection<Record>())
        {
            DataPresenter = dataPresenter;
            ParentRecord = parentRecord;
        }

        private RecordCollection(ObservableCollection<Record> items) : base(items)
        {
            this.items = items;
        }

        public DataPresenterBase DataPresenter { get; }
        public Record ParentRecord { get; }

        internal void AddRecord(Record record) => items.Add(record);
        internal void ClearRecords() => items.Clear();

        public void ExpandAll() => ExpandAll(true);
        public void CollapseAll() => CollapseAll(true);

        /// <summary>Expands the records, and their descendants where asked.</summary>
        public void ExpandAll(bool recursive) => SetExpanded(this, true, recursive);

        /// <summary>Collapses the records, and their descendants where asked.</summary>
        public void CollapseAll(bool recursive) => SetExpanded(this, false, recursive);

        /// <summary>Sorts the records again by the layout's sorted fields.</summary>
        public void RefreshSort()
        {
            var sorted = DataPresenter?.SortRecords(items.ToList()) ?? items.ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                int current = items.IndexOf(sorted[i]);
                if (current != i) items.Move(current, i);
            }
        }

        private static void SetExpanded(IEnumerable<Record> records, bool expanded, bool recursive)
        {
            foreach (var record in records.ToList())
            {
                record.IsExpanded = expanded;
                if (recursive && record is DataRecord dataRecord) SetExpanded(dataRecord.ChildRecords, expanded, true);
            }
        }
    }

    /// <summary>The records that are shown.</summary>
    public class ViewableRecordCollection : ReadOnlyCollection<Record>
    {
        public ViewableRecordCollection(IList<Record> records) : base(records) { }
    }

    /// <summary>A record's value for one field.</summary>
    public class Cell : INotifyPropertyChanged, ISelectableItem
    {
        private bool isSelected;

        internal Cell(DataRecord record, Field field)
        {
            Record = record;
            Field = field;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public DataRecord Record { get; }
        public Field Field { get; }
        public DataPresenterBase DataPresenter => Record?.DataPresenter;

        public object Value
        {
            get => Record.GetCellValue(Field);
            set => Record.SetCellValue(Field, value);
        }

        public bool IsActive
        {
            get => DataPresenter != null && ReferenceEquals(DataPresenter.ActiveCell, this);
            set { if (DataPresenter != null) DataPresenter.ActiveCell = value ? this : (IsActive ? null : DataPresenter.ActiveCell); }
        }

        /// <summary>
        /// Only stores the flag and raises PropertyChanged, even when the value is unchanged. The
        /// presenter's selected items are left as they were, unlike Record.IsSelected above and
        /// unlike Infragistics, where setting it adds the cell to or removes it from the
        /// presenter's selection.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set { isSelected = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected))); }
        }

        /// <summary>Whether the cell's presenter edits it now.</summary>
        public bool IsInEditMode => CellValuePresenter.FromCell(this)?.IsInEditMode ?? false;

        /// <summary>Whether the cell's editor holds a value other than the record's.</summary>
        public bool IsDataChanged
        {
            get
            {
                var presenter = CellValuePresenter.FromCell(this);
                return presenter?.Editor != null && presenter.IsInEditMode && !Equals(presenter.Editor.Value, Value);
            }
        }

        bool ISelectableItem.IsSelectable => Record?.IsEnabled ?? false;
        bool ISelectableItem.IsDraggable => false;
        bool ISelectableItem.IsTabStop => true;
    }

    /// <summary>The cell of the filter record for one field.</summary>
    public class FilterCell : Cell
    {
        internal FilterCell(DataRecord record, Field field) : base(record, field) { }
    }

    /// <summary>A record's cells, one per field of its layout, found by field or name.</summary>
    public class CellCollection : IEnumerable<Cell>
    {
        private readonly DataRecord record;
        private readonly Dictionary<Field, Cell> cells = new Dictionary<Field, Cell>();

        internal CellCollection(DataRecord record)
        {
            this.record = record;
        }

        private IEnumerable<Field> Fields => record.FieldLayout?.Fields ?? Enumerable.Empty<Field>();

        public int Count => Fields.Count();

        public Cell this[Field field]
        {
            get
            {
                if (!cells.TryGetValue(field, out var cell)) cells[field] = cell = new Cell(record, field);
                return cell;
            }
        }

        public Cell this[string fieldName] => this[Fields.FirstOrDefault(f => f.Name == fieldName) ?? throw new ArgumentException("No field " + fieldName, nameof(fieldName))];
        public Cell this[int index] => this[Fields.ElementAt(index)];

        /// <summary>The position of the cell's field among the layout's fields, or -1.</summary>
        public int IndexOf(Cell cell) => cell == null || !ReferenceEquals(cell.Record, record) ? -1 : Fields.ToList().IndexOf(cell.Field);

        public IEnumerator<Cell> GetEnumerator() => Fields.Select(f => this[f]).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A column of a data presenter: the data item's property it shows and how.</summary>
    public class Field : DependencyObject, INotifyPropertyChanged, ISelectableItem
    {
        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register(
            nameof(Visibility), typeof(Visibility), typeof(Field), new PropertyMetadata(Visibility.Visible, OnDependencyPropertyChanged));
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            nameof(Label), typeof(object), typeof(Field), new PropertyMetadata(null, OnDependencyPropertyChanged));

        private string name;
        private FieldSettings settings;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get => name;
            set { name = value; OnPropertyChanged(); }
        }

        public object Label
        {
            get => GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public Visibility Visibility
        {
            get => (Visibility)GetValue(VisibilityProperty);
            set => SetValue(VisibilityProperty, value);
        }

        public object Tag { get; set; }
        public object DataContext { get; set; }
        public Type DataType { get; set; }
        public FieldLayout Owner { get; internal set; }

        /// <summary>Whether cells of the field can be edited: the field's setting, else its layout's, else the presenter's, else yes.</summary>
        public bool AllowEditResolved =>
            Settings.AllowEdit ?? AllowEdit ?? Owner?.FieldSettings.AllowEdit ?? Owner?.DataPresenter?.FieldSettings?.AllowEdit ?? true;
        public int Index => Owner?.Fields.IndexOf(this) ?? -1;
        public bool? AllowEdit { get; set; }
        public BindingBase AlternateBinding { get; set; }
        public BindingRetentionMode AlternateBindingRetentionMode { get; set; }
        public BindingType BindingType { get; set; }
        public double CellWidthResolved { get; internal set; } = double.NaN;

        public FieldSettings Settings
        {
            get => settings ?? (settings = new FieldSettings());
            set => settings = value;
        }

        /// <summary>The type values are edited as: the field's, else its layout's, else its data type.</summary>
        public Type EditAsTypeResolved => Settings.EditAsType ?? Owner?.FieldSettings.EditAsType ?? DataType ?? typeof(object);

        /// <summary>The editor type: the field's, else its layout's, else one that fits the edit type.</summary>
        public Type EditorTypeResolved
        {
            get
            {
                var type = Settings.EditorType ?? Owner?.FieldSettings.EditorType;
                if (type != null) return type;
                var edit = Nullable.GetUnderlyingType(EditAsTypeResolved) ?? EditAsTypeResolved;
                if (edit == typeof(bool)) return typeof(Editors.XamCheckEditor);
                if (edit == typeof(DateTime)) return typeof(Editors.XamDateTimeEditor);
                if (edit.IsPrimitive || edit == typeof(decimal)) return typeof(Editors.XamNumericEditor);
                return typeof(Editors.XamTextEditor);
            }
        }

        bool ISelectableItem.IsSelectable => true;
        bool ISelectableItem.IsDraggable => true;
        bool ISelectableItem.IsTabStop => false;
        bool ISelectableItem.IsSelected => false;

        /// <summary>The value of the item's property named by the field (the alternate binding's path where one is given).</summary>
        internal virtual object GetValue(object dataItem)
        {
            var path = (AlternateBinding as Binding)?.Path?.Path ?? Name;
            return ReadPath(dataItem, path);
        }

        internal virtual void SetValue(object dataItem, object value)
        {
            var path = (AlternateBinding as Binding)?.Path?.Path ?? Name;
            WritePath(dataItem, path, value);
        }

        internal static object ReadPath(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path)) return item;
            foreach (var part in path.Split('.'))
            {
                if (item == null) return null;
                var property = TypeDescriptor.GetProperties(item).Find(part, false);
                if (property == null) return null;
                item = property.GetValue(item);
            }
            return item;
        }

        internal static void WritePath(object item, string path, object value)
        {
            if (item == null || string.IsNullOrEmpty(path)) return;
            var parts = path.Split('.');
            for (int i = 0; i < parts.Length - 1 && item != null; i++) item = ReadPath(item, parts[i]);
            if (item == null) return;
            var property = TypeDescriptor.GetProperties(item).Find(parts[parts.Length - 1], false);
            if (property == null || property.IsReadOnly) return;
            if (value != null && !property.PropertyType.IsInstanceOfType(value))
            {
                var target = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                value = target.IsEnum ? Enum.Parse(target, value.ToString()) : Convert.ChangeType(value, target, System.Globalization.CultureInfo.CurrentCulture);
            }
            property.SetValue(item, value);
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        private static void OnDependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            ((Field)d).OnPropertyChanged(e.Property.Name);

        public override string ToString() => Name ?? base.ToString();
    }

    /// <summary>A field whose value comes from a binding on the data item rather than a property named by the field.</summary>
    public class UnboundField : Field
    {
        public BindingBase Binding { get; set; }

        public PropertyPath BindingPath
        {
            get => (Binding as Binding)?.Path;
            set
            {
                var binding = Binding as Binding ?? new Binding();
                binding.Path = value;
                Binding = binding;
            }
        }

        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public string Format { get; set; }
        public BindingMode BindingMode { get; set; } = BindingMode.TwoWay;

        /// <summary>
        /// Only the binding's path is read here, through property descriptors. A converter, source,
        /// relative source or string format set on the Binding object itself is not applied; only
        /// this field's own Converter and Format are. Infragistics evaluates the binding through
        /// WPF instead, so everything set on the binding takes effect there.
        /// </summary>
        internal override object GetValue(object dataItem)
        {
            var path = (Binding as Binding)?.Path?.Path ?? (AlternateBinding as Binding)?.Path?.Path;
            var value = ReadPath(dataItem, path ?? Name);
            if (Converter != null) value = Converter.Convert(value, DataType ?? typeof(object), ConverterParameter, System.Globalization.CultureInfo.CurrentCulture);
            if (!string.IsNullOrEmpty(Format) && value is IFormattable formattable) value = formattable.ToString(Format, System.Globalization.CultureInfo.CurrentCulture);
            return value;
        }

        /// <summary>
        /// Writes back whatever BindingMode is set, so a OneWay or OneTime field is still written
        /// here, whereas through a WPF binding such a mode sends nothing back to the source. The
        /// converter is given typeof(object) as target type rather than the property's type.
        /// </summary>
        internal override void SetValue(object dataItem, object value)
        {
            var path = (Binding as Binding)?.Path?.Path ?? (AlternateBinding as Binding)?.Path?.Path ?? Name;
            if (Converter != null) value = Converter.ConvertBack(value, typeof(object), ConverterParameter, System.Globalization.CultureInfo.CurrentCulture);
            WritePath(dataItem, path, value);
        }
    }

    /// <summary>The fields of a layout, found by name.</summary>
    public class FieldCollection : ObservableCollection<Field>
    {
        private readonly FieldLayout owner;

        internal FieldCollection(FieldLayout owner)
        {
            this.owner = owner;
        }

        public Field this[string name] => this.FirstOrDefault(f => f.Name == name);

        public int IndexOf(string name) => IndexOf(this[name]);

        protected override void InsertItem(int index, Field item)
        {
            item.Owner = owner;
            base.InsertItem(index, item);
        }
    }

    /// <summary>The fields a data presenter shows for the data items it fits, with their settings.</summary>
    public class FieldLayout : DependencyObject
    {
        private FieldLayoutSettings settings;
        private FieldSettings fieldSettings;

        public FieldLayout()
        {
            Fields = new FieldCollection(this);
            SortedFields = new FieldSortDescriptionCollection();
            SortedFields.CollectionChanged += (s, e) => DataPresenter?.OnSorted(this);
            RecordFilters = new RecordFilterCollection(this);
            RecordFilters.CollectionChanged += (s, e) => RecordFilters.Refresh();
        }

        public FieldCollection Fields { get; }
        public FieldSortDescriptionCollection SortedFields { get; }
        public RecordFilterCollection RecordFilters { get; }
        public object Key { get; set; }
        public object Tag { get; set; }
        public bool IsDefault { get; set; }
        public string ParentFieldName { get; set; }
        public object ParentFieldLayoutKey { get; set; }
        public DataPresenterBase DataPresenter { get; internal set; }

        /// <summary>The layout of the parent records, named by ParentFieldLayoutKey.</summary>
        public FieldLayout ParentFieldLayout =>
            ParentFieldLayoutKey == null ? null : DataPresenter?.FieldLayouts.FirstOrDefault(l => Equals(l.Key, ParentFieldLayoutKey));

        public FieldLayoutSettings Settings
        {
            get => settings ?? (settings = new FieldLayoutSettings());
            set => settings = value;
        }

        public FieldSettings FieldSettings
        {
            get => fieldSettings ?? (fieldSettings = new FieldSettings());
            set => fieldSettings = value;
        }

        /// <summary>The selection strategy for the item, from the layout's (else the presenter's) record selection type.</summary>
        internal SelectionStrategyBase GetSelectionStrategyForItem(ISelectableItem item)
        {
            var host = DataPresenter as ISelectionHost;
            if (host == null) return null;
            var type = Settings.SelectionTypeRecord;
            if (type == SelectionType.Default) type = DataPresenter.FieldLayoutSettings?.SelectionTypeRecord ?? SelectionType.Extended;
            switch (type)
            {
                case SelectionType.None: return null;
                case SelectionType.Single:
                case SelectionType.SingleAutoDrag: return new SelectionStrategySingle(host);
                default: return new SelectionStrategyExtended(host);
            }
        }
    }

    /// <summary>The record filters of a layout.</summary>
    public class RecordFilterCollection : ObservableCollection<RecordFilter>
    {
        private readonly FieldLayout owner;

        internal RecordFilterCollection(FieldLayout owner)
        {
            this.owner = owner;
        }

        public RecordFilter this[string fieldName] => this.FirstOrDefault(f => f.FieldName == fieldName);

        /// <summary>Applies the filters to the presenter's records again.</summary>
        public void Refresh() => owner.DataPresenter?.OnRecordFilterChanged(null);
    }

    /// <summary>The conditions a field's values must meet for its record to show.</summary>
    public class RecordFilter
    {
        public string FieldName { get; set; }
        public Field Field { get; set; }
        public List<ComparisonCondition> Conditions { get; } = new List<ComparisonCondition>();

        public bool IsMatch(DataRecord record)
        {
            var field = Field ?? record.FieldLayout?.Fields[FieldName];
            if (field == null || Conditions.Count == 0) return true;
            var value = record.GetCellValue(field);
            var context = new ConditionEvaluationContext { CurrentValue = value };
            return Conditions.All(c =>
            {
                if (c.FilterEvaluator == null) c.FilterEvaluator = field.Settings.FilterEvaluator;
                if (c.Comparer == null) c.Comparer = field.Settings.FilterComparer;
                return c.IsMatch(value, context);
            });
        }
    }

    /// <summary>A field to sort by and its direction.</summary>
    public class FieldSortDescription
    {
        public FieldSortDescription() { }

        public FieldSortDescription(string fieldName, ListSortDirection direction, bool isGroupBy)
        {
            FieldName = fieldName;
            Direction = direction;
            IsGroupBy = isGroupBy;
        }

        public string FieldName { get; set; }
        public Field Field { get; set; }
        public ListSortDirection Direction { get; set; }
        public bool IsGroupBy { get; set; }
    }

    public class FieldSortDescriptionCollection : ObservableCollection<FieldSortDescription> { }

    /// <summary>Settings of the fields: given for one field, or for all fields of a layout or presenter.</summary>
    public class FieldSettings : DependencyObject
    {
        public bool? AllowEdit { get; set; }
        public bool? AllowResize { get; set; }
        public bool? AllowRecordFiltering { get; set; }
        public bool? AllowCellVirtualization { get; set; }
        public FieldLength? Width { get; set; }
        public double CellMaxWidth { get; set; } = double.PositiveInfinity;
        public double CellMaxHeight { get; set; } = double.PositiveInfinity;
        public IComparer SortComparer { get; set; }
        public IComparer FilterComparer { get; set; }
        public IFilterEvaluator FilterEvaluator { get; set; }
        public FieldSortComparisonType FilterStringComparisonType { get; set; }
        public ComparisonOperatorFlags? FilterOperatorDropDownItems { get; set; }
        public ComparisonOperator? FilterOperatorDefaultValue { get; set; }
        public FilterOperandUIType FilterOperandUIType { get; set; }
        public Type EditorType { get; set; }
        public Type EditAsType { get; set; }
        public Style EditorStyle { get; set; }
        public StyleSelector EditorStyleSelector { get; set; }
        public StyleSelector CellValuePresenterStyleSelector { get; set; }
        public StyleSelector LabelPresenterStyleSelector { get; set; }
        public StyleSelector DataRecordPresenterStyleSelector { get; set; }
        public CellClickAction CellClickAction { get; set; }
        public ExpansionIndicatorDisplayMode ExpansionIndicatorDisplayMode { get; set; }
        public bool AreDefaultContextMenusEnabled { get; set; } = true;
    }

    /// <summary>Settings of a layout's records: selection, record selectors, add-new record, filtering.</summary>
    public class FieldLayoutSettings : DependencyObject
    {
        public SelectionType SelectionTypeRecord { get; set; } = SelectionType.Default;
        public bool? AutoGenerateFields { get; set; }
        public bool? AllowAddNew { get; set; }
        public bool? AllowDelete { get; set; }
        public AddNewRecordLocation AddNewRecordLocation { get; set; }
        public RecordSelectorLocation RecordSelectorLocation { get; set; }
        public RecordSelectorNumberType RecordSelectorNumberType { get; set; }
        public LabelLocation LabelLocation { get; set; }
        public DataRecordSizingMode DataRecordSizingMode { get; set; }
        public AutoFitMode AutoFitMode { get; set; }
        public ExpansionIndicatorDisplayMode ExpansionIndicatorDisplayMode { get; set; }
        public StyleSelector DataRecordPresenterStyleSelector { get; set; }
    }

    /// <summary>A field's width: automatic, pixels or a star share.</summary>
    public struct FieldLength
    {
        public FieldLength(double value) : this(value, FieldLengthUnitType.Pixel) { }

        public FieldLength(double value, FieldLengthUnitType unitType)
        {
            Value = value;
            UnitType = unitType;
        }

        public double Value { get; }
        public FieldLengthUnitType UnitType { get; }
        public bool IsAuto => UnitType == FieldLengthUnitType.Auto;
        public bool IsStar => UnitType == FieldLengthUnitType.Star;
        public static FieldLength Auto => new FieldLength(1, FieldLengthUnitType.Auto);
    }

    /// <summary>An entry of a filter drop-down: a condition or value and the text shown.</summary>
    public class FilterDropDownItem : Editors.ComboBoxDataItem
    {
        public FilterDropDownItem(object value, string displayText) : base(value, displayText) { }

        /// <summary>
        /// True only for the Blanks operand here, while Infragistics treats every special filter
        /// operand (such as non-blanks or date operands) as special.
        /// </summary>
        public bool IsSpecialOperand => Value is SpecialFilterOperandFactory.BlanksOperand;
    }

    public enum FieldLengthUnitType { Auto, InitialAuto, Pixel, Star }
    public enum FieldSortComparisonType { Default, CaseSensitive, CaseInsensitive }
    public enum CellClickAction { Default, EnterEditModeIfAllowed, SelectCell, SelectRecord }
    public enum DataRecordSizingMode { Default, Fixed, IndividuallySizable, SizableSynchronized, SizedToContentAndFixed, SizedToContentAndIndividuallySizable }
    public enum FilterOperandUIType { Default, None, TextBox, Combo, DropDownList, ExactDisplayText, Disabled }
    public enum LabelLocation { Default, Hidden, InCells, SeparateHeader }
    public enum AutoFitMode { Default, Always, Never, OnlyWithVisibleDefaultFieldLayout, ExtendLastField, ResizeAllFields }
    public enum BindingRetentionMode { AutoRelease, Retain }
    public enum BindingType { Unbound, UseNameBinding, UseAlternateBinding, UseCellValueBinding }
    public enum ExpansionIndicatorDisplayMode { Default, Always, Never, CheckOnDisplay, CheckOnExpand }
    public enum RecordSelectorLocation { Default, AboveCellArea, BelowCellArea, LeftOfCellArea, RightOfCellArea, None }
    public enum AddNewRecordLocation { Default, OnTop, OnTopFixed, OnBottom, OnBottomFixed }
    public enum RecordSelectorNumberType { Default, None, RecordIndex, VisibleIndex, DataItemIndex }
}
