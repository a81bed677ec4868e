/*
 * Keeps an ObservableCollection of DataGrid columns in step with a read-only collection of
 * GridColumnViewModels, with one DataGridUnboundColumn per view model. The full constructor stores
 * the collections and selectors, then immediately runs InitializeDataTreeGridColumns. That method
 * adds the initial columns, subscribes to view-model property changes and listens for collection
 * changes. Later Add, Remove and Reset notifications add or remove unbound columns. Clear detaches
 * every handler and drops all references. The parameterless constructor leaves every field null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns
{
    public class UnboundColumnsAdministrator : FrameworkElement
    {
        private ObservableCollection<DataGridColumn> _dataGridColumns;

        private ReadOnlyObservableCollection<GridColumnViewModel> _columnViewModels;

        private DataTemplateSelector _cellReadOnlyTemplateSelector;

        private DataTemplateSelector _cellEditorTemplateSelector;

        private StyleSelector _cellStyleSelector;

        private FrameworkElement _container;

        public UnboundColumnsAdministrator()
        {
        }

        /// <summary>
        /// Both template selectors and the cell style selector may be null. Cells then use only the
        /// type-based controls, and no cell style is assigned.
        /// </summary>
        public UnboundColumnsAdministrator(
            ReadOnlyObservableCollection<GridColumnViewModel> columnViewModels,
            ObservableCollection<DataGridColumn> dataGridColumns,
            DataTemplateSelector cellEditorTemplateSelector,
            DataTemplateSelector cellReadOnlyTemplateSelector,
            StyleSelector cellStyleSelector,
            FrameworkElement container)
        {
            _container = container;
            _columnViewModels = columnViewModels;
            _dataGridColumns = dataGridColumns;
            _cellReadOnlyTemplateSelector = cellReadOnlyTemplateSelector;
            _cellEditorTemplateSelector = cellEditorTemplateSelector;
            _cellStyleSelector = cellStyleSelector;

            InitializeDataTreeGridColumns();
        }

        public UnboundColumnsAdministrator(
            ReadOnlyObservableCollection<GridColumnViewModel> columnViewModels,
            ObservableCollection<DataGridColumn> dataGridColumns,
            FrameworkElement container) : this(columnViewModels, dataGridColumns, null, null, null, container)
        {
        }

        /// <summary>
        /// Replace and Move actions are ignored. Columns added here are not attached to
        /// GridColumnPropertyChanged, unlike those created during initialization.
        /// </summary>
        public void ColumnViewModelsCollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (GridColumnViewModel gridColumnViewModel in e.NewItems)
                    {
                        AddNewDataGridColumn(gridColumnViewModel);
                    }

                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (GridColumnViewModel removedColumnViewModel in e.OldItems)
                    {
                        // FirstOrDefault yields null when no column matches, and Remove(null) then
                        // just returns false. Only the first matching column is removed.
                        _dataGridColumns.Remove(_dataGridColumns.FirstOrDefault(c =>
                            c is DataGridUnboundColumn &&
                            ((DataGridUnboundColumn)c).ColumnViewModel == removedColumnViewModel));
                    }

                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    // Columns of other types, such as a tree column, survive a reset. The ToList
                    // snapshot lets columns be removed while iterating.
                    foreach (DataGridUnboundColumn column in _dataGridColumns.Where(c => c is DataGridUnboundColumn)
                                 .Cast<DataGridUnboundColumn>().ToList())
                    {
                        _dataGridColumns.Remove(column);
                    }

                    break;
            }
        }

        /// <summary>
        /// Each call adds columns and handlers again, so calling it twice duplicates both.
        /// </summary>
        public void InitializeDataTreeGridColumns()
        {
            foreach (GridColumnViewModel gridColumnViewModel in _columnViewModels)
            {
                if (AddNewDataGridColumn(gridColumnViewModel) != null)
                {
                    gridColumnViewModel.PropertyChanged += GridColumnPropertyChanged;
                }
                else if (gridColumnViewModel.ColumnWidth.HasValue)
                {
                    DataGridColumn dataGridColumn;
                    // Only the last key segment is used. For example, "CurrentActivity.Name" is
                    // looked up as "Name".
                    var key = gridColumnViewModel.Key.Split('.').Last();
                    if (GetDataGridColumnByKey(key, out dataGridColumn))
                    {
                        dataGridColumn.Width = new System.Windows.Controls.DataGridLength(gridColumnViewModel.ColumnWidth.Value);
                    }
                }
            }

            ((INotifyCollectionChanged)_columnViewModels).CollectionChanged += ColumnViewModelsCollectionChanged;
        }

        /// <summary>
        /// The view models' handlers are removed before the fields are nulled. After this, the
        /// instance no longer holds the grid's column collection.
        /// </summary>
        public void Clear()
        {
            if (_columnViewModels != null)
            {
                foreach (GridColumnViewModel viewModel in _columnViewModels)
                {
                    viewModel.PropertyChanged -= GridColumnPropertyChanged;
                }

                ((INotifyCollectionChanged)_columnViewModels).CollectionChanged -= ColumnViewModelsCollectionChanged;
            }

            _container = null;
            _columnViewModels = null;
            _dataGridColumns = null;
            _cellReadOnlyTemplateSelector = null;
            _cellEditorTemplateSelector = null;
            _cellStyleSelector = null;
        }

        /// <summary>
        /// Only columns whose Header is a FrameworkElement with a Tag are considered. A column
        /// matches when the Tag's string equals the key, or when the Tag is a view model with that
        /// Key. The first match wins.
        /// </summary>
        private bool GetDataGridColumnByKey(string key, out DataGridColumn dataGridColumn)
        {
            dataGridColumn = null;
            foreach (DataGridColumn column in _dataGridColumns)
            {
                var header = column.Header as FrameworkElement;
                if (header != null && header.Tag != null)
                {
                    if (header.Tag.ToString() == key)
                    {
                        dataGridColumn = column;
                        break;
                    }
                    if (header.Tag is GridColumnViewModel viewModel && viewModel.Key == key)
                    {
                        dataGridColumn = column;
                        break;
                    }
                }
            }
            return dataGridColumn != null;
        }

        private void GridColumnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is GridColumnViewModel columnViewModel))
            {
                return;
            }

            // When FullTypeName changes, the key-based override is applied again, so the four
            // activity enum keys keep their enum type.
            if (e.PropertyName == nameof(GridColumnViewModel.FullTypeName))
            {
                UpdateColumnDataType(columnViewModel);
            }
        }

        /// <summary>
        /// Returns null, without adding anything, only for a name key when a DataTreeGridColumn is
        /// already present.
        /// </summary>
        private DataGridUnboundColumn AddNewDataGridColumn(GridColumnViewModel gridColumnViewModel)
        {
            if (gridColumnViewModel.Key == "Name" || gridColumnViewModel.Key == "CurrentActivity.Name")
            {
                if (_dataGridColumns.Any(col => col is DlhSoft.Windows.Controls.DataTreeGridColumn))
                {
                    return null;
                }
            }

            DataGridUnboundColumn gridColumn = new DataGridUnboundColumn();
            // Keys that already start with "[" are used as an indexer directly, so "[3]" gives
            // "Tag.[3]". Other keys are wrapped whole, so "CurrentActivity.Name" gives
            // "Tag.[CurrentActivity.Name]" as a single indexer argument.
            System.Windows.Data.Binding binding = gridColumnViewModel.Key.Length >= 2 && gridColumnViewModel.Key.StartsWith("[")
                ? new System.Windows.Data.Binding($"Tag.{gridColumnViewModel.Key}")
                : new System.Windows.Data.Binding($"Tag.[{gridColumnViewModel.Key}]");
            // This call also applies the key-based FullTypeName override before the column exists,
            // so the cell controls see the enum type.
            binding.Converter = GetValueConverter(gridColumnViewModel);
            gridColumn.Binding = binding;
            if (_cellStyleSelector != null)
            {
                gridColumn.CellStyle = _cellStyleSelector.SelectStyle(gridColumnViewModel, _container);
            }
            gridColumn.HeaderTemplateSelector = DataGridHeaderTemplateSelector.Instance;
            // The header is the view model itself. DataGridHeaderTemplateSelector chooses how it
            // is drawn.
            gridColumn.Header = gridColumnViewModel;
            gridColumn.CellEditorTemplateSelector = _cellEditorTemplateSelector;
            gridColumn.CellReadOnlyTemplateSelector = _cellReadOnlyTemplateSelector;
            gridColumn.ColumnViewModel = gridColumnViewModel;

            if (gridColumnViewModel.ColumnWidth.HasValue)
            {
                gridColumn.Width = new System.Windows.Controls.DataGridLength(gridColumnViewModel.ColumnWidth.Value);
            }
            _dataGridColumns.Add(gridColumn);

            return gridColumn;
        }
        

        /// <summary>
        /// This always returns null. It is called for its side effect on the column's type name.
        /// </summary>
        private IValueConverter GetValueConverter(GridColumnViewModel gridColumnViewModel)
        {
            UpdateColumnDataType(gridColumnViewModel);

            return null;
        }

        private void UpdateColumnDataType(GridColumnViewModel gridColumnViewModel)
        {
            switch (gridColumnViewModel.Key)
            {
                case "WorkloadUnit":
                case "CurrentActivity.WorkloadUnit":
                    {
                        gridColumnViewModel.InternalSetFullTypeName(typeof(WorkloadUnit).AssemblyQualifiedName);
                        break;
                    }
                case "Restriction":
                case "CurrentActivity.Restriction":
                    {
                        gridColumnViewModel.InternalSetFullTypeName(typeof(ActivityRestrictionKind).AssemblyQualifiedName);
                        break;
                    }
                case "CalculationMode":
                case "CurrentActivity.CalculationMode":
                    {
                        gridColumnViewModel.InternalSetFullTypeName(typeof(ActivityCalculationMode).AssemblyQualifiedName);
                        break;
                    }
                case "SchedulingKind":
                case "CurrentActivity.SchedulingKind":
                    {
                        gridColumnViewModel.InternalSetFullTypeName(typeof(ActivitySchedulingKind).AssemblyQualifiedName);
                        break;
                    }

            }
        }

    }
}
