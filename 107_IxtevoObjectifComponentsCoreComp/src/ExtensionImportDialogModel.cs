/*
 * Drives the extension import dialog: the user picks a source, either a file path or an extension
 * from a cloud storage list, plus a target package, and the model tracks the outcome. Every setter
 * re-runs the full Validate pass, whose required checks depend on the mode flags. A file path is
 * needed only while IsImportFromFileSystem is true, a selected cloud extension only while
 * IsImportFromCloudStorage is true, and a target package name always. The copy methods move the
 * path, the target and the cloud list between this model and the view data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
  [ViewModel(typeof (ExtensionImportDialogData))]
  public class ExtensionImportDialogModel : ValidatingViewModel
  {
    /// <summary>
    /// Backing list for AvailableExtensionsFromCloudStorage. Changes go through the methods below,
    /// since outside code sees the list only through the read-only wrapper.
    /// </summary>
    private readonly ViewModelCollection<ExtensionFromCloudStorageViewModel> _availableExtensionsFromCloudStorage = new ViewModelCollection<ExtensionFromCloudStorageViewModel>();
    private string _importFilePath;
    private bool _isImportFromFileSystem;
    private bool _isImportFromCloudStorage;
    private ExtensionFromCloudStorageViewModel _selectedExtensionFromCloudStorage;
    private bool _hasImportOperationFailed;
    private bool _hasImportOperationSucceeded;
    private string _importOperationStatusMessage;
    private EntityId _targetPackageId;
    private string _targetPackageName;

    /// <summary>
    /// Dialog title, looked up through LocalizationService on every read and never stored.
    /// </summary>
    public string Name => LocalizationService.Localize("ExtensionImportDialog_Title");

    public string ImportFilePath
    {
      get => _importFilePath;
      set
      {
        if (!(_importFilePath != value))
          return;
        string importFilePath = _importFilePath;
        _importFilePath = value;
        Validate();
        FirePropertyChanged(nameof (ImportFilePath));
      }
    }

    public ReadOnlyObservableCollection<ExtensionFromCloudStorageViewModel> AvailableExtensionsFromCloudStorage { get; private set; }

    /// <summary>
    /// When localInitialization is true, the child is built here and started with this model's
    /// EntityId; otherwise ViewModelService creates it. Both paths add it to the list with this
    /// model as owner.
    /// </summary>
    public ExtensionFromCloudStorageViewModel CreateItemInAvailableExtensionsFromCloudStorage(bool localInitialization)
    {
      ExtensionFromCloudStorageViewModel childViewModel;
      if (localInitialization)
      {
        childViewModel = new ExtensionFromCloudStorageViewModel();
        childViewModel.InitNew(EntityId, this);
      }
      else
        childViewModel = ViewModelService.InitViewModel<ExtensionFromCloudStorageViewModel>(this, 0);
      _availableExtensionsFromCloudStorage.Add(this, childViewModel);
      return childViewModel;
    }

    public void RemoveItemFromAvailableExtensionsFromCloudStorage(ExtensionFromCloudStorageViewModel item)
    {
      _availableExtensionsFromCloudStorage.Remove(item);
    }

    /// <summary>
    /// Empties the list; it does not call Validate or change SelectedExtensionFromCloudStorage.
    /// </summary>
    public void ClearAvailableExtensionsFromCloudStorage()
    {
      _availableExtensionsFromCloudStorage.Clear();
    }

    /// <summary>
    /// Adds an already built item with this model as owner. Unlike
    /// CreateItemInAvailableExtensionsFromCloudStorage, no InitNew or service initialization runs.
    /// </summary>
    public void AddItemToAvailableExtensionsFromCloud(ExtensionFromCloudStorageViewModel item)
    {
      _availableExtensionsFromCloudStorage.Add(this, item);
    }

    /// <summary>
    /// ValidateImportFilePath reads this flag, which is why the setter re-runs Validate. Turning it
    /// on while the path is empty produces the required-path error; turning it off clears it.
    /// </summary>
    public bool IsImportFromFileSystem
    {
      get => _isImportFromFileSystem;
      set
      {
        if (this._isImportFromFileSystem == value)
          return;
        this._isImportFromFileSystem = value;
        Validate();
        FirePropertyChanged(nameof (IsImportFromFileSystem));
      }
    }

    /// <summary>
    /// ValidateSelectedExtensionFromCloudStorage reads this flag. It is independent of
    /// IsImportFromFileSystem in this class, so both can be true or both false at once.
    /// </summary>
    public bool IsImportFromCloudStorage
    {
      get => _isImportFromCloudStorage;
      set
      {
        if (_isImportFromCloudStorage == value)
          return;
        _isImportFromCloudStorage = value;
        Validate();
        FirePropertyChanged(nameof (IsImportFromCloudStorage));
      }
    }

    public ExtensionFromCloudStorageViewModel SelectedExtensionFromCloudStorage
    {
      get => _selectedExtensionFromCloudStorage;
      set
      {
        if (_selectedExtensionFromCloudStorage == value)
          return;
        _selectedExtensionFromCloudStorage = value;
        Validate();
        FirePropertyChanged(nameof (SelectedExtensionFromCloudStorage));
      }
    }

    /// <summary>
    /// HasImportOperationFailed, HasImportOperationSucceeded and ImportOperationStatusMessage only
    /// report the result. None of them takes part in any check, and none is copied to view data.
    /// </summary>
    public bool HasImportOperationFailed
    {
      get => this._hasImportOperationFailed;
      set
      {
        if (this._hasImportOperationFailed == value)
          return;
        this._hasImportOperationFailed = value;
        Validate();
        FirePropertyChanged("HasImportOperationFailed");
      }
    }

    public bool HasImportOperationSucceeded
    {
      get => this._hasImportOperationSucceeded;
      set
      {
        if (this._hasImportOperationSucceeded == value)
          return;
        this._hasImportOperationSucceeded = value;
        Validate();
        FirePropertyChanged(nameof (HasImportOperationSucceeded));
      }
    }

    public string ImportOperationStatusMessage
    {
      get => _importOperationStatusMessage;
      set
      {
        if (!(this._importOperationStatusMessage != value))
          return;
        this._importOperationStatusMessage = value;
        Validate();
        FirePropertyChanged(nameof (ImportOperationStatusMessage));
      }
    }

    /// <summary>
    /// Validate runs at once, so a fresh model already carries the TargetPackageName required
    /// error. The path and selection checks pass because both mode flags start false.
    /// </summary>
    public ExtensionImportDialogModel()
    {
      AvailableExtensionsFromCloudStorage = new ReadOnlyObservableCollection<ExtensionFromCloudStorageViewModel>(_availableExtensionsFromCloudStorage);
      Validate();
    }

    protected override void Validate()
    {
      ValidateImportFilePath();
      ValidateAvailableExtensionsFromCloudStorage();
      ValidateTargetPackageId();
      ValidateTargetPackageName();
      ValidateIsImportFromFileSystem();
      ValidateIsImportFromCloudStorage();
      ValidateSelectedExtensionFromCloudStorage();
      ValidateHasImportOperationFailed();
      ValidateImportOperationStatusMessage();
      ValidateHasImportOperationSucceeded();
    }

    /// <summary>
    /// Example: with ImportFilePath null or empty and IsImportFromFileSystem true, the check gives
    /// the localized required message. With the flag false, the same empty path gives no error.
    /// </summary>
    private void ValidateImportFilePath()
    {
      string message = null;
      if (string.IsNullOrEmpty(_importFilePath) && IsImportFromFileSystem)
        message = LocalizationService.Localize("ExtensionImportDialog_Validation_ImportFilePathIsRequired");
      SetValidationError("ImportFilePath", message);
    }

    private void ValidateAvailableExtensionsFromCloudStorage()
    {
      string message = null;
      SetValidationError("AvailableExtensionsFromCloudStorage", message);
    }

    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      children.AddRange(_availableExtensionsFromCloudStorage.Cast<ViewModel>());
      return children;
    }

    /// <summary>
    /// Only the AvailableExtensionsFromCloudStorage name routes to the list. In either branch the
    /// child gets this model as its parent.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "AvailableExtensionsFromCloudStorage")
        _availableExtensionsFromCloudStorage.Add((ExtensionFromCloudStorageViewModel) childViewModel);
      else
        base.AddChild(childViewModel, propertyName);
      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// Scalars are copied first, then the list, and IsImportFromFileSystem = true comes last. After
    /// every load the flag is therefore true, and its Validate pass sees the loaded path.
    /// IsImportFromCloudStorage is left as it was.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var extensionImportDialogData = (ExtensionImportDialogData) viewData;
      ImportFilePath = extensionImportDialogData.ImportFilePath;
      TargetPackageId = extensionImportDialogData.TargetPackageId;
      TargetPackageName = extensionImportDialogData.TargetPackageName;
      _availableExtensionsFromCloudStorage.CopyFromViewDataCollection(this, extensionImportDialogData.AvailableExtensionsFromCloudStorage);
      IsImportFromFileSystem = true;
    }

    /// <summary>
    /// Only the path, target id, target name and list go back. Mode flags, selection and result
    /// state stay in this model.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var extensionImportDialogData = (ExtensionImportDialogData) viewData;
      extensionImportDialogData.ImportFilePath = ImportFilePath;
      extensionImportDialogData.TargetPackageId = TargetPackageId;
      extensionImportDialogData.TargetPackageName = TargetPackageName;
      extensionImportDialogData.AvailableExtensionsFromCloudStorage = _availableExtensionsFromCloudStorage.GetViewDataCollection<ExtensionFromCloudStorageViewData>();
    }

    public override bool IsAutoRefreshDisabled => true;

    /// <summary>
    /// Observes the dialog's own entity and the target package, each only when non-null.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
      if (TargetPackageId != null)
        yield return TargetPackageId;
    }

    /// <summary>
    /// There is no early return: the value is always stored and validated. The notice fires when
    /// the id goes from null to set, or when the old id differs from the new one ignoring version.
    /// A change from null to null, or to the same entity at another version, is stored silently.
    /// </summary>
    public EntityId TargetPackageId
    {
      get => _targetPackageId;
      set
      {
        EntityId targetPackageId = _targetPackageId;
        _targetPackageId = value;
        Validate();
        if (targetPackageId == null && _targetPackageId != null || targetPackageId != null && !targetPackageId.EqualsIgnoreVersion(_targetPackageId))
          FirePropertyChanged(nameof (TargetPackageId));
      }
    }

    public string TargetPackageName
    {
      get => _targetPackageName;
      set
      {
        if (!(_targetPackageName != value))
          return;
        string targetPackageName = _targetPackageName;
        _targetPackageName = value;
        Validate();
        FirePropertyChanged(nameof (TargetPackageName));
      }
    }

    private void ValidateTargetPackageId()
    {
      string message = null;
      SetValidationError("TargetPackageId", message);
    }

    /// <summary>
    /// The only check here that applies in every mode: a null or empty target name always yields
    /// the localized required message.
    /// </summary>
    private void ValidateTargetPackageName()
    {
      string message = null;
      if (string.IsNullOrEmpty(_targetPackageName))
        message = LocalizationService.Localize("ExtensionImportDialog_Validation_TargetPackageNameIsRequired");
      SetValidationError("TargetPackageName", message);
    }

    /// <summary>
    /// Example: with IsImportFromCloudStorage true and nothing selected, the check gives the
    /// required message. Selecting any item, or clearing the flag, sets the message back to null.
    /// </summary>
    private void ValidateSelectedExtensionFromCloudStorage()
    {
      string message = null;
      if (SelectedExtensionFromCloudStorage == null && IsImportFromCloudStorage)
        message = LocalizationService.Localize("ExtensionImportDialog_Validation_SelectedExtensionFromCloudStorageIsRequired");
      SetValidationError("SelectedExtensionFromCloudStorage", message);
    }

    private void ValidateIsImportFromFileSystem()
    {
      string message = null;
      SetValidationError("IsImportFromFileSystem", message);
    }

    private void ValidateIsImportFromCloudStorage()
    {
      string message = null;
      SetValidationError("IsImportFromCloudStorage", message);
    }

    private void ValidateHasImportOperationFailed()
    {
      string message = null;
      SetValidationError("HasImportOperationFailed", message);
    }

    private void ValidateImportOperationStatusMessage()
    {
      string message = null;
      SetValidationError("ImportOperationStatusMessage", message);
    }

    private void ValidateHasImportOperationSucceeded()
    {
      string message = null;
      SetValidationError("HasImportOperationSucceeded", message);
    }
  }
}
