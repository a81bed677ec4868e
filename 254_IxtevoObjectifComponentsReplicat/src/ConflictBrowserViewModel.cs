/*
 * Holds the state of a conflict browser used during an import: file path, import type, encryption
 * and merge flags, base and context revision dates and descriptions, and a collection of conflict
 * entity child view models. CopyFromViewData fills these from a ConflictBrowserViewData and then
 * derives the revision tooltip flags, and CopyToViewData writes them back together with the entity
 * collection. Most setters skip unchanged values, rerun Validate and then raise a change
 * notification. Entity view models are also grouped into added, changed, deleted, plain and
 * referenced lists, and the marked-for-import counts of three of them are cached in fields that
 * AnySelected reads.
 */
#region using
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
#endregion using

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;

[ViewModel(typeof(ConflictBrowserViewData))]
public class ConflictBrowserViewModel : ValidatingViewModel, IConflictBrowserViewModel
{
    #region Fields

    private string _baseRevisionDescription;
    private DateTime _baseRevisionDate;
    private DateTime _contextRevisionDate;
    private string _contextRevisionDescription;
    private ConflictEntityDetailViewModel _detailConflict;
    private string _filePath;
    private bool _hasBaseRevisionToolTip;
    private bool _hasContextRevisionToolTip;
    private ImportType _importType;
    private bool _isEncrypted;
    private bool _isFullSystemImport;
    private bool _isRevisionToolTipVisible;
    private bool _isXmiMerge;
    /// <summary>
    /// Cached counts written only by the matching Selected* getters; AnySelected reads these fields
    /// directly, so it reflects the values from the last time those getters ran, and all start at
    /// 0.
    /// </summary>
    private int _selectedAddedElements;
    private int _selectedChangedElements;
    private int _selectedDeletedElements;

    #endregion Fields

    #region Constructor

    /// <summary>
    /// Field initializers run before this body, so _conflictEntities already exists when it is
    /// wrapped; the read-only wrapper exposes the same live collection, so later adds and removes
    /// show up in ConflictEntities.
    /// </summary>
    public ConflictBrowserViewModel()
    {
        ConflictEntities = new ReadOnlyObservableCollection<ConflictEntityViewModel>(_conflictEntities);
        // Going through the setters here runs Validate and fires notifications. With
        // ContextResolutionNoUserInput, IsInConflictResolutionMode starts out true.
        ImportType = ImportType.ContextResolutionNoUserInput;
        Mode = ConflictBrowserMode.XMI;
    }

    #endregion Constructor

    #region Properties

    public IList<ConflictEntityViewModel> AddedConflictEntityViewModels => _addedConflictEntityViewModels;
    /// <summary>
    /// True if any cached count is above zero. Example: cached added 0, changed 2, deleted 0 gives
    /// true, even if the lists changed since those counts were last computed.
    /// </summary>
    public bool AnySelected => _selectedAddedElements > 0 ||
                               _selectedChangedElements > 0 ||
                               _selectedDeletedElements > 0;

    public IList<ConflictEntityViewModel> AvailableReferencedConflictEntityViewModels =>
        _availableReferencedConflictEntityViewModels;

    public string BaseRevisionDescription
    {
        get => _baseRevisionDescription;
        set
        {
            // Equal values return early, so no validation or notification happens; string
            // comparison here is by value, so a null and an empty string still count as different.
            if (_baseRevisionDescription == value)
            {
                return;
            }

            _baseRevisionDescription = value;
            Validate();
            FirePropertyChanged("BaseRevisionDescription");
        }
    }

    public DateTime BaseRevisionDate
    {
        get => _baseRevisionDate;
        set
        {
            if (_baseRevisionDate == value)
            {
                return;
            }

            _baseRevisionDate = value;
            Validate();
            FirePropertyChanged("BaseRevisionDate");
        }
    }

    public IList<ConflictEntityViewModel> ChangedConflictEntityViewModels => _changedConflictEntityViewModels;
    public ReadOnlyObservableCollection<ConflictEntityViewModel> ConflictEntities { get; private set; }

    public DateTime ContextRevisionDate
    {
        get => _contextRevisionDate;
        set
        {
            if (_contextRevisionDate == value)
            {
                return;
            }

            _contextRevisionDate = value;
            Validate();
            FirePropertyChanged("ContextRevisionDate");
        }
    }

    public string ContextRevisionDescription
    {
        get => _contextRevisionDescription;
        set
        {
            if (_contextRevisionDescription == value)
            {
                return;
            }

            _contextRevisionDescription = value;
            Validate();
            FirePropertyChanged("ContextRevisionDescription");
        }
    }

    public ConversationData Conversation { get; set; }
    public IList<ConflictEntityViewModel> DeleteConflictEntityViewModels => _deleteConflictEntityViewModels;

