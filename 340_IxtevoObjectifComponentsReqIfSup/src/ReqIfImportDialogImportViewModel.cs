/*
 * Holds the editable state of the ReqIF import page: the chosen file, the chosen mapping, the
 * target packages and a child collection of mapping view models. CopyFromViewData fills the
 * properties from a ReqIfImportDialogImportViewData and then resolves the selected mapping object
 * from the loaded collection. CopyToViewData writes the same fields back, but not the operation
 * flags and status. Most setters rerun the full Validate pass, so each rule always sees the
 * current values of every field. GetObservedEntityIds reports which entities this model is tied
 * to.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;


namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
  #region Genereated Code, do not modify!
  [ViewModel(typeof(ReqIfImportDialogImportViewData))]
  public class ReqIfImportDialogImportViewModel : ValidatingViewModel
  {
    /// <summary>
    /// The four operation fields are plain display state: their setters skip Validate and raise a
    /// change notification even when the value is the same.
    /// </summary>
    private string _operationStatus;
    private bool _operationSucceeded;
    private bool _operationCanceled;
    private bool _operationFailed;
    /// <summary>
    /// Kept next to _SelectedMapping. Only the id goes to view data, and CopyFromViewData uses it
    /// to find the mapping object again.
    /// </summary>
    private EntityId _selectedMappingId;
    private string _filePath;
    private ReqIfMappingViewModel _SelectedMapping;
    private string _requirementsPackageName;
    private EntityId _requirementsPackageId;
    private string _reqIfExchangePackageName;
    private EntityId _reqIfExchangePackageId;
    private string _specificationsPackageName;
    private EntityId _specificationsPackageId;
    private string _relationGroupsPackageName;
    private EntityId _relationGroupsPackageId;
    private string _lastDirectory;
    private EntityId _statemachinesPackageId;
    private string _statemachinesPackageName;

    /// <summary>
    /// Backing list for ReqIfMappings. It is changed only through the Add and Remove calls in this
    /// class, so the parent/child wiring stays consistent.
    /// </summary>
    private readonly ViewModelCollection<ReqIfMappingViewModel> _reqIfMappings = new ViewModelCollection<ReqIfMappingViewModel>();

    public ReqIfImportDialogImportViewModel()
    {
      // The read-only wrapper shows this list's later changes, so the view binds to one instance
      // for the model's whole lifetime.
      ReqIfMappings = new ReadOnlyObservableCollection<ReqIfMappingViewModel>(_reqIfMappings);
    }

    public string OperationStatus
    {
      get
      {
        return _operationStatus;
      }

      set
      {
        _operationStatus = value;
        FirePropertyChanged("OperationStatus");
      }
    }

    public bool OperationSucceeded
    {
      get
      {
        return _operationSucceeded;
      }

      set
      {
        _operationSucceeded = value;
        FirePropertyChanged("OperationSucceeded");
      }
    }

    public bool OperationCanceled
    {
      get
      {
        return _operationCanceled;
      }

      set
      {
        _operationCanceled = value;
        FirePropertyChanged("OperationCanceled");
      }
    }

    public bool OperationFailed
    {
      get
      {
        return _operationFailed;
      }

      set
      {
        _operationFailed = value;
        FirePropertyChanged("OperationFailed");
      }
    }

    public ReqIfMappingViewModel SelectedMapping
    {
      get
      {
        return _SelectedMapping;
      }

      set
      {
        // Setting the same instance again is ignored. That is why CopyFromViewData leaves things
        // unchanged when an unmatched id resolves to null and no mapping was selected.
        if (_SelectedMapping != value)
        {
          _SelectedMapping = value;
          // The field is assigned before the id setter runs. The Validate call inside that setter
          // therefore already sees the new mapping, and Validate then runs a second time here.
          if (_SelectedMapping != null)
            SelectedMappingId = _SelectedMapping.EntityId;
          else
            SelectedMappingId = null;
          Validate();
          FirePropertyChanged("SelectedMapping");
        }
      }
    }

    public EntityId SelectedMappingId
    {
      get
      {
        return _selectedMappingId;
      }

      set
      {
        EntityId oldValue = _selectedMappingId;
        _selectedMappingId = value;
        // Validate runs even when the id is unchanged. Only the notification is gated, and it
        // compares ids without their version part.
        Validate();
        // Raises the notification when null becomes non-null, or when a non-null old id differs
        // from the new one ignoring version. Going from null to null raises nothing.
        if ((oldValue == null && _selectedMappingId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_selectedMappingId)))
          FirePropertyChanged("SelectedMappingId");
      }
    }

    public string FilePath
    {
      get
      {
        return _filePath;
      }

      set
      {
        // Validation and notification happen only on a real change. A null path is an error, but
        // an empty string passes ValidateFilePath.
        if (_filePath != value)
        {
          _filePath = value;
          Validate();
          FirePropertyChanged("FilePath");
        }
      }
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      ReqIfImportDialogImportViewData data = (ReqIfImportDialogImportViewData)viewData;

      // Each assignment goes through a property setter, so loading view data triggers one full
      // Validate pass per changed field.
      SelectedMappingId = data.SelectedMappingId;
      FilePath = data.FilePath;
      RequirementsPackageName = data.RequirementsPackageName;
      RequirementsPackageId = data.RequirementsPackageId;
      ReqIfExchangePackageName = data.ReqIfExchangePackageName;
      ReqIfExchangePackageId = data.ReqIfExchangePackageId;
      SpecificationsPackageName = data.SpecificationsPackageName;
      SpecificationsPackageId = data.SpecificationsPackageId;
      RelationGroupsPackageName = data.RelationGroupsPackageName;
      RelationGroupsPackageId = data.RelationGroupsPackageId;
      LastDirectory = data.LastDirectory;
      StatemachinesPackageId = data.StatemachinesPackageId;
      StatemachinesPackageName = data.StatemachinesPackageName;

      // The mappings must be loaded before the lookup below, because the lookup searches this
      // collection.
      _reqIfMappings.CopyFromViewDataCollection<ReqIfMappingViewData>(this, data.ReqIfMappings);

      // For example, if SelectedMappingId matches a loaded mapping ignoring version, that mapping
      // becomes SelectedMapping. If nothing matches, FirstOrDefault gives null, which clears the
      // selection only if one was set.
      if (SelectedMappingId != null)
        SelectedMapping = _reqIfMappings.FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(SelectedMappingId));
    }

    /// <summary>
    /// Yields each non-null id, starting with the model's own EntityId, and skips unset package and
    /// mapping ids.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
      if (SelectedMappingId != null)
        yield return SelectedMappingId;
      if (RequirementsPackageId != null)
        yield return RequirementsPackageId;
      if (ReqIfExchangePackageId != null)
        yield return ReqIfExchangePackageId;
      if (SpecificationsPackageId != null)
        yield return SpecificationsPackageId;
      if (RelationGroupsPackageId != null)
        yield return RelationGroupsPackageId;
      if (StatemachinesPackageId != null)
        yield return StatemachinesPackageId;
    }

    /// <summary>
    /// Runs every per-property check in turn. Each check records its message under its property
    /// name, and passes null when nothing is wrong.
    /// </summary>
    protected override void Validate()
    {
      // These rules require FilePath, SelectedMapping and the requirements, exchange,
      // specifications and relation-group package ids. The state-machine package id may stay null.
      ValidateSelectedMappingId();
      ValidateFilePath();
      ValidateReqIfMappings();
      ValidateRequirementsPackageName();
      ValidateRequirementsPackageId();
      ValidateReqIfExchangePackageName();
      ValidateReqIfExchangePackageId();
      ValidateSpecificationsPackageName();
      ValidateSpecificationsPackageId();
      ValidateRelationGroupsPackageName();
      ValidateRelationGroupsPackageId();
      ValidateSelectedMapping();
      ValidateLastDirectory();
      ValidateStatemachinesPackageId();
      ValidateStatemachinesPackageName();
      ValidateOperationStatus();
      ValidateOperationSucceeded();
      ValidateOperationCanceled();
      ValidateOperationFailed();
    }

    private void ValidateFilePath()
    {
      string error = null;
      if (_filePath == null)
      {
        error = @"<FilePath> must not be null.";
      }

      SetValidationError("FilePath", error);
    }

    private void ValidateReqIfMappings()
    {
      string error = null;

      SetValidationError("ReqIfMappings", error);
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      ReqIfImportDialogImportViewData data = (ReqIfImportDialogImportViewData)viewData;

      // Only SelectedMappingId is written. The SelectedMapping object is rebuilt from it on the
      // next CopyFromViewData.
      data.SelectedMappingId = SelectedMappingId;
      data.FilePath = FilePath;
      data.RequirementsPackageName = RequirementsPackageName;
      data.RequirementsPackageId = RequirementsPackageId;
      data.ReqIfExchangePackageName = ReqIfExchangePackageName;
      data.ReqIfExchangePackageId = ReqIfExchangePackageId;
      data.SpecificationsPackageName = SpecificationsPackageName;
      data.SpecificationsPackageId = SpecificationsPackageId;
      data.RelationGroupsPackageName = RelationGroupsPackageName;
      data.RelationGroupsPackageId = RelationGroupsPackageId;
      data.LastDirectory = LastDirectory;
      data.StatemachinesPackageId = StatemachinesPackageId;
      data.StatemachinesPackageName = StatemachinesPackageName;
      // The collection is converted item by item into mapping view data.
      data.ReqIfMappings = _reqIfMappings.GetViewDataCollection<ReqIfMappingViewData>();
    }

    /// <summary>
    /// Creates a new mapping child and adds it to the collection. It is initialised either here,
    /// with this model's EntityId and this model as parent, or through ViewModelService when
    /// localInitialization is false.
    /// </summary>
    public ReqIfMappingViewModel CreateItemInReqIfMappings(bool localInitialization = true)
    {
      ReqIfMappingViewModel item;
      if (localInitialization)
      {
        item = new ReqIfMappingViewModel();
        item.InitNew(EntityId, this);
      }
      else
      {
        item = ViewModelService.InitViewModel<ReqIfMappingViewModel>(this, 0, null);
      }
      // Uses the two-argument Add, as CopyFromViewData does. AddChild uses the single-argument
      // overload instead.
      _reqIfMappings.Add(this, item);
      return item;
    }

    protected override List<ViewModel> GetChildren()
    {
      // Mapping children are appended after the base children.
      List<ViewModel> children = base.GetChildren();
      children.AddRange(_reqIfMappings.Cast<ViewModel>());
      return children;
    }

    public void RemoveItemFromReqIfMappings(ReqIfMappingViewModel item)
    {
      // Only removes the item from the list. SelectedMapping and SelectedMappingId keep their
      // values even if they referred to this item.
      _reqIfMappings.Remove(item);
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // Children that arrive under the name "ReqIfMappings" go into the mapping list. Any other
      // name is handed to the base class.
      if (propertyName == "ReqIfMappings")
      {
        _reqIfMappings.Add((ReqIfMappingViewModel)childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }
      // The parent link is set for every child, whichever branch took it.
      childViewModel.SetParentViewModel(this);
    }

    public ReadOnlyObservableCollection<ReqIfMappingViewModel> ReqIfMappings { get; private set; }

    public string RequirementsPackageName
    {
      get
      {
        return _requirementsPackageName;
      }

      set
      {
        // As with the other name properties, an unchanged value causes no validation and no
        // notification.
        if (_requirementsPackageName != value)
        {
          _requirementsPackageName = value;
          Validate();
          FirePropertyChanged("RequirementsPackageName");
        }
      }
    }

    public EntityId RequirementsPackageId
    {
      get
      {
        return _requirementsPackageId;
      }

      set
      {
        EntityId oldValue = _requirementsPackageId;
        _requirementsPackageId = value;
        Validate();
        // Same change test as SelectedMappingId. A package change also updates the write-access
        // error on RequirementsPackageName, because Validate reruns every rule.
        if ((oldValue == null && _requirementsPackageId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementsPackageId)))
          FirePropertyChanged("RequirementsPackageId");
      }
    }

    /// <summary>
    /// The error is stored under the name property, although the check reads the id. A package the
    /// user cannot write to is flagged on the field the dialog shows. An unset id gives no error
    /// here; ValidateRequirementsPackageId reports that case.
    /// </summary>
    private void ValidateRequirementsPackageName()
    {
      string error = null;
      if (_requirementsPackageId != null && !_requirementsPackageId.HasAccessKind(AccessKind.Write, true))
      {
        // The message text comes from the localization service by key, so every package field
        // shows the same wording.
        error = LocalizationService.Localize("ReqIfImportDialog_Validation_PackageWithNotEnoughRights");
      }

      SetValidationError("RequirementsPackageName", error);
    }

    public string ReqIfExchangePackageName
    {
      get
      {
        return _reqIfExchangePackageName;
      }

      set
      {
        if (_reqIfExchangePackageName != value)
        {
          _reqIfExchangePackageName = value;
          Validate();
          FirePropertyChanged("ReqIfExchangePackageName");
        }
      }
    }

    private void ValidateRequirementsPackageId()
    {
      string error = null;
      if (_requirementsPackageId == null)
      {
        error = @"<RequirementsPackageId> must not be null.";
      }

      SetValidationError("RequirementsPackageId", error);
    }

    public EntityId ReqIfExchangePackageId
    {
      get
      {
        return _reqIfExchangePackageId;
      }

      set
      {
        EntityId oldValue = _reqIfExchangePackageId;
        _reqIfExchangePackageId = value;
        Validate();
        if ((oldValue == null && _reqIfExchangePackageId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_reqIfExchangePackageId)))
          FirePropertyChanged("ReqIfExchangePackageId");
      }
    }

    private void ValidateReqIfExchangePackageName()
    {
      string error = null;
      // Same write-access rule as the requirements package, applied to the exchange package.
      if (_reqIfExchangePackageId != null && !_reqIfExchangePackageId.HasAccessKind(AccessKind.Write, true))
      {
        error = LocalizationService.Localize("ReqIfImportDialog_Validation_PackageWithNotEnoughRights");
      }

      SetValidationError("ReqIfExchangePackageName", error);
    }

    public string SpecificationsPackageName
    {
      get
      {
        return _specificationsPackageName;
      }

      set
      {
        if (_specificationsPackageName != value)
        {
          _specificationsPackageName = value;
          Validate();
          FirePropertyChanged("SpecificationsPackageName");
        }
      }
    }

    public EntityId SpecificationsPackageId
    {
      get
      {
        return _specificationsPackageId;
      }

      set
      {
        EntityId oldValue = _specificationsPackageId;
        _specificationsPackageId = value;
        Validate();
        if ((oldValue == null && _specificationsPackageId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_specificationsPackageId)))
          FirePropertyChanged("SpecificationsPackageId");
      }
    }

    private void ValidateReqIfExchangePackageId()
    {
      string error = null;
      // The exchange package is required.
      if (_reqIfExchangePackageId == null)
      {
        error = @"<ReqIfExchangePackageId> must not be null.";
      }

      SetValidationError("ReqIfExchangePackageId", error);
    }

    private void ValidateSpecificationsPackageName()
    {
      string error = null;
      // Same write-access rule, applied to the specifications package.
      if (_specificationsPackageId != null && !_specificationsPackageId.HasAccessKind(AccessKind.Write, true))
      {
        error = LocalizationService.Localize("ReqIfImportDialog_Validation_PackageWithNotEnoughRights");
      }

      SetValidationError("SpecificationsPackageName", error);
    }

    public string RelationGroupsPackageName
    {
      get
      {
        return _relationGroupsPackageName;
      }

      set
      {
        if (_relationGroupsPackageName != value)
        {
          _relationGroupsPackageName = value;
          Validate();
          FirePropertyChanged("RelationGroupsPackageName");
        }
      }
    }

    private void ValidateSpecificationsPackageId()
    {
      string error = null;
      // The specifications package is required.
      if (_specificationsPackageId == null)
      {
        error = @"<SpecificationsPackageId> must not be null.";
      }

      SetValidationError("SpecificationsPackageId", error);
    }

    public EntityId RelationGroupsPackageId
    {
      get
      {
        return _relationGroupsPackageId;
      }

      set
      {
        EntityId oldValue = _relationGroupsPackageId;
        _relationGroupsPackageId = value;
        Validate();
        if ((oldValue == null && _relationGroupsPackageId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_relationGroupsPackageId)))
          FirePropertyChanged("RelationGroupsPackageId");
      }
    }

    private void ValidateRelationGroupsPackageName()
    {
      string error = null;
      // Same write-access rule, applied to the relation-groups package.
      if (_relationGroupsPackageId != null && !_relationGroupsPackageId.HasAccessKind(AccessKind.Write, true))
      {
        error = LocalizationService.Localize("ReqIfImportDialog_Validation_PackageWithNotEnoughRights");
      }

      SetValidationError("RelationGroupsPackageName", error);
    }

    private void ValidateRelationGroupsPackageId()
    {
      string error = null;
      // The relation-groups package is required.
      if (_relationGroupsPackageId == null)
      {
        error = @"<RelationGroupsPackageId> must not be null.";
      }

      SetValidationError("RelationGroupsPackageId", error);
    }

    private void ValidateSelectedMappingId()
    {
      string error = null;

      SetValidationError("SelectedMappingId", error);
    }

    private void ValidateSelectedMapping()
    {
      string error = null;
      // A null selection is an error. This also covers an id that matched no loaded mapping.
      if (_SelectedMapping == null)
      {
        error = @"<SelectedMapping> must not be null.";
      }

      SetValidationError("SelectedMapping", error);
    }

    public string LastDirectory
    {
      get
      {
        return _lastDirectory;
      }

      set
      {
        // The value is copied in and out of view data, and no rule constrains it.
        if (_lastDirectory != value)
        {
          _lastDirectory = value;
          Validate();
          FirePropertyChanged("LastDirectory");
        }
      }
    }

    private void ValidateLastDirectory()
    {
      string error = null;

      SetValidationError("LastDirectory", error);
    }

    public EntityId StatemachinesPackageId
    {
      get
      {
        return _statemachinesPackageId;
      }

      set
      {
        EntityId oldValue = _statemachinesPackageId;
        _statemachinesPackageId = value;
        Validate();
        // Same change test as the other ids. Setting this id can add or clear the write-access
        // error on StatemachinesPackageName.
        if ((oldValue == null && _statemachinesPackageId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_statemachinesPackageId)))
          FirePropertyChanged("StatemachinesPackageId");
      }
    }

    public string StatemachinesPackageName
    {
      get
      {
        return _statemachinesPackageName;
      }

      set
      {
        if (_statemachinesPackageName != value)
        {
          _statemachinesPackageName = value;
          Validate();
          FirePropertyChanged("StatemachinesPackageName");
        }
      }
    }

    private void ValidateStatemachinesPackageId()
    {
      string error = null;

      SetValidationError("StatemachinesPackageId", error);
    }

    private void ValidateStatemachinesPackageName()
    {
      string error = null;
      // Write access is checked only when a state-machine package is set.
      if (_statemachinesPackageId != null && !_statemachinesPackageId.HasAccessKind(AccessKind.Write, true))
      {
        error = LocalizationService.Localize("ReqIfImportDialog_Validation_PackageWithNotEnoughRights");
      }

      SetValidationError("StatemachinesPackageName", error);
    }

    private void ValidateOperationStatus()
    {
      string error = null;

      SetValidationError("OperationStatus", error);
    }

    private void ValidateOperationSucceeded()
    {
      string error = null;

      SetValidationError("OperationSucceeded", error);
    }

    private void ValidateOperationCanceled()
    {
      string error = null;

      SetValidationError("OperationCanceled", error);
    }

    private void ValidateOperationFailed()
    {
      string error = null;

      SetValidationError("OperationFailed", error);
    }
  }
  #endregion Genereated Code, do not modify!
}
