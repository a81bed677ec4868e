using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    /// <summary>
    /// Main view model for the ReqIF import wizard.
    /// </summary>
    [ViewModel(typeof(ReqIfImportDialogMappingViewData))]
    public class ReqIfImportDialogMappingViewModel : ValidatingViewModel
    {
        private string _newMappingName;
        private EntityId _selectedMappingId = null;
        private bool _createNewMapping;
        private string _filePath;
        private bool _isImportInProgress = false;
        private bool _isImportFinished = false;

        private string _operationStatus;

        /// <summary>
        /// Gets or sets the import log containing operation results, warnings, and errors.
        /// </summary>
        public ImportLogDialogModel ImportLog
        {
            // HasImportLog is derived from this field, so the setter raises change notifications
            // for both names; a binding to HasImportLog would not refresh otherwise.
            get { return _importLog; }
            set
            {
                // No equality check here, unlike most setters: assigning the same log again still
                // raises both notifications.
                _importLog = value;
                FirePropertyChanged("ImportLog");
                FirePropertyChanged("HasImportLog");
            }
        }
        private ImportLogDialogModel _importLog;

        /// <summary>
        /// Gets whether there is an import log available to display.
        /// </summary>
        public bool HasImportLog
        {
            // True for any non-null log, even one with no entries.
            get { return _importLog != null; }
        }

        /// <summary>
        /// Gets or sets the final operation status message.
        /// </summary>
        public string OperationStatus
        {
            get { return _operationStatus; }
            // The status text is independent of the outcome flags below; nothing here keeps them
            // consistent with each other.
            set
            {
                _operationStatus = value;
                FirePropertyChanged("OperationStatus");
            }
        }

        private bool _operationSucceeded;

        /// <summary>
        /// Gets or sets whether the operation succeeded.
        /// </summary>
        public bool OperationSucceeded
        {
            // OperationSucceeded, OperationCanceled and OperationFailed are separate flags.
            // Nothing here makes them mutually exclusive, so callers must set and clear them
            // together.
            get { return _operationSucceeded; }
            set
            {
                _operationSucceeded = value;
                FirePropertyChanged("OperationSucceeded");
            }
        }

        private bool _operationCanceled;

        /// <summary>
        /// Gets or sets whether the operation was canceled.
        /// </summary>
        public bool OperationCanceled
        {
            get { return _operationCanceled; }
            set
            {
                _operationCanceled = value;
                FirePropertyChanged("OperationCanceled");
            }
        }

        private bool _operationFailed;

        /// <summary>
        /// Gets or sets whether the operation failed.
        /// </summary>
        public bool OperationFailed
        {
            get { return _operationFailed; }
            set
            {
                _operationFailed = value;
                FirePropertyChanged("OperationFailed");
            }
        }

        /// <summary>
        /// Gets or sets the name for the new mapping when creating one.
        /// </summary>
        public string NewMappingName
        {
            get { return _newMappingName; }
            set
            {
                // Raises a notification and revalidates only when the value differs by ordinal
                // string equality.
                if (_newMappingName != value)
                {
                    string oldValue = _newMappingName;
                    _newMappingName = value;
                    Validate();
                    FirePropertyChanged("NewMappingName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the entity ID of the selected existing mapping.
        /// </summary>
        public EntityId SelectedMappingId
        {
            get { return _selectedMappingId; }
            set
            {
                EntityId oldValue = _selectedMappingId;
                _selectedMappingId = value;
                // Validation runs before the change notification, so handlers reacting to
                // SelectedMappingId see validation errors that are already current.
                Validate();
                // Notifies only on a real identity change. Null to non-null notifies, null to null
                // does not, and ids that differ only in version are treated as equal. The field is
                // still overwritten in that last case, so the stored version changes without any
                // notification.
                if ((oldValue == null && _selectedMappingId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_selectedMappingId)))
                {
                    FirePropertyChanged("SelectedMappingId");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to create a new mapping or use an existing one.
        /// </summary>
        public bool CreateNewMapping
        {
            get { return _createNewMapping; }
            set
            {
                if (_createNewMapping != value)
                {
                    bool oldValue = _createNewMapping;
                    _createNewMapping = value;
                    Validate();
                    FirePropertyChanged("CreateNewMapping");
                }
            }
        }

        /// <summary>
        /// Gets or sets the path to the input ReqIF file.
        /// </summary>
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                if (_filePath != value)
                {
                    string oldValue = _filePath;
                    _filePath = value;
                    
                    // Track the last directory where the user selected a file
                    LastDirectory = !string.IsNullOrEmpty(value) ? System.IO.Path.GetDirectoryName(value) : string.Empty;
                    
                    Validate();
                    FirePropertyChanged("FilePath");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the import operation is in progress.
        /// </summary>
        public bool IsImportInProgress
        {
            get { return _isImportInProgress; }
            set
            {
                if (_isImportInProgress != value)
                {
                    bool oldValue = _isImportInProgress;
                    _isImportInProgress = value;
                    Validate();
                    FirePropertyChanged("IsImportInProgress");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the import operation has finished.
        /// </summary>
        public bool IsImportFinished
        {
            get { return _isImportFinished; }
            set
            {
                if (_isImportFinished != value)
                {
                    bool oldValue = _isImportFinished;
                    _isImportFinished = value;
                    Validate();
                    FirePropertyChanged("IsImportFinished");
                }
            }
        }

        /// <summary>
        /// Validates the view model.
        /// </summary>
        protected override void Validate()
        {
            // Every setter calls this, so each property change re-runs the whole list. Each method
            // writes the error for its own property name, so the order only matters if a later
            // check comes to depend on an earlier one.
            ValidateNewMappingName();
            ValidateSelectedMappingId();
            ValidateCreateNewMapping();
            ValidateFilePath();
            ValidateIsImportInProgress();
            ValidateIsImportFinished();
            ValidateReqIfFileView();
            ValidateSpecTypeMappings();
            ValidateSpecificationStereoTypeViews();
            ValidateRelationshipStereoTypeViews();
            ValidateRequirementStereoTypeViews();
            ValidateSpecificationPropertyViews();
            ValidateRequirementPropertyViews();
            ValidateRelationshipPropertyViews();
            ValidateAvailableSpecTypeMappings();
            ValidateSpecificationMappingRows();
            ValidateRequirementMappingRows();
            ValidateRelationshipMappingRows();
            ValidateRelationGroupMappingRows();
            ValidateRelationGroupStereoTypeViews();
            ValidateRelationGroupPropertyViews();
            ValidateRequirementsPackageId();
            ValidateReqIfExchangePackageId();
            ValidateSpecificationsPackageId();
            ValidateRelationGroupsPackageId();
            ValidateOperationStatus();
            ValidateOperationSucceeded();
            ValidateOperationCanceled();
            ValidateOperationFailed();
            ValidateLastDirectory();
            ValidateStatemachinesPackageId();
            ValidateIsReqIfArchive();
            ValidateImportLog();
        }

        private void ValidateNewMappingName()
        {
            string error = null;

            SetValidationError("NewMappingName", error);
        }

        private void ValidateExistingMappingId()
        {
            string error = null;

            SetValidationError("ExistingMappingId", error);
        }

        private void ValidateCreateNewMapping()
        {
            string error = null;

            SetValidationError("CreateNewMapping", error);
        }

        private void ValidateFilePath()
        {
            string error = null;

            SetValidationError("FilePath", error);
        }

        private void ValidateIsImportInProgress()
        {
            string error = null;

            SetValidationError("IsImportInProgress", error);
        }

        private void ValidateIsImportFinished()
        {
            string error = null;

            SetValidationError("IsImportFinished", error);
        }
        /// <summary>
        /// Restores state from view data through the public setters, so each assignment validates
        /// and notifies as a user edit would.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var asViewData = (ReqIfImportDialogMappingViewData)viewData;
            NewMappingName = asViewData.NewMappingName;
            SelectedMappingId = asViewData.SelectedMappingId;
            CreateNewMapping = asViewData.CreateNewMapping;
            // FilePath is set before LastDirectory on purpose. The FilePath setter derives
            // LastDirectory from the path, and the next assignment then overwrites it with the
            // stored LastDirectory. Swapping the two lines would let the derived directory win.
            FilePath = asViewData.FilePath;
            IsImportInProgress = asViewData.IsImportInProgress;
            IsImportFinished = asViewData.IsImportFinished;
            RequirementsPackageId = asViewData.RequirementsPackageId;
            ReqIfExchangePackageId = asViewData.ReqIfExchangePackageId;
            SpecificationsPackageId = asViewData.SpecificationsPackageId;
            RelationGroupsPackageId = asViewData.RelationGroupsPackageId;
            LastDirectory = asViewData.LastDirectory;
            StatemachinesPackageId = asViewData.StatemachinesPackageId;
            IsReqIfArchive = asViewData.IsReqIfArchive;
            // Reuses an existing child view model for this view data when the factory has one. A
            // null file view clears the property instead of creating an empty child.
            ReqIfFileView = asViewData.ReqIfFileView != null ? ViewModelFactory.GetOrCreate<ReqIfFileViewModel>(this, asViewData.ReqIfFileView) : null;
            // Collections are filled through the backing fields, not the read-only wrappers. Their
            // changes still reach bindings because the wrappers built in the constructor observe
            // these same fields.
            _specTypeMappings.CopyFromViewDataCollection<SpecTypeMappingViewData>(this, asViewData.SpecTypeMappings);
            _specificationStereoTypeViews.CopyFromViewDataCollection<ReqIfStereoTypeViewData>(this, asViewData.SpecificationStereoTypeViews);
            _relationshipStereoTypeViews.CopyFromViewDataCollection<ReqIfStereoTypeViewData>(this, asViewData.RelationshipStereoTypeViews);
            _requirementStereoTypeViews.CopyFromViewDataCollection<ReqIfStereoTypeViewData>(this, asViewData.RequirementStereoTypeViews);
            _specificationPropertyViews.CopyFromViewDataCollection<ReqIfDomainElementPropertyViewData>(this, asViewData.SpecificationPropertyViews);
            _requirementPropertyViews.CopyFromViewDataCollection<ReqIfDomainElementPropertyViewData>(this, asViewData.RequirementPropertyViews);
            _relationshipPropertyViews.CopyFromViewDataCollection<ReqIfDomainElementPropertyViewData>(this, asViewData.RelationshipPropertyViews);
            _availableSpecTypeMappings.CopyFromViewDataCollection<SpecTypeMappingViewData>(this, asViewData.AvailableSpecTypeMappings);
            _specificationMappingRows.CopyFromViewDataCollection<SpecTypeMappingRowData>(this, asViewData.SpecificationMappingRows);
            _requirementMappingRows.CopyFromViewDataCollection<SpecTypeMappingRowData>(this, asViewData.RequirementMappingRows);
            _relationshipMappingRows.CopyFromViewDataCollection<SpecTypeMappingRowData>(this, asViewData.RelationshipMappingRows);
            _relationGroupMappingRows.CopyFromViewDataCollection<SpecTypeMappingRowData>(this, asViewData.RelationGroupMappingRows);
            _relationGroupStereoTypeViews.CopyFromViewDataCollection<ReqIfStereoTypeViewData>(this, asViewData.RelationGroupStereoTypeViews);
            _relationGroupPropertyViews.CopyFromViewDataCollection<ReqIfDomainElementPropertyViewData>(this, asViewData.RelationGroupPropertyViews);
        }
        /// <summary>
        /// Writes scalar values and the listed collections back into the view data. The view data
        /// instance passed in is updated in place.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var asViewData = (ReqIfImportDialogMappingViewData)viewData;
            asViewData.NewMappingName = NewMappingName;
            asViewData.SelectedMappingId = SelectedMappingId;
            asViewData.CreateNewMapping = CreateNewMapping;
            asViewData.FilePath = FilePath;
            asViewData.IsImportInProgress = IsImportInProgress;
            asViewData.IsImportFinished = IsImportFinished;
            asViewData.RequirementsPackageId = RequirementsPackageId;
            asViewData.ReqIfExchangePackageId = ReqIfExchangePackageId;
            asViewData.SpecificationsPackageId = SpecificationsPackageId;
            asViewData.RelationGroupsPackageId = RelationGroupsPackageId;
            asViewData.LastDirectory = LastDirectory;
            asViewData.StatemachinesPackageId = StatemachinesPackageId;
            asViewData.IsReqIfArchive = IsReqIfArchive;
            asViewData.SpecTypeMappings = _specTypeMappings.GetViewDataCollection<SpecTypeMappingViewData>();
            asViewData.AvailableSpecTypeMappings = _availableSpecTypeMappings.GetViewDataCollection<SpecTypeMappingViewData>();
            asViewData.SpecificationMappingRows = _specificationMappingRows.GetViewDataCollection<SpecTypeMappingRowData>();
            asViewData.RequirementMappingRows = _requirementMappingRows.GetViewDataCollection<SpecTypeMappingRowData>();
            asViewData.RelationshipMappingRows = _relationshipMappingRows.GetViewDataCollection<SpecTypeMappingRowData>();
            asViewData.RelationGroupMappingRows = _relationGroupMappingRows.GetViewDataCollection<SpecTypeMappingRowData>();
        }
        /// <summary>
        /// Gets the entity identifiers that should be observed for changes.
        /// </summary>
        /// <returns>The entity identifiers to observe.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields only the ids that are set, so a dialog with no mapping or packages chosen
            // observes just its own entity, or nothing at all.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (SelectedMappingId != null)
            {
                yield return SelectedMappingId;
            }
            if (RequirementsPackageId != null)
            {
                yield return RequirementsPackageId;
            }
            if (ReqIfExchangePackageId != null)
            {
                yield return ReqIfExchangePackageId;
            }
            if (SpecificationsPackageId != null)
            {
                yield return SpecificationsPackageId;
            }
            if (RelationGroupsPackageId != null)
            {
                yield return RelationGroupsPackageId;
            }
            if (StatemachinesPackageId != null)
            {
                yield return StatemachinesPackageId;
            }
        }
        /// <summary>
        /// The file view for the selected ReqIF file, containing preview information.
        /// </summary>
        public ReqIfFileViewModel ReqIfFileView
        {
            get { return _reqIfFileView; }
            set
            {
                // Reference comparison: assigning the same instance again does nothing, and the
                // parent is not reassigned.
                if (_reqIfFileView != value)
                {
                    _reqIfFileView = value;
                    if (_reqIfFileView != null)
                    {
                        // The parent link is made before validation and notification, so the child
                        // is attached by the time listeners react.
                        _reqIfFileView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("ReqIfFileView");
                }
            }
        }
        private ReqIfFileViewModel _reqIfFileView;

        private void ValidateReqIfFileView()
        {
            string error = null;
            SetValidationError("ReqIfFileView", error);
        }

        /// <summary>
        /// Order matters to any consumer that walks children by position. The file view comes
        /// first, followed by the collections in declaration order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {            
            var children = base.GetChildren();
            children.Add(_reqIfFileView);
            children.AddRange(_specTypeMappings);
            children.AddRange(_specificationStereoTypeViews);
            children.AddRange(_relationshipStereoTypeViews);
            children.AddRange(_requirementStereoTypeViews);
            children.AddRange(_specificationPropertyViews);
            children.AddRange(_requirementPropertyViews);
            children.AddRange(_relationshipPropertyViews);
            children.AddRange(_availableSpecTypeMappings);
            children.AddRange(_specificationMappingRows);
            children.AddRange(_requirementMappingRows);
            children.AddRange(_relationshipMappingRows);
            children.AddRange(_relationGroupMappingRows);
            children.AddRange(_relationGroupStereoTypeViews);
            children.AddRange(_relationGroupPropertyViews);
            return children;
        }

        /// <summary>
        /// Routes a child to its slot by property name; any name not listed here goes to the base
        /// class. The file view is stored in its field directly, bypassing the ReqIfFileView
        /// setter, so no validation or change notification happens here.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ReqIfFileView")
            {
                _reqIfFileView = (ReqIfFileViewModel)childViewModel;
            }
            else if (propertyName == "SpecTypeMappings")
            {
                _specTypeMappings.Add((SpecTypeMappingViewModel)childViewModel);
            }
            else if (propertyName == "SpecificationStereoTypeViews")
            {
                _specificationStereoTypeViews.Add((ReqIfStereoTypeViewModel)childViewModel);
            }
            else if (propertyName == "RelationshipStereoTypeViews")
            {
                _relationshipStereoTypeViews.Add((ReqIfStereoTypeViewModel)childViewModel);
            }
            else if (propertyName == "RequirementStereoTypeViews")
            {
                _requirementStereoTypeViews.Add((ReqIfStereoTypeViewModel)childViewModel);
            }
            else if (propertyName == "SpecificationPropertyViews")
            {
                _specificationPropertyViews.Add((ReqIfDomainElementPropertyViewModel)childViewModel);
            }
            else if (propertyName == "RequirementPropertyViews")
            {
                _requirementPropertyViews.Add((ReqIfDomainElementPropertyViewModel)childViewModel);
            }
            else if (propertyName == "RelationshipPropertyViews")
            {
                _relationshipPropertyViews.Add((ReqIfDomainElementPropertyViewModel)childViewModel);
            }
            else if (propertyName == "AvailableSpecTypeMappings")
            {
                _availableSpecTypeMappings.Add((SpecTypeMappingViewModel)childViewModel);
            }
            else if (propertyName == "SpecificationMappingRows")
            {
                _specificationMappingRows.Add((SpecTypeMappingRowModel)childViewModel);
            }
            else if (propertyName == "RequirementMappingRows")
            {
                _requirementMappingRows.Add((SpecTypeMappingRowModel)childViewModel);
            }
            else if (propertyName == "RelationshipMappingRows")
            {
                _relationshipMappingRows.Add((SpecTypeMappingRowModel)childViewModel);
            }
            else if (propertyName == "RelationGroupMappingRows")
            {
                _relationGroupMappingRows.Add((SpecTypeMappingRowModel)childViewModel);
            }
            else if (propertyName == "RelationGroupStereoTypeViews")
            {
                _relationGroupStereoTypeViews.Add((ReqIfStereoTypeViewModel)childViewModel);
            }
            else if (propertyName == "RelationGroupPropertyViews")
            {
                _relationGroupPropertyViews.Add((ReqIfDomainElementPropertyViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // This runs for every branch, including the base fallback, so every child added this
            // way ends up parented to this view model.
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// Gets the spec type mappings.
        /// </summary>
        public ReadOnlyObservableCollection<SpecTypeMappingViewModel> SpecTypeMappings { get; private set;}

        /// <summary>
        /// Creates an item in a collection <see cref="SpecTypeMappings"/>.
        /// </summary>
        /// <param name="localInitialization">Pass <see langword="true"/> if the view model's local defaults should be initialized.</param>
        /// <returns>A new created collection item.</returns>
        public SpecTypeMappingViewModel CreateItemInSpecTypeMappings(bool localInitialization = true)
        {
            // The other CreateItemIn methods follow this same pattern for their own collection and
            // item type.
            SpecTypeMappingViewModel newChild;
            // With local initialization, the item is built here and initialized with this view
            // model's EntityId and this as parent. Otherwise ViewModelService creates and
            // initializes it. In both cases the item is then appended to the backing collection.
            if (localInitialization)
            {
                newChild = new SpecTypeMappingViewModel();
                newChild.InitNew(EntityId, this);
            }
            else
            {
                newChild = ViewModelService.InitViewModel<SpecTypeMappingViewModel>(this, 0, null);
            }
            // Adding through the backing collection shows up in the read-only SpecTypeMappings
            // wrapper at once.
            _specTypeMappings.Add(this, newChild);
            return newChild;
        }

        /// <summary>
        /// Removes an item from the collection <see cref="SpecTypeMappings"/>.
        /// </summary>
        /// <param name="item">The removed item.</param>
        public void RemoveItemFromSpecTypeMappings(SpecTypeMappingViewModel item)
        {
            // Removes from the backing collection only; the read-only wrapper reflects the
            // removal.
            _specTypeMappings.Remove(item);
        }
        /// <summary>
        /// Gets the specification stereo type views for mapping.
        /// </summary>
        public ReadOnlyObservableCollection<ReqIfStereoTypeViewModel> SpecificationStereoTypeViews { get; private set;}

        /// <summary>
        /// Creates an item in a collection <see cref="SpecificationStereoTypeViews"/>.
        /// </summary>
        /// <param name="localInitialization">Pass <see langword="true"/> if the view model's local defaults should be initialized.</param>
        /// <returns>A new created collection item.</returns>
        public ReqIfStereoTypeViewModel CreateItemInSpecificationStereoTypeViews(bool localInitialization)
        {
            ReqIfStereoTypeViewModel newChild;
            if (localInitialization)
            {
                newChild = new ReqIfStereoTypeViewModel();
                newChild.InitNew(EntityId, this);
            }
            else
            {
                newChild = ViewModelService.InitViewModel<ReqIfStereoTypeViewModel>(this, 0, null);
            }
            _specificationStereoTypeViews.Add(this, newChild);
            return newChild;
        }

        /// <summary>
        /// Removes an item from the collection <see cref="SpecificationStereoTypeViews"/>.
        /// </summary>
        /// <param name="item">The removed item.</param>
        public void RemoveItemFromSpecificationStereoTypeViews(ReqIfStereoTypeViewModel item)
        {
            _specificationStereoTypeViews.Remove(item);
        }
        /// <summary>
        /// Gets the relationship stereo type views for mapping.
        /// </summary>
        public ReadOnlyObservableCollection<ReqIfStereoTypeViewModel> RelationshipStereoTypeViews { get; private set;}

        /// <summary>
        /// Creates an item in a collection <see cref="RelationshipStereoTypeViews"/>.
        /// </summary>
        /// <param name="localInitialization">Pass <see langword="true"/> if the view model's local defaults should be initialized.</param>
        /// <returns>A new created collection item.</returns>
        public ReqIfStereoTypeViewModel CreateItemInRelationshipStereoTypeViews(bool localInitialization)
        {
            ReqIfStereoTypeViewModel newChild;
            if (localInitialization)
            {
                newChild = new ReqIfStereoTypeViewModel();
                newChild.InitNew(EntityId, this);
            }
            else
            {
                newChild = ViewModelService.InitViewModel<ReqIfStereoTypeViewModel>(this, 0, null);
            }
            _relationshipStereoTypeViews.Add(this, newChild);
            return newChild;
        }

        /// <summary>
        /// Removes an item from the collection <see cref="RelationshipStereoTypeViews"/>.
        /// </summary>
        /// <param name="item">The removed item.</param>
        public void RemoveItemFromRelationshipStereoTypeViews(ReqIfStereoTypeViewModel item)
        {
            _relationshipStereoTypeViews.Remove(item);
        }
        /// <summary>
        /// Gets the requirement stereo type views for mapping.
        /// </summary>
        public ReadOnlyObservableCollection<ReqIfStereoTypeViewModel> RequirementStereoTypeViews { get; private set;}

        /// <summary>
        /// Creates an item in a collection <see cref="RequirementStereoTypeViews"/>.
        /// </summary>
        /// <param name="localInitialization">Pass <see langword="true"/> if the view model's local defaults should be initialized.</param>
        /// <returns>A new created collection item.</returns>
        public ReqIfStereoTypeViewModel CreateItemInRequirementStereoTypeViews(bool localInitialization)
        {
            ReqIfStereoTypeViewModel newChild;
            if (localInitialization)
            {
                newChild = new ReqIfStereoTypeViewModel();
                newChild.InitNew(EntityId, this);
            }
            else
            {
                newChild = ViewModelService.InitViewModel<ReqIfStereoTypeViewModel>(this, 0, null);
            }
            _requirementStereoTypeViews.Add(this, newChild);
            return newChild;
        }

        /// <summary>
        /// Removes an item from the collection <see cref="RequirementStereoTypeViews"/>.
        /// </summary>
        /// <param name="item">The removed item.</param>
        public void RemoveItemFromRequirementStereoTypeViews(ReqIfStereoTypeViewModel item)
        {
            _requirementStereoTypeViews.Remove(item);
        }
        /// <summary>
        /// Gets the specification properties for mapping.
        /// </summary>
        public ReadOnlyObservableCollection<ReqIfDomainElementPropertyViewModel> SpecificationPropertyViews { get; private set;}

        /// <summary>
        /// Creates an item in a collection <see cref="SpecificationPropertyViews"/>.
        /// </summary>
        /// <param name="localInitialization">Pass <see langword="true"/> if the view model's local defaults should be initialized.</param>
        /// <returns>A new created collection item.</returns>
        public ReqIfDomainElementPropertyViewModel CreateItemInSpecificationPropertyViews(bool localInitialization)
        {
            ReqIfDomainElementPropertyViewModel newChild;
            if (localInitialization)
            {
                newChild = new ReqIfDomainElementPropertyViewModel();
                newChild.InitNew(EntityId, this);
            }
            else
            {
                newChild = ViewModelService.InitViewModel<ReqIfDomainElementPropertyViewModel>(this, 0, null);
            }
            _specificationPropertyViews.Add(this, newChild);
            return newChild;
        }

        /// <summary>
        /// Removes an item from the collection <see cref="SpecificationPropertyViews"/>.
        /// </summary>
        /// <param name="item">The removed item.</param>
        public void RemoveItemFromSpecificationPropertyViews(ReqIfDomainElementPropertyViewModel item)
        {
            _specificationPropertyViews.Remove(item);
        }
        /// <summary>
        /// Gets the requirement properties for mapping.
        /// </summary>
        public ReadOnlyObservableCollection<ReqIfDomainElementPropertyViewModel> RequirementPropertyViews { get; private set;}

        /// <summary>
        /// Creates an item in a collection <see cref="RequirementPropertyViews"/>.
        /// </summary>
        /// <param name="localInitialization">Pass <see langword="true"/> if the view model's local defaults should be initialized.</param>
        /// <returns>A new created collection item.</returns>
        public ReqIfDomainElementPropertyViewModel CreateItemInRequirementPropertyViews(bool localInitialization)
        {
            ReqIfDomainElementPropertyViewModel newChild;
            if (localInitialization)
            {
                newChild = new ReqIfDomainElementPropertyViewModel();
                newChild.InitNew(EntityId, this);
            }
            else
            {
                newChild = ViewModelService.InitViewModel<ReqIfDomainElementPropertyViewModel>(this, 0, null);
            }
            _requirementPropertyViews.Add(this, newChild);
            return newChild;
        }

        /// <summary>
        /// Removes an item from the collection <see cref="RequirementPropertyViews"/>.
        /// </summary>
        /// <param name="item">The removed item.</param>
        public void RemoveItemFromRequirementPropertyViews(ReqIfDomainElementPropertyViewModel item)
        {
            _requirementPropertyViews.Remove(item);
        }
        /// <summary>
        /// Gets the relationship properties for mapping.
        /// </summary>
        public ReadOnlyObservableCollection<ReqIfDomainElementPropertyViewModel> RelationshipPropertyViews { get; private set;}

        /// <summary>
        /// Creates an item in a collection <see cref="RelationshipPropertyViews"/>.
        /// </summary>
        /// <param name="localInitialization">Pass <see langword="true"/> if the view model's local defaults should be initialized.</param>
        /// <returns>A new created collection item.</returns>
        public ReqIfDomainElementPropertyViewModel CreateItemInRelationshipPropertyViews(bool localInitialization)
        {
            ReqIfDomainElementPropertyViewModel newChild;
            if (localInitialization)
            {
                newChild = new ReqIfDomainElementPropertyViewModel();
                newChild.InitNew(EntityId, this);
            }
            else
            {
                newChild = ViewModelService.InitViewModel<ReqIfDomainElementPropertyViewModel>(this, 0, null);
            }
            _relationshipPropertyViews.Add(this, newChild);
            return newChild;
        }

        /// <summary>
        /// Removes an item from the collection <see cref="RelationshipPropertyViews"/>.
        /// </summary>
        /// <param name="item">The removed item.</param>
        public void RemoveItemFromRelationshipPropertyViews(ReqIfDomainElementPropertyViewModel item)
        {
            _relationshipPropertyViews.Remove(item);
        }
        /// <summary>
        /// Gets the available spec type mappings (read-only).
        /// </summary>
        public ReadOnlyObservableCollection<SpecTypeMappingViewModel> AvailableSpecTypeMappings { get; private set;}

        /// <summary>
        /// Creates an item in a collection <see cref="AvailableSpecTypeMappings"/>.
        /// </summary>
        /// <param name="localInitialization">Pass <see langword="true"/> if the view model's local defaults should be initialized.</param>
        /// <returns>A new created collection item.</returns>
        public SpecTypeMappingViewModel CreateItemInAvailableSpecTypeMappings(bool localInitialization)
        {
            SpecTypeMappingViewModel newChild;
            if (localInitialization)
            {
                newChild = new SpecTypeMappingViewModel();
                newChild.InitNew(EntityId, this);
            }
            else
            {
                newChild = ViewModelService.InitViewModel<SpecTypeMappingViewModel>(this, 0, null);
            }
            _availableSpecTypeMappings.Add(this, newChild);
            return newChild;
        }

        /// <summary>
        /// Removes an item from the collection <see cref="AvailableSpecTypeMappings"/>.
        /// </summary>
        /// <param name="item">The removed item.</param>
        public void RemoveItemFromAvailableSpecTypeMappings(SpecTypeMappingViewModel item)
        {
            _availableSpecTypeMappings.Remove(item);
        }
        /// <summary>
        /// Gets the specification mapping rows for the table control.
        /// </summary>
        public ReadOnlyObservableCollection<SpecTypeMappingRowModel> SpecificationMappingRows { get; private set;}

        /// <summary>
        /// Creates an item in a collection <see cref="SpecificationMappingRows"/>.
        /// </summary>
        /// <param name="localInitialization">Pass <see langword="true"/> if the view model's local defaults should be initialized.</param>
        /// <returns>A new created collection item.</returns>
        public SpecTypeMappingRowModel CreateItemInSpecificationMappingRows(bool localInitialization)
        {
            SpecTypeMappingRowModel newChild;
            if (localInitialization)
            {
                newChild = new SpecTypeMappingRowModel();
                newChild.InitNew(EntityId, this);
            }
            else
            {
                newChild = ViewModelService.InitViewModel<SpecTypeMappingRowModel>(this, 0, null);
            }
            _specificationMappingRows.Add(this, newChild);
            return newChild;
        }

        /// <summary>
        /// Removes an item from the collection <see cref="SpecificationMappingRows"/>.
        /// </summary>
        /// <param name="item">The removed item.</param>
        public void RemoveItemFromSpecificationMappingRows(SpecTypeMappingRowModel item)
        {
            _specificationMappingRows.Remove(item);
        }
        /// <summary>
        /// Gets the requirement mapping rows for the table control.
        /// </summary>
        public ReadOnlyObservableCollection<SpecTypeMappingRowModel> RequirementMappingRows { get; private set;}

        /// <summary>
        /// Creates an item in a collection <see cref="RequirementMappingRows"/>.
        /// </summary>
        /// <param name="localInitialization">Pass <see langword="true"/> if the view model's local defaults should be initialized.</param>
        /// <returns>A new created collection item.</returns>
        public SpecTypeMappingRowModel CreateItemInRequirementMappingRows(bool localInitialization)
        {
            SpecTypeMappingRowModel newChild;
            if (localInitialization)
            {
                newChild = new SpecTypeMappingRowModel();
                newChild.InitNew(EntityId, this);
            }
            else
            {
                newChild = ViewModelService.InitViewModel<SpecTypeMappingRowModel>(this, 0, null);
            }
            _requirementMappingRows.Add(this, newChild);
            return newChild;
        }

        /// <summary>
        /// Removes an item from the collection <see cref="RequirementMappingRows"/>.
        /// </summary>
        /// <param name="item">The removed item.</param>
        public void RemoveItemFromRequirementMappingRows(SpecTypeMappingRowModel item)
        {
            _requirementMappingRows.Remove(item);
        }
        /// <summary>
        /// Gets the relationship mapping rows for the table control.
        /// </summary>
        public ReadOnlyObservableCollection<SpecTypeMappingRowModel> RelationshipMappingRows { get; private set;}

        /// <summary>
        /// Creates an item in a collection <see cref="RelationshipMappingRows"/>.
        /// </summary>
        /// <param name="localInitialization">Pass <see langword="true"/> if the view model's local defaults should be initialized.</param>
        /// <returns>A new created collection item.</returns>
        public SpecTypeMappingRowModel CreateItemInRelationshipMappingRows(bool localInitialization)
        {
            SpecTypeMappingRowModel newChild;
            if (localInitialization)
            {
                newChild = new SpecTypeMappingRowModel();
                newChild.InitNew(EntityId, this);
            }
            else
            {
                newChild = ViewModelService.InitViewModel<SpecTypeMappingRowModel>(this, 0, null);
            }
            _relationshipMappingRows.Add(this, newChild);
            return newChild;
        }

        /// <summary>
        /// Removes an item from the collection <see cref="RelationshipMappingRows"/>.
        /// </summary>
        /// <param name="item">The removed item.</param>
        public void RemoveItemFromRelationshipMappingRows(SpecTypeMappingRowModel item)
        {
            _relationshipMappingRows.Remove(item);
        }
        private void ValidateSpecTypeMappings()
        {
            string error = null;
            
            SetValidationError("SpecTypeMappings", error);
        }

        private void ValidateSpecificationStereoTypeViews()
        {
            string error = null;
            
            SetValidationError("SpecificationStereoTypeViews", error);
        }

        private void ValidateRelationshipStereoTypeViews()
        {
            string error = null;
            
            SetValidationError("RelationshipStereoTypeViews", error);
        }

        private void ValidateRequirementStereoTypeViews()
        {
            string error = null;
            
            SetValidationError("RequirementStereoTypeViews", error);
        }

        private void ValidateSpecificationPropertyViews()
        {
            string error = null;
            
            SetValidationError("SpecificationPropertyViews", error);
        }

        private void ValidateRequirementPropertyViews()
        {
            string error = null;
            
            SetValidationError("RequirementPropertyViews", error);
        }

        private void ValidateRelationshipPropertyViews()
        {
            string error = null;
            
            SetValidationError("RelationshipPropertyViews", error);
        }

        private void ValidateAvailableSpecTypeMappings()
        {
            string error = null;
            
            SetValidationError("AvailableSpecTypeMappings", error);
        }

        private void ValidateSpecificationMappingRows()
        {
            string error = null;
            
            SetValidationError("SpecificationMappingRows", error);
        }

        private void ValidateRequirementMappingRows()
        {
            string error = null;
            
            SetValidationError("RequirementMappingRows", error);
        }

        private void ValidateRelationshipMappingRows()
        {
            string error = null;
            
            SetValidationError("RelationshipMappingRows", error);
        }

        /// <summary>
        /// These mutable collections are the only place items are stored. The public properties
        /// expose them only as read-only wrappers, so all changes have to go through the
        /// CreateItemIn, RemoveItemFrom and AddChild members or CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<SpecTypeMappingViewModel> _specTypeMappings = new ViewModelCollection<SpecTypeMappingViewModel>();
        private readonly ViewModelCollection<ReqIfStereoTypeViewModel> _specificationStereoTypeViews = new ViewModelCollection<ReqIfStereoTypeViewModel>();
        private readonly ViewModelCollection<ReqIfStereoTypeViewModel> _relationshipStereoTypeViews = new ViewModelCollection<ReqIfStereoTypeViewModel>();
        private readonly ViewModelCollection<ReqIfStereoTypeViewModel> _requirementStereoTypeViews = new ViewModelCollection<ReqIfStereoTypeViewModel>();
        private readonly ViewModelCollection<ReqIfDomainElementPropertyViewModel> _specificationPropertyViews = new ViewModelCollection<ReqIfDomainElementPropertyViewModel>();
        private readonly ViewModelCollection<ReqIfDomainElementPropertyViewModel> _requirementPropertyViews = new ViewModelCollection<ReqIfDomainElementPropertyViewModel>();
        private readonly ViewModelCollection<ReqIfDomainElementPropertyViewModel> _relationshipPropertyViews = new ViewModelCollection<ReqIfDomainElementPropertyViewModel>();
        private readonly ViewModelCollection<SpecTypeMappingViewModel> _availableSpecTypeMappings = new ViewModelCollection<SpecTypeMappingViewModel>();
        private readonly ViewModelCollection<SpecTypeMappingRowModel> _specificationMappingRows = new ViewModelCollection<SpecTypeMappingRowModel>();
        private readonly ViewModelCollection<SpecTypeMappingRowModel> _requirementMappingRows = new ViewModelCollection<SpecTypeMappingRowModel>();
        private readonly ViewModelCollection<SpecTypeMappingRowModel> _relationshipMappingRows = new ViewModelCollection<SpecTypeMappingRowModel>();
        private readonly ViewModelCollection<SpecTypeMappingRowModel> _relationGroupMappingRows = new ViewModelCollection<SpecTypeMappingRowModel>();
        private readonly ViewModelCollection<ReqIfStereoTypeViewModel> _relationGroupStereoTypeViews = new ViewModelCollection<ReqIfStereoTypeViewModel>();
        private readonly ViewModelCollection<ReqIfDomainElementPropertyViewModel> _relationGroupPropertyViews = new ViewModelCollection<ReqIfDomainElementPropertyViewModel>();
        /// <summary>
        /// Each wrapper is created once over its backing field, and the backing fields are
        /// readonly. The wrappers therefore stay bound to the same collections for the object's
        /// whole life; replacing a backing field would break every binding.
        /// </summary>
        public ReqIfImportDialogMappingViewModel()
        {
            SpecTypeMappings = new ReadOnlyObservableCollection<SpecTypeMappingViewModel>(_specTypeMappings);
            SpecificationStereoTypeViews = new ReadOnlyObservableCollection<ReqIfStereoTypeViewModel>(_specificationStereoTypeViews);
            RelationshipStereoTypeViews = new ReadOnlyObservableCollection<ReqIfStereoTypeViewModel>(_relationshipStereoTypeViews);
            RequirementStereoTypeViews = new ReadOnlyObservableCollection<ReqIfStereoTypeViewModel>(_requirementStereoTypeViews);
            SpecificationPropertyViews = new ReadOnlyObservableCollection<ReqIfDomainElementPropertyViewModel>(_specificationPropertyViews);
            RequirementPropertyViews = new ReadOnlyObservableCollection<ReqIfDomainElementPropertyViewModel>(_requirementPropertyViews);
            RelationshipPropertyViews = new ReadOnlyObservableCollection<ReqIfDomainElementPropertyViewModel>(_relationshipPropertyViews);
            AvailableSpecTypeMappings = new ReadOnlyObservableCollection<SpecTypeMappingViewModel>(_availableSpecTypeMappings);
            SpecificationMappingRows = new ReadOnlyObservableCollection<SpecTypeMappingRowModel>(_specificationMappingRows);
            RequirementMappingRows = new ReadOnlyObservableCollection<SpecTypeMappingRowModel>(_requirementMappingRows);
            RelationshipMappingRows = new ReadOnlyObservableCollection<SpecTypeMappingRowModel>(_relationshipMappingRows);
            RelationGroupMappingRows = new ReadOnlyObservableCollection<SpecTypeMappingRowModel>(_relationGroupMappingRows);
            RelationGroupStereoTypeViews = new ReadOnlyObservableCollection<ReqIfStereoTypeViewModel>(_relationGroupStereoTypeViews);
            RelationGroupPropertyViews = new ReadOnlyObservableCollection<ReqIfDomainElementPropertyViewModel>(_relationGroupPropertyViews);
        }
        /// <summary>
        /// Gets the relation group mapping rows for the table control.
        /// </summary>
        public ReadOnlyObservableCollection<SpecTypeMappingRowModel> RelationGroupMappingRows { get; private set;}

        /// <summary>
        /// Creates an item in a collection <see cref="RelationGroupMappingRows"/>.
        /// </summary>
        /// <param name="localInitialization">Pass <see langword="true"/> if the view model's local defaults should be initialized.</param>
        /// <returns>A new created collection item.</returns>
        public SpecTypeMappingRowModel CreateItemInRelationGroupMappingRows(bool localInitialization)
        {
            SpecTypeMappingRowModel newChild;
            if (localInitialization)
            {
                newChild = new SpecTypeMappingRowModel();
                newChild.InitNew(EntityId, this);
            }
            else
            {
                newChild = ViewModelService.InitViewModel<SpecTypeMappingRowModel>(this, 0, null);
            }
            _relationGroupMappingRows.Add(this, newChild);
            return newChild;
        }

        /// <summary>
        /// Removes an item from the collection <see cref="RelationGroupMappingRows"/>.
        /// </summary>
        /// <param name="item">The removed item.</param>
        public void RemoveItemFromRelationGroupMappingRows(SpecTypeMappingRowModel item)
        {
            _relationGroupMappingRows.Remove(item);
        }
        private void ValidateRelationGroupMappingRows()
        {
            string error = null;
            
            SetValidationError("RelationGroupMappingRows", error);
        }

        /// <summary>
        /// Gets the relation group stereo type views for mapping.
        /// </summary>
        public ReadOnlyObservableCollection<ReqIfStereoTypeViewModel> RelationGroupStereoTypeViews { get; private set;}

        /// <summary>
        /// Creates an item in a collection <see cref="RelationGroupStereoTypeViews"/>.
        /// </summary>
        /// <param name="localInitialization">Pass <see langword="true"/> if the view model's local defaults should be initialized.</param>
        /// <returns>A new created collection item.</returns>
        public ReqIfStereoTypeViewModel CreateItemInRelationGroupStereoTypeViews(bool localInitialization)
        {
            ReqIfStereoTypeViewModel newChild;
            if (localInitialization)
            {
                newChild = new ReqIfStereoTypeViewModel();
                newChild.InitNew(EntityId, this);
            }
            else
            {
                newChild = ViewModelService.InitViewModel<ReqIfStereoTypeViewModel>(this, 0, null);
            }
            _relationGroupStereoTypeViews.Add(this, newChild);
            return newChild;
        }

        /// <summary>
        /// Removes an item from the collection <see cref="RelationGroupStereoTypeViews"/>.
        /// </summary>
        /// <param name="item">The removed item.</param>
        public void RemoveItemFromRelationGroupStereoTypeViews(ReqIfStereoTypeViewModel item)
        {
            _relationGroupStereoTypeViews.Remove(item);
        }
        /// <summary>
        /// Gets the relation group properties for mapping.
        /// </summary>
        public ReadOnlyObservableCollection<ReqIfDomainElementPropertyViewModel> RelationGroupPropertyViews { get; private set;}

        /// <summary>
        /// Creates an item in a collection <see cref="RelationGroupPropertyViews"/>.
        /// </summary>
        /// <param name="localInitialization">Pass <see langword="true"/> if the view model's local defaults should be initialized.</param>
        /// <returns>A new created collection item.</returns>
        public ReqIfDomainElementPropertyViewModel CreateItemInRelationGroupPropertyViews(bool localInitialization)
        {
            ReqIfDomainElementPropertyViewModel newChild;
            if (localInitialization)
            {
                newChild = new ReqIfDomainElementPropertyViewModel();
                newChild.InitNew(EntityId, this);
            }
            else
            {
                newChild = ViewModelService.InitViewModel<ReqIfDomainElementPropertyViewModel>(this, 0, null);
            }
            _relationGroupPropertyViews.Add(this, newChild);
            return newChild;
        }

        /// <summary>
        /// Removes an item from the collection <see cref="RelationGroupPropertyViews"/>.
        /// </summary>
        /// <param name="item">The removed item.</param>
        public void RemoveItemFromRelationGroupPropertyViews(ReqIfDomainElementPropertyViewModel item)
        {
            _relationGroupPropertyViews.Remove(item);
        }
        private void ValidateRelationGroupStereoTypeViews()
        {
            string error = null;
            
            SetValidationError("RelationGroupStereoTypeViews", error);
        }

        /// <summary>
        /// Gets or sets the requirements package identifier for destination directory.
        /// </summary>
        public EntityId RequirementsPackageId
        {
            get { return _requirementsPackageId; }
            set
            {
                EntityId oldValue = _requirementsPackageId;
                _requirementsPackageId = value;
                Validate();
                // Same identity rule as SelectedMappingId: a version-only difference updates the
                // field but raises no notification.
                if ((oldValue == null && _requirementsPackageId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementsPackageId)))
                {
                    FirePropertyChanged("RequirementsPackageId");
                }
            }
        }
        /// <summary>
        /// Gets or sets the ReqIFExchange package identifier for destination directory.
        /// </summary>
        public EntityId ReqIfExchangePackageId
        {
            get { return _reqIfExchangePackageId; }
            set
            {
                EntityId oldValue = _reqIfExchangePackageId;
                _reqIfExchangePackageId = value;
                Validate();
                // Same version-insensitive notification rule as the other package ids.
                if ((oldValue == null && _reqIfExchangePackageId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_reqIfExchangePackageId)))
                {
                    FirePropertyChanged("ReqIfExchangePackageId");
                }
            }
        }

        private void ValidateRelationGroupPropertyViews()
        {
            string error = null;

            SetValidationError("RelationGroupPropertyViews", error);
        }

        /// <summary>
        /// Gets or sets the specifications package identifier for destination directory.
        /// </summary>
        public EntityId SpecificationsPackageId
        {
            get { return _specificationsPackageId; }
            set
            {
                EntityId oldValue = _specificationsPackageId;
                _specificationsPackageId = value;
                Validate();
                // Same version-insensitive notification rule as the other package ids.
                if ((oldValue == null && _specificationsPackageId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_specificationsPackageId)))
                {
                    FirePropertyChanged("SpecificationsPackageId");
                }
            }
        }
        /// <summary>
        /// Gets or sets the relation groups package identifier for mapping.
        /// </summary>
        public EntityId RelationGroupsPackageId
        {
            get { return _relationGroupsPackageId; }
            set
            {
                EntityId oldValue = _relationGroupsPackageId;
                _relationGroupsPackageId = value;
                Validate();
                // Same version-insensitive notification rule as the other package ids.
                if ((oldValue == null && _relationGroupsPackageId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_relationGroupsPackageId)))
                {
                    FirePropertyChanged("RelationGroupsPackageId");
                }
            }
        }
        private EntityId _requirementsPackageId;
        private EntityId _reqIfExchangePackageId;
        private EntityId _specificationsPackageId;
        private EntityId _relationGroupsPackageId;

        private void ValidateRequirementsPackageId()
        {
            string error = null;
            
            SetValidationError("RequirementsPackageId", error);
        }

        private void ValidateReqIfExchangePackageId()
        {
            string error = null;
            
            SetValidationError("ReqIfExchangePackageId", error);
        }

        private void ValidateSpecificationsPackageId()
        {
            string error = null;
            
            SetValidationError("SpecificationsPackageId", error);
        }

        private void ValidateRelationGroupsPackageId()
        {
            string error = null;
            
            SetValidationError("RelationGroupsPackageId", error);
        }
        private void ValidateSelectedMappingId()
        {
            string error = null;
            
            SetValidationError("SelectedMappingId", error);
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
        /// <summary>
        /// Clears the backing collection, so bound views of SpecTypeMappings empty at once. This is
        /// internal, so only code in this assembly can bulk-clear it.
        /// </summary>
        internal void ClearSpecTypeMappings()
        {
            _specTypeMappings.Clear();
        }
        /// <summary>
        /// Gets or sets the last directory where the user selected a file for import operations.
        /// </summary>
        public string LastDirectory
        {
            get { return _lastDirectory; }
            set
            {
                // The FilePath setter also writes here, so a FilePath change raises a
                // LastDirectory notification before its own.
                if (_lastDirectory != value)
                {
                    string oldValue = _lastDirectory;
                    _lastDirectory = value;
                    Validate();
                    FirePropertyChanged("LastDirectory");
                }
            }
        }

        private string _lastDirectory;

        private void ValidateLastDirectory()
        {
            string error = null;
            
            SetValidationError("LastDirectory", error);
        }
        /// <summary>
        /// Gets or sets the statemachines package identifier for destination directory.
        /// </summary>
        public EntityId StatemachinesPackageId
        {
            get { return _statemachinesPackageId; }
            set
            {
                EntityId oldValue = _statemachinesPackageId;
                _statemachinesPackageId = value;
                Validate();
                // Same version-insensitive notification rule as the other package ids.
                if ((oldValue == null && _statemachinesPackageId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_statemachinesPackageId)))
                {
                    FirePropertyChanged("StatemachinesPackageId");
                }
            }
        }
        private EntityId _statemachinesPackageId;

        private void ValidateStatemachinesPackageId()
        {
            string error = null;

            SetValidationError("StatemachinesPackageId", error);
        }
        /// <summary>
        /// Gets or sets whether the input file is a ReqIF archive (.reqifz).
        /// </summary>
        public bool IsReqIfArchive
        {
            get { return _isReqIfArchive; }
            set
            {
                // The flag is stored as given; nothing here derives it from FilePath.
                if (_isReqIfArchive != value)
                {
                    bool oldValue = _isReqIfArchive;
                    _isReqIfArchive = value;
                    Validate();
                    FirePropertyChanged("IsReqIfArchive");
                }
            }
        }
        private bool _isReqIfArchive = false;

        private void ValidateIsReqIfArchive()
        {
            string error = null;
            
            SetValidationError("IsReqIfArchive", error);
        }

        private void ValidateImportLog()
        {
            string error = null;
            
            SetValidationError("ImportLog", error);
        }
    }
}