    /// <summary>
    /// Unlike the data setters, this one does not call Validate; it only stores the value and
    /// notifies when the reference changes.
    /// </summary>
    public ConflictEntityDetailViewModel DetailConflict
    {
        get => _detailConflict;
        set
        {
            if (_detailConflict != value)
            {
                _detailConflict = value;
                FirePropertyChanged("DetailConflict");
            }
        }
    }

    public string FilePath
    {
        get => _filePath;
        set
        {
            if (_filePath == value)
            {
                return;
            }

            _filePath = value;
            Validate();
            FirePropertyChanged("FilePath");
        }
    }

    /// <summary>
    /// Set by CopyFromViewData from ImportType and ContextRevisionDescription; it has no effect on
    /// validation.
    /// </summary>
    public bool HasContextRevisionToolTip
    {
        get => _hasContextRevisionToolTip;
        set
        {
            if (_hasContextRevisionToolTip == value)
            {
                return;
            }

            _hasContextRevisionToolTip = value;
            FirePropertyChanged("HasContextRevisionToolTip");
        }
    }

    public bool HasBaseRevisionToolTip
    {
        get => _hasBaseRevisionToolTip;
        set
        {
            if (_hasBaseRevisionToolTip == value)
            {
                return;
            }

            _hasBaseRevisionToolTip = value;
            FirePropertyChanged("HasBaseRevisionToolTip");
        }
    }

    public ImportType ImportType
    {
        get => _importType;
        // IsInConflictResolutionMode is computed from this value and has no setter of its own, so
        // its change notice is raised here before the ImportType notice.
        set
        {
            if (_importType == value)
            {
                return;
            }

            _importType = value;
            FirePropertyChanged("IsInConflictResolutionMode");
            Validate();
            FirePropertyChanged("ImportType");
        }
    }

    public bool IsEncrypted
    {
        get => _isEncrypted;
        set
        {
            if (_isEncrypted == value)
            {
                return;
            }

            _isEncrypted = value;
            Validate();
            FirePropertyChanged("IsEncrypted");
        }
    }

    public bool IsFullSystemImport
    {
        get => _isFullSystemImport;
        set
        {
            if (_isFullSystemImport == value)
            {
                return;
            }

            _isFullSystemImport = value;
            Validate();
            FirePropertyChanged("IsFullSystemImport");
        }
    }

    /// <summary>
    /// Only the two user-input import types turn this off; any other value, including ones added to
    /// the enum later, yields true.
    /// </summary>
    public bool IsInConflictResolutionMode =>
        ImportType switch
        {
            ImportType.ContextResolutionImportSelectionUserInputRequired => false,
            ImportType.InteractiveResolve => false,
            _ => true
        };

    /// <summary>
    /// Always true for this view model, overriding the base value.
    /// </summary>
    public override bool IsManualRefreshDisabled => true;

    /// <summary>
    /// True when either revision tooltip flag is true; CopyFromViewData sets it after both flags.
    /// </summary>
    public bool IsRevisionToolTipVisible
    {
        get => _isRevisionToolTipVisible;
        set
        {
            if (_isRevisionToolTipVisible == value)
            {
                return;
            }

            _isRevisionToolTipVisible = value;
            FirePropertyChanged("IsRevisionToolTipVisible");
        }
    }

    public bool IsXmiMerge
    {
        get => _isXmiMerge;
        set
        {
            if (_isXmiMerge == value)
            {
                return;
            }

            _isXmiMerge = value;
            Validate();
            FirePropertyChanged("IsXmiMerge");
        }
    }

    public ConflictBrowserMode Mode { get; set; }
    public IList<ConflictEntityViewModel> PlainConflictEntityViewModels => _plainConflictEntityViewModels;

    /// <summary>
    /// These list fields are initialized empty and are never reassigned in the code shown, so the
    /// list properties never return null.
    /// </summary>
    private IList<ConflictEntityViewModel> _addedConflictEntityViewModels = new List<ConflictEntityViewModel>();
    private IList<ConflictEntityViewModel> _availableReferencedConflictEntityViewModels = new List<ConflictEntityViewModel>();
    private IList<ConflictEntityViewModel> _changedConflictEntityViewModels = new List<ConflictEntityViewModel>();
    /// <summary>
    /// Backing store for ConflictEntities; it is the only collection that GetChildren and the view
    /// data copy methods use.
    /// </summary>
    private readonly ViewModelCollection<ConflictEntityViewModel> _conflictEntities = new();
    private IList<ConflictEntityViewModel> _deleteConflictEntityViewModels = new List<ConflictEntityViewModel>();
    private IList<ConflictEntityViewModel> _plainConflictEntityViewModels = new List<ConflictEntityViewModel>();

