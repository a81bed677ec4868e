// Stand-in for Infragistics' XamGrid event arguments and filtering commands (Infragistics.Controls.Grids
// and Infragistics): the data the project's handlers read, written from those handlers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Infragistics.Controls.Grids.Primitives;

namespace Infragistics
{
    /// <summary>Event data that a handler can cancel.</summary>
    public class CancellableEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }
}

namespace Infragistics.Controls.Grids
{
    public class EditingCellEventArgs : EventArgs
    {
        public Cell Cell { get; set; }
        public FrameworkElement Editor { get; set; }
    }

    public class BeginEditingCellEventArgs : CancellableEventArgs
    {
        public Cell Cell { get; set; }
    }

    public class ExitEditingCellEventArgs : CancellableEventArgs
    {
        public Cell Cell { get; set; }
        public bool EditingCanceled { get; set; }
        public FrameworkElement Editor { get; set; }
        public object NewValue { get; set; }
    }

    public class CellExitedEditingEventArgs : EventArgs
    {
        public Cell Cell { get; set; }
    }

    public class CellClickedEventArgs : EventArgs
    {
        public Cell Cell { get; set; }
    }

    public class CellControlAttachedEventArgs : EventArgs
    {
        public Cell Cell { get; set; }
        public bool IsDirty { get; set; }
    }

    public class ActiveCellChangingEventArgs : CancellableEventArgs
    {
        public CellBase NewActiveCell { get; set; }
        public CellBase PreviousActiveCell { get; set; }
    }

    public class ColumnResizedEventArgs : EventArgs
    {
        public ColumnResizedEventArgs(ReadOnlyCollection<Column> columns)
        {
            Columns = columns;
        }

        public ReadOnlyCollection<Column> Columns { get; }
    }

    public class ColumnLayoutAssignedEventArgs : EventArgs
    {
        public ColumnLayout ColumnLayout { get; set; }
        public int Level { get; set; }
        public string Key { get; set; }
        public Type DataType { get; set; }
    }

    public class InitializeRowEventArgs : EventArgs
    {
        public Row Row { get; set; }
    }

    public class RowExpansionChangedEventArgs : EventArgs
    {
        public ExpandableRowBase Row { get; set; }
    }

    public class CancellableRowExpansionChangedEventArgs : CancellableEventArgs
    {
        public ExpandableRowBase Row { get; set; }
    }

    public class SortingCancellableEventArgs : CancellableEventArgs
    {
        public Column Column { get; set; }
        public SortDirection NewSortDirection { get; set; }
        public SortDirection PreviousSortDirection { get; set; }
    }

    public class SortedColumnEventArgs : EventArgs
    {
        public Column Column { get; set; }
        public SortDirection PreviousSortDirection { get; set; }
    }

    public class GroupByCollectionChangedEventArgs : EventArgs
    {
        public GroupByCollectionChangedEventArgs(IList<Column> previousGroupedColumns, IList<Column> newGroupedColumns)
        {
            PreviousGroupedColumns = new ReadOnlyCollection<Column>(previousGroupedColumns ?? new List<Column>());
            NewGroupedColumns = new ReadOnlyCollection<Column>(newGroupedColumns ?? new List<Column>());
        }

        public ReadOnlyCollection<Column> PreviousGroupedColumns { get; }
        public ReadOnlyCollection<Column> NewGroupedColumns { get; }
    }

    public class SelectionCollectionChangedEventArgs<T> : EventArgs
    {
        public SelectionCollectionChangedEventArgs(T previouslySelectedItems, T newSelectedItems)
        {
            PreviouslySelectedItems = previouslySelectedItems;
            NewSelectedItems = newSelectedItems;
        }

        public T PreviouslySelectedItems { get; }
        public T NewSelectedItems { get; }
    }

    public class CancellableFilteringEventArgs : CancellableEventArgs
    {
    }

    /// <summary>The data context of a filter row cell's editor: the cell and the value filtered by.</summary>
    public class FilteringDataContext : INotifyPropertyChanged
    {
        private object value;

        public FilteringDataContext(FilterRowCell cell)
        {
            Cell = cell;
            value = cell?.FilterValue;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public FilterRowCell Cell { get; }

        public object Value
        {
            get => value;
            set
            {
                this.value = value;
                if (Cell != null) Cell.FilterValue = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
        }
    }

    /// <summary>The command source of the filter commands: which command and its parameter.</summary>
    public class XamGridFilteringCommandSource
    {
        /// <summary>
        /// CommandType is a plain string in this stub, defaulting to ClearFilters, while
        /// Infragistics types it as the FilteringCommand enum.
        /// </summary>
        public string CommandType { get; set; } = "ClearFilters";
        public object Parameter { get; set; }
    }

    /// <summary>Clears the filter of the filter row cell it is executed on.</summary>
    public class ClearFilters : ICommand
    {
        public XamGridFilteringCommandSource CommandSource { get; set; }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => parameter is CellBase;

        public void Execute(object parameter)
        {
            if (parameter is FilterRowCell filterCell)
            {
                filterCell.FilterValue = null;
                filterCell.FilteringOperandResolved = null;
            }
        }
    }
}
