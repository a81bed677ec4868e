/*
 * Holds the editable state of a file product dialog: file timestamps, size, attributes and
 * checksum, checkout and lock details, working folder paths, name and description, plus child view
 * models for the element, its variation, dialog settings, history, referencing elements, satisfied
 * requirements and attachments. CopyFromViewData fills the properties from a
 * FileProductDialogViewData, builds or reuses the child view models, then derives the read-only
 * flag, the list of properties ignored for the dirty flag, the context flags and whether dialog
 * settings are saved. CopyToViewData writes only a subset back. Most setters store a changed
 * value, rerun the full Validate pass and then raise a change notification, so every property's
 * error is recomputed on each edit. Only the working folder path, the local file path and the name
 * can produce errors here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// Binds this view model to FileProductDialogViewData, the type that CopyFromViewData and
    /// CopyToViewData cast their argument to, so a different view data type there throws
    /// InvalidCastException.
    /// </summary>
    [ViewModel(typeof(FileProductDialogViewData))]
    public class FileProductDialogViewModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
    {
        /// <summary>
        /// Backing fields for the properties below. AddChild assigns the child view model fields
        /// directly, bypassing the setters, so no validation, parenting through the setter or
        /// change notification happens on that path.
        /// </summary>
        DateTime _fileCreationDate;
        DateTime _fileModificationDate;
        DateTime _fileAccessDate;
        long _fileSizeInBytes;
        long _fileAttributes;
        string _checkOutPath;
        DateTime? _checkOutDate;
        string _checkOutComputer;
        string _checksum;
        bool _isRelativeWorkingFolderPath;
        string _defaultWorkingFolderPath;
        string _currentUserWorkingFolderPath;
        string _localFilePath;
        ElementStateViewModel _element;
        bool _isReadOnly;
        EntityId _elementLockId;
        EntityId _lockedByUserId;
        string _lockedByUserFullName;
        string _fileDescription;
        string _name;
        string _tabPositionSettings;
        ElementVariationViewModel _elementVariation;
        /// <summary>
        /// Stays null until CopyFromViewData builds it, and is what
        /// AdditionalIgnoredPropertiesForSettingDirtyFlag returns.
        /// </summary>
        string[] _additionalIgnoredProperties;
        bool _isContextOrganization;
        string _checkOutUserFullName;
        EntityId _checkOutUserId;
        double? _maxFileSize;
        DialogSettingsViewModel _dialogSettings;
        bool _isStopSavingDialogSettings;
        bool _isContextProject;
        ElementDialogHistoryViewModel _elementDialogHistoryView;

        public Action<ViewModel> ProcessResultAction { get; set; }

        /// <summary>
        /// The three collections stay private and mutable; callers only see the read-only wrappers
        /// created in the constructor, and changes go through AddChild, CopyFromViewDataCollection
        /// and the CreateItem/Remove methods.
        /// </summary>
        readonly ViewModelCollection<ViewModel> _satisfiedRequirements = new ViewModelCollection<ViewModel>();

        readonly ViewModelCollection<ViewModel> _attachments = new ViewModelCollection<ViewModel>();
        readonly ViewModelCollection<FileReferencedByElementViewModel> _fileReferencedBy = new ViewModelCollection<FileReferencedByElementViewModel>();

        /// <summary>
        /// Wraps each collection once, so the public properties keep the same instances for the
        /// object's lifetime and reflect later changes, and registers each collection with
        /// ObserveChildren.
        /// </summary>
        public FileProductDialogViewModel()
        {
            FileReferencedBy = new ReadOnlyObservableCollection<FileReferencedByElementViewModel>(_fileReferencedBy);
            SatisfiedRequirements = new ReadOnlyObservableCollection<ViewModel>(_satisfiedRequirements);
            Attachments = new ReadOnlyObservableCollection<ViewModel>(_attachments);

            ObserveChildren(_fileReferencedBy);
            ObserveChildren(_satisfiedRequirements);
            ObserveChildren(_attachments);
        }

        /// <summary>
        /// Setter pattern used by most properties: assign only when the value differs, then run
        /// Validate for all properties before FirePropertyChanged, so a listener reacting to the
        /// notification already sees the updated validation errors.
        /// </summary>
        public DateTime FileCreationDate
        {
            get => _fileCreationDate;
            set
            {
                if (_fileCreationDate != value)
                {
                    _fileCreationDate = value;
                    Validate();
                    FirePropertyChanged("FileCreationDate");
                }
            }
        }

        public DateTime FileModificationDate
        {
            get { return _fileModificationDate; }
            set
            {
                if (_fileModificationDate != value)
                {
                    _fileModificationDate = value;
                    Validate();
                    FirePropertyChanged("FileModificationDate");
                }
            }
        }

        public DateTime FileAccessDate
        {
            get { return _fileAccessDate; }
            set
            {
                if (_fileAccessDate != value)
                {
                    _fileAccessDate = value;
                    Validate();
                    FirePropertyChanged("FileAccessDate");
                }
            }
        }

        public long FileSizeInBytes
        {
            get { return _fileSizeInBytes; }
            set
            {
                if (_fileSizeInBytes != value)
                {
                    _fileSizeInBytes = value;
                    Validate();
                    FirePropertyChanged("FileSizeInBytes");
                }
            }
        }

        public long FileAttributes
        {
            get { return _fileAttributes; }
            set
            {
                if (_fileAttributes != value)
                {
                    _fileAttributes = value;
                    Validate();
                    FirePropertyChanged("FileAttributes");
                }
            }
        }

        /// <summary>
        /// Checkout details have internal setters that skip Validate; they are filled from view
        /// data in CopyFromViewData but CopyToViewData does not write them back.
        /// </summary>
        public string CheckOutPath
        {
            get { return _checkOutPath; }
            internal set
            {
                if (_checkOutPath != value)
                {
                    _checkOutPath = value;
                    FirePropertyChanged("CheckOutPath");
                }
            }
        }

        public DateTime? CheckOutDate
        {
            get { return _checkOutDate; }
            internal set
            {
                if (_checkOutDate != value)
                {
                    _checkOutDate = value;
                    FirePropertyChanged("CheckOutDate");
                }
            }
        }

        public string CheckOutComputer
        {
            get { return _checkOutComputer; }
            internal set
            {
                if (_checkOutComputer != value)
                {
                    _checkOutComputer = value;
                    FirePropertyChanged("CheckOutComputer");
                }
            }
        }

        public string Checksum
        {
            get { return _checksum; }
            set
            {
                if (_checksum != value)
                {
                    _checksum = value;
                    Validate();
                    FirePropertyChanged("Checksum");
                }
            }
        }

        /// <summary>
        /// Switching this flag changes whether ValidateCurrentUserWorkingFolderPath checks the path
        /// at all, which is why the setter reruns the whole Validate pass rather than only this
        /// property's check.
        /// </summary>
        public bool IsRelativeWorkingFolderPath
        {
            get { return _isRelativeWorkingFolderPath; }
            set
            {
                if (_isRelativeWorkingFolderPath != value)
                {
                    _isRelativeWorkingFolderPath = value;
                    Validate();
                    FirePropertyChanged("IsRelativeWorkingFolderPath");
                }
            }
        }

        public string DefaultWorkingFolderPath
        {
            get { return _defaultWorkingFolderPath; }
            set
            {
                if (_defaultWorkingFolderPath != value)
                {
                    _defaultWorkingFolderPath = value;
                    Validate();
                    FirePropertyChanged("DefaultWorkingFolderPath");
                }
            }
        }

        public string CurrentUserWorkingFolderPath
        {
            get { return _currentUserWorkingFolderPath; }
            set
            {
                if (_currentUserWorkingFolderPath != value)
                {
                    _currentUserWorkingFolderPath = value;
                    Validate();
                    FirePropertyChanged("CurrentUserWorkingFolderPath");
                }
            }
        }

        /// <summary>
        /// Checked on disk by ValidateLocalFilePath while Version is not positive, and also read by
        /// CopyFromViewData to decide IsStopSavingDialogSettings; it is not written back by
        /// CopyToViewData.
        /// </summary>
        public string LocalFilePath
        {
            get { return _localFilePath; }
            set
            {
                if (_localFilePath != value)
                {
                    _localFilePath = value;
                    Validate();
                    FirePropertyChanged("LocalFilePath");
                }
            }
        }

        /// <summary>
        /// Compares by reference, so a different instance with equal content still counts as a
        /// change; a non-null new element gets this view model as its parent, and null is accepted
        /// without a parent call.
        /// </summary>
        public ElementStateViewModel Element
        {
            get { return _element; }
            set
            {
                if (!ReferenceEquals(_element, value))
                {
                    _element = value;
                    _element?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }

        /// <summary>
        /// Runs every per-property check in a fixed order, each recording an error or null under
        /// its property name. Because nearly every setter calls this, each edit re-checks all
        /// properties, so CopyFromViewData runs this pass many times while properties are still
        /// only partly assigned; the last pass reflects the final state.
        /// </summary>
        protected override void Validate()
        {
            ValidateFileCreationDate();
            ValidateFileModificationDate();
            ValidateFileAccessDate();
            ValidateFileSizeInBytes();
            ValidateFileAttributes();
            ValidateCheckOutPath();
            ValidateCheckOutDate();
            ValidateCheckOutComputer();
            ValidateChecksum();
            ValidateIsRelativeWorkingFolderPath();
            ValidateDefaultWorkingFolderPath();
            ValidateCurrentUserWorkingFolderPath();
            ValidateLocalFilePath();
            ValidateElement();

            ValidateIsReadOnly();
            ValidateElementLockId();
            ValidateLockedByUserId();
            ValidateLockedByUserFullName();
            ValidateSatisfiedRequirements();
            ValidateFileDescription();
            ValidateName();
            ValidateTabPositionSettings();
            ValidateAttachments();
            ValidateElementVariation();
            ValidateIsContextOrganization();
            ValidateCheckOutUserFullName();
            ValidateCheckOutUserId();
            ValidateMaxFileSize();
            ValidateProcessResultAction();
            ValidateFileReferencedBy();

            ValidateDialogSettings();
            ValidateIsStopSavingDialogSettings();
            ValidateIsContextProject();
            ValidateElementDialogHistoryView();
        }

        /// <summary>
        /// Records null, so FileCreationDate never carries an error from this class; the same holds
        /// for each check below that only declares a null error and passes it on.
        /// </summary>
        private void ValidateFileCreationDate()
        {
            string validationError = null;

            SetValidationError("FileCreationDate", validationError);
        }

        private void ValidateFileModificationDate()
        {
            string validationError = null;

            SetValidationError("FileModificationDate", validationError);
        }

        private void ValidateFileAccessDate()
        {
            string validationError = null;

            SetValidationError("FileAccessDate", validationError);
        }

        private void ValidateFileSizeInBytes()
        {
            string validationError = null;

            SetValidationError("FileSizeInBytes", validationError);
        }

        private void ValidateFileAttributes()
        {
            string validationError = null;

            SetValidationError("FileAttributes", validationError);
        }

        private void ValidateCheckOutPath()
        {
            string validationError = null;

            SetValidationError("CheckOutPath", validationError);
        }

        private void ValidateCheckOutDate()
        {
            string validationError = null;

            SetValidationError("CheckOutDate", validationError);
        }

        private void ValidateCheckOutComputer()
        {
            string validationError = null;

            SetValidationError("CheckOutComputer", validationError);
        }

        private void ValidateChecksum()
        {
            string validationError = null;

            SetValidationError("Checksum", validationError);
        }

        private void ValidateIsRelativeWorkingFolderPath()
        {
            string validationError = null;

            SetValidationError("IsRelativeWorkingFolderPath", validationError);
        }

        private void ValidateDefaultWorkingFolderPath()
        {
            string validationError = null;

            SetValidationError("DefaultWorkingFolderPath", validationError);
        }

        /// <summary>
        /// Checks the working folder only when it is absolute (not relative) and the EntityId is of
        /// kind Entity; otherwise the error is cleared. Path.GetFullPath throws for paths it cannot
        /// resolve, including null or empty input, and the exception message becomes the error
        /// text. Example: relative mode with any path gives null; absolute mode with an empty path
        /// on an Entity id gives the exception's message.
        /// </summary>
        private void ValidateCurrentUserWorkingFolderPath()
        {
            string validationError = null;
            if (!IsRelativeWorkingFolderPath)
            {
                try
                {
                    // The result of GetFullPath is discarded; the call is made only to see whether
                    // it throws.
                    if (EntityId != null && EntityId.EntityIdKind == EntityIdKind.Entity)
                    {
                        Path.GetFullPath(_currentUserWorkingFolderPath);
                    }
                }
                catch (Exception ex)
                {
                    validationError = ex.Message;
                }
            }

            SetValidationError("CurrentUserWorkingFolderPath", validationError);
        }

        /// <summary>
        /// Applies only while Version is zero or negative; once Version is positive the path is not
        /// checked and the error is null. An empty path and a path with no file behind it get
        /// different localized messages.
        /// </summary>
        private void ValidateLocalFilePath()
        {
            string validationError = null;

            if (Version <= 0L)
            {
                if (string.IsNullOrEmpty(_localFilePath))
                {
                    validationError = LocalizationService.Localize("GenericDialog_Validation_FilePathIsEmpty");
                }
                else if (!File.Exists(_localFilePath))
                {
                    validationError = LocalizationService.Localize("GenericDialog_Validation_FileNotFound");
                }
            }

            SetValidationError("LocalFilePath", validationError);
        }

        private void ValidateElement()
        {
            string validationError = null;

            SetValidationError("Element", validationError);
        }

        /// <summary>
        /// Appends the single children and then the collection items in a fixed order: element,
        /// variation, referencing elements, dialog settings, history, satisfied requirements,
        /// attachments. The single children are added even when they are null.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.Add(_element);

            result.Add(_elementVariation);
            result.AddRange(_fileReferencedBy);
            result.Add(_dialogSettings);
            result.Add(_elementDialogHistoryView);

            result.AddRange(_satisfiedRequirements);
            result.AddRange(_attachments);
            return result;
        }

        /// <summary>
        /// Routes an incoming child by property name to its field or collection, casting it to the
        /// expected type, so a child of the wrong type throws InvalidCastException. Unknown names
        /// go to the base implementation. In every branch the child gets this view model as its
        /// parent afterwards.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                _element = (ElementStateViewModel)childViewModel;
            }
            else if (propertyName == "ElementVariation")
            {
                _elementVariation = (ElementVariationViewModel)childViewModel;
            }
            else if (propertyName == "FileReferencedBy")
            {
                _fileReferencedBy.Add((FileReferencedByElementViewModel)childViewModel);
            }
            else if (propertyName == "DialogSettings")
            {
                _dialogSettings = (DialogSettingsViewModel)childViewModel;
            }
            else if (propertyName == "ElementDialogHistoryView")
            {
                _elementDialogHistoryView = (ElementDialogHistoryViewModel)childViewModel;
            }
            else if (propertyName == "SatisfiedRequirements")
            {
                _satisfiedRequirements.Add(childViewModel);
            }
            else if (propertyName == "Attachments")
            {
                _attachments.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Order matters here: plain values and lock ids are set first, then child view models, and
        /// only then the derived state, because IsReadOnly reads LockedByUserId and EntityId, and
        /// IsStopSavingDialogSettings reads LocalFilePath, all of which must already hold the new
        /// values.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            FileProductDialogViewData vd = (FileProductDialogViewData)viewData;

            FileCreationDate = vd.FileCreationDate;
            FileModificationDate = vd.FileModificationDate;
            FileAccessDate = vd.FileAccessDate;
            FileSizeInBytes = vd.FileSizeInBytes;
            FileAttributes = vd.FileAttributes;
            CheckOutPath = vd.CheckOutPath;
            CheckOutDate = vd.CheckOutDate;
            CheckOutComputer = vd.CheckOutComputer;
            Checksum = vd.Checksum;
            IsRelativeWorkingFolderPath = vd.IsRelativeWorkingFolderPath;
            DefaultWorkingFolderPath = vd.DefaultWorkingFolderPath;
            CurrentUserWorkingFolderPath = vd.CurrentUserWorkingFolderPath;
            LocalFilePath = vd.LocalFilePath;
            ElementLockId = vd.ElementLockId;
            LockedByUserId = vd.LockedByUserId;
            LockedByUserFullName = vd.LockedByUserFullName;
            FileDescription = vd.FileDescription;
            Name = vd.Name;
            TabPositionSettings = vd.TabPositionSettings;
            CheckOutUserFullName = vd.CheckOutUserFullName;
            CheckOutUserId = vd.CheckOutUserId;
            MaxFileSize = vd.MaxFileSize;
            // GetOrCreate is given this view model and the child view data; null view data clears
            // the child instead of creating one.
            Element = vd.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, vd.Element) : null;
            ElementVariation = vd.ElementVariation != null ? ViewModelFactory.GetOrCreate<ElementVariationViewModel>(this, vd.ElementVariation) : null;

            // Collections are synchronised through CopyFromViewDataCollection rather than their
            // public wrappers, which are read-only.
            _fileReferencedBy.CopyFromViewDataCollection(this, vd.FileReferencedBy);
            DialogSettings = vd.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, vd.DialogSettings) : null;
            ElementDialogHistoryView = vd.ElementDialogHistoryView != null ? ViewModelFactory.GetOrCreate<ElementDialogHistoryViewModel>(this, vd.ElementDialogHistoryView) : null;
            _satisfiedRequirements.CopyFromViewDataCollection(this, vd.SatisfiedRequirements);
            _attachments.CopyFromViewDataCollection(this, vd.Attachments);

            // && binds tighter than ||, so this reads as (locked and not by the current user) or
            // (EntityId is a revision). Example: locked by another user gives true; locked by the
            // current user on a plain entity gives false; an unlocked revision gives true.
            IsReadOnly = IsLocked && !IsLockedByCurrentUser || EntityId != null && EntityId.EntityIdKind == EntityIdKind.EntityRevision;

            // Rebuilt on each copy from view data so the base list is current; the two context
            // flags are added because SetFileProductContextInfo sets them on the next step and
            // those writes should not mark the dialog dirty.
            _additionalIgnoredProperties = InitAdditionalIgnoredProperties();

            // Runs after EntityId is available and after the ignored list above exists, so the
            // flag writes it makes are already excluded from the dirty flag.
            SetFileProductContextInfo();

            // True only when there is no local path and Version is exactly zero; a negative
            // Version leaves it false even with an empty path.
            IsStopSavingDialogSettings = string.IsNullOrEmpty(LocalFilePath) && Version == 0L;
        }

        /// <summary>
        /// Writes back only the file metadata, name, description, checkout user, child view data,
        /// tab settings and working folder settings; lock ids, checkout path, date and computer,
        /// LocalFilePath, DefaultWorkingFolderPath, MaxFileSize and the collections are left
        /// untouched on the view data. A null child yields null view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            FileProductDialogViewData vd = (FileProductDialogViewData)viewData;
            vd.FileCreationDate = FileCreationDate;
            vd.FileModificationDate = FileModificationDate;
            vd.FileAccessDate = FileAccessDate;
            vd.FileSizeInBytes = FileSizeInBytes;
            vd.FileAttributes = FileAttributes;
            vd.Checksum = Checksum;
            vd.FileDescription = FileDescription;
            vd.Name = Name;
            vd.CheckOutUserId = CheckOutUserId;
            vd.Element = Element?.GetViewData<ElementStateViewData>();
            vd.ElementVariation = ElementVariation?.GetViewData<ElementVariationViewData>();
            vd.DialogSettings = DialogSettings?.GetViewData<DialogSettingsViewData>();
            vd.TabPositionSettings = TabPositionSettings;
            vd.CurrentUserWorkingFolderPath = CurrentUserWorkingFolderPath;
            vd.IsRelativeWorkingFolderPath = IsRelativeWorkingFolderPath;
        }

        /// <summary>
        /// Yields, lazily and in this order, each of the four ids that is not null; ids are not
        /// de-duplicated, so the same user as lock holder and checkout user is yielded twice.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ElementLockId != null)
            {
                yield return ElementLockId;
            }

            if (LockedByUserId != null)
            {
                yield return LockedByUserId;
            }

            if (CheckOutUserId != null)
            {
                yield return CheckOutUserId;
            }
        }

        /// <summary>
        /// Has no Validate call; CopyFromViewData derives it, and a caller can still override it
        /// through the public setter.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string validationError = null;

            SetValidationError("IsReadOnly", validationError);
        }

        /// <summary>
        /// Always stores and validates, but notifies only when the id changes without regard to its
        /// version: null to non-null notifies, while the same id with a new version is stored
        /// silently.
        /// </summary>
        public EntityId ElementLockId
        {
            get { return _elementLockId; }
            set
            {
                var oldValue = _elementLockId;
                _elementLockId = value;
                Validate();
                if ((oldValue == null && _elementLockId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementLockId)))
                {
                    FirePropertyChanged("ElementLockId");
                }
            }
        }

        /// <summary>
        /// Same rule as ElementLockId; IsLocked and IsLockedByCurrentUser are computed from this
        /// value and have no change notification of their own.
        /// </summary>
        public EntityId LockedByUserId
        {
            get { return _lockedByUserId; }
            set
            {
                var oldValue = _lockedByUserId;
                _lockedByUserId = value;
                Validate();
                if ((oldValue == null && _lockedByUserId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_lockedByUserId)))
                {
                    FirePropertyChanged("LockedByUserId");
                }
            }
        }

        private void ValidateElementLockId()
        {
            string validationError = null;

            SetValidationError("ElementLockId", validationError);
        }

        private void ValidateLockedByUserId()
        {
            string validationError = null;

            SetValidationError("LockedByUserId", validationError);
        }

        public string LockedByUserFullName
        {
            get { return _lockedByUserFullName; }
            set
            {
                if (_lockedByUserFullName != value)
                {
                    _lockedByUserFullName = value;
                    Validate();
                    FirePropertyChanged("LockedByUserFullName");
                }
            }
        }

        private void ValidateLockedByUserFullName()
        {
            string validationError = null;

            SetValidationError("LockedByUserFullName", validationError);
        }

        /// <summary>
        /// Derived on each read from LockedByUserId; a lock with no user id counts as unlocked.
        /// </summary>
        public bool IsLocked
        {
            get { return LockedByUserId != null; }
        }

        /// <summary>
        /// Compares ignoring version against the database user of the current session; the session
        /// info is cast to ObjectifSessionInfo, so a session of another type throws
        /// InvalidCastException.
        /// </summary>
        public bool IsLockedByCurrentUser
        {
            get
            {
                return LockedByUserId != null &&
                       LockedByUserId.EqualsIgnoreVersion(((ObjectifSessionInfo)ViewModelService.Instance.SessionInfo).DatabaseUserEntityId);
            }
        }

        public ReadOnlyObservableCollection<ViewModel> SatisfiedRequirements { get; private set; }

        private void ValidateSatisfiedRequirements()
        {
            string validationError = null;

            SetValidationError("SatisfiedRequirements", validationError);
        }

        private void ValidateFileDescription()
        {
            string validationError = null;

            SetValidationError("FileDescription", validationError);
        }

        /// <summary>
        /// Rejects null or empty names, then any name containing a character that
        /// Path.GetInvalidFileNameChars lists for the running platform. Example: "report.txt"
        /// passes, "a/b.txt" fails because the slash is invalid on every platform; the name is
        /// inserted into the message through string.Format.
        /// </summary>
        private void ValidateName()
        {
            string validationError = null;

            if (string.IsNullOrEmpty(_name))
            {
                validationError = LocalizationService.Localize("FileProductValidationExtension_NameIsNullOrEmpty");
            }
            else if (_name.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
            {
                validationError = string.Format(LocalizationService.Localize("CoreComponent_Validation_NameContainsInvalidCharacters"), _name);
            }

            SetValidationError("Name", validationError);
        }

        public string FileDescription
        {
            get { return _fileDescription; }
            set
            {
                if (_fileDescription != value)
                {
                    _fileDescription = value;
                    Validate();
                    FirePropertyChanged("FileDescription");
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                if (_tabPositionSettings != value)
                {
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string validationError = null;

            SetValidationError("TabPositionSettings", validationError);
        }

        public ReadOnlyObservableCollection<ViewModel> Attachments { get; private set; }

        private void ValidateAttachments()
        {
            string validationError = null;

            SetValidationError("Attachments", validationError);
        }

        public ElementVariationViewModel ElementVariation
        {
            get { return _elementVariation; }
            set
            {
                if (!ReferenceEquals(_elementVariation, value))
                {
                    _elementVariation = value;
                    _elementVariation?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("ElementVariation");
                }
            }
        }

        private void ValidateElementVariation()
        {
            string validationError = null;

            SetValidationError("ElementVariation", validationError);
        }

        /// <summary>
        /// Null until CopyFromViewData has run at least once.
        /// </summary>
        protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag => _additionalIgnoredProperties;

        /// <summary>
        /// The two context flag names come first, followed by the base class entries; duplicates
        /// are kept, and Concat throws ArgumentNullException if the base property returns null.
        /// </summary>
        private string[] InitAdditionalIgnoredProperties()
        {
            return new[] { "IsContextOrganization", "IsContextProject" }
                .Concat(base.AdditionalIgnoredPropertiesForSettingDirtyFlag)
                .ToArray();
        }

        /// <summary>
        /// Is not visible in the UI, used to restrict Impact and Plans buttons visibility
        /// True for product view from Organization AllProducts view
        /// </summary>
        public bool IsContextOrganization
        {
            get { return _isContextOrganization; }
            set
            {
                if (_isContextOrganization != value)
                {
                    _isContextOrganization = value;
                    FirePropertyChanged("IsContextOrganization");
                }
            }
        }

        private void ValidateIsContextOrganization()
        {
            string validationError = null;

            SetValidationError("IsContextOrganization", validationError);
        }

        /// <summary>
        /// Internal like the other checkout details and without Validate, yet CheckOutUserId below
        /// has a public validating setter and is written back to view data.
        /// </summary>
        public string CheckOutUserFullName
        {
            get { return _checkOutUserFullName; }
            internal set
            {
                if (_checkOutUserFullName != value)
                {
                    _checkOutUserFullName = value;
                    FirePropertyChanged("CheckOutUserFullName");
                }
            }
        }

        /// <summary>
        /// Follows the same version-insensitive notification rule as ElementLockId and
        /// LockedByUserId.
        /// </summary>
        public EntityId CheckOutUserId
        {
            get { return _checkOutUserId; }
            set
            {
                var oldValue = _checkOutUserId;
                _checkOutUserId = value;
                Validate();
                if ((oldValue == null && _checkOutUserId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_checkOutUserId)))
                {
                    FirePropertyChanged("CheckOutUserId");
                }
            }
        }

        private void ValidateCheckOutUserFullName()
        {
            string validationError = null;

            SetValidationError("CheckOutUserFullName", validationError);
        }

        private void ValidateCheckOutUserId()
        {
            string validationError = null;

            SetValidationError("CheckOutUserId", validationError);
        }

        public double? MaxFileSize
        {
            get { return _maxFileSize; }
            set
            {
                if (_maxFileSize != value)
                {
                    _maxFileSize = value;
                    Validate();
                    FirePropertyChanged("MaxFileSize");
                }
            }
        }

        private void ValidateMaxFileSize()
        {
            string validationError = null;

            SetValidationError("MaxFileSize", validationError);
        }

        private void ValidateProcessResultAction()
        {
            string validationError = null;

            SetValidationError("ProcessResultAction", validationError);
        }

        public ReadOnlyObservableCollection<FileReferencedByElementViewModel> FileReferencedBy { get; private set; }

        private void ValidateFileReferencedBy()
        {
            string validationError = null;

            SetValidationError("FileReferencedBy", validationError);
        }

        /// <summary>
        /// With localInitialization the item is created here and initialised with this EntityId and
        /// this parent; otherwise ViewModelService initialises it. Either way it is added through
        /// the collection overload that takes this view model as owner, and the same instance is
        /// returned.
        /// </summary>
        public FileReferencedByElementViewModel CreateItemInFileReferencedBy(bool localInitialization)
        {
            FileReferencedByElementViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new FileReferencedByElementViewModel();
                viewModel.InitNew(this.EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<FileReferencedByElementViewModel>(this);
            }

            _fileReferencedBy.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Only removes from the backing collection; no Validate pass runs.
        /// </summary>
        public void RemoveItemFromFileReferencedBy(FileReferencedByElementViewModel item)
        {
            _fileReferencedBy.Remove(item);
        }

        /// <summary>
        /// Same reference-comparison and parenting rule as Element; GetCustomWidth and
        /// GetCustomHeight read the backing field directly.
        /// </summary>
        public DialogSettingsViewModel DialogSettings
        {
            get { return _dialogSettings; }
            set
            {
                if (!ReferenceEquals(_dialogSettings, value))
                {
                    _dialogSettings = value;
                    _dialogSettings?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("DialogSettings");
                }
            }
        }

        private void ValidateDialogSettings()
        {
            string validationError = null;

            SetValidationError("DialogSettings", validationError);
        }

        /// <summary>
        /// Returns custom width defined by user for the dialog if custom width is defined
        /// </summary>
        public long GetCustomWidth()
        {
            // Yields 0 when DialogSettings is null.
            return _dialogSettings?.Width ?? 0;
        }

        /// <summary>
        /// Returns custom height defined by user for the dialog if custom height is defined
        /// </summary>
        public long GetCustomHeight()
        {
            // Yields 0 when DialogSettings is null.
            return _dialogSettings?.Height ?? 0;
        }

        /// <summary>
        /// True for dialog for new file product
        /// in this case we do not want to save settings of such dialog
        /// because they've been already saved during file creation (the dialog for new product is second step of file creation)
        /// </summary>
        public bool IsStopSavingDialogSettings
        {
            get { return _isStopSavingDialogSettings; }
            set
            {
                if (_isStopSavingDialogSettings != value)
                {
                    _isStopSavingDialogSettings = value;
                    FirePropertyChanged("IsStopSavingDialogSettings");
                }
            }
        }

        private void ValidateIsStopSavingDialogSettings()
        {
            string validationError = null;

            SetValidationError("IsStopSavingDialogSettings", validationError);
        }

        /// <summary>
        /// Is not visible in the UI, used to restrict some product buttons visibility
        /// True for product view from Item Revisions View in project
        /// </summary>
        public bool IsContextProject
        {
            get { return _isContextProject; }
            set
            {
                if (_isContextProject != value)
                {
                    _isContextProject = value;
                    FirePropertyChanged("IsContextProject");
                }
            }
        }

        /// <summary>
        /// Uses EntityId, falling back to OwnerEntityId when it is null, so a product without an id
        /// takes its context from its owner. At most one of the two flags ends up true: Project
        /// sets IsContextProject, Organization sets IsContextOrganization, and no id or any other
        /// kind clears both.
        /// </summary>
        private void SetFileProductContextInfo()
        {
            var contextEntityId = EntityId ?? OwnerEntityId;
            if (contextEntityId == null)
            {
                IsContextOrganization = false;
                IsContextProject = false;
                return;
            }

            switch (contextEntityId.ContextKind)
            {
                case ContextKind.Project:
                    IsContextOrganization = false;
                    IsContextProject = true;
                    break;
                case ContextKind.Organization:
                    IsContextOrganization = true;
                    IsContextProject = false;
                    break;
                // Any other ContextKind clears both flags, so values left from an earlier copy do
                // not survive.
                default:
                    IsContextOrganization = false;
                    IsContextProject = false;
                    break;
            }
        }

        private void ValidateIsContextProject()
        {
            string validationError = null;

            SetValidationError("IsContextProject", validationError);
        }

        public ElementDialogHistoryViewModel ElementDialogHistoryView
        {
            get { return _elementDialogHistoryView; }
            // Private, so only CopyFromViewData replaces the history child through this setter;
            // AddChild sets the field directly.
            private set
            {
                if (!ReferenceEquals(_elementDialogHistoryView, value))
                {
                    _elementDialogHistoryView = value;
                    _elementDialogHistoryView?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("ElementDialogHistoryView");
                }
            }
        }

        private void ValidateElementDialogHistoryView()
        {
            string validationError = null;

            SetValidationError("ElementDialogHistoryView", validationError);
        }
    }
}