    public int SelectedAddedElements
    {
        get
        {
            // For added entities, a null IsMarkedForImport counts as selected because only an
            // explicit false is excluded; the changed and deleted counts below count only an
            // explicit true. Example: values true, null and false give 2 here but 1 in the other
            // two counts.
            _selectedAddedElements = AddedConflictEntityViewModels.Count(entityViewModel =>
                entityViewModel.IsMarkedForImport != false);
            // Reading this property also overwrites the cached field that AnySelected uses.
            return _selectedAddedElements;
        }
    }

    public int SelectedChangedElements
    {
        get
        {
            _selectedChangedElements = ChangedConflictEntityViewModels.Count(entityViewModel =>
                entityViewModel.IsMarkedForImport is true);
            return _selectedChangedElements;
        }
    }

    public int SelectedDeletedElements
    {
        get
        {
            _selectedDeletedElements = DeleteConflictEntityViewModels.Count(entityViewModel =>
                entityViewModel.IsMarkedForImport is true);
            return _selectedDeletedElements;
        }
    }

    #endregion Properties

    #region Public Methods

    /// <summary>
    /// When localInitialization is true the entity is built here and given this view model's
    /// EntityId and this as parent; otherwise ViewModelService creates it. Either way it is added
    /// to _conflictEntities and returned.
    /// </summary>
    public ConflictEntityViewModel CreateItemInConflictEntities(bool localInitialization)
    {
        ConflictEntityViewModel itemViewModel;
        if (localInitialization)
        {
            itemViewModel = new ConflictEntityViewModel();
            itemViewModel.InitNew(EntityId, this);
        }
        else
        {
            itemViewModel = ViewModelService.InitViewModel<ConflictEntityViewModel>(this);
        }

        _conflictEntities.Add(this, itemViewModel);

        return itemViewModel;
    }

    /// <summary>
    /// Raises the three counts before AnySelected, so a listener that reads them in notification
    /// order refreshes the cached fields before AnySelected is read. Call this after changing any
    /// entity's IsMarkedForImport, because the counts are not recalculated on their own.
    /// </summary>
    public void RefreshMarkedForImportCounts()
    {
        FirePropertyChanged("SelectedAddedElements");
        FirePropertyChanged("SelectedChangedElements");
        FirePropertyChanged("SelectedDeletedElements");
        FirePropertyChanged("AnySelected");
    }

    /// <summary>
    /// Removes the item only from ConflictEntities; the added, changed, deleted, plain and
    /// referenced lists are left as they are.
    /// </summary>
    public void RemoveItemFromConflictEntities(ConflictEntityViewModel item)
    {
        _conflictEntities.Remove(item);
    }

    #endregion Public Methods

    #region Override Methods

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
        // Only the "ConflictEntities" property name goes into the local collection; any other name
        // is handled by the base class.
        switch (propertyName)
        {
            case "ConflictEntities":
            {
                _conflictEntities.Add((ConflictEntityViewModel)childViewModel); 
                break; 
            }
            default:
            {
                base.AddChild(childViewModel, propertyName); 
                break; 
            }
        }
        // The parent is set after the switch, so both the local case and the base case get this
        // view model as parent.
        childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
        // The cast throws if a different ViewData type is passed in.
        var data = (ConflictBrowserViewData)viewData;

