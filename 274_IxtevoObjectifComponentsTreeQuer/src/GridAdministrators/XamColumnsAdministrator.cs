/*
 * Builds and maintains the columns of an Infragistics XamGrid from a sequence of
 * GridColumnViewModel objects, nesting a column under one or two GroupColumn headers when its key
 * holds '|' separators. InitializeGridColumns must be called first: it builds the initial columns
 * in sequence order, then subscribes to the view models' property changes and, if the sequence is
 * observable, to its collection changes. Later Add, Remove and Reset notifications insert, remove
 * or clear columns in the shared ColumnBaseCollection. Every column comes from BuildXamGridColumn,
 * which binds the header and picks the converter, style, sort comparer and group-by comparer.
 * Callers hook column creation through the ColumnAdded and GroupColumnAdded events and the two
 * handler delegates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Infragistics.Collections;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Comparer;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Converters;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators
{
    /// <summary>
    /// Generic over the concrete column type, which must be an XamGridEditableColumn with a
    /// parameterless constructor so that BuildXamGridColumn can create it; the container passed in
    /// must be a XamGrid, because several methods cast it to one.
    /// </summary>
    public class XamColumnsAdministrator<TColumnType> : FrameworkElement where TColumnType: XamGridEditableColumn, new()
    {
        /// <summary>
        /// Source of the columns; InitializeGridColumns enumerates it and, when it also raises
        /// collection changes, subscribes to them.
        /// </summary>
        private readonly IEnumerable<GridColumnViewModel> _columnViewModels;
        /// <summary>
        /// Grid the columns belong to; it is passed to each column's Init call and to the style and
        /// template selectors.
        /// </summary>
        private readonly FrameworkElement _container;
        /// <summary>
        /// The grid's column collection, which this class adds to and removes from directly; group
        /// columns and plain columns share it at the top level.
        /// </summary>
        private readonly ColumnBaseCollection _dataGridColumns;
        /// <summary>
        /// When true, new top-level columns and groups are appended at the end instead of being
        /// inserted at the view model's index.
        /// </summary>
        private bool _shareColumnLayout;

        /// <summary>
        /// Called through GetValueConverter for each built column; when unset, the column gets a
        /// null ValueConverter.
        /// </summary>
        public GetValueConverterHandler GetValueConverterDelegate { get; set; }
        /// <summary>
        /// Invoked before a column's converter is chosen and whenever a view model's FullTypeName
        /// changes.
        /// </summary>
        public UpdateColumnDataTypeHandler UpdateColumnDataTypeDelegate { get; set; }

        public delegate void BasicColumnAddedHandler(TColumnType addedColumn);
        /// <summary>
        /// Raised once for each column placed by either build path, after it is in the collection
        /// or its group.
        /// </summary>
        public event BasicColumnAddedHandler ColumnAdded;

        public delegate void GroupColumnAddedHandler(GroupColumn addedColumn);
        /// <summary>
        /// Raised for each newly created group, before it is attached to the collection or to its
        /// parent group.
        /// </summary>
        public event GroupColumnAddedHandler GroupColumnAdded;

        /// <summary>
        /// A column whose key equals this value starts sorted, using InitialSortDirection or
        /// Ascending when that is null.
        /// </summary>
        public string InitialSortedColumnKey { get; set; }
        public SortDirection? InitialSortDirection { get; set; }
        public Dictionary<string, double?> ColumnWidths { get; set; }
        /// <summary>
        /// Keys of columns that AddNewDataGridColumn puts into the grid's group-by area if they are
        /// groupable.
        /// </summary>
        public List<string> GroupedColumns { get; set; }

        /// <summary>
        /// Only stores the arguments; no columns exist until InitializeGridColumns runs.
        /// </summary>
        public XamColumnsAdministrator(IEnumerable<GridColumnViewModel> columnViewModels,
                                       ColumnBaseCollection dataGridColumns, FrameworkElement container, bool shareLayout = false)
        {
            _container = container;
            _columnViewModels = columnViewModels;
            _dataGridColumns = dataGridColumns;
            _shareColumnLayout = shareLayout;
        }

        /// <summary>
        /// Keeps the grid in step with the view model collection; Replace and Move notifications
        /// change nothing.
        /// </summary>
        public void ColumnViewModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    // Lazy query, so each lookup in the loop below sees the collection as it is
                    // after earlier removals.
                    var dataGridColumns = _dataGridColumns.OfType<TColumnType>();
                    if (!dataGridColumns.Any())
                    {
                        break;
                    }

                    // Matches by view model reference, not by key, so a column whose
                    // ColumnViewModel was swapped is not found.
                    foreach (GridColumnViewModel removedColumnViewModel in e.OldItems)
                    {
                        ColumnBase columnToRemove = dataGridColumns.FirstOrDefault(c => c.ColumnViewModel == removedColumnViewModel);
                        if (columnToRemove != null)
                        {
                            _dataGridColumns.Remove(columnToRemove);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Add:
                    // The sender is read as the full, already updated list so each new item's
                    // position in it can be used as the grid index.
                    var columnViewModelList = ((IEnumerable<GridColumnViewModel>)sender).ToList();
                    if (columnViewModelList.Count <= 0)
                    {
                        break;
                    }

                    foreach (GridColumnViewModel newColumnViewModel in e.NewItems)
                        {
                        // For example, a view model added as the third item gets index 2, which
                        // InsertOrReplaceDataGridColumn caps at the current column count.
                        var index = columnViewModelList.IndexOf(newColumnViewModel);
                        InsertOrReplaceDataGridColumn(index, newColumnViewModel);
                    }

                    break;
                case NotifyCollectionChangedAction.Reset:
                    
                    // Cleanup the data grid columns
                    foreach (TColumnType columnBase in _dataGridColumns.OfType<TColumnType>().ToList())
                    {
                        // Columns are removed from a snapshot made by ToList, because removing
                        // while enumerating the live collection would break the enumeration.
                        _dataGridColumns.Remove(columnBase);
                    }

                    // Groups are removed too, which takes their nested columns out of the grid
                    // with them.
                    foreach (GroupColumn groupColumn in _dataGridColumns.OfType<GroupColumn>().ToList())
                    {
                        _dataGridColumns.Remove(groupColumn);
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Group state is carried from one view model to the next, so keys sharing a prefix nest
        /// under the same group only when they are adjacent in the sequence.
        /// </summary>
        public void InitializeGridColumns()
        {
            GroupColumn currentFirstGroup = null;
            GroupColumn currentSecondGroup = null;
            foreach (var columnViewModel in _columnViewModels)
            {
                AddNewDataGridColumn(columnViewModel, ref currentFirstGroup, ref currentSecondGroup);
                // Only view models present at this point are subscribed; items added later through
                // collection changes are not.
                columnViewModel.PropertyChanged += GridColumnPropertyChanged;
            }

            // A plain enumerable gives a fixed set of columns; only an observable one keeps the
            // grid updated afterwards.
            if (_columnViewModels is INotifyCollectionChanged notifyCollectionChanged)
            {
                notifyCollectionChanged.CollectionChanged += ColumnViewModelsCollectionChanged;
            }
        }

        /// <summary>
        /// Only a FullTypeName change is acted on; it is forwarded to UpdateColumnDataType, and the
        /// comparers and sortability a column already received are not rebuilt here.
        /// </summary>
        private void GridColumnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is GridColumnViewModel viewModel))
            {
                return;
            }

            if (e.PropertyName == nameof(GridColumnViewModel.FullTypeName))
            {
                UpdateColumnDataType(viewModel);
            }
        }

        /// <summary>
        /// Places a column added after initialization: removes any column with the same key, then
        /// inserts it at the top level or into a group found or created from the key's parts.
        /// </summary>
        private void InsertOrReplaceDataGridColumn(int index, GridColumnViewModel gridColumnViewModel)
        {
            // The column is built first because its key and cell style are needed for the lookups
            // and for any new groups.
            var currentColumn = BuildXamGridColumn(gridColumnViewModel);
            // A match among top-level columns is removed; only when there is none are the direct
            // children of top-level groups searched.
            var existingColumn = _dataGridColumns.FirstOrDefault(cur => cur.Key == currentColumn.Key);
            if (existingColumn != null)
            {
                _dataGridColumns.Remove(existingColumn);
            }
            else
            {
                // Existing column may be inside of the GroupColumn
                foreach (GroupColumn groupColumn in _dataGridColumns.OfType<GroupColumn>())
                {
                    // Children of each top-level group are checked, so a column nested one level
                    // down is replaced; a column in a second-level group is not reached by this
                    // search.
                    Column columnToRemove = groupColumn.Columns.FirstOrDefault(cur => cur.Key == currentColumn.Key);
                    if (columnToRemove != null)
                    {
                        groupColumn.Columns.Remove(columnToRemove);
                    }
                }
            }

            var columnKey = gridColumnViewModel.Key;
            // Caps the index after any removal above, because Insert past the end of the
            // collection would throw.
            index = Math.Min(index, _dataGridColumns.Count);
            // A '|' at position 0 does not count, so a key such as "|A" is treated as a plain
            // column.
            if (columnKey.IndexOf("|") > 0)
            {
                // Empty parts are dropped, so "A||B" splits into two parts, not three.
                var columnKeyParts = columnKey.Split(new[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
                // Only the last top-level data column is considered for reuse, and it is kept only
                // if its key starts with the first key part.
                GroupColumn firstGroupColumn = _dataGridColumns.DataColumns.LastOrDefault() as GroupColumn;
                if (firstGroupColumn != null && !firstGroupColumn.Key.StartsWith(columnKeyParts[0])) {
                    firstGroupColumn = null;
                }

                GroupColumn secondGroupColumn = null;
                switch (columnKeyParts.Length)
                {
                    // Example for key "A|B|C": the outer group gets key "A;A|B|C" and header "A",
                    // the inner group gets key "A|B;A|B|C" and header "B", and the column goes
                    // inside the inner group.
                    case 3:
                        if (firstGroupColumn == null)
                        {
                            var firstGroupKey = $"{columnKeyParts[0]};{columnKey}";
                            firstGroupColumn = new GroupColumn
                            {
                                Key = firstGroupKey,
                                Tag = columnKeyParts[0],
                                HeaderText = columnKeyParts[0],
                                CellStyle = currentColumn.CellStyle
                            };

                            GroupColumnAdded?.Invoke(firstGroupColumn);

                            // Groups use the same append-or-insert rule as plain columns; the
                            // inner group is only ever added inside the outer one.
                            if (_shareColumnLayout)
                            {
                                _dataGridColumns.Add(firstGroupColumn);
                            }
                            else
                            {
                                _dataGridColumns.Insert(index, firstGroupColumn);
                            }

                            var secondGroupKey = $"{columnKeyParts[0]}|{columnKeyParts[1]};{columnKey}";
                            secondGroupColumn = new GroupColumn
                            {
                                Key = secondGroupKey,
                                Tag = columnKeyParts[1],
                                HeaderText = columnKeyParts[1],
                                CellStyle = currentColumn.CellStyle
                            };

                            GroupColumnAdded?.Invoke(secondGroupColumn);

                            // The inner group is attached to the outer one after GroupColumnAdded
                            // has fired for it.
                            firstGroupColumn.Columns.Add(secondGroupColumn);
                        }
                        else
                        {
                            var secondGroupKey = $"{columnKeyParts[0]}|{columnKeyParts[1]};{columnKey}";
                            // Finds an inner group by the "first|second;" prefix, so key "A|B|D"
                            // joins the group made for "A|B|C", while "A|X|D" gets a new inner
                            // group "A|X;A|X|D".
                            secondGroupColumn = firstGroupColumn.Columns.FirstOrDefault(c => c.Key.StartsWith($"{columnKeyParts[0]}|{columnKeyParts[1]};")) as GroupColumn;
                            if (secondGroupColumn == null)
                            {
                                secondGroupColumn = new GroupColumn
                                {
                                    Key = secondGroupKey,
                                    Tag = columnKeyParts[1],
                                    HeaderText = columnKeyParts[1],
                                    CellStyle = currentColumn.CellStyle
                                };

                                GroupColumnAdded?.Invoke(secondGroupColumn);

                                firstGroupColumn.Columns.Add(secondGroupColumn);
                            }
                        }

                        // Skips the add when the group already holds a column with this key.
                        if (!secondGroupColumn.Columns.Any(c => c.Key == currentColumn.Key))
                        {
                            secondGroupColumn.Columns.Add(currentColumn);
                        }

                        break;
                    case 2:
                        // Falls back to searching the top-level columns for a group of the same
                        // first key part before creating a new group.
                        if (firstGroupColumn == null || !firstGroupColumn.Key.StartsWith(columnKeyParts[0]))
                        {
                            var firstNestedGroupKey = $"{columnKeyParts[0]};{columnKey}";
                            // Unlike the three-part case, any top-level group whose key starts
                            // with "first;" can be reused, not only the last column; for key "A|B"
                            // a group keyed "A;A|C" is found and reused.
                            firstGroupColumn = _dataGridColumns.FirstOrDefault(grpCol => grpCol is GroupColumn && grpCol.Key.StartsWith($"{columnKeyParts[0]};")) as GroupColumn;
                            if (firstGroupColumn == null)
                            {
                                firstGroupColumn = new GroupColumn
                                {
                                    Key = firstNestedGroupKey,
                                    Tag = columnKeyParts[0],
                                    HeaderText = columnKeyParts[0],
                                    CellStyle = currentColumn.CellStyle
                                };

                                GroupColumnAdded?.Invoke(firstGroupColumn);

                                if (_shareColumnLayout)
                                {
                                    _dataGridColumns.Add(firstGroupColumn);
                                }
                                else
                                {
                                    _dataGridColumns.Insert(index, firstGroupColumn);
                                }
                            }
                        }

                        // The column is added only if the group has no column with the same key.
                        if (!firstGroupColumn.Columns.Any(c => c.Key == currentColumn.Key))
                        {
                            firstGroupColumn.Columns.Add(currentColumn);
                        }

                        break;
                }
            }
            else
            {
                // A key without group parts places the column directly, at the end or at the
                // capped index.
                if (_shareColumnLayout)
                {
                    _dataGridColumns.Add(currentColumn);
                }
                else
                {
                    _dataGridColumns.Insert(index, currentColumn);
                }
            }

            // Raised even when the column went into a group rather than the top level.
            ColumnAdded?.Invoke(currentColumn);
        }

        /// <summary>
        /// Builds one column during initialization and appends it; the two ref arguments carry the
        /// open outer and inner groups between calls so that consecutive keys with the same
        /// prefixes share groups.
        /// </summary>
        private void AddNewDataGridColumn(GridColumnViewModel gridColumnViewModel, 
                                          ref GroupColumn currentFirstGroup, ref GroupColumn currentSecondGroup)
        {
            // Cast up front because the group-by setup at the end needs the grid itself.
            var viewControl = (XamGrid)_container;

            // Looks through all columns, nested ones included, so a column of this type that
            // already exists under the key is left in place and no group state changes.
            var existingColumn = _dataGridColumns.AllColumns.FirstOrDefault(c => c.Key == gridColumnViewModel.Key);
            if (existingColumn is TColumnType preExistingColumn)
            {
                // Do NOT recreate the columns in this mode!
                return;
            }

            // BuildXamGridColumn creates the column with new(), so the check below only guards
            // against a null result.
            TColumnType currentColumn = BuildXamGridColumn(gridColumnViewModel);
            if (currentColumn == null)
            {
                // If we do not have a column, we do nnot create any groups.
                return;
            }
            try
            {
                // Example sequence "A|B|C", "A|B|D", "X", "A|B|E": the first two share groups A
                // and A|B, "X" clears the state, and "A|B|E" gets a second, separate group A.
                var columnKey = gridColumnViewModel.Key;
                if (columnKey.IndexOf("|") > 0)
                {
                    var columnKeyParts = columnKey.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    switch (columnKeyParts.Length)
                    {
                        case 3:
                            // A new outer group is started when there is none or the open one's
                            // key does not start with the first part; a new outer group always
                            // comes with a new inner group.
                            if (currentFirstGroup == null || !currentFirstGroup.Key.StartsWith(columnKeyParts[0]))
                            {
                                currentFirstGroup = new GroupColumn
                                {
                                    Key = $"{columnKeyParts[0]};{columnKey}",
                                    Tag = columnKeyParts[0],
                                    HeaderText = columnKeyParts[0],
                                    CellStyle = currentColumn.CellStyle
                                };
                                GroupColumnAdded?.Invoke(currentFirstGroup);
                                _dataGridColumns.Add(currentFirstGroup);

                                currentSecondGroup = new GroupColumn
                                {
                                    Key = $"{columnKeyParts[0]}|{columnKeyParts[1]};{columnKey}",
                                    Tag = columnKeyParts[1],
                                    HeaderText = columnKeyParts[1],
                                    CellStyle = currentColumn.CellStyle
                                };
                                GroupColumnAdded?.Invoke(currentSecondGroup);
                                currentFirstGroup.Columns.Add(currentSecondGroup);
                            }
                            else if (currentSecondGroup == null || !currentSecondGroup.Key.StartsWith($"{columnKeyParts[0]}|{columnKeyParts[1]};"))
                            {
                                // The outer group fits but the inner one is missing or has a
                                // different "first|second;" prefix, so a new inner group goes into
                                // the current outer group.
                                currentSecondGroup = new GroupColumn
                                {
                                    Key = $"{columnKeyParts[0]}|{columnKeyParts[1]};{columnKey}",
                                    Tag = columnKeyParts[1],
                                    HeaderText = columnKeyParts[1],
                                    CellStyle = currentColumn.CellStyle
                                };
                                GroupColumnAdded?.Invoke(currentSecondGroup);
                                currentFirstGroup.Columns.Add(currentSecondGroup);
                            }

                            // No duplicate-key check here, unlike the two-part case and the insert
                            // path.
                            currentSecondGroup.Columns.Add(currentColumn);
                            break;

                        case 2:
                            // Same outer-group rule as the three-part case, but with no inner
                            // level.
                            if (currentFirstGroup == null || !currentFirstGroup.Key.StartsWith(columnKeyParts[0]))
                            {
                                currentFirstGroup = new GroupColumn
                                {
                                    Key = $"{columnKeyParts[0]};{columnKey}",
                                    Tag = columnKeyParts[0],
                                    HeaderText = columnKeyParts[0],
                                    CellStyle = currentColumn.CellStyle
                                };
                                GroupColumnAdded?.Invoke(currentFirstGroup);
                                _dataGridColumns.Add(currentFirstGroup);
                            }

                            // Skips the add when the group already holds a column with this key.
                            if (!currentFirstGroup.Columns.Any(c => c.Key == currentColumn.Key))
                            {
                                currentFirstGroup.Columns.Add(currentColumn);
                            }

                            // Clears the inner group so a later three-part key cannot append to an
                            // inner group from before this column.
                            currentSecondGroup = null;
                            break;
                    }
                }
                else
                {
                    // A plain column ends both open groups; the next grouped key starts new ones.
                    currentFirstGroup = null;
                    currentSecondGroup = null;
                    _dataGridColumns.Add(currentColumn);
                }
            }
            catch (Exception ex)
            {
                // On any failure while placing the column the error is logged and the method
                // stops, so ColumnAdded is not raised and no group-by setup is done.
                ErrorProvider.Instance.LogError(ex.Message, ex);
                return;
            }

            // Raised after the column or its group is in the collection.
            if (ColumnAdded != null)
            {
                ColumnAdded.Invoke(currentColumn);
            }

            // grouping setup
            if (currentColumn.IsGroupable && GroupedColumns != null && GroupedColumns.Contains(gridColumnViewModel.Key))
            {
                // The grid may have no group-by settings yet, so they are created before use.
                if (viewControl.GroupBySettings == null)
                {
                    viewControl.GroupBySettings = new GroupBySettings();
                }

                // Adds the column to the group-by columns and also sets its IsGroupBy flag.
                viewControl.GroupBySettings.GroupByColumns.Add(currentColumn);
                currentColumn.IsGroupBy = true;
            }
        }

        /// <summary>
        /// Creates and sets up one column from its view model; every column placed by either build
        /// path comes from here.
        /// </summary>
        private TColumnType BuildXamGridColumn(GridColumnViewModel gridColumnViewModel)
        {
            var viewControl = (XamGrid)_container;
            // The new() constraint lets any column type be built here.
            var xamGridColumn = new TColumnType();
            
            // Called before the properties below, so any cell style or group-by comparer it sets
            // stays in place, since both are only set here when still null.
            xamGridColumn.Init(_container);
            
            // One-way binding, so later DisplayName changes on the view model update the header
            // through the converter.
            var headerStringBinding = new Binding
            {
                Source = gridColumnViewModel,
                Path = new PropertyPath("DisplayName"),
                Mode = BindingMode.OneWay,
                Converter = XamGridHeaderTextConverter.Instance
            };
            BindingOperations.SetBinding(xamGridColumn, ColumnBase.HeaderTextProperty, headerStringBinding);
            // Without a width on the view model the column keeps its default width.
            if (gridColumnViewModel.ColumnWidth != null)
            {
                xamGridColumn.Width = new ColumnWidth((double) gridColumnViewModel.ColumnWidth, false);
            }

            xamGridColumn.Key = gridColumnViewModel.Key;
            // GetValueConverter calls UpdateColumnDataType first, so FullTypeName is read after
            // the delegate has had a chance to change it.
            xamGridColumn.ValueConverter = GetValueConverter(gridColumnViewModel);

            xamGridColumn.ColumnViewModel = gridColumnViewModel;

            // Type.GetType returns null for a name it cannot resolve, which leaves the column
            // without the sort and group-by comparers chosen below.
            var columnDataType = !string.IsNullOrEmpty(gridColumnViewModel.FullTypeName)
                ? Type.GetType(gridColumnViewModel.FullTypeName)
                : null;

            SetSortComparer(gridColumnViewModel, xamGridColumn, columnDataType);

            // Only a cell style not already set, for example by Init, is replaced by the
            // selector's choice.
            if (xamGridColumn.CellStyle == null)
            {
                xamGridColumn.CellStyle = XamGridColumnCellStyleSelector.Instance.SelectStyle(gridColumnViewModel, _container);
            }

            // Only the column whose key matches is marked sorted; every other column keeps its
            // default.
            if (InitialSortedColumnKey != null && xamGridColumn.Key == InitialSortedColumnKey)
            {
                xamGridColumn.IsSorted = InitialSortDirection ?? SortDirection.Ascending;
            }

            // Group-by template and comparer are only set up for groupable columns.
            if (xamGridColumn.IsGroupable)
            {
                var groupByTemplateSelector = new XamGridGroupByDataTemplateSelector();
                xamGridColumn.GroupByItemTemplate = groupByTemplateSelector.SelectTemplate(xamGridColumn, viewControl);
                SetGroupByComparer(gridColumnViewModel, xamGridColumn, columnDataType);
            }

            xamGridColumn.IsReadOnly = gridColumnViewModel.IsReadOnly;
            // Must come after SetSortComparer: a column is sortable only if a comparer was
            // assigned, so an unresolved type or a type mapped to null gives a column that cannot
            // be sorted.
            xamGridColumn.IsSortable = xamGridColumn.SortComparer != null;
            
            return xamGridColumn;

        }

        /// <summary>
        /// Chooses the sort comparer from the resolved type; a null type, or a type no branch below
        /// handles, leaves the comparer as it was.
        /// </summary>
        private void SetSortComparer(GridColumnViewModel gridColumnViewModel, TColumnType column, Type columnDataType)
        {
            // No type information means no change to the comparer.
            if (columnDataType == null)
            {
                return;
            }

            // Built-in properties are matched on the exact type name; other properties are matched
            // first on the type's base type.
            if (gridColumnViewModel.IsBuiltInProperty)
            {
                switch (columnDataType.FullName)
                {
                    case "System.String":
                        column.SortComparer = new SortComparerConnector<string>();
                        break;
                    case "System.Int64":
                        // For Int64 the key decides: three identifier columns compare as EntityId,
                        // two are made unsortable, and all others compare as long.
                        switch (column.Key)
                        {
                            case "StereoTypeId":
                            case "CurrentStateId":
                            case "ElementRankId":
                                column.SortComparer = new SortComparerConnector<EntityId>();
                                break;
                            case "UseCaseId":
                            case "RequirementId":
                                // A null comparer here makes the column unsortable, because
                                // BuildXamGridColumn derives IsSortable from it.
                                column.SortComparer = null;
                                break;
                            default:
                                column.SortComparer = new SortComparerConnector<long>();
                                break;
                        }

                        break;
                    case "System.Boolean":
                        column.SortComparer = new SortComparerConnector<bool>();
                        break;
                    // Byte arrays get no comparer, so such columns cannot be sorted.
                    case "System.Byte[]":
                        column.SortComparer = null;
                        break;
                }
            }
            else
            {
                // A type with no base type, such as System.Object itself, leaves the comparer as
                // it was.
                if (columnDataType.BaseType == null)
                {
                    return;
                }

                // Example: a custom Int64 property has base type System.ValueType and gets the
                // object comparer; a custom DateTime property falls to the default branch there
                // and becomes unsortable.
                switch (columnDataType.BaseType.FullName)
                {
                    // Structs end up here; besides Boolean and Int64, any other struct gets no
                    // comparer.
                    case "System.ValueType":
                        switch (columnDataType.FullName)
                        {
                            case "System.String":
                                column.SortComparer = new SortComparerConnector<string>();
                                break;
                            case "System.Boolean":
                            case "System.Int64":
                            case "System.Object":
                                column.SortComparer = new SortComparerConnector<object>();
                                break;
                            default:
                                column.SortComparer = null;
                                break;
                        }

                        break;
                    // Reference types deriving directly from Object end up here; a custom String
                    // property gets the object comparer, while other such classes get none.
                    case "System.Object":
                        switch (columnDataType.FullName)
                        {
                            case "System.Int64":
                            case "System.Boolean":
                            case "System.String":
                            case "System.Object":
                                column.SortComparer = new SortComparerConnector<object>();
                                break;
                            default:
                                column.SortComparer = null;
                                break;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Sets the group-by comparer from the key: custom properties by additional value name,
        /// built-in ones by property name.
        /// </summary>
        private void SetGroupByComparer(GridColumnViewModel gridColumnViewModel, TColumnType column, Type columnDataType)
        {
            // A comparer already set, for example by Init, is kept.
            if (column.GroupByComparer != null)
            {
                return;
            }

            if (columnDataType == null)
            {
                return;
            }

            // For a key such as "A|B", the comparer gets the whole key as its name, including the
            // '|' separators.
            if (!gridColumnViewModel.IsBuiltInProperty)
            {
                column.GroupByComparer = new GroupByFromPropertyNameComparer {AdditionalValueName = column.Key};
            }
            else
            {
                column.GroupByComparer = new GroupByFromPropertyNameComparer {PropertyName = column.Key};
            }
        }

        /// <summary>
        /// Returns null when no converter delegate is set, so the column has no value converter.
        /// </summary>
        protected virtual IValueConverter GetValueConverter(GridColumnViewModel gridColumnViewModel)
        {
            UpdateColumnDataType(gridColumnViewModel);
            return GetValueConverterDelegate?.Invoke(gridColumnViewModel);
        }

        /// <summary>
        /// Does nothing unless UpdateColumnDataTypeDelegate is set.
        /// </summary>
        protected virtual void UpdateColumnDataType(GridColumnViewModel gridColumnViewModel)
        {
            UpdateColumnDataTypeDelegate?.Invoke(gridColumnViewModel);
        }
    }
}
