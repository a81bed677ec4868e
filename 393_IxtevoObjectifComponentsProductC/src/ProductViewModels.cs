/*
 * These view models back the product history dialogs for files and directories, their history
 * entries, and two query dialogs: one for a temporary file path and one for uploading directories
 * and files. CopyFromViewData unpacks each model's matching view-data type into properties whose
 * setters raise change notifications. The two query models also write their state back through
 * CopyToViewData. Nested view models are created through the framework factory or service and get
 * this model as parent. GetChildren and AddChild make them visible to the framework's tree walk
 * and rebuild it. GetObservedEntityIds yields the entity ids each model reports, and the upload
 * query model also yields its new owner id.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.IO;
  using System.Linq;


  /// <summary>
  /// Dialog model for a file product's history, bound to FileProductHistoryDialogData by the
  /// attribute; holds the file name, the list of entry models and status flags for revision
  /// operations.
  /// </summary>
  [ViewModelAttribute(typeof(FileProductHistoryDialogData))]
  public class FileProductHistoryDialogModel : ViewModel
  {
    #region Local fields

    /// <summary>
    /// The three operation fields are set only through their public setters; nothing in this class
    /// reads them, so other code drives them.
    /// </summary>
    private bool _operationSucceeded;
    private bool _operationFailed;
    private string _operationStatus;
    private bool _isRevisionCommandWorking;
    /// <summary>
    /// Readonly, so the ReadOnlyObservableCollection built in the constructor stays wrapped around
    /// this same instance for the model's lifetime.
    /// </summary>
    private readonly ViewModelCollection<FileProductHistoryEntryViewModel> _historyEntries = new ViewModelCollection<FileProductHistoryEntryViewModel>();
    #endregion
    #region PropertyChanged handling

    public bool OperationSucceeded
    {
      get { return _operationSucceeded; }
      // Unlike IsRevisionCommandWorking, this setter raises PropertyChanged on every assignment,
      // even when the value is unchanged.
      set { _operationSucceeded = value; FirePropertyChanged(nameof(OperationSucceeded)); }
    }

    public bool OperationFailed
    {
      get { return _operationFailed; }
      set { _operationFailed = value; FirePropertyChanged(nameof(OperationFailed) ); }
    }

    public string OperationStatus
    {
      get { return _operationStatus; }
      set { _operationStatus = value; FirePropertyChanged(nameof(OperationStatus) ); }
    }

    public bool IsRevisionCommandWorking
    {
      get { return _isRevisionCommandWorking; }
      set
      {
        // Notifies only on an actual change, so setting true twice raises one event.
        if(_isRevisionCommandWorking != value)
        {
          Boolean oldValue = _isRevisionCommandWorking;
          _isRevisionCommandWorking = value;
          FirePropertyChanged(nameof(IsRevisionCommandWorking) );

        }
      }
    }
    #endregion
    #region Construction

    public FileProductHistoryDialogModel()
    {
      // Exposes the entries read-only. Additions and removals must go through
      // CreateItemInHistoryEntries, RemoveItemFromHistoryEntries, AddChild or CopyFromViewData,
      // and the wrapper relays their change events to bindings.
      this.HistoryEntries = new ReadOnlyObservableCollection<FileProductHistoryEntryViewModel>(_historyEntries);

    }
    #endregion
    #region Properties

    public string Name
    {
      get { return _name; }
      // Internal setter; within this class it is assigned only from CopyFromViewData, and equal
      // strings raise no event.
      internal set
      {
        if (_name != value)
        {
          _name = value;
          FirePropertyChanged(nameof(Name));
        }
      }
    }
    /// <summary>
    /// Derived from the extension of Name in CopyFromViewData rather than copied from view data.
    /// </summary>
    public bool ShowCompareDocumentButton
    {
      get { return _showCompareDocumentButton; }
      internal set
      {
        if (_showCompareDocumentButton != value)
        {
          _showCompareDocumentButton = value;
          FirePropertyChanged(nameof(ShowCompareDocumentButton));
        }
      }
    }

    public ReadOnlyObservableCollection<FileProductHistoryEntryViewModel> HistoryEntries { get; private set; }
    #endregion
    #region Public methods

    /// <summary>
    /// Creates one entry and appends it. With localInitialization the entry is built here and
    /// initialised with this dialog's EntityId and this as owner; otherwise ViewModelService builds
    /// it with this as parent, 0 and null. Either way the entry is added with this as owner and
    /// returned, so callers can fill it in.
    /// </summary>
    public FileProductHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
    {
      FileProductHistoryEntryViewModel result;
      if (localInitialization)
      {
        result = new FileProductHistoryEntryViewModel();
        result.InitNew(EntityId, this);
      }
      else
      {
        result = ViewModelService.InitViewModel<FileProductHistoryEntryViewModel>(this, 0, null);
      }
      _historyEntries.Add(this, result);
      return result;
    }

    public void RemoveItemFromHistoryEntries(FileProductHistoryEntryViewModel item)
    {
      // Removes by reference; an entry not in the collection is passed to the collection's Remove
      // as is.
      _historyEntries.Remove(item);
    }
    #endregion
    #region Protected members

    /// <summary>
    /// Appends every history entry to the base children, so any walk over the child tree reaches
    /// each entry.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var childItems = base.GetChildren();
      childItems.AddRange(_historyEntries.Cast<ViewModel>());
      return childItems;
    }

    /// <summary>
    /// Used when the framework reattaches children by property name: entries named HistoryEntries
    /// go into the collection, anything else goes to the base handling, and in both cases this
    /// model becomes the child's parent.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == nameof(HistoryEntries))
      {
        _historyEntries.Add((FileProductHistoryEntryViewModel)childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // The cast throws InvalidCastException if the view data is not FileProductHistoryDialogData.
      var fileProductHistoryDialogViewData = (FileProductHistoryDialogData)viewData;
      // Name must be assigned before the extension check below, which reads this.Name.
      this.Name = fileProductHistoryDialogViewData.Name;
      // Rebuilds the entry collection from the view-data entries with this model as owner.
      _historyEntries.CopyFromViewDataCollection(this, fileProductHistoryDialogViewData.HistoryEntries);
      // Path.GetExtension keeps the leading dot: "Plan.docx" gives ".docx" and "Plan.doc" gives
      // ".doc", so the button shows. "Plan.pdf" or a name with no extension gives a non-matching
      // value, and a null Name gives null, so it hides. The == comparison is ordinal and
      // case-sensitive, so ".DOCX" does not match.
      String extension = Path.GetExtension(this.Name);
      this.ShowCompareDocumentButton = (extension == ".docx" || extension == ".doc");
    }

    /// <summary>
    /// Yields this model's EntityId when it has one, otherwise an empty sequence.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
      {
        yield return this.EntityId;
      }
    }
    private bool _showCompareDocumentButton;
    private string _name;
    #endregion


  }
}

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.IO;
  using System.Linq;


  /// <summary>
  /// Dialog model for a directory product's history; built like the file history dialog, but its
  /// entries are directory entry models and it has no document-compare flag.
  /// </summary>
  [ViewModelAttribute(typeof(DirectoryProductHistoryDialogData))]
  public class DirectoryProductHistoryDialogModel : ViewModel
  {
    #region Local fields

    private bool _operationSucceeded;
    private bool _operationFailed;
    private string _operationStatus;
    private bool _isRevisionCommandWorking;
    /// <summary>
    /// Readonly so that the read-only wrapper set up in the constructor keeps observing this
    /// instance.
    /// </summary>
    private readonly ViewModelCollection<DirectoryProductHistoryEntryViewModel> _historyEntries = new ViewModelCollection<DirectoryProductHistoryEntryViewModel>();
    #endregion
    #region PropertyChanged handling

    public bool OperationSucceeded
    {
      get { return _operationSucceeded; }
      // Raises PropertyChanged on every assignment; only IsRevisionCommandWorking filters out
      // unchanged values.
      set { _operationSucceeded = value; FirePropertyChanged(nameof(OperationSucceeded)); }
    }

    public bool OperationFailed
    {
      get { return _operationFailed; }
      set { _operationFailed = value; FirePropertyChanged(nameof(OperationFailed) ); }
    }

    public string OperationStatus
    {
      get { return _operationStatus; }
      set { _operationStatus = value; FirePropertyChanged(nameof(OperationStatus) ); }
    }

    public bool IsRevisionCommandWorking
    {
      get { return _isRevisionCommandWorking; }
      set
      {
        // Only a real change raises the notification.
        if(_isRevisionCommandWorking != value)
        {
          Boolean oldValue = _isRevisionCommandWorking;
          _isRevisionCommandWorking = value;
          FirePropertyChanged(nameof(IsRevisionCommandWorking) );

        }
      }
    }
    #endregion
    #region Construction

    public DirectoryProductHistoryDialogModel()
    {
      // Callers see entries read-only; this class's methods and the framework hooks below are the
      // only paths that change them.
      this.HistoryEntries = new ReadOnlyObservableCollection<DirectoryProductHistoryEntryViewModel>(_historyEntries);

    }
    #endregion
    #region Properties

    public string Name
    {
      get { return _name; }
      // Set from CopyFromViewData; equal values raise no event.
      internal set
      {
        if (_name != value)
        {
          _name = value;
          FirePropertyChanged(nameof(Name));
        }
      }
    }

    public ReadOnlyObservableCollection<DirectoryProductHistoryEntryViewModel> HistoryEntries { get; private set; }
    #endregion
    #region Public methods

    /// <summary>
    /// Local initialisation builds the entry with InitNew using this dialog's EntityId and this as
    /// owner; otherwise ViewModelService creates it with this as parent, 0 and null. The result is
    /// then appended with this as owner and returned.
    /// </summary>
    public DirectoryProductHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
    {
      DirectoryProductHistoryEntryViewModel result;
      if (localInitialization)
      {
        result = new DirectoryProductHistoryEntryViewModel();
        result.InitNew(EntityId, this);
      }
      else
      {
        result = ViewModelService.InitViewModel<DirectoryProductHistoryEntryViewModel>(this, 0, null);
      }
      _historyEntries.Add(this, result);
      return result;
    }

    public void RemoveItemFromHistoryEntries(DirectoryProductHistoryEntryViewModel item)
    {
      // Removes the given entry reference from the backing collection.
      _historyEntries.Remove(item);
    }
    #endregion
    #region Protected members

    /// <summary>
    /// Adds each directory entry to the base children list for tree traversal.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var childItems = base.GetChildren();
      childItems.AddRange(_historyEntries.Cast<ViewModel>());
      return childItems;
    }

    /// <summary>
    /// Entries reattached under the HistoryEntries name go into the collection, and others go to
    /// the base class. The parent link is set for both.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == nameof(HistoryEntries))
      {
        _historyEntries.Add((DirectoryProductHistoryEntryViewModel)childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // Throws InvalidCastException for any other view-data type.
      var directoryProductHistoryDialogViewData = (DirectoryProductHistoryDialogData)viewData;
      this.Name = directoryProductHistoryDialogViewData.Name;
      // Rebuilds the entries from the view data with this dialog as owner.
      _historyEntries.CopyFromViewDataCollection(this, directoryProductHistoryDialogViewData.HistoryEntries);
    }

    /// <summary>
    /// Yields EntityId only when it is set.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
      {
        yield return this.EntityId;
      }
    }
    private string _name;
    #endregion


  }
}

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// One row of the file history list, wrapping a single ElementHistoryEntryViewModel child.
  /// </summary>
  [ViewModelAttribute(typeof(FileProductHistoryEntryViewData))]
  public class FileProductHistoryEntryViewModel : ViewModel
  {
    #region Local fields

    private ElementHistoryEntryViewModel _elementHistoryEntryView;
    #endregion
    #region Construction

    public FileProductHistoryEntryViewModel()
    {

    }

    #endregion
    #region Properties

    public ElementHistoryEntryViewModel ElementHistoryEntryView
    {
      get { return _elementHistoryEntryView; }
      // Private setter, reached from CopyFromViewData. A non-null new value is re-parented to this
      // entry before listeners are told of the change, and assigning the current value does
      // nothing.
      private set
      {
        if (_elementHistoryEntryView != value)
        {
          _elementHistoryEntryView = value;
          if (_elementHistoryEntryView != null)
          {
            _elementHistoryEntryView.SetParentViewModel(this);
          }
          FirePropertyChanged(nameof(ElementHistoryEntryView));
        }
      }
    }
    #endregion
    #region Protected members

    /// <summary>
    /// Adds the element entry field to the base children as it stands.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      children.Add(_elementHistoryEntryView);
      return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // The literal must match the property name ElementHistoryEntryView for reattachment to find
      // this slot.
      if (propertyName == "ElementHistoryEntryView")
      {
        // Writes the field directly, bypassing the setter, so no PropertyChanged is raised here;
        // the parent is set just below instead.
        _elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;

      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // Throws InvalidCastException if the view data is not FileProductHistoryEntryViewData.
      var fileProductHistoryEntryViewData = (FileProductHistoryEntryViewData)viewData;


      // A null nested view data clears the child. Otherwise ViewModelFactory.GetOrCreate supplies
      // a model for that data with this entry as parent, and the setter then links and notifies.
      this.ElementHistoryEntryView = fileProductHistoryEntryViewData.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, fileProductHistoryEntryViewData.ElementHistoryEntryView) : null;

    }

    /// <summary>
    /// Yields this entry's EntityId when present.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
      {
        yield return this.EntityId;
      }

    }
    #endregion


  }
}

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// One row of the directory history list, holding a single ElementHistoryEntryViewModel child;
  /// built like the file entry model.
  /// </summary>
  [ViewModelAttribute(typeof(DirectoryProductHistoryEntryViewData))]
  public class DirectoryProductHistoryEntryViewModel : ViewModel
  {
    #region Local fields

    private ElementHistoryEntryViewModel _elementHistoryEntryView;
    #endregion
    #region Construction

    public DirectoryProductHistoryEntryViewModel()
    {

    }

    #endregion
    #region Properties

    public ElementHistoryEntryViewModel ElementHistoryEntryView
    {
      get { return _elementHistoryEntryView; }
      // Private setter used by CopyFromViewData; it parents a non-null value to this entry and
      // notifies only when the reference changes.
      private set
      {
        if (_elementHistoryEntryView != value)
        {
          _elementHistoryEntryView = value;
          if (_elementHistoryEntryView != null)
          {
            _elementHistoryEntryView.SetParentViewModel(this);
          }
          FirePropertyChanged(nameof(ElementHistoryEntryView));
        }
      }
    }
    #endregion
    #region Protected members

    protected override List<ViewModel> GetChildren()
    {
      // Adds the element entry field to whatever the base class reports.
      List<ViewModel> children = base.GetChildren();
      children.Add(_elementHistoryEntryView);
      return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // The literal has to equal the property name ElementHistoryEntryView for the framework's
      // reattachment to land here.
      if (propertyName == "ElementHistoryEntryView")
      {
        // Direct field write, so no change notification; the parent link follows for every child.
        _elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;

      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // Throws InvalidCastException for any other view-data type.
      var directoryProductHistoryEntryViewData = (DirectoryProductHistoryEntryViewData)viewData;


      // Null nested view data gives a null child; otherwise the factory gets or creates the
      // element entry model with this as parent.
      this.ElementHistoryEntryView = directoryProductHistoryEntryViewData.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, directoryProductHistoryEntryViewData.ElementHistoryEntryView) : null;

    }

    /// <summary>
    /// Yields EntityId only when set.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
      {
        yield return this.EntityId;
      }

    }
    #endregion


  }
}

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using System;
  using System.Collections.Generic;


  /// <summary>
  /// Validating model for a dialog that carries one temporary file path, copied in from and back
  /// out to QueryTempFilePathViewData.
  /// </summary>
  [ViewModelAttribute(typeof(QueryTempFilePathViewData))]
  public class QueryTempFilePathViewModel : ValidatingViewModel
  {
    #region Local fields
    #endregion
    #region Construction

    public QueryTempFilePathViewModel()
    {

    }

    #endregion
    #region Properties

    public string TempFilePath
    {
      get { return _tempFilePath; }
      // Same-string assignments are ignored. On a change, Validate runs before PropertyChanged, so
      // listeners see validation state that already matches the new path.
      set
      {
        if(_tempFilePath != value)
        {
          String oldValue = _tempFilePath;
          _tempFilePath = value;
          Validate();
          FirePropertyChanged(nameof(TempFilePath));

        }
      }
    }
    #endregion

    #region Private and protected members

    /// <summary>
    /// The only validator here covers TempFilePath.
    /// </summary>
    protected override void Validate()
    {
      this.ValidateTempFilePath();
    }

    /// <summary>
    /// Passes a null error under the key "TempFilePath", which matches the property name.
    /// </summary>
    private void ValidateTempFilePath()
    {
      string validationError = null;
      this.SetValidationError("TempFilePath", validationError);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      var queryTempFilePathViewData = (QueryTempFilePathViewData)viewData;
      // Goes through the setter, so loading a different path also validates and notifies.
      this.TempFilePath = queryTempFilePathViewData.TempFilePath;
    }

    /// <summary>
    /// Writes the current path back into the given view data, which must be
    /// QueryTempFilePathViewData or the cast throws.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      ((QueryTempFilePathViewData)viewData).TempFilePath = this.TempFilePath;
    }

    /// <summary>
    /// Yields this model's EntityId when it has one.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
      {
        yield return this.EntityId;
      }

    }
    private string _tempFilePath;
    #endregion

  }
}

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;

  /// <summary>
  /// Validating model for an upload dialog. It carries the target owner id, the upload path, three
  /// lists of file entity ids, a query flag and a nested ImportFileProductsDialogViewModel, all
  /// copied both ways with QueryUploadDirectoriesAndFilesViewData.
  /// </summary>
  [ViewModelAttribute(typeof(QueryUploadDirectoriesAndFilesViewData))]
  public class QueryUploadDirectoriesAndFilesViewModel : ValidatingViewModel
  {
    #region Local fields

    private EntityId _newOwnerEntityId;
    private String _uploadFilePath;
    private List<EntityId> _filesToCheckInWithoutUpdate;
    private List<EntityId> _filesToCheckInAfterUpload;
    private List<EntityId> _filesToQueryAfterUpload;
    private Boolean _queryFilesAfterUpload;
    private ImportFileProductsDialogViewModel _importFileProductsDialogView;
    #endregion
    #region Construction

    public QueryUploadDirectoriesAndFilesViewModel()
    {

    }

    #endregion
    #region Properties affecting other properties

    /// <summary>
    /// Unlike the other setters, this one assigns and runs Validate on every call, but notifies
    /// only when the id really changes.
    /// </summary>
    public EntityId NewOwnerEntityId
    {
      get { return _newOwnerEntityId; }
      set
      {
        EntityId oldValue = _newOwnerEntityId;
        _newOwnerEntityId = value;
        this.Validate();
        // Null to a non-null id notifies. X version 1 to X version 2 is equal by
        // EqualsIgnoreVersion, so a version bump alone raises no event. Null to null raises none
        // either.
        if ((oldValue == null && _newOwnerEntityId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_newOwnerEntityId)))
        {
          this.FirePropertyChanged(nameof(NewOwnerEntityId));
        }

      }
    }

    #region Private and protected members

    /// <summary>
    /// Runs one validator per property; every setter below calls it, so one assignment re-validates
    /// all seven properties.
    /// </summary>
    protected override void Validate()
    {
      this.ValidateNewOwnerEntityId();
      this.ValidateUploadFilePath();
      this.ValidateFilesToCheckInWithoutUpdate();
      this.ValidateFilesToCheckInAfterUpload();
      this.ValidateFilesToQueryAfterUpload();
      this.ValidateQueryFilesAfterUpload();
      this.ValidateImportFileProductsDialogView();
    }

    private void ValidatePackageEntityId()
    {
      string validationError = null;
      this.SetValidationError("PackageEntityId", validationError);
    }

    /// <summary>
    /// Every value goes through its setter, so loading view data triggers validation and change
    /// events for whatever differs.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var queryUploadDirectoriesAndFilesViewData = (QueryUploadDirectoriesAndFilesViewData)viewData;
      this.NewOwnerEntityId = queryUploadDirectoriesAndFilesViewData.NewOwnerEntityId;
      this.UploadFilePath = queryUploadDirectoriesAndFilesViewData.UploadFilePath;
      this.FilesToCheckInWithoutUpdate = queryUploadDirectoriesAndFilesViewData.FilesToCheckInWithoutUpdate;
      this.FilesToCheckInAfterUpload = queryUploadDirectoriesAndFilesViewData.FilesToCheckInAfterUpload;
      this.FilesToQueryAfterUpload = queryUploadDirectoriesAndFilesViewData.FilesToQueryAfterUpload;
      this.QueryFilesAfterUpload = queryUploadDirectoriesAndFilesViewData.QueryFilesAfterUpload;
      // A null nested dialog clears the child. Otherwise the factory gets or creates it with this
      // as parent, and the setter links and notifies.
      this.ImportFileProductsDialogView = queryUploadDirectoriesAndFilesViewData.ImportFileProductsDialogView != null ? ViewModelFactory.GetOrCreate<ImportFileProductsDialogViewModel>(this, queryUploadDirectoriesAndFilesViewData.ImportFileProductsDialogView) : null;
    }

    /// <summary>
    /// The cast throws InvalidCastException for any other view-data type. Lists are handed over as
    /// the same references, and the nested dialog is turned back into its
    /// ImportFileProductsDialogViewData.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var queryUploadDirectoriesAndFilesViewData = (QueryUploadDirectoriesAndFilesViewData)viewData;
      queryUploadDirectoriesAndFilesViewData.NewOwnerEntityId = this.NewOwnerEntityId;
      queryUploadDirectoriesAndFilesViewData.UploadFilePath = this.UploadFilePath;
      queryUploadDirectoriesAndFilesViewData.FilesToCheckInWithoutUpdate = this.FilesToCheckInWithoutUpdate;
      queryUploadDirectoriesAndFilesViewData.FilesToCheckInAfterUpload = this.FilesToCheckInAfterUpload;
      queryUploadDirectoriesAndFilesViewData.FilesToQueryAfterUpload = this.FilesToQueryAfterUpload;
      queryUploadDirectoriesAndFilesViewData.QueryFilesAfterUpload = this.QueryFilesAfterUpload;
      queryUploadDirectoriesAndFilesViewData.ImportFileProductsDialogView = this.ImportFileProductsDialogView != null ? this.ImportFileProductsDialogView.GetViewData<ImportFileProductsDialogViewData>() : null;
    }

    /// <summary>
    /// Yields up to two ids: this model's EntityId, then NewOwnerEntityId, each only when non-null.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
      {
        yield return this.EntityId;
      }
      if (this.NewOwnerEntityId != null)
      {
        yield return this.NewOwnerEntityId;
      }
    }
    public String UploadFilePath
    {
      get { return _uploadFilePath; }
      set
      {
        // Ordinal string comparison; an equal path skips validation and notification.
        if(_uploadFilePath != value)
        {
          String oldValue = _uploadFilePath;
          _uploadFilePath = value;
          Validate();
          FirePropertyChanged(nameof(UploadFilePath));

        }
      }
    }

    private void ValidateUploadFilePath()
    {
      // Passes a null error under the "UploadFilePath" key.
      string validationError = null;
      this.SetValidationError("UploadFilePath", validationError);
    }

    public List<EntityId> FilesToCheckInWithoutUpdate
    {
      get { return _filesToCheckInWithoutUpdate; }
      set
      {
        // The comparison is by list reference: adding items to the current list raises nothing,
        // and only assigning a different list instance validates and notifies.
        if(_filesToCheckInWithoutUpdate != value)
        {
          List<EntityId> oldValue = _filesToCheckInWithoutUpdate;
          _filesToCheckInWithoutUpdate = value;
          Validate();
          FirePropertyChanged(nameof(FilesToCheckInWithoutUpdate));

        }
      }
    }

    private void ValidateFilesToCheckInWithoutUpdate()
    {
      // Passes a null error under the "FilesToCheckInWithoutUpdate" key.
      string validationError = null;
      this.SetValidationError("FilesToCheckInWithoutUpdate", validationError);
    }

    private void ValidateNewOwnerEntityId()
    {
      // Passes a null error under the "NewOwnerEntityId" key.
      string validationError = null;
      this.SetValidationError("NewOwnerEntityId", validationError);
    }

    public List<EntityId> FilesToCheckInAfterUpload
    {
      get { return _filesToCheckInAfterUpload; }
      set
      {
        // Compares list references, so only a new list instance counts as a change.
        if(_filesToCheckInAfterUpload != value)
        {
          List<EntityId> oldValue = _filesToCheckInAfterUpload;
          _filesToCheckInAfterUpload = value;
          Validate();
          FirePropertyChanged(nameof(FilesToCheckInAfterUpload));

        }
      }
    }

    private void ValidateFilesToCheckInAfterUpload()
    {
      string validationError = null;
      // Passes a null error under the "FilesToCheckInAfterUpload" key.
      this.SetValidationError("FilesToCheckInAfterUpload", validationError);
    }

    public List<EntityId> FilesToQueryAfterUpload
    {
      get { return _filesToQueryAfterUpload; }
      set
      {
        // Compares list references, so only a new list instance counts as a change.
        if(_filesToQueryAfterUpload != value)
        {
          List<EntityId> oldValue = _filesToQueryAfterUpload;
          _filesToQueryAfterUpload = value;
          Validate();
          FirePropertyChanged(nameof(FilesToQueryAfterUpload));

        }
      }
    }

    public Boolean QueryFilesAfterUpload
    {
      get { return _queryFilesAfterUpload; }
      set
      {
        // Only a real flip of the flag validates and notifies.
        if(_queryFilesAfterUpload != value)
        {
          Boolean oldValue = _queryFilesAfterUpload;
          _queryFilesAfterUpload = value;
          Validate();
          FirePropertyChanged(nameof(QueryFilesAfterUpload));

        }
      }
    }

    private void ValidateFilesToQueryAfterUpload()
    {
      string validationError = null;
      // Passes a null error under the "FilesToQueryAfterUpload" key.
      this.SetValidationError("FilesToQueryAfterUpload", validationError);
    }

    private void ValidateQueryFilesAfterUpload()
    {
      string validationError = null;
      // Passes a null error under the "QueryFilesAfterUpload" key.
      this.SetValidationError("QueryFilesAfterUpload", validationError);
    }

    public ImportFileProductsDialogViewModel ImportFileProductsDialogView
    {
      get { return _importFileProductsDialogView; }
      set
      {
        // Public setter. A new non-null dialog is parented to this model, then validation runs and
        // listeners are notified; the same reference is ignored.
        if (_importFileProductsDialogView != value)
        {
          _importFileProductsDialogView = value;
          if (_importFileProductsDialogView != null)
          {
            _importFileProductsDialogView.SetParentViewModel(this);
          }
          Validate();
          FirePropertyChanged(nameof(ImportFileProductsDialogView));
        }
      }
    }

    private void ValidateImportFileProductsDialogView()
    {
      string validationError = null;
      // Passes a null error under the "ImportFileProductsDialogView" key.
      this.SetValidationError("ImportFileProductsDialogView", validationError);
    }
    /// <summary>
    /// Adds the nested import dialog field to the base children.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      children.Add(_importFileProductsDialogView);
      return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // The literal matches the property name; the field is set directly, so no validation or
      // notification runs on this path.
      if (propertyName == "ImportFileProductsDialogView")
      {
        _importFileProductsDialogView = (ImportFileProductsDialogViewModel)childViewModel;

      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      childViewModel.SetParentViewModel(this);
    }
    #endregion
    #endregion
  }
}