        // Each assignment goes through its setter, so Validate and a change notice may run once
        // for every changed property.
        IsFullSystemImport = data.IsFullSystemImport;
        FilePath = data.FilePath;
        ImportType = data.ImportType;
        IsEncrypted = data.IsEncrypted;
        IsXmiMerge = data.IsXmiMerge;
        BaseRevisionDate = data.BaseRevisionDate;
        BaseRevisionDescription = data.BaseRevisionDescription;
        ContextRevisionDate = data.ContextRevisionDate;
        ContextRevisionDescription = data.ContextRevisionDescription;
        // The entity collection is rebuilt from the view data before the tooltip flags are worked
        // out.
        _conflictEntities.CopyFromViewDataCollection(this, data.ConflictEntities);
        // Runs after IsXmiMerge, ImportType and both descriptions are set, because it reads them.
        // Example: IsXmiMerge true with description " " gives false, since a whitespace-only text
        // does not count.
        HasBaseRevisionToolTip = IsXmiMerge && !string.IsNullOrWhiteSpace(BaseRevisionDescription);
        // Only the ContextResolutionImportSelectionUserInputRequired import type can show the
        // context tooltip.
        HasContextRevisionToolTip = ImportType == ImportType.ContextResolutionImportSelectionUserInputRequired && !string.IsNullOrWhiteSpace(ContextRevisionDescription);
        IsRevisionToolTipVisible = HasBaseRevisionToolTip || HasContextRevisionToolTip;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
        var data = (ConflictBrowserViewData)viewData;
        data.IsFullSystemImport = IsFullSystemImport;
        data.FilePath = FilePath;
        data.ImportType = ImportType;
        data.IsEncrypted = IsEncrypted;
        data.IsXmiMerge = IsXmiMerge;
        data.BaseRevisionDate = BaseRevisionDate;
        data.BaseRevisionDescription = BaseRevisionDescription;
        data.ContextRevisionDate = ContextRevisionDate;
        data.ContextRevisionDescription = ContextRevisionDescription;
        // Entities are written back as ConflictEntityViewData items built by the collection; the
        // grouped lists are not copied.
        data.ConflictEntities = _conflictEntities.GetViewDataCollection<ConflictEntityViewData>();
        data.IsFullSystemImport = IsFullSystemImport;
        data.FilePath = FilePath;
        data.ImportType = ImportType;
    }

    protected override List<ViewModel> GetChildren()
    {
        // The base children come first, followed by every conflict entity, cast to ViewModel.
        var children = base.GetChildren();
        children.AddRange(_conflictEntities.Cast<ViewModel>());
        return children;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        // A null EntityId produces an empty sequence instead of yielding null.
        if (EntityId != null)
        {
            yield return EntityId;
        }
    }

    protected override void Validate()
    {
        // Validate must also be called by setters. Do not remove. Example in setter "IsFullSystemImport".
        ValidateConflictEntities();
        // Each check below writes its result for one property name through SetValidationError; a
        // null message clears that property's error.
        ValidateIsFullSystemImport();
        ValidateFilePath();
        ValidateConversation();
        ValidateDetailConflict();
        ValidateImportType();
        ValidateIsEncrypted();
        ValidateMode();
        ValidateIsXmiMerge();
        ValidateBaseRevisionDate();
        ValidateBaseRevisionDescription();
        ValidateContextRevisionDate();
        ValidateContextRevisionDescription();
        ValidateIsRevisionToolTipVisible();
        ValidateHasBaseRevisionToolTip();
        ValidateHasContextRevisionToolTip();
    }

    #endregion Override Methods

    #region Validation Methods

    private void ValidateBaseRevisionDate()
    {
        // The error message stays null, so this call clears any error stored for BaseRevisionDate.
        string errorMessage = null;

        SetValidationError("BaseRevisionDate", errorMessage);
    }

    private void ValidateBaseRevisionDescription()
    {
        string errorMessage = null;

        SetValidationError("BaseRevisionDescription", errorMessage);
    }

    private void ValidateConflictEntities()
    {
        // Passing null clears the error for ConflictEntities; the entities themselves are not
        // checked here.
        string errorMessage = null;

        SetValidationError("ConflictEntities", errorMessage);
    }

    private void ValidateContextRevisionDescription()
    {
        string errorMessage = null;

        SetValidationError("ContextRevisionDescription", errorMessage);
    }

    private void ValidateContextRevisionDate()
    {
        string errorMessage = null;

        SetValidationError("ContextRevisionDate", errorMessage);
    }

    private void ValidateConversation()
    {
        // Conversation has no setter logic, so this check runs only as part of a full Validate
        // call.
        string errorMessage = null;

        SetValidationError("Conversation", errorMessage);
    }

    private void ValidateDetailConflict()
    {
        string errorMessage = null;

        SetValidationError("DetailConflict", errorMessage);
    }

    private void ValidateFilePath()
    {
        string errorMessage = null;

        SetValidationError("FilePath", errorMessage);
    }

    private void ValidateHasBaseRevisionToolTip()
    {
        string errorMessage = null;

        SetValidationError("HasBaseRevisionToolTip", errorMessage);
    }

    private void ValidateHasContextRevisionToolTip()
    {
        string errorMessage = null;

        SetValidationError("HasContextRevisionToolTip", errorMessage);
    }

    private void ValidateImportType()
    {
        string errorMessage = null;

        SetValidationError("ImportType", errorMessage);
    }

    private void ValidateIsEncrypted()
    {
        string errorMessage = null;

        SetValidationError("IsEncrypted", errorMessage);
    }

    private void ValidateIsFullSystemImport()
    {
        string errorMessage = null;

        SetValidationError("IsFullSystemImport", errorMessage);
    }

    private void ValidateMode()
    {
        // Mode is an auto-property, so it is checked only as part of a full Validate call.
        string errorMessage = null;

        SetValidationError("Mode", errorMessage);
    }

    private void ValidateIsRevisionToolTipVisible()
    {
        // Clears any error for IsRevisionToolTipVisible, whose setter does not call Validate.
        string errorMessage = null;

        SetValidationError("IsRevisionToolTipVisible", errorMessage);
    }

    private void ValidateIsXmiMerge()
    {
        // Clears any error for IsXmiMerge; this is the last check run by Validate.
        string errorMessage = null;

        SetValidationError("IsXmiMerge", errorMessage);
    }

    #endregion Validation Methods
}
