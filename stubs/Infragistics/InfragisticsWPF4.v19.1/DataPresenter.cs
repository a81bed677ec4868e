// Stand-in for Infragistics' DataPresenter controls (namespace Infragistics.Windows.DataPresenter):
// XamDataGrid and XamTreeGrid as plain WPF ItemsControls over their records, each record shown by a
// DataRecordPresenter holding one CellValuePresenter per visible field. Selection, activation, editing,
// expansion and the commands the project executes are real; no grid rendering engine is rebuilt.
// Written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;

[assembly: System.Windows.Markup.XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]
[assembly: System.Windows.Markup.XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter.Events")]

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>A control that shows data items as records, with fields from its field layouts.</summary>
    public abstract class DataPresenterBase : ItemsControl, ISelectionHost
    {
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
            nameof(DataSource), typeof(IEnumerable), typeof(DataPresenterBase), new FrameworkPropertyMetadata(null, OnDataSourceChanged));
        public static readonly DependencyProperty FieldLayoutSettingsProperty = DependencyProperty.Register(
            nameof(FieldLayoutSettings), typeof(FieldLayoutSettings), typeof(DataPresenterBase));
        public static readonly DependencyProperty FieldSettingsProperty = DependencyProperty.Register(
            nameof(FieldSettings), typeof(FieldSettings), typeof(DataPresenterBase));

        public static readonly RoutedEvent SelectedItemsChangingEvent = Register<SelectedItemsChangingEventArgs>(nameof(SelectedItemsChanging));
        public static readonly RoutedEvent SelectedItemsChangedEvent = Register<SelectedItemsChangedEventArgs>(nameof(SelectedItemsChanged));
        public static readonly RoutedEvent RecordFilterChangedEvent = Register<RecordFilterChangedEventArgs>(nameof(RecordFilterChanged));
        public static readonly RoutedEvent RecordFilterChangingEvent = Register<RecordFilterChangingEventArgs>(nameof(RecordFilterChanging));
        public static readonly RoutedEvent EditModeStartingEvent = Register<EditModeStartingEventArgs>(nameof(EditModeStarting));
        public static readonly RoutedEvent EditModeStartedEvent = Register<EditModeStartedEventArgs>(nameof(EditModeStarted));
        public static readonly RoutedEvent EditModeEndingEvent = Register<EditModeEndingEventArgs>(nameof(EditModeEnding));
        public static readonly RoutedEvent EditModeEndedEvent = Register<EditModeEndedEventArgs>(nameof(EditModeEnded));
        public static readonly RoutedEvent InitializeRecordEvent = Register<InitializeRecordEventArgs>(nameof(InitializeRecord));
        public static readonly RoutedEvent CellChangedEvent = Register<CellChangedEventArgs>(nameof(CellChanged));
        public static readonly RoutedEvent CellActivatingEvent = Register<CellActivatingEventArgs>(nameof(CellActivating));
        public static readonly RoutedEvent DataSourceChangedEvent = Register<RoutedPropertyChangedEventArgs<IEnumerable>>(nameof(DataSourceChanged));
        public static readonly RoutedEvent RecordAddingEvent = Register<RecordAddingEventArgs>(nameof(RecordAdding));
        public static readonly RoutedEvent RecordAddedEvent = Register<RecordAddedEventArgs>(nameof(RecordAdded));
        public static readonly RoutedEvent RecordUpdatingEvent = Register<RecordUpdatingEventArgs>(nameof(RecordUpdating));
        public static readonly RoutedEvent RecordUpdatedEvent = Register<RecordUpdatedEventArgs>(nameof(RecordUpdated));
        public static readonly RoutedEvent SortedEvent = Register<SortedEventArgs>(nameof(Sorted));
        public static readonly RoutedEvent RecordFilterDropDownOpeningEvent = Register<RecordFilterDropDownOpeningEventArgs>(nameof(RecordFilterDropDownOpening));
        public static readonly RoutedEvent RecordFilterDropDownPopulatingEvent = Register<RecordFilterDropDownPopulatingEventArgs>(nameof(RecordFilterDropDownPopulating));
        public static readonly RoutedEvent ExecutingCommandEvent = Register<ExecutingCommandEventArgs>(nameof(ExecutingCommand));
        public static readonly RoutedEvent RecordActivatingEvent = Register<RecordActivatingEventArgs>(nameof(RecordActivating));
        public static readonly RoutedEvent RecordActivatingDirectEvent = Register<RecordActivatingEventArgs>(nameof(RecordActivatingDirect));
        public static readonly RoutedEvent RecordExpandingEvent = Register<RecordExpandingEventArgs>(nameof(RecordExpanding));
        public static readonly RoutedEvent RecordExpandedEvent = Register<RecordExpandedEventArgs>(nameof(RecordExpanded));
        public static readonly RoutedEvent RecordCollapsingEvent = Register<RecordCollapsingEventArgs>(nameof(RecordCollapsing));
        public static readonly RoutedEvent RecordCollapsedEvent = Register<RecordCollapsedEventArgs>(nameof(RecordCollapsed));
        public static readonly RoutedEvent AssigningFieldLayoutToItemEvent = Register<AssigningFieldLayoutToItemEventArgs>(nameof(AssigningFieldLayoutToItem));

        private readonly ObservableCollection<Record> shownRecords = new ObservableCollection<Record>();
        private Record activeRecord;
        private Cell activeCell;
        private ISelectableItem pivotItem;
        private List<Record> snapshot = new List<Record>();

        protected DataPresenterBase()
        {
            FieldLayouts = new FieldLayoutCollection(this);
            Records = new RecordCollection(this, null);
            SelectedItems = new SelectedItemHolder(this);
            RecordManager = new RecordManager(this);
            FieldLayoutSettings = new FieldLayoutSettings();
            FieldSettings = new FieldSettings();
            ItemsSource = shownRecords;
        }

        private static RoutedEvent Register<TArgs>(string name) =>
            EventManager.RegisterRoutedEvent(name, RoutingStrategy.Bubble, typeof(EventHandler<TArgs>), typeof(DataPresenterBase));

        public IEnumerable DataSource
        {
            get => (IEnumerable)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public FieldLayoutSettings FieldLayoutSettings
        {
            get => (FieldLayoutSettings)GetValue(FieldLayoutSettingsProperty);
            set => SetValue(FieldLayoutSettingsProperty, value);
        }

        public FieldSettings FieldSettings
        {
            get => (FieldSettings)GetValue(FieldSettingsProperty);
            set => SetValue(FieldSettingsProperty, value);
        }

        public FieldLayoutCollection FieldLayouts { get; }
        public RecordCollection Records { get; }
        public SelectedItemHolder SelectedItems { get; }
        public RecordManager RecordManager { get; }

        /// <summary>The data item of the active record.</summary>
        public object ActiveDataItem => (activeRecord as DataRecord)?.DataItem;

        /// <summary>The data item of the first selected record; set, the item's record becomes the only one selected and active.</summary>
        public object SelectedDataItem
        {
            get => SelectedItems.Records.OfType<DataRecord>().Select(r => r.DataItem).FirstOrDefault();
            set
            {
                var record = value == null ? null : GetRecordFromDataItem(value, true);
                if (!ChangeSelection(record == null ? new List<Record>() : new List<Record> { record })) return;
                if (record != null) ActiveRecord = record;
            }
        }

        /// <summary>The element that scrolls the records: the items panel or scroll viewer inside the template.</summary>
        public IScrollInfo ScrollInfo => FindScrollInfo(this);

        public Record ActiveRecord
        {
            get => activeRecord;
            set
            {
                if (ReferenceEquals(activeRecord, value)) return;
                if (value != null)
                {
                    var activating = new RecordActivatingEventArgs(value) { RoutedEvent = RecordActivatingEvent };
                    RaiseEvent(activating);
                    if (activating.Cancel) return;
                }
                // Only RecordActivating is raised on this path, and no RecordActivated event
                // follows once the record is active, unlike the real data presenter, which raises
                // RecordActivated after the change.
                activeRecord?.SetIsActive(false);
                activeRecord = value;
                activeRecord?.SetIsActive(true);
                if (activeCell != null && !ReferenceEquals(activeCell.Record, value)) activeCell = null;
            }
        }

        public Cell ActiveCell
        {
            get => activeCell;
            set
            {
                if (ReferenceEquals(activeCell, value)) return;
                if (value != null)
                {
                    var activating = new CellActivatingEventArgs(value) { RoutedEvent = CellActivatingEvent };
                    RaiseEvent(activating);
                    if (activating.Cancel) return;
                    ActiveRecord = value.Record;
                }
                activeCell = value;
            }
        }

        public event EventHandler<SelectedItemsChangingEventArgs> SelectedItemsChanging { add => AddHandler(SelectedItemsChangingEvent, value); remove => RemoveHandler(SelectedItemsChangingEvent, value); }
        public event EventHandler<SelectedItemsChangedEventArgs> SelectedItemsChanged { add => AddHandler(SelectedItemsChangedEvent, value); remove => RemoveHandler(SelectedItemsChangedEvent, value); }
        public event EventHandler<RecordFilterChangedEventArgs> RecordFilterChanged { add => AddHandler(RecordFilterChangedEvent, value); remove => RemoveHandler(RecordFilterChangedEvent, value); }
        public event EventHandler<RecordFilterChangingEventArgs> RecordFilterChanging { add => AddHandler(RecordFilterChangingEvent, value); remove => RemoveHandler(RecordFilterChangingEvent, value); }
        public event EventHandler<EditModeStartingEventArgs> EditModeStarting { add => AddHandler(EditModeStartingEvent, value); remove => RemoveHandler(EditModeStartingEvent, value); }
        public event EventHandler<EditModeStartedEventArgs> EditModeStarted { add => AddHandler(EditModeStartedEvent, value); remove => RemoveHandler(EditModeStartedEvent, value); }
        public event EventHandler<EditModeEndingEventArgs> EditModeEnding { add => AddHandler(EditModeEndingEvent, value); remove => RemoveHandler(EditModeEndingEvent, value); }
        public event EventHandler<EditModeEndedEventArgs> EditModeEnded { add => AddHandler(EditModeEndedEvent, value); remove => RemoveHandler(EditModeEndedEvent, value); }
        public event EventHandler<InitializeRecordEventArgs> InitializeRecord { add => AddHandler(InitializeRecordEvent, value); remove => RemoveHandler(InitializeRecordEvent, value); }
        public event EventHandler<CellChangedEventArgs> CellChanged { add => AddHandler(CellChangedEvent, value); remove => RemoveHandler(CellChangedEvent, value); }
        public event EventHandler<CellActivatingEventArgs> CellActivating { add => AddHandler(CellActivatingEvent, value); remove => RemoveHandler(CellActivatingEvent, value); }
        public event EventHandler<RoutedPropertyChangedEventArgs<IEnumerable>> DataSourceChanged { add => AddHandler(DataSourceChangedEvent, value); remove => RemoveHandler(DataSourceChangedEvent, value); }
        public event EventHandler<RecordAddingEventArgs> RecordAdding { add => AddHandler(RecordAddingEvent, value); remove => RemoveHandler(RecordAddingEvent, value); }
        public event EventHandler<RecordAddedEventArgs> RecordAdded { add => AddHandler(RecordAddedEvent, value); remove => RemoveHandler(RecordAddedEvent, value); }
        public event EventHandler<RecordUpdatingEventArgs> RecordUpdating { add => AddHandler(RecordUpdatingEvent, value); remove => RemoveHandler(RecordUpdatingEvent, value); }
        public event EventHandler<RecordUpdatedEventArgs> RecordUpdated { add => AddHandler(RecordUpdatedEvent, value); remove => RemoveHandler(RecordUpdatedEvent, value); }
        public event EventHandler<SortedEventArgs> Sorted { add => AddHandler(SortedEvent, value); remove => RemoveHandler(SortedEvent, value); }
        public event EventHandler<RecordFilterDropDownOpeningEventArgs> RecordFilterDropDownOpening { add => AddHandler(RecordFilterDropDownOpeningEvent, value); remove => RemoveHandler(RecordFilterDropDownOpeningEvent, value); }
        public event EventHandler<RecordFilterDropDownPopulatingEventArgs> RecordFilterDropDownPopulating { add => AddHandler(RecordFilterDropDownPopulatingEvent, value); remove => RemoveHandler(RecordFilterDropDownPopulatingEvent, value); }
        public event EventHandler<ExecutingCommandEventArgs> ExecutingCommand { add => AddHandler(ExecutingCommandEvent, value); remove => RemoveHandler(ExecutingCommandEvent, value); }
        public event EventHandler<RecordActivatingEventArgs> RecordActivating { add => AddHandler(RecordActivatingEvent, value); remove => RemoveHandler(RecordActivatingEvent, value); }

        /// <summary>Raised before a record the user clicks becomes active (then RecordActivating follows); cancelling keeps the active record.</summary>
        public event EventHandler<RecordActivatingEventArgs> RecordActivatingDirect { add => AddHandler(RecordActivatingDirectEvent, value); remove => RemoveHandler(RecordActivatingDirectEvent, value); }
        public event EventHandler<RecordExpandingEventArgs> RecordExpanding { add => AddHandler(RecordExpandingEvent, value); remove => RemoveHandler(RecordExpandingEvent, value); }
        public event EventHandler<RecordExpandedEventArgs> RecordExpanded { add => AddHandler(RecordExpandedEvent, value); remove => RemoveHandler(RecordExpandedEvent, value); }
        public event EventHandler<RecordCollapsingEventArgs> RecordCollapsing { add => AddHandler(RecordCollapsingEvent, value); remove => RemoveHandler(RecordCollapsingEvent, value); }
        public event EventHandler<RecordCollapsedEventArgs> RecordCollapsed { add => AddHandler(RecordCollapsedEvent, value); remove => RemoveHandler(RecordCollapsedEvent, value); }
        public event EventHandler<AssigningFieldLayoutToItemEventArgs> AssigningFieldLayoutToItem { add => AddHandler(AssigningFieldLayoutToItemEvent, value); remove => RemoveHandler(AssigningFieldLayoutToItemEvent, value); }

        /// <summary>The layout marked default, else the first.</summary>
        public FieldLayout DefaultFieldLayout => FieldLayouts.FirstOrDefault(l => l.IsDefault) ?? FieldLayouts.FirstOrDefault();

        /// <summary>The top-level records that are shown, i.e. not filtered out.</summary>
        public ViewableRecordCollection ViewableRecords => new ViewableRecordCollection(Records.Where(r => r.IsFilteredOut != true).ToList());

        /// <summary>Whether the fields are sized to fill the width.</summary>
        public bool? AutoFit { get; set; }

        /// <summary>Scrolls the record of the data item into view, searched in the child records too where asked.</summary>
        public void BringDataItemIntoView(object dataItem, bool recursive) => BringRecordIntoView(GetRecordFromDataItem(dataItem, recursive));

        /// <summary>The record of the data item, searched in the child records too where asked.</summary>
        public DataRecord GetRecordFromDataItem(object dataItem, bool recursive)
        {
            IEnumerable<DataRecord> Search(IEnumerable<Record> records)
            {
                foreach (var record in records.OfType<DataRecord>())
                {
                    yield return record;
                    if (recursive)
                        foreach (var child in Search(record.ChildRecords)) yield return child;
                }
            }
            return Search(Records).FirstOrDefault(r => Equals(r.DataItem, dataItem));
        }

        /// <summary>The records of the data items, searched in the child records too where asked.</summary>
        public DataRecord[] GetRecordsFromDataItems(IEnumerable dataItems, bool recursive) =>
            (dataItems ?? Enumerable.Empty<object>()).Cast<object>().Select(item => GetRecordFromDataItem(item, recursive)).Where(r => r != null).ToArray();

        /// <summary>Scrolls the record's presenter into view, expanding its ancestors.</summary>
        public void BringRecordIntoView(Record record)
        {
            if (record == null) return;
            for (var parent = record.ParentRecord; parent != null; parent = parent.ParentRecord) parent.IsExpanded = true;
            (ItemContainerGenerator.ContainerFromItem(record) as FrameworkElement)?.BringIntoView();
        }

        /// <summary>Executes one of the DataPresenterCommands on the active cell or record; says whether it ran.</summary>
        public bool ExecuteCommand(RoutedCommand command)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            var executing = new ExecutingCommandEventArgs(command) { RoutedEvent = ExecutingCommandEvent };
            RaiseEvent(executing);
            if (executing.Cancel) return false;
            var presenter = activeCell == null ? null : CellValuePresenter.FromCell(activeCell);
            if (command == DataPresenterCommands.StartEditMode) return presenter != null && presenter.StartEditMode();
            if (command == DataPresenterCommands.EndEditModeAndAcceptChanges) return presenter != null && presenter.EndEditMode(true, false);
            if (command == DataPresenterCommands.EndEditModeAndDiscardChanges) return presenter != null && presenter.EndEditMode(false, false);
            // Only the selected records are cleared here, and SelectedItems.Cells and
            // SelectedItems.Fields keep their entries, whereas ClearAllSelected in Infragistics
            // clears the selected records, cells and fields alike.
            if (command == DataPresenterCommands.ClearAllSelected) { SelectedItems.Records.Clear(); return true; }
            if (command == DataPresenterCommands.ToggleRecordIsExpanded)
            {
                if (activeRecord == null) return false;
                activeRecord.IsExpanded = !activeRecord.IsExpanded;
                return true;
            }
            if (command == DataPresenterCommands.RecordNext || command == DataPresenterCommands.CellBelow) return MoveRecord(1);
            if (command == DataPresenterCommands.CellAbove) return MoveRecord(-1);
            if (command == DataPresenterCommands.CellNextByTab || command == DataPresenterCommands.CellRight) return MoveCell(1);
            if (command == DataPresenterCommands.CellLeft) return MoveCell(-1);
            // Any command not matched above returns false and does nothing in this stub, while the
            // real data presenter carries out the rest of its DataPresenterCommands as well.
            return false;
        }

        private bool MoveRecord(int step)
        {
            int index = activeRecord == null ? -1 : shownRecords.IndexOf(activeRecord);
            int next = index + step;
            if (next < 0 || next >= shownRecords.Count) return false;
            var field = activeCell?.Field;
            ActiveRecord = shownRecords[next];
            if (field != null && activeRecord is DataRecord record) ActiveCell = record.Cells[field];
            return true;
        }

        private bool MoveCell(int step)
        {
            if (!(activeRecord is DataRecord record) || record.FieldLayout == null) return false;
            var fields = record.FieldLayout.Fields.Where(f => f.Visibility == Visibility.Visible).ToList();
            int index = activeCell == null ? -1 : fields.IndexOf(activeCell.Field);
            int next = index + step;
            if (next >= 0 && next < fields.Count)
            {
                ActiveCell = record.Cells[fields[next]];
                return true;
            }
            if (!MoveRecord(step > 0 ? 1 : -1) || !(activeRecord is DataRecord nextRecord)) return false;
            ActiveCell = nextRecord.Cells[step > 0 ? fields.First() : fields.Last()];
            return true;
        }

        protected override DependencyObject GetContainerForItemOverride() => new DataRecordPresenter();
        protected override bool IsItemItsOwnContainerOverride(object item) => item is RecordPresenter;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (element is RecordPresenter presenter) presenter.Attach(item as Record, this);
        }

        private static void OnDataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var presenter = (DataPresenterBase)d;
            if (e.OldValue is INotifyCollectionChanged oldObservable) oldObservable.CollectionChanged -= presenter.OnDataSourceCollectionChanged;
            if (e.NewValue is INotifyCollectionChanged newObservable) newObservable.CollectionChanged += presenter.OnDataSourceCollectionChanged;
            presenter.LoadRecords();
            presenter.RaiseEvent(new RoutedPropertyChangedEventArgs<IEnumerable>((IEnumerable)e.OldValue, (IEnumerable)e.NewValue, DataSourceChangedEvent));
        }

        private void OnDataSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => LoadRecords();

        /// <summary>Builds the records from the data source, keeping the records of items still there.</summary>
        private void LoadRecords()
        {
            var existing = Records.OfType<DataRecord>().GroupBy(r => r.DataItem ?? (object)r).ToDictionary(g => g.Key, g => g.First());
            var records = new List<Record>();
            foreach (var item in DataSource ?? Enumerable.Empty<object>())
            {
                if (item != null && existing.TryGetValue(item, out var record))
                {
                    records.Add(record);
                    continue;
                }
                var created = new DataRecord(this, ResolveFieldLayout(item), item, null, Records);
                records.Add(created);
                RaiseEvent(new InitializeRecordEventArgs(created) { RoutedEvent = InitializeRecordEvent });
            }
            Records.ClearRecords();
            foreach (var record in SortRecords(records)) Records.AddRecord(record);
            foreach (var removed in SelectedItems.Records.Where(r => !records.Contains(r) && r.ParentRecord == null).ToList())
                SelectedItems.Records.Remove(removed);
            if (activeRecord != null && activeRecord.ParentRecord == null && !records.Contains(activeRecord)) ActiveRecord = null;
            RefreshShownRecords();
        }

        /// <summary>The layout for an item: the one an AssigningFieldLayoutToItem handler gives, else the first layout whose Key is
        /// the item's type, else the default layout, else one made from the item's properties.</summary>
        internal FieldLayout ResolveFieldLayout(object item)
        {
            var assigning = new AssigningFieldLayoutToItemEventArgs(item) { RoutedEvent = AssigningFieldLayoutToItemEvent };
            RaiseEvent(assigning);
            if (assigning.FieldLayout != null) return assigning.FieldLayout;
            var layout = FieldLayouts.FirstOrDefault(l => item != null && Equals(l.Key, item.GetType()))
                         ?? FieldLayouts.FirstOrDefault(l => l.IsDefault)
                         ?? FieldLayouts.FirstOrDefault(l => l.ParentFieldLayoutKey == null)
                         ?? FieldLayouts.FirstOrDefault();
            if (layout != null || item == null) return layout;
            layout = new FieldLayout { Key = item.GetType() };
            if (FieldLayoutSettings?.AutoGenerateFields != false)
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(item))
                    layout.Fields.Add(new Field { Name = property.Name, DataType = property.PropertyType });
            FieldLayouts.Add(layout);
            return layout;
        }

        /// <summary>Sorts records by their layout's sorted fields, with the field's sort comparer where it has one.</summary>
        internal List<Record> SortRecords(List<Record> records)
        {
            var layout = records.FirstOrDefault()?.FieldLayout;
            if (layout == null || layout.SortedFields.Count == 0) return records;
            IOrderedEnumerable<Record> ordered = null;
            foreach (var description in layout.SortedFields)
            {
                var field = description.Field ?? layout.Fields[description.FieldName];
                if (field == null) continue;
                var comparer = field.Settings.SortComparer ?? Comparer<object>.Default as IComparer ?? System.Collections.Comparer.Default;
                Func<Record, object> key = r => (r as DataRecord)?.GetCellValue(field);
                var keyComparer = new ObjectComparer(comparer);
                ordered = ordered == null
                    ? (description.Direction == ListSortDirection.Ascending ? records.OrderBy(key, keyComparer) : records.OrderByDescending(key, keyComparer))
                    : (description.Direction == ListSortDirection.Ascending ? ordered.ThenBy(key, keyComparer) : ordered.ThenByDescending(key, keyComparer));
            }
            return ordered?.ToList() ?? records;
        }

        /// <summary>Shows the records again after a sort, filter or expansion change.</summary>
        internal void RefreshShownRecords()
        {
            var visible = new List<Record>();
            void Add(IEnumerable<Record> records)
            {
                foreach (var record in records)
                {
                    if (record is DataRecord dataRecord) dataRecord.IsFilteredOut = !IsMatch(dataRecord);
                    if (record.IsFilteredOut == true) continue;
                    visible.Add(record);
                    if (record.IsExpanded && record is DataRecord parent) Add(parent.ChildRecords);
                }
            }
            Add(Records);
            shownRecords.Clear();
            foreach (var record in visible) shownRecords.Add(record);
        }

        private static bool IsMatch(DataRecord record) =>
            record.FieldLayout == null || record.FieldLayout.RecordFilters.All(f => f.IsMatch(record));

        /// <summary>Applies the layout's record filters again and raises RecordFilterChanged.</summary>
        internal void OnRecordFilterChanged(RecordFilter filter)
        {
            RefreshShownRecords();
            RaiseEvent(new RecordFilterChangedEventArgs(filter) { RoutedEvent = RecordFilterChangedEvent });
        }

        internal void OnSorted(FieldLayout layout)
        {
            var sorted = SortRecords(Records.ToList());
            Records.ClearRecords();
            foreach (var record in sorted) Records.AddRecord(record);
            RefreshShownRecords();
            RaiseEvent(new SortedEventArgs(layout) { RoutedEvent = SortedEvent });
        }

        internal bool OnRecordExpansionChanging(Record record, bool expanding)
        {
            CancelableRoutedEventArgs e = expanding
                ? (CancelableRoutedEventArgs)new RecordExpandingEventArgs(record) { RoutedEvent = RecordExpandingEvent }
                : new RecordCollapsingEventArgs(record) { RoutedEvent = RecordCollapsingEvent };
            RaiseEvent(e);
            return !e.Cancel;
        }

        internal void OnRecordExpansionChanged(Record record, bool expanded)
        {
            RefreshShownRecords();
            RaiseEvent(expanded
                ? (RoutedEventArgs)new RecordExpandedEventArgs(record) { RoutedEvent = RecordExpandedEvent }
                : new RecordCollapsedEventArgs(record) { RoutedEvent = RecordCollapsedEvent });
        }

        internal void OnCellChanged(Cell cell)
        {
            var presenter = CellValuePresenter.FromCell(cell);
            RaiseEvent(new CellChangedEventArgs(cell, presenter?.Editor) { RoutedEvent = CellChangedEvent });
            var updating = new RecordUpdatingEventArgs(cell.Record) { RoutedEvent = RecordUpdatingEvent };
            RaiseEvent(updating);
            // Here RecordUpdating and RecordUpdated follow every single cell change, and
            // cancelling with CancelUpdateDiscardChanges only skips RecordUpdated without
            // restoring the old cell value. Infragistics raises them when the record's changes are
            // committed, and CancelUpdateDiscardChanges there restores the record's original
            // values.
            if (updating.Action == RecordUpdatingAction.CancelUpdateRetainChanges || updating.Action == RecordUpdatingAction.CancelUpdateDiscardChanges) return;
            RaiseEvent(new RecordUpdatedEventArgs(cell.Record) { RoutedEvent = RecordUpdatedEvent });
        }

        /// <summary>Selects or deselects a record, raising SelectedItemsChanging (cancellable) and SelectedItemsChanged.</summary>
        internal void SetRecordSelected(Record record, bool selected)
        {
            var records = SelectedItems.Records.ToList();
            if (selected) records.Add(record);
            else records.Remove(record);
            ChangeSelection(records);
        }

        internal bool ChangeSelection(IList<Record> newRecords)
        {
            var newSelection = new SelectedItemHolder(this);
            newSelection.Records.SetRecords(newRecords);
            var changing = new SelectedItemsChangingEventArgs(typeof(Record), newSelection) { RoutedEvent = SelectedItemsChangingEvent, Source = this };
            RaiseEvent(changing);
            if (changing.Cancel) return false;
            SelectedItems.Records.SetRecords(newRecords);
            RaiseEvent(new SelectedItemsChangedEventArgs(typeof(Record)) { RoutedEvent = SelectedItemsChangedEvent, Source = this });
            return true;
        }

        #region ISelectionHost

        UIElement ISelectionHost.RootElement => this;

        SelectionStrategyBase ISelectionHost.GetSelectionStrategyForItem(ISelectableItem item)
        {
            var layout = (item as Record)?.FieldLayout ?? (item as Cell)?.Record?.FieldLayout ?? (item as Field)?.Owner;
            return layout?.GetSelectionStrategyForItem(item);
        }

        /// <summary>
        /// Only records can be selected in this stub, so cells and fields never enter the
        /// selection. The real grid also selects cells and fields, as its selection settings allow.
        /// </summary>
        bool ISelectionHost.IsItemSelectableWithCurrentSelection(ISelectableItem item) => item is Record && item.IsSelectable;

        bool ISelectionHost.ActivateItem(ISelectableItem item, bool preventScrollItemIntoView)
        {
            switch (item)
            {
                case Cell cell: ActiveCell = cell; return ReferenceEquals(activeCell, cell);
                case Record record:
                    if (!ReferenceEquals(activeRecord, record))
                    {
                        var direct = new RecordActivatingEventArgs(record) { RoutedEvent = RecordActivatingDirectEvent };
                        RaiseEvent(direct);
                        if (direct.Cancel) return false;
                    }
                    ActiveRecord = record;
                    return ReferenceEquals(activeRecord, record);
                default: return false;
            }
        }

        void ISelectionHost.ClearSnapshot() => snapshot = new List<Record>();
        void ISelectionHost.SnapshotSelection(ISelectableItem item) => snapshot = SelectedItems.Records.ToList();
        ISelectableItem ISelectionHost.GetPivotItem(ISelectableItem item) => pivotItem ?? item;

        void ISelectionHost.SetPivotItem(ISelectableItem item, bool isRangeSelect)
        {
            if (!isRangeSelect || pivotItem == null) pivotItem = item;
        }

        bool ISelectionHost.SelectItem(ISelectableItem item, bool clearExistingSelection)
        {
            if (!(item is Record record)) return false;
            var records = clearExistingSelection ? new List<Record>() : SelectedItems.Records.ToList();
            if (!records.Contains(record)) records.Add(record);
            return ChangeSelection(records);
        }

        bool ISelectionHost.SelectRange(ISelectableItem item, bool clearExistingSelection)
        {
            var range = Range(item);
            if (range == null) return false;
            var records = clearExistingSelection ? new List<Record>() : snapshot.ToList();
            records.AddRange(range.Where(r => !records.Contains(r)));
            return ChangeSelection(records);
        }

        bool ISelectionHost.DeselectItem(ISelectableItem item) =>
            item is Record record && ChangeSelection(SelectedItems.Records.Where(r => !ReferenceEquals(r, record)).ToList());

        bool ISelectionHost.DeselectRange(ISelectableItem item)
        {
            var range = Range(item);
            return range != null && ChangeSelection(snapshot.Where(r => !range.Contains(r)).ToList());
        }

        bool ISelectionHost.ClearSelectionOfItem(ISelectableItem item) => ((ISelectionHost)this).DeselectItem(item);

        /// <summary>
        /// This always reports that the limit is not reached, so no cap applies to the number of
        /// selected records here, whereas the real grid enforces the maximum set in its field
        /// layout settings.
        /// </summary>
        bool ISelectionHost.IsMaxSelectedItemsReached(ISelectableItem item) => false;

        private List<Record> Range(ISelectableItem item)
        {
            var pivot = (pivotItem ?? item) as Record;
            if (!(item is Record record) || pivot == null) return null;
            int from = shownRecords.IndexOf(pivot), to = shownRecords.IndexOf(record);
            if (from < 0 || to < 0) return new List<Record> { record };
            if (from > to) { var t = from; from = to; to = t; }
            return shownRecords.Skip(from).Take(to - from + 1).ToList();
        }

        #endregion

        private static IScrollInfo FindScrollInfo(DependencyObject parent)
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is IScrollInfo info && info.ScrollOwner != null) return info;
                var found = FindScrollInfo(child);
                if (found != null) return found;
            }
            return null;
        }

        private sealed class ObjectComparer : IComparer<object>
        {
            private readonly IComparer comparer;
            public ObjectComparer(IComparer comparer) { this.comparer = comparer; }
            public int Compare(object x, object y) => comparer.Compare(x, y);
        }

        /// <summary>The selected records, cells and fields of a data presenter.</summary>
        public class SelectedItemHolder
        {
            internal SelectedItemHolder(DataPresenterBase owner)
            {
                Records = new SelectedRecordCollection(owner);
                Cells = new ObservableCollection<Cell>();
                Fields = new ObservableCollection<Field>();
            }

            public SelectedRecordCollection Records { get; }
            public ObservableCollection<Cell> Cells { get; }
            public ObservableCollection<Field> Fields { get; }
        }
    }

    /// <summary>The selected records; changing them selects and deselects the records.</summary>
    public class SelectedRecordCollection : ObservableCollection<Record>
    {
        private readonly DataPresenterBase owner;

        internal SelectedRecordCollection(DataPresenterBase owner)
        {
            this.owner = owner;
        }

        public void AddRange(Record[] records) => AddRange(records, false, false);

        /// <summary>Adds the records; the flags say whether to keep them sorted and to raise the change events (not done here).</summary>
        public void AddRange(Record[] records, bool sortBeforeAdding, bool fireSelectionChangeEvents)
        {
            foreach (var record in records.Where(r => r != null && !Contains(r))) Add(record);
        }

        internal void SetRecords(IEnumerable<Record> records)
        {
            var list = records.Distinct().ToList();
            foreach (var removed in this.Where(r => !list.Contains(r)).ToList()) Remove(removed);
            foreach (var added in list.Where(r => !Contains(r))) Add(added);
        }

        protected override void InsertItem(int index, Record item)
        {
            base.InsertItem(index, item);
            if (ReferenceEquals(item.DataPresenter, owner)) item.SetIsSelected(true);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            if (ReferenceEquals(item.DataPresenter, owner)) item.SetIsSelected(false);
        }

        protected override void ClearItems()
        {
            var items = this.ToList();
            base.ClearItems();
            foreach (var item in items.Where(i => ReferenceEquals(i.DataPresenter, owner))) item.SetIsSelected(false);
        }
    }

    /// <summary>The layouts of a data presenter.</summary>
    public class FieldLayoutCollection : ObservableCollection<FieldLayout>
    {
        private readonly DataPresenterBase owner;

        internal FieldLayoutCollection(DataPresenterBase owner)
        {
            this.owner = owner;
        }

        public FieldLayout this[object key] => this.FirstOrDefault(l => Equals(l.Key, key));

        protected override void InsertItem(int index, FieldLayout item)
        {
            item.DataPresenter = owner;
            base.InsertItem(index, item);
        }
    }

    /// <summary>The records of a presenter seen through its filters, and the add-new record.</summary>
    public class RecordManager
    {
        private readonly DataPresenterBase owner;
        private DataRecord currentAddRecord;

        internal RecordManager(DataPresenterBase owner)
        {
            this.owner = owner;
        }

        /// <summary>The record that adds a new data item: a new item of the source's item type, added on first use.</summary>
        public DataRecord CurrentAddRecord
        {
            get
            {
                // This always builds an add record, creating the item up front whenever the
                // source's item type has a public parameterless constructor, and it never raises
                // RecordAdding or RecordAdded. In Infragistics, CurrentAddRecord is null unless
                // adding new records is allowed, and those events accompany the add.
                if (currentAddRecord != null) return currentAddRecord;
                var itemType = owner.DataSource?.GetType().GetInterfaces()
                    .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                    .Select(i => i.GetGenericArguments()[0]).FirstOrDefault();
                var item = itemType != null && !itemType.IsAbstract && itemType.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(itemType) : null;
                currentAddRecord = new DataRecord(owner, owner.ResolveFieldLayout(item), item, null, owner.Records, true);
                return currentAddRecord;
            }
        }

        public IEnumerable<DataRecord> GetFilteredInDataRecords() => owner.Records.OfType<DataRecord>().Where(r => r.IsFilteredOut != true).ToList();
        public IEnumerable<DataRecord> GetFilteredOutDataRecords() => owner.Records.OfType<DataRecord>().Where(r => r.IsFilteredOut == true).ToList();
    }

    /// <summary>A grid of records: a data presenter.</summary>
    public class XamDataGrid : DataPresenterBase
    {
    }

    /// <summary>A grid whose records expand to their child records: a data presenter.</summary>
    public class XamTreeGrid : DataPresenterBase
    {
        public TreeViewSettings ViewSettings { get; set; } = new TreeViewSettings();
    }

    /// <summary>How a tree grid lays out its levels.</summary>
    public class TreeViewSettings : DependencyObject
    {
        public double IndentPerLevel { get; set; } = 15;
    }

    /// <summary>Commands a data presenter executes on its active cell or record.</summary>
    public static class DataPresenterCommands
    {
        public static readonly RoutedCommand StartEditMode = new RoutedCommand(nameof(StartEditMode), typeof(DataPresenterCommands));
        public static readonly RoutedCommand EndEditModeAndAcceptChanges = new RoutedCommand(nameof(EndEditModeAndAcceptChanges), typeof(DataPresenterCommands));
        public static readonly RoutedCommand EndEditModeAndDiscardChanges = new RoutedCommand(nameof(EndEditModeAndDiscardChanges), typeof(DataPresenterCommands));
        public static readonly RoutedCommand ClearAllSelected = new RoutedCommand(nameof(ClearAllSelected), typeof(DataPresenterCommands));
        public static readonly RoutedCommand CellNextByTab = new RoutedCommand(nameof(CellNextByTab), typeof(DataPresenterCommands));
        public static readonly RoutedCommand ToggleRecordIsExpanded = new RoutedCommand(nameof(ToggleRecordIsExpanded), typeof(DataPresenterCommands));
        public static readonly RoutedCommand RecordNext = new RoutedCommand(nameof(RecordNext), typeof(DataPresenterCommands));
        public static readonly RoutedCommand CellAbove = new RoutedCommand(nameof(CellAbove), typeof(DataPresenterCommands));
        public static readonly RoutedCommand CellBelow = new RoutedCommand(nameof(CellBelow), typeof(DataPresenterCommands));
        public static readonly RoutedCommand CellLeft = new RoutedCommand(nameof(CellLeft), typeof(DataPresenterCommands));
        public static readonly RoutedCommand CellRight = new RoutedCommand(nameof(CellRight), typeof(DataPresenterCommands));
    }

    /// <summary>Shows one record: a plain ContentControl.</summary>
    public class RecordPresenter : ContentControl
    {
        public Record Record { get; private set; }
        public DataPresenterBase DataPresenter { get; private set; }

        public bool IsActive
        {
            get => Record?.IsActive ?? false;
            set { if (Record != null) Record.IsActive = value; }
        }

        public bool IsSelected
        {
            get => Record?.IsSelected ?? false;
            set { if (Record != null) Record.IsSelected = value; }
        }

        /// <summary>The presenter that shows the record, where one is generated.</summary>
        public static RecordPresenter FromRecord(Record record) =>
            record?.DataPresenter?.ItemContainerGenerator.ContainerFromItem(record) as RecordPresenter;

        internal virtual void Attach(Record record, DataPresenterBase dataPresenter)
        {
            Record = record;
            DataPresenter = dataPresenter;
            // The presenter and its cells carry the record: the double-click and drop adapters and the row
            // templates read the item as DataRecord.DataItem.
            DataContext = record;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (Record == null || DataPresenter == null || e.Handled) return;
            var strategy = ((ISelectionHost)DataPresenter).GetSelectionStrategyForItem(Record);
            strategy?.HandleMouseLeftButtonDown(Record, e);
        }
    }

    /// <summary>Shows a data record: one CellValuePresenter per visible field, side by side.</summary>
    public class DataRecordPresenter : RecordPresenter
    {
        public DataRecord DataRecord => Record as DataRecord;

        internal override void Attach(Record record, DataPresenterBase dataPresenter)
        {
            base.Attach(record, dataPresenter);
            var panel = new DataRecordCellArea();
            if (record is DataRecord dataRecord && dataRecord.FieldLayout != null)
                foreach (var field in dataRecord.FieldLayout.Fields.Where(f => f.Visibility == Visibility.Visible))
                    panel.Children.Add(new CellValuePresenter(dataRecord, field));
            Content = panel;
        }
    }

    /// <summary>The panel that holds a record's cell presenters.</summary>
    public class DataRecordCellArea : StackPanel
    {
        public DataRecordCellArea()
        {
            Orientation = Orientation.Horizontal;
        }
    }

    /// <summary>Shows one field's value of a data item.</summary>
    public abstract class DataItemPresenter : ContentControl
    {
        public DataPresenterBase DataPresenter => Record?.DataPresenter;
        public DataRecord Record { get; protected set; }
        public Field Field { get; protected set; }
    }

    /// <summary>Shows a value in an editor.</summary>
    public abstract class ValuePresenter : DataItemPresenter
    {
        public ValueEditor Editor { get; protected set; }
        public bool IsInEditMode => Editor?.IsInEditMode ?? false;
    }

    /// <summary>Shows and edits one cell's value, in the editor type its field resolves.</summary>
    public class CellValuePresenter : ValuePresenter, IEmbeddedEditorHost
    {
        public CellValuePresenter()
        {
        }

        internal CellValuePresenter(DataRecord record, Field field)
        {
            Record = record;
            Field = field;
            Editor = CreateEditor(field);
            Editor.Value = record.GetCellValue(field);
            Editor.IsReadOnly = !IsEditingAllowed;
            if (field.Settings.EditorStyle != null) Editor.Style = field.Settings.EditorStyle;
            var style = field.Settings.CellValuePresenterStyleSelector?.SelectStyle(record.DataItem, this);
            if (style != null) Style = style;
            Content = Editor;
        }

        public object Value
        {
            get => Record?.GetCellValue(Field);
            set => Record?.SetCellValue(Field, value);
        }

        public Cell Cell => Record?.Cells[Field];

        /// <summary>Whether the field, its layout and the presenter allow editing.</summary>
        public bool IsEditingAllowed => Field != null && Field.AllowEditResolved;

        public static CellValuePresenter FromRecordAndField(DataRecord record, Field field) =>
            (RecordPresenter.FromRecord(record)?.Content as Panel)?.Children.OfType<CellValuePresenter>().FirstOrDefault(p => ReferenceEquals(p.Field, field));

        public static CellValuePresenter FromCell(Cell cell) => cell == null ? null : FromRecordAndField(cell.Record, cell.Field);

        /// <summary>Puts the editor in edit mode, raising EditModeStarting (cancellable) and EditModeStarted.</summary>
        public bool StartEditMode()
        {
            if (Editor == null || !IsEditingAllowed || Editor.IsInEditMode) return false;
            var cell = Cell;
            var presenter = DataPresenter;
            if (presenter != null)
            {
                presenter.ActiveCell = cell;
                var starting = new EditModeStartingEventArgs(cell, Editor) { RoutedEvent = DataPresenterBase.EditModeStartingEvent };
                presenter.RaiseEvent(starting);
                if (starting.Cancel) return false;
            }
            Editor.StartEditMode();
            presenter?.RaiseEvent(new EditModeStartedEventArgs(cell, Editor) { RoutedEvent = DataPresenterBase.EditModeStartedEvent });
            return true;
        }

        /// <summary>Leaves edit mode, writing the editor's value to the record when accepted.</summary>
        public bool EndEditMode(bool acceptChanges, bool force)
        {
            if (Editor == null || !Editor.IsInEditMode) return false;
            var cell = Cell;
            var presenter = DataPresenter;
            if (presenter != null)
            {
                var ending = new EditModeEndingEventArgs(cell, Editor, acceptChanges, EditModeEndingReason.Other) { RoutedEvent = DataPresenterBase.EditModeEndingEvent };
                presenter.RaiseEvent(ending);
                if (ending.Cancel && !force) return false;
                acceptChanges = ending.AcceptChanges;
            }
            var value = Editor.Value;
            Editor.EndEditMode(acceptChanges, force);
            if (acceptChanges && !Equals(value, Record.GetCellValue(Field))) Record.SetCellValue(Field, value);
            presenter?.RaiseEvent(new EditModeEndedEventArgs(cell, Editor, acceptChanges) { RoutedEvent = DataPresenterBase.EditModeEndedEvent });
            return true;
        }

        private static ValueEditor CreateEditor(Field field)
        {
            var type = field.EditorTypeResolved;
            if (!typeof(ValueEditor).IsAssignableFrom(type) || type.IsAbstract) type = typeof(XamTextEditor);
            return (ValueEditor)Activator.CreateInstance(type);
        }
    }

    /// <summary>A cell presenter of a tree grid's first field.</summary>
    public class TreeCellValuePresenter : CellValuePresenter
    {
    }

    /// <summary>A cell presenter of the filter record.</summary>
    public class FilterCellValuePresenter : CellValuePresenter
    {
    }
}
