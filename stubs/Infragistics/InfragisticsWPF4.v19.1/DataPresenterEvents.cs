// Stand-in for Infragistics' DataPresenter event arguments (namespace
// Infragistics.Windows.DataPresenter.Events): the data the project's handlers read, written from them.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter.Events
{
    public class SelectedItemsChangedEventArgs : RoutedEventArgs
    {
        internal SelectedItemsChangedEventArgs(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }

    public class SelectedItemsChangingEventArgs : CancelableRoutedEventArgs
    {
        internal SelectedItemsChangingEventArgs(Type type, DataPresenterBase.SelectedItemHolder newSelection)
        {
            Type = type;
            NewSelection = newSelection;
        }

        public Type Type { get; }
        public DataPresenterBase.SelectedItemHolder NewSelection { get; }
    }

    public class EditModeStartingEventArgs : CancelableRoutedEventArgs
    {
        public EditModeStartingEventArgs(Cell cell, ValueEditor editor) { Cell = cell; Editor = editor; }
        public Cell Cell { get; }
        public ValueEditor Editor { get; }
    }

    public class EditModeStartedEventArgs : RoutedEventArgs
    {
        public EditModeStartedEventArgs(Cell cell, ValueEditor editor) { Cell = cell; Editor = editor; }
        public Cell Cell { get; }
        public ValueEditor Editor { get; }
    }

    public enum EditModeEndingReason { Other, OtherCellActivated, RecordDeactivated, LostFocus, KeyPress }

    public class EditModeEndingEventArgs : CancelableRoutedEventArgs
    {
        public EditModeEndingEventArgs(Cell cell, ValueEditor editor, bool acceptChanges, EditModeEndingReason reason)
        {
            Cell = cell;
            Editor = editor;
            AcceptChanges = acceptChanges;
            Reason = reason;
        }

        public Cell Cell { get; }
        public ValueEditor Editor { get; }
        public bool AcceptChanges { get; set; }
        public EditModeEndingReason Reason { get; }
    }

    public class EditModeEndedEventArgs : RoutedEventArgs
    {
        public EditModeEndedEventArgs(Cell cell, ValueEditor editor, bool changesAccepted)
        {
            Cell = cell;
            Editor = editor;
            ChangesAccepted = changesAccepted;
        }

        public Cell Cell { get; }
        public ValueEditor Editor { get; }
        public bool ChangesAccepted { get; }
    }

    public class CellChangedEventArgs : RoutedEventArgs
    {
        public CellChangedEventArgs(Cell cell, ValueEditor editor) { Cell = cell; Editor = editor; }
        public Cell Cell { get; }
        public ValueEditor Editor { get; }
    }

    public class CellActivatingEventArgs : CancelableRoutedEventArgs
    {
        public CellActivatingEventArgs(Cell cell) { Cell = cell; }
        public Cell Cell { get; }
    }

    public class RecordActivatingEventArgs : CancelableRoutedEventArgs
    {
        public RecordActivatingEventArgs(Record record) { Record = record; }
        public Record Record { get; }
    }

    public class RecordExpandingEventArgs : CancelableRoutedEventArgs
    {
        public RecordExpandingEventArgs(Record record) { Record = record; }
        public Record Record { get; }
    }

    public class RecordExpandedEventArgs : RoutedEventArgs
    {
        public RecordExpandedEventArgs(Record record) { Record = record; }
        public Record Record { get; }
    }

    public class RecordCollapsingEventArgs : CancelableRoutedEventArgs
    {
        public RecordCollapsingEventArgs(Record record) { Record = record; }
        public Record Record { get; }
    }

    public class RecordCollapsedEventArgs : RoutedEventArgs
    {
        public RecordCollapsedEventArgs(Record record) { Record = record; }
        public Record Record { get; }
    }

    public class InitializeRecordEventArgs : RoutedEventArgs
    {
        public InitializeRecordEventArgs(Record record) { Record = record; }
        public Record Record { get; }
    }

    public enum RecordUpdatingAction { AcceptChanges, CancelUpdateRetainChanges, CancelUpdateDiscardChanges }

    public class RecordUpdatingEventArgs : RoutedEventArgs
    {
        public RecordUpdatingEventArgs(DataRecord record) { Record = record; }
        public DataRecord Record { get; }
        public RecordUpdatingAction Action { get; set; }
    }

    public class RecordUpdatedEventArgs : RoutedEventArgs
    {
        public RecordUpdatedEventArgs(DataRecord record) { Record = record; }
        public DataRecord Record { get; }
    }

    public class RecordAddingEventArgs : CancelableRoutedEventArgs
    {
        public RecordAddingEventArgs(DataRecord record) { Record = record; }
        public DataRecord Record { get; }
    }

    public class RecordAddedEventArgs : RoutedEventArgs
    {
        public RecordAddedEventArgs(DataRecord record) { Record = record; }
        public DataRecord Record { get; }
    }

    public class SortedEventArgs : RoutedEventArgs
    {
        public SortedEventArgs(FieldLayout fieldLayout) { FieldLayout = fieldLayout; }
        public FieldLayout FieldLayout { get; }
    }

    public class RecordFilterChangedEventArgs : RoutedEventArgs
    {
        public RecordFilterChangedEventArgs(RecordFilter recordFilter) { RecordFilter = recordFilter; }
        public RecordFilter RecordFilter { get; }
    }

    public class RecordFilterChangingEventArgs : CancelableRoutedEventArgs
    {
        public RecordFilterChangingEventArgs(RecordFilter newRecordFilter) { NewRecordFilter = newRecordFilter; }
        public RecordFilter NewRecordFilter { get; }
    }

    public class RecordFilterDropDownOpeningEventArgs : RoutedEventArgs
    {
        public RecordFilterDropDownOpeningEventArgs(Field field, ObservableCollection<FilterDropDownItem> dropDownItems)
        {
            Field = field;
            DropDownItems = dropDownItems;
        }

        public Field Field { get; }
        public ObservableCollection<FilterDropDownItem> DropDownItems { get; }
    }

    public class RecordFilterDropDownPopulatingEventArgs : RoutedEventArgs
    {
        public RecordFilterDropDownPopulatingEventArgs(Field field, ObservableCollection<FilterDropDownItem> dropDownItems)
        {
            Field = field;
            DropDownItems = dropDownItems;
        }

        public Field Field { get; }
        public ObservableCollection<FilterDropDownItem> DropDownItems { get; }
        public bool IncludeUniqueValues { get; set; } = true;
    }

    public class ExecutingCommandEventArgs : CancelableRoutedEventArgs
    {
        public ExecutingCommandEventArgs(RoutedCommand command) { Command = command; }
        public RoutedCommand Command { get; }
    }

    public class AssigningFieldLayoutToItemEventArgs : RoutedEventArgs
    {
        public AssigningFieldLayoutToItemEventArgs(object item) { Item = item; }
        public object Item { get; }
        public FieldLayout FieldLayout { get; set; }
    }
}
