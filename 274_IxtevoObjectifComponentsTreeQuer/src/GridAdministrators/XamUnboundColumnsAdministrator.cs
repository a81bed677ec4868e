/*
 * Builds and maintains the grid's columns from a set of column view models, and keeps them in step
 * as that set changes. InitializeGridColumns creates one column per view model and, if the set
 * raises collection-change notifications, later adds, replaces or removes columns. Each column
 * comes from BuildXamGridColumn, which applies the header binding, the configured width, features,
 * the sort comparer, cell style, initial sort and group-by comparer. AddNewDataGridColumn then
 * handles initial grouping and row-filter operands. The column features, converter and data-type
 * behaviour come from properties and delegates set by the caller, so they must be assigned before
 * InitializeGridColumns runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Comparers;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Comparer;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Converters;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators
{
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.FilterOperands;

    /// <summary>
    /// The new() constraint lets the builder create columns of the caller's chosen type. The
    /// container passed in is cast to XamGrid wherever the grid is needed, so it must be a grid.
    /// </summary>
    public class XamUnboundColumnsAdministrator<TColumnType> : FrameworkElement where TColumnType : XamGridUnboundEditableColumn, new()
    {
        /// <summary>
        /// Column collection of the grid; columns are added, inserted and removed here. Only
        /// entries of type TColumnType are touched when view models are removed or reset.
        /// </summary>
        private readonly ColumnBaseCollection _dataGridColumns;
        /// <summary>
        /// Source view models, enumerated once at initialization; it is watched for changes only if
        /// it implements INotifyCollectionChanged.
        /// </summary>
        private readonly IEnumerable<GridColumnViewModel> _columnViewModels;

        /// <summary>
        /// Grid control that owns the columns; it is passed to each new column's Init and to the
        /// cell-style and group-by template selectors.
        /// </summary>
        private readonly FrameworkElement _container;

        // Styles and Templates

        private Style _textFilterRowCellStyle;
        /// <summary>
        /// Operand icons are looked up from application resources by key; a missing resource leaves
        /// the field null and the operand is shown without an icon.
        /// </summary>
        private readonly DataTemplate _equalsFilterIcon;
        private readonly DataTemplate _notEqualsFilterIcon;
        private readonly DataTemplate _startsWithFilterIcon;
        private readonly DataTemplate _notStartsWithFilterIcon;
        private readonly DataTemplate _endsWithFilterIcon;
        private readonly DataTemplate _notEndsWithFilterIcon;
        private readonly DataTemplate _containsFilterIcon;
        private readonly DataTemplate _notContainsFilterIcon;
        private DataTemplate _greaterThanFilterIcon;
        private DataTemplate _greaterThanOrEqualFilterIcon;
        private DataTemplate _lessThanFilterIcon;
        private DataTemplate _lessOrEqualThanFilterIcon;
        private DataTemplate _filterEditorTemplate;

        // Events

        public event BasicColumnAddedHandler ColumnAdded;
        /// <summary>
        /// Raised with each column right after it enters the grid's column collection, before
        /// grouping or filter setup in the initial-add path.
        /// </summary>
        public delegate void BasicColumnAddedHandler(TColumnType addedColumn);

        // Properties

        public string InitialSortedColumnKey { get; set; }
        /// <summary>
        /// Used only when the column whose Key matches InitialSortedColumnKey is built; null means
        /// ascending.
        /// </summary>
        public SortDirection? InitialSortDirection { get; set; }
        /// <summary>
        /// Keyed by the filter key computed in BuildXamGridColumn, not always the raw column key; a
        /// null entry leaves the column's width unchanged.
        /// </summary>
        public Dictionary<string, double?> ColumnWidths { get; set; }
        /// <summary>
        /// Matched against the view model Key during the initial add; only groupable columns are
        /// grouped.
        /// </summary>
        public List<string> GroupedColumns { get; set; }
        /// <summary>
        /// Keyed by column Key; when null, SetColumnFeatures leaves every feature flag at the
        /// column's own default.
        /// </summary>
        public Dictionary<string, XamGridColumnFeatures> ColumnKeyToFeatureMapping { get; set; }

        /// <summary>
        /// Supplies the value converter for each column; without it columns get no converter.
        /// </summary>
        public GetValueConverterHandler GetValueConverterDelegate { get; set; }
        /// <summary>
        /// Called before each column's converter is resolved and whenever a view model's
        /// FullTypeName changes.
        /// </summary>
        public UpdateColumnDataTypeHandler UpdateColumnDataTypeDelegate { get; set; }

        /// <summary>
        /// Only stores references and resolves resources here; no columns exist until
        /// InitializeGridColumns is called.
        /// </summary>
        public XamUnboundColumnsAdministrator(IEnumerable<GridColumnViewModel> columnViewModels,
            ColumnBaseCollection dataGridColumns, FrameworkElement container)
        {
            _container = container;
            _columnViewModels = columnViewModels;
            _dataGridColumns = dataGridColumns;

            // Initialize Style and Templates

            _textFilterRowCellStyle = Application.Current.TryFindResource("TextFilterRowCellStyle") as Style;
            // Applied only to columns that have no filter editor template of their own.
            _filterEditorTemplate =
                Application.Current.TryFindResource("FilterRowCellTextBoxEditorTemplate") as DataTemplate;
            _equalsFilterIcon = Application.Current.TryFindResource("EqualsFilterIcon") as DataTemplate;
            _notEqualsFilterIcon = Application.Current.TryFindResource("NotEqualsFilterIcon") as DataTemplate;
            _startsWithFilterIcon = Application.Current.TryFindResource("StartsWithFilterIcon") as DataTemplate;
            _notStartsWithFilterIcon = Application.Current.TryFindResource("NotStartsWithFilterIcon") as DataTemplate;
            _endsWithFilterIcon = Application.Current.TryFindResource("EndsWithFilterIcon") as DataTemplate;
            _notEndsWithFilterIcon = Application.Current.TryFindResource("NotEndsWithFilterIcon") as DataTemplate;
            _containsFilterIcon = Application.Current.TryFindResource("ContainsFilterIcon") as DataTemplate;
            _notContainsFilterIcon = Application.Current.TryFindResource("NotContainsFilterIcon") as DataTemplate;
            _greaterThanFilterIcon = Application.Current.TryFindResource("GreaterThanFilterIcon") as DataTemplate;
            _greaterThanOrEqualFilterIcon =
                Application.Current.TryFindResource("GreaterThanOrEqualFilterIcon") as DataTemplate;
            _lessThanFilterIcon = Application.Current.TryFindResource("LessThanFilterIcon") as DataTemplate;
            _lessOrEqualThanFilterIcon =
                Application.Current.TryFindResource("LessThanOrEqualFilterIcon") as DataTemplate;
        }

        /// <summary>
        /// Handles Add, Remove and Reset; any other action leaves the columns unchanged.
        /// </summary>
        public void ColumnViewModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Snapshot of the source, so each new item's position can be looked up and
                    // used as its insert index in the grid columns.
                    var list = ((IEnumerable<GridColumnViewModel>) sender).ToList();

                    // An empty snapshot means there is no position to insert at, so nothing is
                    // added.
                    if (list.Count > 0)
                    {
                        foreach (GridColumnViewModel model in e.NewItems)
                        {
                            // IndexOf uses the view model's equality; for example, an item added
                            // at the end of a five-item source gets index 4.
                            var index = list.IndexOf(model);
                            InsertOrReplaceDataGridColumn(index, model);
                        }
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    // Materialized once so each removed view model is matched against a fixed set
                    // while the collection shrinks.
                    var current = _dataGridColumns.OfType<TColumnType>();
                    var columnBases = current as TColumnType[] ?? current.ToArray();

                    if (columnBases.Any())
                    {
                        foreach (GridColumnViewModel removedColumnViewModel in e.OldItems)
                        {
                            // Columns are matched to view models with ==, not by key; a view model
                            // with no column is skipped.
                            var column = columnBases.FirstOrDefault(c => c.ColumnViewModel == removedColumnViewModel);
                            if (column != null)
                            {
                                _dataGridColumns.Remove(column);
                            }
                        }
                    }

                    break;

                case NotifyCollectionChangedAction.Reset:
                    // ToList takes a copy first because removing from the collection while
                    // enumerating it directly would fail; columns of other types stay in place.
                    foreach (var column in _dataGridColumns.OfType<TColumnType>().ToList())
                    {
                        _dataGridColumns.Remove(column);
                    }

                    break;
            }
        }

        /// <summary>
        /// Order matters: columns are built before the change handler is attached, so the initial
        /// items are not added twice through the Add path.
        /// </summary>
        public void InitializeGridColumns()
        {
            foreach (var columnVm in _columnViewModels)
            {
                AddNewDataGridColumn(columnVm);
                // Lets a later change of a view model's type name reach the data-type update
                // delegate.
                columnVm.PropertyChanged += GridColumnPropertyChanged;
            }

            // A plain enumerable is read once and never watched.
            if (_columnViewModels is INotifyCollectionChanged observableCollection)
            {
                observableCollection.CollectionChanged += ColumnViewModelsCollectionChanged;
            }
        }

        /// <summary>
        /// Only FullTypeName changes are forwarded; other property changes are ignored here.
        /// </summary>
        private void GridColumnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is GridColumnViewModel gridColumnViewModel))
            {
                return;
            }

            if (e.PropertyName == nameof(GridColumnViewModel.FullTypeName))
            {
                UpdateColumnDataType(gridColumnViewModel);
            }
        }

        /// <summary>
        /// Used by the Add path. Unlike AddNewDataGridColumn it replaces an existing column with
        /// the same key, and it sets up no grouping or filter operands.
        /// </summary>
        private void InsertOrReplaceDataGridColumn(int index, GridColumnViewModel gridColumnViewModel)
        {
            var column = BuildXamGridColumn(gridColumnViewModel);

            // The new column's key comes from the view model, so a column for a re-added model is
            // found and removed before the insert.
            var oldColumn = _dataGridColumns.FirstOrDefault(cur => cur.Key == column.Key);
            if (oldColumn != null)
            {
                _dataGridColumns.Remove(oldColumn);
            }

            // Insert throws if index exceeds the collection's current count.
            _dataGridColumns.Insert(index, column);

            if (ColumnAdded != null)
            {
                ColumnAdded(column);
            }
        }

        /// <summary>
        /// Used only at initialization. The column must be in the grid before SetRowFilterOperands,
        /// which looks it up by key among the grid's data columns.
        /// </summary>
        private void AddNewDataGridColumn(GridColumnViewModel gridColumnViewModel)
        {
            var xamGrid = (XamGrid) _container;
            var column = BuildXamGridColumn(gridColumnViewModel);

            // An existing column with the same key wins; the newly built column is dropped and no
            // event is raised.
            if (_dataGridColumns.Any(c => c.Key == column.Key))
            {
                return;
            }

            if (column == null)
            {
                return;
            }

            _dataGridColumns.Add(column);

            if (ColumnAdded != null)
            {
                ColumnAdded(column);
            }

            // Grouping is applied only to columns that the feature setup left groupable and whose
            // view model key is listed; GroupBySettings is created on demand.
            if (column.IsGroupable && GroupedColumns != null && GroupedColumns.Contains(gridColumnViewModel.Key))
            {
                if (xamGrid.GroupBySettings == null)
                {
                    xamGrid.GroupBySettings = new GroupBySettings();
                }

                xamGrid.GroupBySettings.GroupByColumns.Add(column);
                column.IsGroupBy = true;
            }

            // Runs after the add and after grouping, so the operands attach to the column instance
            // now in the grid.
            SetRowFilterOperands(gridColumnViewModel, column, xamGrid);
        }

        /// <summary>
        /// Step order matters: Key and ColumnViewModel are set before SetColumnFeatures and
        /// SetSortComparer, which read them. IsGroupable is set by the features before it is
        /// checked for the group-by template.
        /// </summary>
        private TColumnType BuildXamGridColumn(GridColumnViewModel gridColumnViewModel)
        {
            var xamGrid = (XamGrid) _container;
            var dataGridColumn = new TColumnType();
            // Init ties the new column to the grid before any property is assigned.
            dataGridColumn.Init(_container);

            // One-way binding, so the header text follows later DisplayName changes through the
            // converter without writing back.
            var binding = new Binding
            {
                Path = new PropertyPath(nameof(GridColumnViewModel.DisplayName)),
                Source = gridColumnViewModel,
                Mode = BindingMode.OneWay,
                Converter = XamGridHeaderTextConverter.Instance
            };

            BindingOperations.SetBinding(dataGridColumn, ColumnBase.HeaderTextProperty, binding);

            var filterKey = gridColumnViewModel.Key;

            // For non-built-in keys in brackets, the outer characters are dropped and hyphens
            // removed; for example, "[12-34]" becomes "1234". Built-in keys are used as they are.
            if (!gridColumnViewModel.IsBuiltInProperty && filterKey.StartsWith("["))
                filterKey = filterKey.Substring(1, filterKey.Length - 2).Replace("-", "");

            // Width lookup uses the stripped key, so ColumnWidths must be keyed that way for
            // non-built-in columns.
            if (ColumnWidths != null && ColumnWidths.ContainsKey(filterKey))
            {
                var columnWidth = ColumnWidths[filterKey];
                if (columnWidth != null)
                {
                    dataGridColumn.Width = new ColumnWidth(columnWidth.Value, false);
                }
            }

            dataGridColumn.Key = gridColumnViewModel.Key;
            // GetValueConverter runs the data-type update before returning, so FullTypeName is
            // read below only after that update.
            dataGridColumn.ValueConverter = GetValueConverter(gridColumnViewModel);
            dataGridColumn.ColumnViewModel = gridColumnViewModel;

            // Type.GetType returns null for names it cannot resolve; a null type means no
            // type-based sort comparer and no group-by comparer.
            Type columnDataType = null;
            if (!string.IsNullOrEmpty(gridColumnViewModel.FullTypeName))
            {
                columnDataType = Type.GetType(gridColumnViewModel.FullTypeName);
            }

            // Features are set before the sort comparer, and the mapped comparer takes precedence
            // in SetSortComparer.
            SetColumnFeatures(dataGridColumn);
            SetSortComparer(gridColumnViewModel, dataGridColumn, columnDataType);

            // A cell style already set by the column type is kept; otherwise the selector picks
            // one for this view model.
            if (dataGridColumn.CellStyle == null)
            {
                dataGridColumn.CellStyle = XamGridColumnCellStyleSelector.Instance.SelectStyle(gridColumnViewModel, _container);
            }

            // Only the column whose Key exactly matches InitialSortedColumnKey is sorted; with no
            // direction set it sorts ascending.
            if (InitialSortedColumnKey != null && dataGridColumn.Key == InitialSortedColumnKey)
            {
                dataGridColumn.IsSorted = InitialSortDirection ?? SortDirection.Ascending;
            }

            // IsGroupable reflects the mapped features here, or the column default when there is
            // no mapping.
            if (dataGridColumn.IsGroupable)
            {
                var xamGridGroupByDataTemplateSelector = new XamGridGroupByDataTemplateSelector();
                dataGridColumn.GroupByItemTemplate = xamGridGroupByDataTemplateSelector.SelectTemplate(dataGridColumn, xamGrid);
                SetGroupByComparer(gridColumnViewModel, dataGridColumn, columnDataType);
            }

            // Read-only state follows the view model, overriding any value set earlier in the
            // build.
            dataGridColumn.IsReadOnly = gridColumnViewModel.IsReadOnly;

            return dataGridColumn;
        }

        /// <summary>
        /// Copies six feature flags onto the column. With no mapping at all the method returns
        /// early, so each flag keeps its default.
        /// </summary>
        private void SetColumnFeatures(TColumnType column)
        {
            if (ColumnKeyToFeatureMapping == null)
            {
                return;
            }

            var xamGridColumnFeatures = GetOrCreateXamGridColumnFeatures(column);
            column.IsGroupable = xamGridColumnFeatures.IsGroupable;
            column.IsFilterable = xamGridColumnFeatures.IsFilterable;
            column.IsFixable = xamGridColumnFeatures.IsFixable;
            column.IsHideable = xamGridColumnFeatures.IsHideable;
            column.IsMovable = xamGridColumnFeatures.IsMovable;
            column.IsResizable = xamGridColumnFeatures.IsResizable;
        }

        /// <summary>
        /// For non-built-in Double or Integer columns, a fresh object with only FilterAsDouble is
        /// returned and any mapped entry is ignored. Every other column gets its mapped entry, or a
        /// new default one when no entry exists.
        /// </summary>
        private XamGridColumnFeatures GetOrCreateXamGridColumnFeatures(TColumnType column)
        {
            // A missing key or mapping leaves xamGridColumnFeatures null.
            XamGridColumnFeatures xamGridColumnFeatures = null;
            ColumnKeyToFeatureMapping?.TryGetValue(column.Key, out xamGridColumnFeatures);

            // Reads column.ColumnViewModel, so it must be set before this runs.
            if (!column.ColumnViewModel.IsBuiltInProperty && 
                (column.ColumnViewModel.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.Double ||
                column.ColumnViewModel.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.Integer))
            {
                xamGridColumnFeatures = new XamGridColumnFeatures
                {
                    FilterType = XamGridFilterType.FilterAsDouble
                };
            }
            else
            {
                // Assigns only when the lookup found nothing, so the method never returns null.
                xamGridColumnFeatures ??= new XamGridColumnFeatures();
            }

            return xamGridColumnFeatures;
        }

        /// <summary>
        /// A comparer from the feature mapping is used as is. Otherwise the comparer is chosen from
        /// the property kind for non-built-in columns, or from the CLR type name for built-in ones.
        /// </summary>
        private void SetSortComparer(GridColumnViewModel gridColumnViewModel, TColumnType column, Type columnDataType)
        {
            // A null mapping or missing key leaves whatever comparer the column already had.
            if (ColumnKeyToFeatureMapping != null)
            {
                ColumnKeyToFeatureMapping.TryGetValue(column.Key, out XamGridColumnFeatures xamGridColumnFeatures);

                if (xamGridColumnFeatures != null)
                {
                    column.SortComparer = xamGridColumnFeatures.SortComparer;
                }
            }

            // A comparer already present, from the mapping or the column type, is kept.
            if (column.SortComparer != null)
            {
                return;
            }

            // Without a resolved type no comparer is chosen, even for built-in columns.
            if (columnDataType == null)
            {
                return;
            }

            // Non-built-in comparers read the value by AdditionalValueName; built-in ones use
            // PropertyName.
            if (!gridColumnViewModel.IsBuiltInProperty)
            {
                // BaseType is null for System.Object and for interfaces, and such types get no
                // comparer.
                if (columnDataType.BaseType == null)
                {
                    return;
                }

                switch (gridColumnViewModel.TreeQueryPropertyTypeKind)
                {
                    case TreeQueryPropertyTypeKind.Boolean:
                        column.SortComparer = new BooleanFromPropertyNameComparer
                        {
                            AdditionalValueName = column.Key
                        };
                        break;

                    case TreeQueryPropertyTypeKind.Date:
                    case TreeQueryPropertyTypeKind.DateTime:
                        column.SortComparer = new StringFromPropertyNameComparer
                        {
                            AdditionalValueName = column.Key
                        };
                        break;

                    case TreeQueryPropertyTypeKind.Double:
                        column.SortComparer = new DoubleFromPropertyNameComparer()
                        {
                            AdditionalValueName = column.Key
                        };
                        break;

                    // User-defined enums use their own comparer, built from the key; other enums
                    // compare as strings.
                    case TreeQueryPropertyTypeKind.Enum:
                        if (gridColumnViewModel.IsUserDefinedProperty)
                        {
                            column.SortComparer = new UserDefinedEnumPropertyFromPropertyNameComparer(column.Key);
                        }
                        else
                        {
                            column.SortComparer = new StringFromPropertyNameComparer
                            {
                                AdditionalValueName = column.Key
                            };
                        }
                        break;

                    // Binary, unknown and reference kinds end with no comparer.
                    case TreeQueryPropertyTypeKind.BinaryObject:
                    case TreeQueryPropertyTypeKind.Unknown:
                        column.SortComparer = null;
                        break;

                    case TreeQueryPropertyTypeKind.Integer:
                    case TreeQueryPropertyTypeKind.UniqueIdentifier:
                        column.SortComparer = new LongFromPropertyNameComparer
                        {
                            AdditionalValueName = column.Key
                        };
                        break;

                    case TreeQueryPropertyTypeKind.Text:
                        column.SortComparer = new StringFromPropertyNameComparer
                        {
                            AdditionalValueName = column.Key
                        };
                        break;

                    case TreeQueryPropertyTypeKind.Reference:
                        column.SortComparer = null;
                        break;

                    // Kinds not listed return with no comparer set.
                    default:
                        return;

                }
            }
            else
            {
                // Matched on the full CLR name; for example, a System.Int32 column is not listed
                // and falls to the string comparer below.
                switch (columnDataType.FullName)
                {
                    case "System.Byte[]":
                        column.SortComparer = null;
                        break;

                    case "System.Boolean":
                        column.SortComparer = new BooleanFromPropertyNameComparer
                        {
                            PropertyName = column.Key
                        };
                        break;

                    case "System.String":
                        column.SortComparer = new StringFromPropertyNameComparer
                        {
                            PropertyName = column.Key
                        };
                        break;

                    // The listed 64-bit keys sort as strings; every other 64-bit column sorts
                    // numerically.
                    case "System.Int64":
                        switch (column.Key)
                        {
                            case "ElementRankId":
                            case "UseCaseId":
                            case "RequirementId":
                            case "CurrentStateId":
                            case "StereoTypeId":
                                column.SortComparer = new StringFromPropertyNameComparer()
                                {
                                    PropertyName = column.Key
                                };
                                break;
                            default:
                                column.SortComparer = new LongFromPropertyNameComparer()
                                {
                                    PropertyName = column.Key
                                };
                                break;
                        }
                        break;

                    // Any built-in type not listed, including DateTime and Double, sorts as a
                    // string.
                    default:
                        column.SortComparer = new StringFromPropertyNameComparer()
                        {
                            PropertyName = column.Key
                        };
                        break;
                }
            }
        }

        /// <summary>
        /// Fills the grid's filter-row operand list for one column and turns filtering off when the
        /// list ends up empty. It returns early, leaving the existing operands, when the type
        /// cannot be resolved or the features are not filterable.
        /// </summary>
        private void SetRowFilterOperands(GridColumnViewModel gridColumnViewModel, TColumnType column, XamGrid xamGrid)
        {
            Type columnDataType = null;
            if (!string.IsNullOrEmpty(gridColumnViewModel.FullTypeName))
            {
                columnDataType = Type.GetType(gridColumnViewModel.FullTypeName);
            }

            if (columnDataType == null)
            {
                return;
            }

            var xamGridColumnFeatures = GetOrCreateXamGridColumnFeatures(column);

            if (!xamGridColumnFeatures.IsFilterable)
            {
                return;
            }

            // The indexer finds the column by key in the grid's data columns, so the column must
            // already be added.
            var filterColumnSettings = xamGrid.Columns.DataColumns[column.Key].FilterColumnSettings;

            // A template already on the column is kept; only columns without one get the shared
            // editor template.
            if (column.FilterEditorTemplate == null)
            {
                column.FilterEditorTemplate = _filterEditorTemplate;
            }
            // Cleared before refilling, so running this again does not duplicate operands.
            filterColumnSettings.RowFilterOperands.Clear();

            // Filter types not listed add no operands, which disables filtering through the check
            // below.
            switch (xamGridColumnFeatures.FilterType)
            {
                case XamGridFilterType.FilterAsString:
                {
                    if (gridColumnViewModel.IsBuiltInProperty)
                    {
                        AddStringFilterOperandsForProperties(column, filterColumnSettings);
                    }
                    else
                    {
                        AddStringFilterOperandsForAdditionalValues(column, filterColumnSettings);
                    }
                    break;
                }
                case XamGridFilterType.FilterAsDouble:
                case XamGridFilterType.RangeFromTo:
                case XamGridFilterType.IntegerDefault:
                {
                    if (gridColumnViewModel.IsBuiltInProperty)
                    {
                        AddNumericFilterOperandsForProperties(column, filterColumnSettings, xamGridColumnFeatures);
                    }
                    else
                    {
                        AddNumericFilterOperandsForAdditionalValues(column, filterColumnSettings, xamGridColumnFeatures);
                    }
                    break;
                }
            }

            // Filtering stays on only if it was on and at least one operand was added.
            column.IsFilterable = column.IsFilterable && filterColumnSettings.RowFilterOperands.Any();
        }

        /// <summary>
        /// Adds four numeric comparison operands bound to a built-in property by PropertyName, each
        /// using the features' filter value converter. They appear in the order they are added.
        /// </summary>
        private void AddNumericFilterOperandsForProperties(TColumnType column, FilterColumnSettings filterColumnSettings, XamGridColumnFeatures xamGridColumnFeatures)
        {
            filterColumnSettings.RowFilterOperands.Add(new GreaterThanOperand
            {
                ValueConverter = xamGridColumnFeatures.FilterValueConverter,
                PropertyName = column.Key, 
                DisplayName = LocalizationManager.Instance.LocalizeString("GreaterThanOperand"),
                Icon = _greaterThanFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new LessThanOperand
            {
                ValueConverter = xamGridColumnFeatures.FilterValueConverter,
                PropertyName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("LessThanOperand"),
                Icon = _lessThanFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new GreaterThanOrEqualOperand
            {
                ValueConverter = xamGridColumnFeatures.FilterValueConverter,
                PropertyName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("GreaterThanOrEqualOperand"),
                Icon = _greaterThanOrEqualFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new LessThanOrEqualOperand
            {
                ValueConverter = xamGridColumnFeatures.FilterValueConverter,
                PropertyName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("LessThanOrEqualOperand"),
                Icon = _lessOrEqualThanFilterIcon
            });
        }

        /// <summary>
        /// Adds eight text operands bound by PropertyName: four positive matches, then their
        /// negations in the same order.
        /// </summary>
        private void AddStringFilterOperandsForProperties(TColumnType column, FilterColumnSettings filterColumnSettings)
        {
            filterColumnSettings.RowFilterOperands.Add(new ContainsOperand
            {
                PropertyName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("ContainsOperand"),
                Icon = _containsFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new EqualsOperand
            {
                PropertyName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("EqualsOperand"),
                Icon = _equalsFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new StartsWithOperand
            {
                PropertyName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("StartsWithOperand"),
                Icon = _startsWithFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new EndsWithOperand
            {
                PropertyName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("EndsWithOperand"),
                Icon = _endsWithFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new NotContainsOperand
            {
                PropertyName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("NotContainsOperand"),
                Icon = _notContainsFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new NotEqualsOperand
            {
                PropertyName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("NotEqualsOperand"),
                Icon = _notEqualsFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new NotStartsWithOperand
            {
                PropertyName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("NotStartsWithOperand"),
                Icon = _notStartsWithFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new NotEndsWithOperand
            {
                PropertyName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("NotEndsWithOperand"),
                Icon = _notEndsWithFilterIcon
            });
        }

        /// <summary>
        /// Same eight text operands as the property version, but each reads the value by
        /// AdditionalValueName instead of PropertyName.
        /// </summary>
        private void AddStringFilterOperandsForAdditionalValues(TColumnType column, FilterColumnSettings filterColumnSettings)
        {
            filterColumnSettings.RowFilterOperands.Add(new ContainsOperand
            {
                AdditionalValueName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("ContainsOperand"),
                Icon = _containsFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new EqualsOperand
            {
                AdditionalValueName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("EqualsOperand"),
                Icon = _equalsFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new StartsWithOperand
            {
                AdditionalValueName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("StartsWithOperand"),
                Icon = _startsWithFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new EndsWithOperand
            {
                AdditionalValueName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("EndsWithOperand"), 
                Icon = _endsWithFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new NotContainsOperand
            {
                AdditionalValueName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("NotContainsOperand"),
                Icon = _notContainsFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new NotEqualsOperand
            {
                AdditionalValueName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("NotEqualsOperand"),
                Icon = _notEqualsFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new NotStartsWithOperand
            {
                AdditionalValueName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("NotStartsWithOperand"),
                Icon = _notStartsWithFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new NotEndsWithOperand
            {
                AdditionalValueName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("NotEndsWithOperand"),
                Icon = _notEndsWithFilterIcon
            });
        }

        /// <summary>
        /// Same four numeric operands as the property version, but each reads the value by
        /// AdditionalValueName and uses the features' filter value converter.
        /// </summary>
        private void AddNumericFilterOperandsForAdditionalValues(TColumnType column, FilterColumnSettings filterColumnSettings, XamGridColumnFeatures xamGridColumnFeatures)
        {
            filterColumnSettings.RowFilterOperands.Add(new GreaterThanOperand
            {
                ValueConverter = xamGridColumnFeatures.FilterValueConverter,
                AdditionalValueName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("GreaterThanOperand"),
                Icon = _greaterThanFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new LessThanOperand
            {
                ValueConverter = xamGridColumnFeatures.FilterValueConverter,
                AdditionalValueName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("LessThanOperand"),
                Icon = _lessThanFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new GreaterThanOrEqualOperand
            {
                ValueConverter = xamGridColumnFeatures.FilterValueConverter,
                AdditionalValueName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("GreaterThanOrEqualOperand"),
                Icon = _greaterThanOrEqualFilterIcon
            });

            filterColumnSettings.RowFilterOperands.Add(new LessThanOrEqualOperand
            {
                ValueConverter = xamGridColumnFeatures.FilterValueConverter,
                AdditionalValueName = column.Key,
                DisplayName = LocalizationManager.Instance.LocalizeString("LessThanOrEqualOperand"),
                Icon = _lessOrEqualThanFilterIcon
            });
        }

        /// <summary>
        /// Runs only for groupable columns. A comparer already on the column is kept, and an
        /// unresolved type leaves none.
        /// </summary>
        private void SetGroupByComparer(GridColumnViewModel gridColumnViewModel, TColumnType column, Type columnDataType)
        {
            if (column.GroupByComparer != null)
            {
                return;
            }

            if (columnDataType == null)
            {
                return;
            }

            // Both branches use the same comparer type; only whether the key is read as an
            // additional value or as a property differs.
            if (!gridColumnViewModel.IsBuiltInProperty)
            {
                column.GroupByComparer = new GroupByFromPropertyNameComparer
                {
                    AdditionalValueName = column.Key
                };
            }
            else
            {
                column.GroupByComparer = new GroupByFromPropertyNameComparer
                {
                    PropertyName = column.Key
                };
            }
        }

        /// <summary>
        /// Virtual, so a subclass can supply converters without the delegate. The data-type update
        /// runs first, even when no delegate is set.
        /// </summary>
        protected virtual IValueConverter GetValueConverter(GridColumnViewModel gridColumnViewModel)
        {
            UpdateColumnDataType(gridColumnViewModel);

            if (GetValueConverterDelegate != null)
            {
                return GetValueConverterDelegate(gridColumnViewModel);
            }

            // A null converter leaves the column's cell values unconverted.
            return null;
        }

        /// <summary>
        /// Does nothing when no delegate is assigned. It is reached both while building a column
        /// and on later FullTypeName changes.
        /// </summary>
        protected virtual void UpdateColumnDataType(GridColumnViewModel gridColumnViewModel)
        {
            UpdateColumnDataTypeDelegate?.Invoke(gridColumnViewModel);
        }
    }
}
