/*
 * Attaches to an Infragistics XamGrid and builds its columns and hierarchical rows from view
 * models. The constructor subscribes handlers to grid events. Each time a column layout is
 * assigned, the columns come either from ColumnsConfiguration or from a GridColumns property found
 * by reflection. They are created by a new XamColumnsAdministrator that receives this class's
 * sort, width, grouping and converter settings. Unless the layout is shared, a hidden child layout
 * is added for each children collection name, and child-level columns bind their width to the root
 * column with the same key. Expanding a row loads lazy children, sorts them, and copies the
 * expansion state to an IsExpanded property on the row's view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Extensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Resources.Converter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators
{
    /// <summary>
    /// TColumnType is the column class that XamColumnsAdministrator creates. The settings
    /// properties are read each time a layout is assigned, so values set afterwards only affect
    /// layouts assigned later.
    /// </summary>
    public class XamGridAdministrator<TColumnType> where TColumnType : XamGridEditableColumn, new()
    {
        #region Member

        /// <summary>
        /// Represents the indentation of levels in treegrids
        /// </summary>
        private const int RowIndentation = 20;

        /// <summary>
        /// Being a public field rather than an event, this can be replaced from outside.
        /// AddDynamicColumns forwards it to each new columns administrator only if it is non-null
        /// at that moment.
        /// </summary>
        public XamColumnsAdministrator<TColumnType>.GroupColumnAddedHandler GroupColumnAdded;

        /// <summary>
        /// The <see cref="Infragistics.Controls.Grids.XamGrid"/> that is administrated
        /// </summary>
        private readonly XamGrid _xamGrid;

        /// <summary>
        /// A boolean value, which indicates, whether children rows should share their columnlayout with parent rows
        /// </summary>
        private bool _shareColumnLayout;

        /// <summary>
        /// Backing field for ChildrenCollectionAttributeNames; null or empty means the default name
        /// is used.
        /// </summary>
        private IEnumerable<string> _childrenCollectionAttributeNames;

        #endregion

        #region Constructor

        /// <summary>
        /// When shareLayout is true, child rows use the root layout's columns and no child layouts
        /// are added. Only the RowExpansionChanging subscription can later be removed, through
        /// UnsubcribeGridRowExpansionChangingEvent.
        /// </summary>
        public XamGridAdministrator(XamGrid xamGrid, bool shareLayout = false)
        {
            if (xamGrid == null)
            {
                throw new ArgumentNullException("xamGrid", "xamGrid is null.");
            }

            _xamGrid = xamGrid;
            _shareColumnLayout = shareLayout;

            _xamGrid.RowExpansionChanging += GridRowExpansionChanging;

            _xamGrid.RowExpansionChanged += GridRowExpansionChanged;

            _xamGrid.ColumnLayoutAssigned += GridColumnLayoutAssigned;

            _xamGrid.CellEnteringEditMode += XamGridOnCellEnteringEditMode;

            _xamGrid.InitializeRow += GridInitializeRow;

            _xamGrid.DataContextChanged += XamGridOnDataContextChanged;
            // The key handler is a static method on the extension class, not a member of this
            // instance.
            _xamGrid.PreviewKeyDown += XamGridKeyboardNavigationExtension.XamGridOnKeyDown;
        }

        #endregion

        #region EventHandling

        public delegate void ColumnAddedHandler(TColumnType addedColumn, int level);

        public delegate void RowExpansionHandler(ViewModel rowViewModel);

        public event ColumnAddedHandler ColumnAdded;

        #endregion

        #region Properties

        /// <summary>
        /// A delegate transfered to the <see cref="ColumnConfigurationAdministrator"/>
        /// Type of column value might be converted using this delegate
        /// </summary>
        public GetValueConverterHandler GetValueConverterDelegate { get; set; }

        /// <summary>
        /// A delegate to update type of column value might be updated to when value will be updated
        /// </summary>
        public UpdateColumnDataTypeHandler UpdateColumnDataTypeDelegate { get; set; }

        /// <summary>
        /// Called with the row's view model just before lazy children are loaded, when a collapsed
        /// row is about to expand.
        /// </summary>
        public RowExpansionHandler RowExpansionHandlerDelegate { get; set; }

        /// <summary>
        /// The viewmodels row columns to display, if null, the <see cref="TreeQueryViewModels.GridColumnViewModel"/> will be identified over reflection
        /// </summary>
        public ReadOnlyObservableCollection<GridColumnViewModel> ColumnsConfiguration { get; set; }

        /// <summary>
        /// A transfered value of <see cref="ColumnConfigurationAdministrator"/>
        /// Runs a (predefined or already sorted) column initialized
        /// </summary>
        public string InitialSortedColumnKey { get; set; }

        /// <summary>
        /// A transfered value of <see cref="ColumnConfigurationAdministrator"/>
        /// Runs a (predefined or already sorted) column initialized
        /// </summary>
        public SortDirection? InitialSortDirection { get; set; }

        /// <summary>
        /// A transfered value of <see cref="ColumnConfigurationAdministrator"/>
        /// Width assigned to column initialized
        /// </summary>
        public Dictionary<string, double?> ColumnWidths { get; set; }

        /// <summary>
        /// A transfered value of <see cref="ColumnConfigurationAdministrator"/>
        /// List of Columns that should be grouped
        /// </summary>
        public List<string> GroupedColumns { get; set; }

        /// <summary>
        /// A value where the name of the attributes, which contain sub elements, can be defined
        /// </summary>
        public IEnumerable<string> ChildrenCollectionAttributeNames
        {
            get
            {
                // An empty or null value falls back to a new list containing "SubElements" on
                // every read. For example, assigning an empty array makes the getter return {
                // "SubElements" }.
                return _childrenCollectionAttributeNames == null || _childrenCollectionAttributeNames.Any() == false ? new List<string> { "SubElements" } : _childrenCollectionAttributeNames;
            }
            set
            {
                _childrenCollectionAttributeNames = value;
            }
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// A grid whose view model has a parent is treated as nested and gets the light template
        /// dictionary merged into its resources. Each qualifying DataContext change adds the
        /// dictionary again.
        /// </summary>
        private void XamGridOnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var grid = (XamGrid)sender;
            if (!(grid.DataContext is ViewModel viewModel))
            {
                return;
            }

            if (viewModel.ParentViewModel != null)
            {
                var styles = new ResourceDictionary { Source = new Uri("pack://application:,,,/CoreXaml;component/Themes/XamGridLightTemplates.xaml") };
                grid.Resources.MergedDictionaries.Add(styles);
            }
        }

        /// <summary>
        /// Cancels editing for cells bound to properties without a public setter, and for bracketed
        /// keys whose name is missing from the row's AdditionalValues dictionary. Filter row cells
        /// are left untouched. Any exception is swallowed, leaving e.Cancel as it was set up to
        /// that point.
        /// </summary>
        private void XamGridOnCellEnteringEditMode(object sender, BeginEditingCellEventArgs e)
        {
            //Fängt Fehlerhafte ausnahme bei editierung von Pseudospalten ab [AdditionalValues][0]
            if (e.Cell is FilterRowCell)
            {
                return;
            }
            try
            {
                if (string.IsNullOrEmpty(e.Cell.Column.Key))
                {
                    return;
                }

                object value = e.Cell.Row.Data;
                if (value == null)
                {
                    return;
                }

                Type valueType = value.GetType();
                PropertyInfo dataProperty = valueType.GetProperty(e.Cell.Column.Key);
                // Editing stays possible when no property matches the key. This happens for
                // bracketed keys such as "[Price]", which are checked below instead.
                if (dataProperty != null && dataProperty.GetSetMethod() == null)
                {
                    e.Cancel = true;
                }

                string propertyAttribute;
                // Keys that do not start with '[' are reduced to the text before the first '['.
                // For example, "Values[0]" becomes "Values". A missing property returns without
                // touching e.Cancel.
                if (!e.Cell.Column.Key.StartsWith("[") || e.Cell.Column.Key.Length < 2)
                {
                    propertyAttribute = e.Cell.Column.Key.Split('[')[0];
                    dataProperty = valueType.GetProperty(propertyAttribute);
                    if (dataProperty == null)
                    {
                        return;
                    }
                }
                else
                {
                    // Strips the outer brackets: "[Price]" has length 7, and Substring(1, 5) gives
                    // "Price".
                    propertyAttribute = e.Cell.Column.Key.Substring(1, e.Cell.Column.Key.Length - 2);
                    var additionalValueInfo = valueType.GetProperty("AdditionalValues");

                    if (additionalValueInfo == null)
                    {
                        // This is thrown inside the try block, so the catch below absorbs it and
                        // editing is not cancelled.
                        throw new ArgumentException(string.Format("Could not find AdditionalValues-Property on ViewModelType '{0}'", valueType.FullName));
                    }

                    var additionalValueDictionary = additionalValueInfo.GetValue(value, null) as Dictionary<string, object>;
                    // This assignment replaces any cancel set earlier, so only the dictionary
                    // lookup decides for bracketed keys.
                    e.Cancel = additionalValueDictionary == null || !additionalValueDictionary.ContainsKey(propertyAttribute);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        /// <summary>
        /// Handles the layout of the different columns.
        /// </summary>
        /// <param name="sender">The <see cref="Infragistics.Controls.Grids.XamGrid"/> that fired the event.</param>
        /// <param name="e">The <see cref="Infragistics.Controls.Grids.ColumnLayoutAssignedEventArgs"/> that contains the data for the event.</param>
        private void GridColumnLayoutAssigned(object sender, ColumnLayoutAssignedEventArgs e)
        {
            // Grids whose DataContext is not a ViewModel get no dynamic columns and no child
            // layouts.
            if (!(((XamGrid)sender).DataContext is ViewModel dataContextViewModel))
            {
                return;
            }

            ColumnBaseCollection columns = e.ColumnLayout.Columns;

            // In shared mode only non-hierarchical layouts receive columns, and this class adds no
            // child layouts.
            if (_shareColumnLayout)
            {
                // Only add columns to the main layout
                if (e.ColumnLayout is XamHierachicalColumnLayout)
                    return;

                AddDynamicColumns(columns, dataContextViewModel, e.Level);
            }
            else
            {
                // Without sharing, every layout, including the child layouts added below, gets its
                // own columns at its level.
                AddDynamicColumns(columns, dataContextViewModel, e.Level);

                // Add a child layout for reach defined row
                foreach (string childrenCollectionAttributeName in ChildrenCollectionAttributeNames)
                {
                    // Do not add layout when there are existing columns with same key
                    if (!columns.Any(c => c.Key == childrenCollectionAttributeName))
                    {
                        // Each child layout is indented by RowIndentation and shows no headers, so
                        // nesting is visible only through the indentation.
                        var childLayout = new XamHierachicalColumnLayout
                        {
                            Key = childrenCollectionAttributeName,
                            HeaderVisibility = Visibility.Hidden,
                            ColumnLayoutHeaderVisibility = ColumnLayoutHeaderVisibility.Never,
                            Indentation = RowIndentation,
                        };

                        columns.Add(childLayout);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the column source and runs a fresh XamColumnsAdministrator over the given layout's
        /// column collection.
        /// </summary>
        private void AddDynamicColumns(ColumnBaseCollection gridColumns, ViewModel contextViewModel, int level)
        {
            IEnumerable<GridColumnViewModel> gridColumnViewModels;

            IEnumerable<GridColumnViewModel> columns = ColumnsConfiguration;
            if (columns != null)
            {
                gridColumnViewModels = columns;
            }
            else
            {
                // Use Reflection to get the current GridDescription
                gridColumnViewModels = GetGridColumns(contextViewModel);
                // GetGridColumns returns null when the property is missing, has another type or
                // throws, and then no columns are added.
                if (gridColumnViewModels == null)
                {
                    return;
                }
            }

            // The current values of the settings properties are copied into a new administrator
            // for each layout assignment.
            var columnConfigAdmin = new XamColumnsAdministrator<TColumnType>(gridColumnViewModels, gridColumns, _xamGrid, _shareColumnLayout)
            {
                GetValueConverterDelegate = GetValueConverterDelegate,
                UpdateColumnDataTypeDelegate = UpdateColumnDataTypeDelegate,
                InitialSortedColumnKey = InitialSortedColumnKey,
                InitialSortDirection = InitialSortDirection,
                ColumnWidths = ColumnWidths,
                GroupedColumns = GroupedColumns,
            };

            if (GroupColumnAdded != null)
                columnConfigAdmin.GroupColumnAdded += GroupColumnAdded;

            // The lambda captures the layout level, so column handlers know at which depth each
            // column was created.
            columnConfigAdmin.ColumnAdded += column => ColumnsAdministratorColumnAdded(column, level);
            columnConfigAdmin.InitializeGridColumns();
        }

        /// <summary>
        /// Re-raises ColumnAdded with the level. In non-shared mode, each column below the root
        /// then follows the width of the root column with the same key.
        /// </summary>
        private void ColumnsAdministratorColumnAdded(TColumnType column, int level)
        {
            ColumnAdded?.Invoke(column, level);

            if (!_shareColumnLayout && level > 0)
            {
                bool isFirstColumn = false;
                // The check is by reference, so it only holds for the column currently first in
                // its own layout.
                if (column.ColumnLayout.Columns.FirstOrDefault() == column)
                {
                    isFirstColumn = true;
                }

                ColumnBaseCollection gridColumnCollection = _xamGrid.Columns;
                // The binding source is the root grid's column found by this column's key, so the
                // child column keys are expected to exist at root level too.
                var widthBinding = new Binding("ActualWidth")
                {
                    Source = gridColumnCollection[column.Key],
                    Converter = XamGridColumnWidthConverter.Instance,
                };

                if (isFirstColumn)
                {
                    // Passes the accumulated indentation to the converter for the first column
                    // only. At level 2 the parameter is 2 × 20 = 40.
                    widthBinding.ConverterParameter = level * RowIndentation;
                }

                BindingOperations.SetBinding(column, Column.WidthProperty, widthBinding);
            }
        }

        /// <summary>
        /// Looks for a public GridColumns property on the view model's runtime type. It returns
        /// null if the property is absent, its value is not an
        /// IEnumerable&lt;GridColumnViewModel&gt;, or reading it throws.
        /// </summary>
        private IEnumerable<GridColumnViewModel> GetGridColumns(ViewModel contextViewModel)
        {
            try
            {
                IEnumerable<GridColumnViewModel> gridColumnViewModels = null;

                PropertyInfo columnsProperty = contextViewModel.GetType().GetProperty("GridColumns");
                if (columnsProperty != null)
                {
                    gridColumnViewModels = columnsProperty.GetValue(contextViewModel, null) as IEnumerable<GridColumnViewModel>;
                }

                return gridColumnViewModels;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Raised before the change, so a row that is not yet expanded is about to expand. Only
        /// then are the delegate and the lazy child loading run.
        /// </summary>
        private void GridRowExpansionChanging(object sender, CancellableRowExpansionChangedEventArgs e)
        {
            var grid = sender as XamGrid;

            if (!e.Row.IsExpanded)
            {
                var viewModel = e.Row.Data as ViewModel;

                if (viewModel != null)
                {
                    RowExpansionHandlerDelegate?.Invoke(viewModel);

                    LoadChildViewModels(viewModel, grid);
                }
            }
        }

        /// <summary>
        /// Runs after the change and writes the row's new state to an IsExpanded property, if the
        /// view model's type has one.
        /// </summary>
        private void GridRowExpansionChanged(object sender, RowExpansionChangedEventArgs e)
        {
            var viewModel = e.Row.Data as ViewModel;
            if (viewModel == null)
            {
                return;
            }

            PropertyInfo isExpanded = viewModel.GetType().GetProperty("IsExpanded");
            if (isExpanded != null)
            {
                isExpanded.SetValue(viewModel, e.Row.IsExpanded, null);
            }
        }

        /// <summary>
        /// Restores expansion when a row is created: a view model whose IsExpanded is true gets an
        /// expanded grid row.
        /// </summary>
        private void GridInitializeRow(object sender, InitializeRowEventArgs e)
        {
            var viewModel = e.Row.Data as ViewModel;
            if (viewModel == null)
            {
                return;
            }

            var isExpandedInfo = viewModel.GetType().GetProperty("IsExpanded");
            if (isExpandedInfo != null)
            {
                // The value read by reflection is unboxed directly, so the property must hold a
                // bool.
                var isExpanded = (bool)isExpandedInfo.GetValue(viewModel, null);
                if (isExpanded && !e.Row.IsExpanded)
                {
                    e.Row.IsExpanded = true;
                }
            }
        }

        private void LoadChildViewModels(ViewModel viewModel, XamGrid xamGrid)
        {
            // AreLazyChildrenLoaded keeps repeated expansions of the same row from loading its
            // children again.
            if (viewModel == null || viewModel.AreLazyChildrenLoaded)
            {
                return;
            }

            // The wait cursor is held for the whole load and sort and released when the using
            // block ends.
            using (new WaitCursor())
            {
                ViewModelService.LoadChildViewModels(viewModel, 0, false);

                ISortableTreeGridView viewModelToSort = null;

                ViewModel parentViewModel = viewModel;
                // The walk starts at the expanded row's own view model and climbs ParentViewModel
                // links. The first ISortableTreeGridView found is sorted; if there is none,
                // nothing is sorted.
                while (parentViewModel != null)
                {
                    if (parentViewModel is ISortableTreeGridView sortableTreeGridView)
                    {
                        viewModelToSort = sortableTreeGridView;
                        break;
                    }

                    parentViewModel = parentViewModel.ParentViewModel;
                }

                if (viewModelToSort != null)
                {
                    TreeQueryViewModelHelper.SortSubElements(viewModelToSort);
                }
            }
        }

        /// <summary>
        /// Removes only the expansion-changing handler from the given grid. After that, expanding
        /// rows no longer invokes RowExpansionHandlerDelegate or loads children, while all other
        /// handlers stay attached.
        /// </summary>
        public void UnsubcribeGridRowExpansionChangingEvent(XamGrid xamGrid)
        {
            xamGrid.RowExpansionChanging -= GridRowExpansionChanging;
        }
    }
}
