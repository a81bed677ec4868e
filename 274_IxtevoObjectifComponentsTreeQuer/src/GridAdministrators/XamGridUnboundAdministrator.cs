using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Resources.Converter;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridAdministrators
{
  /// <summary>
  /// Wires a XamGrid to build columns from column view models when a layout is assigned, adds child
  /// layouts for hierarchical data, cancels editing of read-only values, keeps the row view model's
  /// IsExpanded in step with the grid, and loads child rows on demand.
  /// </summary>
  public class XamGridUnboundAdministrator<TColumnType> where TColumnType : XamGridUnboundEditableColumn, new()
  {
    #region Events

    public event ColumnAddedHandler ColumnAdded;

    public delegate void ColumnAddedHandler(TColumnType addedColumn, int level);

    public delegate void RowExpansionHandler(ViewModel rowViewModel);

    #endregion Events

    #region Constants

    /// <summary>
    /// Pixel indent per hierarchy level; it is also subtracted from the widths of child columns.
    /// </summary>
    private const int RowIndentation = 20;

    #endregion Constants

    #region Fields

    private readonly XamGrid _xamGrid;
    private IEnumerable<string> _childrenCollectionAttributeNames;

    #endregion Fields

    #region Properties

    public GetValueConverterHandler GetValueConverterDelegate { get; set; }

    public UpdateColumnDataTypeHandler UpdateColumnDataTypeDelegate { get; set; }

    public RowExpansionHandler RowExpansionHandlerDelegate { get; set; }

    public bool IsHierarchical { get; set; }

    /// <summary>
    /// Falls back to a single "SubElements" collection when the value is null or empty.
    /// </summary>
    public IEnumerable<string> ChildrenCollectionAttributeNames
    {
      get
      {
        if (_childrenCollectionAttributeNames == null || !_childrenCollectionAttributeNames.Any())
          return new List<string> { "SubElements" };
        return _childrenCollectionAttributeNames;
      }
      set
      {
        _childrenCollectionAttributeNames = value;
      }
    }

    public ReadOnlyObservableCollection<GridColumnViewModel> ColumnsConfiguration { get; set; }

    public string InitialSortedColumnKey { get; set; }

    public SortDirection? InitialSortDirection { get; set; }

    public Dictionary<string, double?> ColumnWidths { get; set; }

    public List<string> GroupedColumns { get; set; }

    public Dictionary<string, XamGridColumnFeatures> ColumnKeyToFeatureMapping { get; set; }

    /// <summary>
    /// Default sort action, will be called on <see cref="XamGrid.ColumnLayoutAssigned"/> event. It should set the default sorting expressions into the <see cref="XamGrid"/>. If the value set to: true, the <see cref="XamGrid"/> will be sorted by default sorting expressions, otherwise not.  
    /// </summary>
    public Action<XamGrid, bool> SetDefaultSort { get; set; }

    #endregion Properties

    #region Constructors

    /// <summary>
    /// All handlers are attached here and never detached, so the administrator lives as long as the
    /// grid's events keep a reference to it.
    /// </summary>
    public XamGridUnboundAdministrator(XamGrid xamGrid)
    {
      if (xamGrid == null)
        throw new ArgumentNullException("xamGrid", "xamGrid is null.");

      _xamGrid = xamGrid;
      _xamGrid.RowExpansionChanging += GridRowExpansionChanging;
      _xamGrid.RowExpansionChanged += GridRowExpansionChanged;
      _xamGrid.ColumnLayoutAssigned += GridColumnLayoutAssigned;
      _xamGrid.CellEnteringEditMode += XamGridOnCellEnteringEditMode;
      _xamGrid.InitializeRow += GridInitializeRow;
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Cancels editing when the cell's target value cannot be written. Any exception during these
    /// checks is swallowed and leaves e.Cancel as it was.
    /// </summary>
    private void XamGridOnCellEnteringEditMode(object sender, BeginEditingCellEventArgs e)
    {
      // if the cell is no actual data row
      if (e.Cell is FilterRowCell)
        return;

      try
      {
        // to open an empty cell which contains a Date-Column with ability Nullable Date - to enable this
        if (string.IsNullOrEmpty(e.Cell.Column.Key))
          return;

        // if the row is not attached to a datasource
        if (e.Cell.Row.Data == null)
          return;

        Type viewmodelType = e.Cell.Row.Data.GetType();

        // A plain property without a public setter is read-only, so editing is cancelled.
        PropertyInfo columnPropertyInfo = viewmodelType.GetProperty(e.Cell.Column.Key);

        if (columnPropertyInfo != null)
        {
          // check if the property-info points to a none writeable property
          if (columnPropertyInfo.GetSetMethod() == null)
            e.Cancel = true;
        }

        // if the key is not in the normal property key form (for normal properties) - so the key has a instance selector "[]" - for example Columnsets e.g.
        if (e.Cell.Column.Key.StartsWith("[") == false || e.Cell.Column.Key.Length < 2)
        {
          string path = e.Cell.Column.Key.Split('[')[0];

          columnPropertyInfo = viewmodelType.GetProperty(path);

          // if the column is an normal DataColumn
          if (columnPropertyInfo == null)
            return;
        }
        else // if the key points to a Columnset - e.g. the column is a DateMax-Column of the Columnset "Start" - see also UnboundAdministratorColumnHandling.CreateColumn()
        {
          // Strips the surrounding brackets, e.g. "[Start]" gives "Start", the key looked up in
          // AdditionalValues.
          string columnSetInstanceKey = e.Cell.Column.Key.Substring(1, e.Cell.Column.Key.Length - 2);

          PropertyInfo columnSetPropertyInfo = viewmodelType.GetProperty("AdditionalValues");

          // if there are no AdditionalValues - this should never happen - check for configuration
          if (columnSetPropertyInfo == null)
            throw new ArgumentException(string.Format("Could not find AdditionalValues-Property on ViewModelType '{0}'", viewmodelType.FullName));

          // get the columnsets-instances
          Dictionary<string, object> columnSetInstances = columnSetPropertyInfo.GetValue(e.Cell.Row.Data, null) as Dictionary<string, object>;

          // if the columnsets is null or if it does not contain the columnsetinstanz - cancel the event - this is , for example, when the columnsetinstance is null
          e.Cancel = columnSetInstances == null || !columnSetInstances.ContainsKey(columnSetInstanceKey);
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Runs for every layout level. Columns come from the DataContext view model; without a
    /// ViewModel as context nothing is added and no default sort is applied.
    /// </summary>
    private void GridColumnLayoutAssigned(object sender, ColumnLayoutAssignedEventArgs e)
    {
      XamGrid grid = (XamGrid)sender;

      ViewModel contextViewModel = grid.DataContext as ViewModel;

      if (contextViewModel == null)
        return;

      ColumnBaseCollection columns = e.ColumnLayout.Columns;

      AddDynamicColumns(columns, contextViewModel, e.Level);

      if (IsHierarchical)
      {
        // Adds one hidden-header child layout per children collection name, indented by
        // RowIndentation, so nested rows show below their parent.
        foreach (string childrenCollectionAttributeName in ChildrenCollectionAttributeNames)
        {
          // HACK: this cause an error by view switch become by hierarchical .. so we decided to do nothing when already a column with same name exists
          if (columns.Any(c => c.Key == childrenCollectionAttributeName))
            continue;

          XamHierachicalColumnLayout childColumnLayout = new XamHierachicalColumnLayout
          {
            Key = childrenCollectionAttributeName,
            HeaderVisibility = Visibility.Collapsed,
            ColumnLayoutHeaderVisibility = ColumnLayoutHeaderVisibility.Never,
            Indentation = RowIndentation
          };

          columns.Add(childColumnLayout);
        }
      }

      // Runs on every layout assignment, so the default sort is reapplied for each level.
      if (SetDefaultSort != null)
        SetDefaultSort(grid, true);
    }

    private void AddDynamicColumns(ColumnBaseCollection gridColumns, ViewModel contextViewModel, int level)
    {
      // An explicit ColumnsConfiguration wins over the context view model's GridColumns property.
      IEnumerable<GridColumnViewModel> gridColumnViewModels = ColumnsConfiguration ?? this.GetGridColumns(contextViewModel);
      if (gridColumnViewModels == null)
        return;

      // create the instance for the administrator to generate the columns
      XamUnboundColumnsAdministrator<TColumnType> columnsAdministrator = new XamUnboundColumnsAdministrator<TColumnType>(gridColumnViewModels, gridColumns, _xamGrid)
      {
        GetValueConverterDelegate = GetValueConverterDelegate,
        UpdateColumnDataTypeDelegate = UpdateColumnDataTypeDelegate,
        ColumnKeyToFeatureMapping = ColumnKeyToFeatureMapping,
        InitialSortedColumnKey = InitialSortedColumnKey,
        InitialSortDirection = InitialSortDirection,
        ColumnWidths = ColumnWidths,
        GroupedColumns = GroupedColumns,
      };

      columnsAdministrator.ColumnAdded += (TColumnType column) =>
      {
        ColumnsAdministratorColumnAdded(column, level);
      };

      // generate the columns
      columnsAdministrator.InitializeGridColumns();
    }

    /// <summary>
    /// Child-level columns follow the width of the top-level column with the same key, which
    /// therefore has to exist in _xamGrid.Columns.
    /// </summary>
    private void ColumnsAdministratorColumnAdded(TColumnType column, int level)
    {
      if (ColumnAdded != null)
        ColumnAdded(column, level);

      if (level > 0)
      {
        var isFirstColumnOfChildColumnLayout = column.ColumnLayout.Columns.FirstOrDefault() == column;

        var gridColumwidthBinding = new Binding("ActualWidth")
        {
          Source = _xamGrid.Columns[column.Key],
          Converter = XamGridColumnWidthConverter.Instance
        };

        // Only the first child column gives up the indentation, e.g. at level 2 it is 40 pixels
        // narrower so the columns stay aligned with the parent ones.
        if (isFirstColumnOfChildColumnLayout)
          gridColumwidthBinding.ConverterParameter = level * RowIndentation;

        BindingOperations.SetBinding(column, Column.WidthProperty, gridColumwidthBinding);
      }
    }

    /// <summary>
    /// Reads GridColumns by reflection; a missing property, a wrong type or any exception gives
    /// null, which means no columns are added.
    /// </summary>
    private IEnumerable<GridColumnViewModel> GetGridColumns(ViewModel contextViewModel)
    {
      try
      {
        IEnumerable<GridColumnViewModel> gridColumnViewModels = null;

        PropertyInfo gridColumnsPropertyInfo = contextViewModel.GetType().GetProperty("GridColumns");
        {
          if (gridColumnsPropertyInfo != null)
          {
            gridColumnViewModels = gridColumnsPropertyInfo.GetValue(contextViewModel, null) as IEnumerable<GridColumnViewModel>;
          }
        }

        return gridColumnViewModels;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Runs only when a collapsed row is about to expand: the delegate is called first, then lazy
    /// children are loaded before the grid shows the child rows.
    /// </summary>
    private void GridRowExpansionChanging(object sender, CancellableRowExpansionChangedEventArgs e)
    {
      if (!e.Row.IsExpanded)
      {
        ViewModel rowViewModel = e.Row.Data as ViewModel;
        if (rowViewModel != null)
        {
          if (RowExpansionHandlerDelegate != null)
            RowExpansionHandlerDelegate(rowViewModel);

          LoadChildViewModels(rowViewModel);
        }
      }
    }

    /// <summary>
    /// Writes the grid state back to an IsExpanded property when the view model has one, so the
    /// state survives rows being rebuilt.
    /// </summary>
    private void GridRowExpansionChanged(object sender, RowExpansionChangedEventArgs e)
    {
      ViewModel rowViewModel = e.Row.Data as ViewModel;
      if (rowViewModel == null)
        return;

      PropertyInfo isExpandedPropertyInfo = rowViewModel.GetType().GetProperty("IsExpanded");
      if (isExpandedPropertyInfo != null)
        isExpandedPropertyInfo.SetValue(rowViewModel, e.Row.IsExpanded, null);
    }

    /// <summary>
    /// For hierarchical grids.
    /// </summary>
    private void GridInitializeRow(object sender, InitializeRowEventArgs e)
    {
      InitializeRowEventArgs initializeRowEventArgs = e;
      ViewModel rowViewModel = initializeRowEventArgs.Row.Data as ViewModel;
      if (rowViewModel == null)
        return;

      PropertyInfo isExpandedPropertyInfo = rowViewModel.GetType().GetProperty("IsExpanded");
      if (isExpandedPropertyInfo != null &&
        (bool)isExpandedPropertyInfo.GetValue(rowViewModel, null) &&
        !initializeRowEventArgs.Row.IsExpanded)
      {
        initializeRowEventArgs.Row.IsExpanded = true;
      }
    }


    /// <summary>
    /// Returns early when the children are already loaded, so the load and the wait cursor happen
    /// once per view model.
    /// </summary>
    private void LoadChildViewModels(ViewModel viewModel)
    {
      if (viewModel == null || viewModel.AreLazyChildrenLoaded)
        return;

      using (new Ixtevo.RiaFramework.RiaXamlView.WaitCursor())
      {
        ViewModelService.LoadChildViewModels(viewModel, 0, false);
      }
    }
    #endregion Methods
  }
}
