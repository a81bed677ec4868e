/*
 * Holds one row of a hierarchical query grid: a value dictionary, extra observed entity ids, a
 * stereotype hierarchy string, a color and an expand request, plus two child collections, nested
 * rows and per-column cell values. CopyFromViewData fills the scalars through their setters, then
 * rebuilds both child collections, then may expand the row. CopyToViewData writes back the scalars
 * and the cell values. Cells are found by column key through CellValue, which the string indexer,
 * IsCellEditable and the name lookups all use. The owning grid is found on demand by walking up
 * from this row.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
  /// <summary>
  /// Each row is both a tree node (Rows) and a grid line (CellValues); GetChildren and AddChild
  /// route children into these two collections.
  /// </summary>
  [ViewModel(typeof(HierarchicalQueryRowViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
  public class HierarchicalQueryRowViewModel : ValidatingViewModel, IHierarchicalQueryRowViewModel, IRowViewModel
  {
    /// <summary>
    /// The setter compares references, so changing entries of the same dictionary in place raises
    /// no notification.
    /// </summary>
    private Dictionary<string, object> _values;
    private List<EntityId> _additionalObservedEntityIds;
    private string _stereoTypeHierarchy;
    private ObservableCompositeList _subElements;
    private long? _color;
    private TreeViewSortCriteria _subElementsSortCriteria;
    private bool _setIsExpanded;
    private bool _isActive;

    public Dictionary<string, object> Values
    {
      get
      {
        return _values;
      }
      set
      {
        if (_values != value)
        {
          _values = value;
          // Validate runs before the notification, so anything reacting to the change sees
          // refreshed errors.
          Validate();
          FirePropertyChanged("Values");
        }
      }
    }

    public List<EntityId> AdditionalObservedEntityIds
    {
      get
      {
        return _additionalObservedEntityIds;
      }
      set
      {
        if (_additionalObservedEntityIds != value)
        {
          _additionalObservedEntityIds = value;
          Validate();
          FirePropertyChanged("AdditionalObservedEntityIds");
        }
      }
    }

    public string StereoTypeHierarchy
    {
      get
      {
        return _stereoTypeHierarchy;
      }
      set
      {
        if (_stereoTypeHierarchy != value)
        {
          _stereoTypeHierarchy = value;
          Validate();
          FirePropertyChanged("StereoTypeHierarchy");
        }
      }
    }

    public ReadOnlyObservableCollection<HierarchicalQueryRowViewModel> Rows { get; private set; }

    /// <summary>
    /// With localInitialization the child is built here and InitNew gets this row's EntityId and
    /// this row; otherwise ViewModelService creates it. Either way it is added to _rows with this
    /// row passed along and then returned.
    /// </summary>
    public HierarchicalQueryRowViewModel CreateItemInRows(bool localInitialization)
    {
      HierarchicalQueryRowViewModel childViewModel;

      if (localInitialization)
      {
        childViewModel = new HierarchicalQueryRowViewModel();
        childViewModel.InitNew(EntityId, this);
      }
      else
      {
        childViewModel = ViewModelService.InitViewModel<HierarchicalQueryRowViewModel>(this);
      }

      _rows.Add(this, childViewModel);
      return childViewModel;
    }

    public void RemoveItemFromRows(HierarchicalQueryRowViewModel item)
    {
      _rows.Remove(item);
    }

    /// <summary>
    /// Backing store for Rows; the constructor wraps it read-only and registers it in SubElements,
    /// so all edits go through this field.
    /// </summary>
    private readonly ViewModelCollection<HierarchicalQueryRowViewModel> _rows = new ViewModelCollection<HierarchicalQueryRowViewModel>();

    /// <summary>
    /// Field initializers run before this body, so both backing collections exist when they are
    /// wrapped and when InitSubElements uses _rows.
    /// </summary>
    public HierarchicalQueryRowViewModel()
    {
      Rows = new ReadOnlyObservableCollection<HierarchicalQueryRowViewModel>(_rows);
      CellValues = new ReadOnlyObservableCollection<CellValueViewModel>(_cellValues);
      InitSubElements();
    }

    private void ValidateValues()
    {
      string currentError = null;
      SetValidationError("Values", currentError);
    }

    private void ValidateAdditionalObservedEntityIds()
    {
      string currentError = null;
      SetValidationError("AdditionalObservedEntityIds", currentError);
    }

    private void ValidateStereoTypeHierarchy()
    {
      string currentError = null;
      SetValidationError("StereoTypeHierarchy", currentError);
    }

    private void ValidateRows()
    {
      string currentError = null;
      SetValidationError("Rows", currentError);
    }

    /// <summary>
    /// Runs every per-property check in a fixed order; each check shown here passes a null error to
    /// SetValidationError for its property name.
    /// </summary>
    protected override void Validate()
    {
      ValidateValues();
      ValidateAdditionalObservedEntityIds();
      ValidateStereoTypeHierarchy();
      ValidateRows();
      ValidateIsExpanded();
      ValidateColor();
      ValidateSubElementsSortCriteria();
      ValidateCellValues();
      ValidateSetIsExpanded();
      ValidateIsActive();
    }

    /// <summary>
    /// Appends nested rows first, then cell values, to the base children.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();
      children.AddRange(_rows.Cast<ViewModel>());
      children.AddRange(_cellValues.Cast<ViewModel>());
      return children;
    }

    /// <summary>
    /// Routes by property name; a child of the wrong type for "Rows" or "CellValues" makes the cast
    /// throw InvalidCastException. In every successful case the parent is then set to this row.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "Rows")
      {
        _rows.Add((HierarchicalQueryRowViewModel)childViewModel);
      }
      else if (propertyName == "CellValues")
      {
        _cellValues.Add((CellValueViewModel)childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      HierarchicalQueryRowViewData viewModelData = (HierarchicalQueryRowViewData)viewData;

      // Scalars go through the public setters, so each changed value reruns Validate and raises
      // its own notification before the collections are copied.
      Values = viewModelData.Values;

      AdditionalObservedEntityIds = viewModelData.AdditionalObservedEntityIds;

      StereoTypeHierarchy = viewModelData.StereoTypeHierarchy;

      Color = viewModelData.Color;

      SetIsExpanded = viewModelData.SetIsExpanded;

      // Child collections are rebuilt after the scalars; the expand check below reads Rows, so it
      // must come after this.
      _rows.CopyFromViewDataCollection(this, viewModelData.Rows);

      _cellValues.CopyFromViewDataCollection(this, viewModelData.CellValues);

      // Expands only when requested, lazy children are loaded and at least one nested row exists;
      // for example SetIsExpanded true with zero rows leaves IsExpanded as it was.
      if (SetIsExpanded && AreLazyChildrenLoaded && Rows.Any())
      {
        IsExpanded = true;
      }

      // "Item[]" is the name bindings use for the indexer, so every cell binding rereads; "Name"
      // and "SubElements" are raised here because no setter raises them.
      FirePropertyChanged("Item[]");
      FirePropertyChanged("Name");
      FirePropertyChanged("SubElements");

    }

    protected override void CopyToViewData(ViewData viewData)
    {
      HierarchicalQueryRowViewData viewModelData = (HierarchicalQueryRowViewData)viewData;

      viewModelData.Values = Values;

      viewModelData.AdditionalObservedEntityIds = AdditionalObservedEntityIds;

      viewModelData.StereoTypeHierarchy = StereoTypeHierarchy;

      viewModelData.Color = Color;

      viewModelData.SetIsExpanded = SetIsExpanded;

      // Among the child collections, only the cell values are exported, as a new view-data
      // collection.
      viewModelData.CellValues = _cellValues.GetViewDataCollection<CellValueViewData>();

    }

    /// <summary>
    /// Yields nothing when this row has no EntityId.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }

    protected override IEnumerable<EntityId> GetAdditionalObservedEntityIds()
    {
      // Returned as stored, so this can be null.
      return AdditionalObservedEntityIds;
    }

    /// <summary>
    /// Keeps only ids whose super type is the element or element-revision interface name; null
    /// entries fall out because ?. gives a null super type. Null or empty input returns an empty
    /// list, never null.
    /// </summary>
    protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
    {
      var entityIds = new List<EntityId>();
      if (AdditionalObservedEntityIds == null || AdditionalObservedEntityIds.Count == 0)
      {
        return entityIds;
      }

      foreach (var entityId in AdditionalObservedEntityIds)
      {
        var superType = entityId?.EntitySuperTypeId;
        if (superType == "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement" ||
            superType == "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision")
        {
          entityIds.Add(entityId);
        }
      }

      return entityIds;
    }

    public object this[string index]
    {
      get
      {
        // An unknown column key and a cell holding null both read as null.
        CellValueViewModel cellValue = CellValue(index);

        if (cellValue != null)
        {
          return cellValue.CellValue;
        }
        return null;
      }
      set
      {
        // Unknown keys are ignored, yet "Item[]" still fires below.
        CellValueViewModel cellValue = CellValue(index);

        if (cellValue != null)
        {
          // For icon-string cells a string is written into the existing StringWithIconViewData,
          // keeping its icon; the cell goes dirty only if the text differs.
          if (cellValue.CellValue is StringWithIconViewData && value is string)
          {
            if (((StringWithIconViewData)cellValue.CellValue).Value != (string)value)
            {
              ((StringWithIconViewData)cellValue.CellValue).Value = (string)value;
              cellValue.IsDirty = true;
            }
          }
          else if (cellValue.CellValue != value)
          {
            cellValue.CellValue = value;
            cellValue.IsDirty = true;
          }
        }

        FirePropertyChanged("Item[]");
      }
    }

    /// <summary>
    /// Returns the grid column whose Key matches, or null when there is no grid or no match.
    /// </summary>
    private ColumnViewModel GetAllColumn(string key)
    {
      var grid = GridViewModel;
      if (grid == null)
      {
        return null;
      }

      var column = grid.Columns.FirstOrDefault(c => c.Key == key);
      if (column != null)
      {
        return column;
      }

      return null;
    }

    /// <summary>
    /// Plain auto-property: setting it raises no change notification.
    /// </summary>
    public bool IsExpanded { get; set; }

    /// <summary>
    /// Reads through the indexer and returns true only when the cell holds a
    /// StateWithPositionViewData with both ids set. The outputs are still filled on partial data; a
    /// state id with a null context id returns false but leaves currentStateId set.
    /// </summary>
    public bool GetCurrentStateValue(string propertyName, out EntityId currentStateId, out EntityId contextElementId)
    {
      currentStateId = null;
      contextElementId = null;

      StateWithPositionViewData value = this[propertyName] as StateWithPositionViewData;
      if (value == null)
      {
        return false;
      }

      currentStateId = value.EntityId;
      contextElementId = value.ContextElementId;

      return contextElementId != null && currentStateId != null;
    }
    public bool IsRevisionContext
    {
      get
      {
        HierarchicalQueryGridViewModel grid = GridViewModel;
        // No grid, null columns or no columns all give false.
        if (grid == null || grid.Columns == null || !grid.Columns.Any())
        {
          return false;
        }

        return grid.Columns.Any(col => col.IsRevisionContext);
      }
    }
    /// <summary>
    /// Resolved on every access, not cached, and may be null.
    /// </summary>
    public HierarchicalQueryGridViewModel GridViewModel { get => GetThisOrParentViewModelOfType<HierarchicalQueryGridViewModel>(); }

    public ObservableCompositeList SubElements
    {
      get { return _subElements; }
    }

    private void InitSubElements()
    {
      _subElements = new ObservableCompositeList();
      _subElements.AddList(_rows);
    }

    private void ValidateIsExpanded()
    {
      string currentError = null;
      SetValidationError("IsExpanded", currentError);
    }
    public long? Color
    {
      get
      {
        return _color;
      }
      set
      {
        // Nullable comparison: null to null is no change; null to 0 is a change.
        if (_color != value)
        {
          _color = value;
          Validate();
          FirePropertyChanged("Color");
        }
      }
    }

    private void ValidateColor()
    {
      string currentError = null;
      SetValidationError("Color", currentError);
    }
    /// <summary>
    /// Unlike the other setters, this one does not call Validate.
    /// </summary>
    public TreeViewSortCriteria SubElementsSortCriteria
    {
      get
      {
        return _subElementsSortCriteria;
      }
      set
      {
        if (_subElementsSortCriteria != value)
        {
          _subElementsSortCriteria = value;
          FirePropertyChanged("SubElementsSortCriteria");
        }
      }
    }

    private void ValidateSubElementsSortCriteria()
    {
      string currentError = null;
      SetValidationError("SubElementsSortCriteria", currentError);
    }


    public bool IsCellEditable(string columnKey)
    {
      CellValueViewModel cellValue = CellValue(columnKey);

      // A missing cell for the key counts as not editable.
      if (cellValue != null && cellValue.IsEditable())
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Linear scan over the cells; with duplicate keys the first match wins.
    /// </summary>
    public CellValueViewModel CellValue(string columnKey)
    {
      return CellValues.FirstOrDefault(c => c.ColumnKey == columnKey);
    }

    public ReadOnlyObservableCollection<CellValueViewModel> CellValues { get; private set; }

    /// <summary>
    /// Mirrors CreateItemInRows for the cell collection.
    /// </summary>
    public CellValueViewModel CreateItemInCellValues(bool localInitialization)
    {
      CellValueViewModel childViewModel;

      if (localInitialization)
      {
        childViewModel = new CellValueViewModel();
        childViewModel.InitNew(EntityId, this);
      }
      else
      {
        childViewModel = ViewModelService.InitViewModel<CellValueViewModel>(this);
      }

      _cellValues.Add(this, childViewModel);
      return childViewModel;
    }

    public void RemoveItemFromCellValues(CellValueViewModel item)
    {
      _cellValues.Remove(item);
    }

    private readonly ViewModelCollection<CellValueViewModel> _cellValues = new ViewModelCollection<CellValueViewModel>();

    private void ValidateCellValues()
    {
      string currentError = null;
      SetValidationError("CellValues", currentError);
    }

    /// <summary>
    /// A request flag carried in view data, separate from IsExpanded; CopyFromViewData turns it
    /// into IsExpanded when rows exist.
    /// </summary>
    public bool SetIsExpanded
    {
      get
      {
        return _setIsExpanded;
      }
      set
      {
        if (_setIsExpanded != value)
        {
          _setIsExpanded = value;
          Validate();
          FirePropertyChanged("SetIsExpanded");
        }
      }
    }

    private void ValidateSetIsExpanded()
    {
      string currentError = null;
      SetValidationError("SetIsExpanded", currentError);
    }

    public bool IsActive
    {
      get
      {
        return _isActive;
      }
      // Notifies on every set, even with an unchanged value, and skips Validate.
      set
      {
        _isActive = value;
        FirePropertyChanged("IsActive");
      }
    }

    private void ValidateIsActive()
    {
      string currentError = null;
      SetValidationError("IsActive", currentError);
    }
    public override bool IsManualRefreshDisabled
    {
      get
      {
        // A row without a parent reports false.
        return ParentViewModel?.IsManualRefreshDisabled ?? false;
      }
    }

    /// <summary>
    /// Searches the columns of the top-most view model, which must be a
    /// HierarchicalQueryGridViewModel, and returns the first column whose cell in this row yields
    /// text. Null or empty inputs, another top-most type, or no columns all return false.
    /// </summary>
    public bool TryGetNameCellValueForEntityId(string columnName, EntityId contextEntityId, out string value)
    {
      value = null;
      if (string.IsNullOrEmpty(columnName))
      {
        return false;
      }
      if (contextEntityId == null)
      {
        return false;
      }

      var gridViewModel = TopMostViewModel as HierarchicalQueryGridViewModel;
      if (gridViewModel == null)
      {
        return false;
      }
      if (gridViewModel.Columns == null || gridViewModel.Columns.Count == 0)
      {
        return false;
      }

      foreach (var column in gridViewModel.Columns)
      {
        if (TryGetNameCellValueForEntityId(column, contextEntityId, columnName, out value))
        {
          return true;
        }
      }

      return false;
    }
    private bool TryGetNameCellValueForEntityId(ColumnViewModel column, EntityId contextEntityId, string columnName, out string value)
    {
      value = null;
      // Display names are compared with ordinal, case-sensitive equality.
      if (column.DisplayName != columnName)
      {
        return false;
      }

      var cellValue = CellValue(column.Key);

      if (cellValue?.SourceEntityId == null)
      {
        return false;
      }

      // The cell must come from the requested entity, with versions ignored.
      if (!cellValue.SourceEntityId.EqualsIgnoreVersion(contextEntityId))
      {
        return false;
      }

      object cellValueObject = cellValue.CellValue;
      // Other value types leave value null, so the result is false.
      switch (cellValueObject)
      {
        case StringWithIconViewData swi:
          value = swi.Value;
          break;

        case StringWithIconViewModel swiViewModel:
          value = swiViewModel.Value;
          break;

        case string stringValue:
          value = stringValue;
          break;
      }

      // An empty string counts as not found, though value may then be "" rather than null.
      return !string.IsNullOrEmpty(value);
    }
  }

}
