/*
 * Holds the state of a ReqIF export mapping dialog as a view model that stays in step with
 * ReqIfExportDialogMappingViewData. Fourteen child collections are kept in private
 * ViewModelCollection fields: existing and selected spec type mappings, plus mapping rows,
 * stereotype views and property views for specifications, requirements, relationships and relation
 * groups. Outside code sees them only through read-only wrappers, so items enter through the
 * CreateItemIn methods, AddChild or CopyFromViewData and leave through the RemoveItemFrom methods.
 * CopyFromViewData fills the primitives, the collections and the two single child views from view
 * data, and CopyToViewData writes a subset of that state back. The generated setters rerun
 * Validate before raising change notification, and GetChildren lists every owned child for the
 * framework.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    /// <summary>
    /// ViewModel for see Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas.ReqIfExportDialogMappingViewData
    /// </summary>
    [ViewModel(typeof(ReqIfExportDialogMappingViewData))]
    public class ReqIfExportDialogMappingViewModel : ValidatingViewModel
    {
        #region Fields

        /// <summary>
        /// Backing store for ExistingSpecTypeMappings. The constructor passes it to a
        /// ReadOnlyObservableCollection, whose constructor takes an ObservableCollection, so
        /// ViewModelCollection is an observable collection and its adds and removes reach bindings
        /// through the wrapper.
        /// </summary>
        private readonly ViewModelCollection<SpecTypeMappingViewModel> _existingSpecTypeMappings = new ViewModelCollection<SpecTypeMappingViewModel>();
        /// <summary>
        /// Backing store for SelectedSpecTypeMappings. It has the same item type as the existing
        /// mappings, but it is a separate list with its own create and remove methods.
        /// </summary>
        private readonly ViewModelCollection<SpecTypeMappingViewModel> _selectedSpecTypeMappings = new ViewModelCollection<SpecTypeMappingViewModel>();
        /// <summary>
        /// The four row collections share the SpecTypeMappingRowModel item type. They differ only
        /// in which public property, view data list and create or remove method they are tied to,
        /// so a row must be created through the method of the collection it belongs in.
        /// </summary>
        private readonly ViewModelCollection<SpecTypeMappingRowModel> _specificationMappingRows = new ViewModelCollection<SpecTypeMappingRowModel>();
        private readonly ViewModelCollection<SpecTypeMappingRowModel> _relationshipMappingRows = new ViewModelCollection<SpecTypeMappingRowModel>();
        private readonly ViewModelCollection<SpecTypeMappingRowModel> _requirementMappingRows = new ViewModelCollection<SpecTypeMappingRowModel>();
        private readonly ViewModelCollection<SpecTypeMappingRowModel> _relationGroupMappingRows = new ViewModelCollection<SpecTypeMappingRowModel>();
        /// <summary>
        /// The four stereotype view collections are filled from view data in CopyFromViewData.
        /// CopyToViewData does not write them back.
        /// </summary>
        private readonly ViewModelCollection<ReqIfStereoTypeViewModel> _requirementStereoTypeViews = new ViewModelCollection<ReqIfStereoTypeViewModel>();
        private readonly ViewModelCollection<ReqIfStereoTypeViewModel> _specificationStereoTypeViews = new ViewModelCollection<ReqIfStereoTypeViewModel>();
        private readonly ViewModelCollection<ReqIfStereoTypeViewModel> _relationshipStereoTypeViews = new ViewModelCollection<ReqIfStereoTypeViewModel>();
        private readonly ViewModelCollection<ReqIfStereoTypeViewModel> _relationGroupStereoTypeViews = new ViewModelCollection<ReqIfStereoTypeViewModel>();
        /// <summary>
        /// The four property view collections follow the same one-way flow as the stereotype views.
        /// They are read from view data, and items can be added or removed locally.
        /// </summary>
        private readonly ViewModelCollection<ReqIfDomainElementPropertyViewModel> _specificationPropertyViews = new ViewModelCollection<ReqIfDomainElementPropertyViewModel>();
        private readonly ViewModelCollection<ReqIfDomainElementPropertyViewModel> _relationshipPropertyViews = new ViewModelCollection<ReqIfDomainElementPropertyViewModel>();
        private readonly ViewModelCollection<ReqIfDomainElementPropertyViewModel> _requirementPropertyViews = new ViewModelCollection<ReqIfDomainElementPropertyViewModel>();
        private readonly ViewModelCollection<ReqIfDomainElementPropertyViewModel> _relationGroupPropertyViews = new ViewModelCollection<ReqIfDomainElementPropertyViewModel>();
        

        /// <summary>
        /// Backs OperationStatus. The four operation fields are neither read in CopyFromViewData
        /// nor written in CopyToViewData, so their values exist only on this view model.
        /// </summary>
        private string _operationStatus;
        private bool _operationCanceled;
        private bool _operationSucceeded;
        private bool _operationFailed;
        /// <summary>
        /// Held as the list reference received through the LockedStereotypeIds setter. The setter
        /// decides whether a change happened by comparing this reference.
        /// </summary>
        private List<string> _lockedStereotypeIds;
        /// <summary>
        /// Single child view. AddChild can assign this field directly, which bypasses the
        /// ReqIfFileView setter, so that path runs no Validate, fires no notification and does not
        /// assign the view's parent inside the setter.
        /// </summary>
        private ReqIfFileViewModel _reqIfFileView;
        /// <summary>
        /// ElementsToExport, CreateNewMapping, IsExportInProgress, IsExportFinished and
        /// CreateNewReqIfExchange form the primitive state that is copied in both directions with
        /// the view data.
        /// </summary>
        private string _elementsToExport;
        private bool _createNewMapping;
        private bool _isExportInProgress;
        private bool _isExportFinished;
        private bool _createNewReqIfExchange;
        /// <summary>
        /// Second single child view. It is kept in sync like _reqIfFileView and is also written
        /// back to view data in CopyToViewData.
        /// </summary>
        private ReqIfFileExportDataViewModel _reqIfFileExportDataView;
        #endregion Fields
        #region Properties

        /// <summary>
        /// Hand-written property, unlike the generated ones further down. Its setter has no
        /// equality check and does not call Validate.
        /// </summary>
        public string OperationStatus
        {
            get
            {
                return _operationStatus;
            }

            set
            {
                
                // Every assignment stores the value and raises notification, even when the new
                // status equals the old one. Assigning the same text twice therefore notifies
                // twice.
                _operationStatus = value;
                FirePropertyChanged(nameof(OperationStatus));
                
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
                
                // Same pattern as OperationStatus. Assigning true when the flag is already true
                // still raises OperationCanceled.
                _operationCanceled = value;
                FirePropertyChanged(nameof(OperationCanceled));
                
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
                
                // Nothing here keeps OperationSucceeded, OperationFailed and OperationCanceled
                // exclusive. Each flag is set independently by whoever drives the operation.
                _operationSucceeded = value;
                FirePropertyChanged(nameof(OperationSucceeded));
                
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
                
                // No validation runs here, even though ValidateOperationFailed exists. That
                // validator only runs as part of a full Validate call.
                _operationFailed = value;
                FirePropertyChanged(nameof(OperationFailed));
                
            }
        }


        /// <summary>
        /// Read-only view over _existingSpecTypeMappings, assigned once in the constructor. Callers
        /// change the contents only through the methods that follow.
        /// </summary>
        public ReadOnlyObservableCollection<SpecTypeMappingViewModel> ExistingSpecTypeMappings { get; private set; }
        /// <summary>
        /// Creates a child and adds it to ExistingSpecTypeMappings. When localInitialization is
        /// true, the model is constructed here and InitNew receives this view model's EntityId with
        /// this as parent. Otherwise ViewModelService builds and initialises it with this as
        /// parent. Either way the new model is added with this as owner and returned, so the caller
        /// can fill in its values.
        /// </summary>
        public SpecTypeMappingViewModel CreateItemInExistingSpecTypeMappings(bool localInitialization)
        {
            SpecTypeMappingViewModel newModel;
            if (localInitialization)
            {
                newModel = new SpecTypeMappingViewModel();
                newModel.InitNew(EntityId, this);
            }
            else
            {
                newModel = ViewModelService.InitViewModel<SpecTypeMappingViewModel>(this);
            }

            // Adding raises a collection change that the read-only wrapper forwards, so bound
            // lists show the new item at once.
            _existingSpecTypeMappings.Add(this, newModel);
            return newModel;
        }
        
        /// <summary>
        /// Only the backing list is changed. The wrapper reflects the removal, and no validation is
        /// triggered.
        /// </summary>
        public void RemoveItemFromExistingSpecTypeMappings(SpecTypeMappingViewModel item)
        {
            _existingSpecTypeMappings.Remove(item);
        }

        public ReadOnlyObservableCollection<SpecTypeMappingViewModel> SelectedSpecTypeMappings { get; private set; }
        /// <summary>
        /// Same two creation paths as for the existing mappings. The new item ends up only in
        /// SelectedSpecTypeMappings, so listing a mapping in both collections takes two separate
        /// items.
        /// </summary>
        public SpecTypeMappingViewModel CreateItemInSelectedSpecTypeMappings(bool localInitialization)
        {
            SpecTypeMappingViewModel newModel;
            if (localInitialization)
            {
                newModel = new SpecTypeMappingViewModel();
                newModel.InitNew(EntityId, this);
            }
            else
            {
                newModel = ViewModelService.InitViewModel<SpecTypeMappingViewModel>(this);
            }

            _selectedSpecTypeMappings.Add(this, newModel);
            return newModel;
        }
        
        /// <summary>
        /// Removing an item from the selection does not touch ExistingSpecTypeMappings.
        /// </summary>
        public void RemoveItemFromSelectedSpecTypeMappings(SpecTypeMappingViewModel item)
        {
            _selectedSpecTypeMappings.Remove(item);
        }

        public ReadOnlyObservableCollection<SpecTypeMappingRowModel> SpecificationMappingRows { get; private set; }
        /// <summary>
        /// Creates a specification mapping row. The localInitialization flag chooses between direct
        /// construction with InitNew and creation through ViewModelService.
        /// </summary>
        public SpecTypeMappingRowModel CreateItemInSpecificationMappingRows(bool localInitialization)
        {
            SpecTypeMappingRowModel newModel;
            if (localInitialization)
            {
                newModel = new SpecTypeMappingRowModel();
                newModel.InitNew(EntityId, this);
            }
            else
            {
                newModel = ViewModelService.InitViewModel<SpecTypeMappingRowModel>(this);
            }

            // The owner argument is this view model in both creation paths. Rows added through
            // AddChild instead go through the single-argument Add.
            _specificationMappingRows.Add(this, newModel);
            return newModel;
        }
        
        public void RemoveItemFromSpecificationMappingRows(SpecTypeMappingRowModel item)
        {
            _specificationMappingRows.Remove(item);
        }

        public ReadOnlyObservableCollection<SpecTypeMappingRowModel> RelationshipMappingRows { get; private set; }
        /// <summary>
        /// Relationship rows are built the same way as specification rows. Only the target
        /// collection differs.
        /// </summary>
        public SpecTypeMappingRowModel CreateItemInRelationshipMappingRows(bool localInitialization)
        {
            SpecTypeMappingRowModel newModel;
            if (localInitialization)
            {
                newModel = new SpecTypeMappingRowModel();
                newModel.InitNew(EntityId, this);
            }
            else
            {
                newModel = ViewModelService.InitViewModel<SpecTypeMappingRowModel>(this);
            }

            _relationshipMappingRows.Add(this, newModel);
            return newModel;
        }
        
        public void RemoveItemFromRelationshipMappingRows(SpecTypeMappingRowModel item)
        {
            _relationshipMappingRows.Remove(item);
        }

        public ReadOnlyObservableCollection<SpecTypeMappingRowModel> RequirementMappingRows { get; private set; }
        /// <summary>
        /// Creates a requirement mapping row with the same two initialisation paths.
        /// </summary>
        public SpecTypeMappingRowModel CreateItemInRequirementMappingRows(bool localInitialization)
        {
            SpecTypeMappingRowModel newModel;
            if (localInitialization)
            {
                newModel = new SpecTypeMappingRowModel();
                newModel.InitNew(EntityId, this);
            }
            else
            {
                newModel = ViewModelService.InitViewModel<SpecTypeMappingRowModel>(this);
            }

            _requirementMappingRows.Add(this, newModel);
            return newModel;
        }
        
        public void RemoveItemFromRequirementMappingRows(SpecTypeMappingRowModel item)
        {
            _requirementMappingRows.Remove(item);
        }

        public ReadOnlyObservableCollection<SpecTypeMappingRowModel> RelationGroupMappingRows { get; private set; }
        /// <summary>
        /// Creates a relation group mapping row. Like the other three row kinds, it is sent back to
        /// view data by CopyToViewData.
        /// </summary>
        public SpecTypeMappingRowModel CreateItemInRelationGroupMappingRows(bool localInitialization)
        {
            SpecTypeMappingRowModel newModel;
            if (localInitialization)
            {
                newModel = new SpecTypeMappingRowModel();
                newModel.InitNew(EntityId, this);
            }
            else
            {
                newModel = ViewModelService.InitViewModel<SpecTypeMappingRowModel>(this);
            }

            _relationGroupMappingRows.Add(this, newModel);
            return newModel;
        }
        
        public void RemoveItemFromRelationGroupMappingRows(SpecTypeMappingRowModel item)
        {
            _relationGroupMappingRows.Remove(item);
        }

        public ReadOnlyObservableCollection<ReqIfStereoTypeViewModel> RequirementStereoTypeViews { get; private set; }
        /// <summary>
        /// Creates a requirement stereotype view. The item joins a collection that CopyFromViewData
        /// later resyncs from view data.
        /// </summary>
        public ReqIfStereoTypeViewModel CreateItemInRequirementStereoTypeViews(bool localInitialization)
        {
            ReqIfStereoTypeViewModel newModel;
            if (localInitialization)
            {
                newModel = new ReqIfStereoTypeViewModel();
                newModel.InitNew(EntityId, this);
            }
            else
            {
                newModel = ViewModelService.InitViewModel<ReqIfStereoTypeViewModel>(this);
            }

            _requirementStereoTypeViews.Add(this, newModel);
            return newModel;
        }
        
        public void RemoveItemFromRequirementStereoTypeViews(ReqIfStereoTypeViewModel item)
        {
            _requirementStereoTypeViews.Remove(item);
        }

        public ReadOnlyObservableCollection<ReqIfStereoTypeViewModel> SpecificationStereoTypeViews { get; private set; }
        /// <summary>
        /// Specification stereotype views use the same local-or-service initialisation as every
        /// other CreateItemIn method.
        /// </summary>
        public ReqIfStereoTypeViewModel CreateItemInSpecificationStereoTypeViews(bool localInitialization)
        {
            ReqIfStereoTypeViewModel newModel;
            if (localInitialization)
            {
                newModel = new ReqIfStereoTypeViewModel();
                newModel.InitNew(EntityId, this);
            }
            else
            {
                newModel = ViewModelService.InitViewModel<ReqIfStereoTypeViewModel>(this);
            }

            _specificationStereoTypeViews.Add(this, newModel);
            return newModel;
        }
        
        public void RemoveItemFromSpecificationStereoTypeViews(ReqIfStereoTypeViewModel item)
        {
            _specificationStereoTypeViews.Remove(item);
        }

        public ReadOnlyObservableCollection<ReqIfStereoTypeViewModel> RelationshipStereoTypeViews { get; private set; }
        /// <summary>
        /// Creates a relationship stereotype view, owned by this view model.
        /// </summary>
        public ReqIfStereoTypeViewModel CreateItemInRelationshipStereoTypeViews(bool localInitialization)
        {
            ReqIfStereoTypeViewModel newModel;
            if (localInitialization)
            {
                newModel = new ReqIfStereoTypeViewModel();
                newModel.InitNew(EntityId, this);
            }
            else
            {
                newModel = ViewModelService.InitViewModel<ReqIfStereoTypeViewModel>(this);
            }

            _relationshipStereoTypeViews.Add(this, newModel);
            return newModel;
        }
        
        public void RemoveItemFromRelationshipStereoTypeViews(ReqIfStereoTypeViewModel item)
        {
            _relationshipStereoTypeViews.Remove(item);
        }

        public ReadOnlyObservableCollection<ReqIfStereoTypeViewModel> RelationGroupStereoTypeViews { get; private set; }
        /// <summary>
        /// Creates a relation group stereotype view. The returned instance is the one held in
        /// RelationGroupStereoTypeViews.
        /// </summary>
        public ReqIfStereoTypeViewModel CreateItemInRelationGroupStereoTypeViews(bool localInitialization)
        {
            ReqIfStereoTypeViewModel newModel;
            if (localInitialization)
            {
                newModel = new ReqIfStereoTypeViewModel();
                newModel.InitNew(EntityId, this);
            }
            else
            {
                newModel = ViewModelService.InitViewModel<ReqIfStereoTypeViewModel>(this);
            }

            _relationGroupStereoTypeViews.Add(this, newModel);
            return newModel;
        }
        
        public void RemoveItemFromRelationGroupStereoTypeViews(ReqIfStereoTypeViewModel item)
        {
            _relationGroupStereoTypeViews.Remove(item);
        }
        #endregion Properties

        #region ConstructorsFinalizer

        /// <summary>
        /// Wraps each backing collection exactly once. The wrapper properties have private setters
        /// and are assigned only here, so a binding taken at any time keeps observing the same live
        /// list.
        /// </summary>
        public ReqIfExportDialogMappingViewModel()
        {
            ExistingSpecTypeMappings = new ReadOnlyObservableCollection<SpecTypeMappingViewModel>(_existingSpecTypeMappings);
            SelectedSpecTypeMappings = new ReadOnlyObservableCollection<SpecTypeMappingViewModel>(_selectedSpecTypeMappings);
            SpecificationMappingRows = new ReadOnlyObservableCollection<SpecTypeMappingRowModel>(_specificationMappingRows);
            RelationshipMappingRows = new ReadOnlyObservableCollection<SpecTypeMappingRowModel>(_relationshipMappingRows);
            RequirementMappingRows = new ReadOnlyObservableCollection<SpecTypeMappingRowModel>(_requirementMappingRows);
            RelationGroupMappingRows = new ReadOnlyObservableCollection<SpecTypeMappingRowModel>(_relationGroupMappingRows);
            RequirementStereoTypeViews = new ReadOnlyObservableCollection<ReqIfStereoTypeViewModel>(_requirementStereoTypeViews);
            SpecificationStereoTypeViews = new ReadOnlyObservableCollection<ReqIfStereoTypeViewModel>(_specificationStereoTypeViews);
            RelationshipStereoTypeViews = new ReadOnlyObservableCollection<ReqIfStereoTypeViewModel>(_relationshipStereoTypeViews);
            RelationGroupStereoTypeViews = new ReadOnlyObservableCollection<ReqIfStereoTypeViewModel>(_relationGroupStereoTypeViews);
            // The property view wrappers are built here too, although their public properties are
            // declared further down the class.
            SpecificationPropertyViews = new ReadOnlyObservableCollection<ReqIfDomainElementPropertyViewModel>(_specificationPropertyViews);
            RelationshipPropertyViews = new ReadOnlyObservableCollection<ReqIfDomainElementPropertyViewModel>(_relationshipPropertyViews);
            RequirementPropertyViews = new ReadOnlyObservableCollection<ReqIfDomainElementPropertyViewModel>(_requirementPropertyViews);
            RelationGroupPropertyViews = new ReadOnlyObservableCollection<ReqIfDomainElementPropertyViewModel>(_relationGroupPropertyViews);
        }
        
        /// <summary>
        /// Validates this instance.
        /// </summary>
        protected override void Validate()
        {
            // Runs every per-property validator in a fixed order. Each generated setter calls
            // Validate, so changing a single value refreshes the validation entry of every
            // property, not just the one that changed.
            ValidateExistingSpecTypeMappings();
            ValidateSelectedSpecTypeMappings();
            ValidateSpecificationMappingRows();
            ValidateRelationshipMappingRows();
            ValidateRequirementMappingRows();
            ValidateRelationGroupMappingRows();
            ValidateRequirementStereoTypeViews();
            ValidateSpecificationStereoTypeViews();
            ValidateRelationshipStereoTypeViews();
            ValidateRelationGroupStereoTypeViews();
            ValidateLockedStereotypeIds();
            ValidateReqIfFileView();
            ValidateElementsToExport();
            ValidateCreateNewMapping();
            ValidateIsExportInProgress();
            ValidateIsExportFinished();
            ValidateCreateNewReqIfExchange();
            ValidateSpecificationPropertyViews();
            ValidateRelationshipPropertyViews();
            ValidateRequirementPropertyViews();
            ValidateRelationGroupPropertyViews();
            ValidateOperationStatus();
            ValidateOperationSucceeded();
            ValidateOperationFailed();
            ValidateOperationCanceled();
            ValidateReqIfFileExportDataView();
        }

        /// <summary>
        /// Each collection validator passes null as the error for its own property name to
        /// SetValidationError, and inspects no items.
        /// </summary>
        private void ValidateExistingSpecTypeMappings()
        {
            string validationError = null;
            
            SetValidationError(nameof(ExistingSpecTypeMappings), validationError);
        }
        /// <summary>
        /// Uses nameof, so the key always matches the public property name, even after a rename.
        /// </summary>
        private void ValidateSelectedSpecTypeMappings()
        {
            string validationError = null;
            
            SetValidationError(nameof(SelectedSpecTypeMappings), validationError);
        }
        private void ValidateSpecificationMappingRows()
        {
            string validationError = null;
            
            SetValidationError(nameof(SpecificationMappingRows), validationError);
        }
        private void ValidateRelationshipMappingRows()
        {
            string validationError = null;
            
            SetValidationError(nameof(RelationshipMappingRows), validationError);
        }
        private void ValidateRequirementMappingRows()
        {
            string validationError = null;
            
            SetValidationError(nameof(RequirementMappingRows), validationError);
        }
        private void ValidateRelationGroupMappingRows()
        {
            string validationError = null;
            
            SetValidationError(nameof(RelationGroupMappingRows), validationError);
        }
        private void ValidateRequirementStereoTypeViews()
        {
            string validationError = null;
            
            SetValidationError(nameof(RequirementStereoTypeViews), validationError);
        }
        private void ValidateSpecificationStereoTypeViews()
        {
            string validationError = null;
            
            SetValidationError(nameof(SpecificationStereoTypeViews), validationError);
        }
        private void ValidateRelationshipStereoTypeViews()
        {
            string validationError = null;
            
            SetValidationError(nameof(RelationshipStereoTypeViews), validationError);
        }
        private void ValidateRelationGroupStereoTypeViews()
        {
            string validationError = null;
            
            SetValidationError(nameof(RelationGroupStereoTypeViews), validationError);
        }

        /// <inheritdoc />
        protected override List<ViewModel> GetChildren()
        {
            // Starts from the base list and appends the items of all fourteen collections plus the
            // two single views. This is how the framework reaches every nested child, for example
            // for validation or entity tracking handled in the base class.
            var children = base.GetChildren();
            children.AddRange(_existingSpecTypeMappings.Cast<ViewModel>() );
            children.AddRange(_selectedSpecTypeMappings.Cast<ViewModel>() );
            children.AddRange(_specificationMappingRows.Cast<ViewModel>() );
            children.AddRange(_relationshipMappingRows.Cast<ViewModel>() );
            children.AddRange(_requirementMappingRows.Cast<ViewModel>() );
            children.AddRange(_relationGroupMappingRows.Cast<ViewModel>() );
            children.AddRange(_requirementStereoTypeViews.Cast<ViewModel>() );
            children.AddRange(_specificationStereoTypeViews.Cast<ViewModel>() );
            children.AddRange(_relationshipStereoTypeViews.Cast<ViewModel>() );
            children.AddRange(_relationGroupStereoTypeViews.Cast<ViewModel>() );
            // The single views are added by their field values rather than by enumerating
            // anything.
            children.Add(_reqIfFileView );
            children.AddRange(_specificationPropertyViews.Cast<ViewModel>() );
            children.AddRange(_relationshipPropertyViews.Cast<ViewModel>() );
            children.AddRange(_requirementPropertyViews.Cast<ViewModel>() );
            children.AddRange(_relationGroupPropertyViews.Cast<ViewModel>() );
            // The export data view is the last entry, after all four property view collections.
            children.Add(_reqIfFileExportDataView );
            return children;
        }
        
        /// <inheritdoc />
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes a child to a collection or field by the name of the property it belongs to. A
            // child whose type does not match that property makes the cast throw
            // InvalidCastException. Names not listed fall through to the base implementation.
            // Collection children use the single-argument Add here, and the two single views are
            // stored directly in their fields, bypassing their setters.
            if(propertyName == nameof(ExistingSpecTypeMappings))
                _existingSpecTypeMappings.Add((SpecTypeMappingViewModel) childViewModel);
            else if(propertyName == nameof(SelectedSpecTypeMappings))
                _selectedSpecTypeMappings.Add((SpecTypeMappingViewModel) childViewModel);
            else if(propertyName == nameof(SpecificationMappingRows))
                _specificationMappingRows.Add((SpecTypeMappingRowModel) childViewModel);
            else if(propertyName == nameof(RelationshipMappingRows))
                _relationshipMappingRows.Add((SpecTypeMappingRowModel) childViewModel);
            else if(propertyName == nameof(RequirementMappingRows))
                _requirementMappingRows.Add((SpecTypeMappingRowModel) childViewModel);
            else if(propertyName == nameof(RelationGroupMappingRows))
                _relationGroupMappingRows.Add((SpecTypeMappingRowModel) childViewModel);
            else if(propertyName == nameof(RequirementStereoTypeViews))
                _requirementStereoTypeViews.Add((ReqIfStereoTypeViewModel) childViewModel);
            else if(propertyName == nameof(SpecificationStereoTypeViews))
                _specificationStereoTypeViews.Add((ReqIfStereoTypeViewModel) childViewModel);
            else if(propertyName == nameof(RelationshipStereoTypeViews))
                _relationshipStereoTypeViews.Add((ReqIfStereoTypeViewModel) childViewModel);
            else if(propertyName == nameof(RelationGroupStereoTypeViews))
                _relationGroupStereoTypeViews.Add((ReqIfStereoTypeViewModel) childViewModel);
            else if(propertyName == nameof(ReqIfFileView))
                _reqIfFileView = (ReqIfFileViewModel) childViewModel;
            else if(propertyName == nameof(SpecificationPropertyViews))
                _specificationPropertyViews.Add((ReqIfDomainElementPropertyViewModel) childViewModel);
            else if(propertyName == nameof(RelationshipPropertyViews))
                _relationshipPropertyViews.Add((ReqIfDomainElementPropertyViewModel) childViewModel);
            else if(propertyName == nameof(RequirementPropertyViews))
                _requirementPropertyViews.Add((ReqIfDomainElementPropertyViewModel) childViewModel);
            else if(propertyName == nameof(RelationGroupPropertyViews))
                _relationGroupPropertyViews.Add((ReqIfDomainElementPropertyViewModel) childViewModel);
            else if(propertyName == nameof(ReqIfFileExportDataView))
                _reqIfFileExportDataView = (ReqIfFileExportDataViewModel) childViewModel;
            else
                base.AddChild(childViewModel, propertyName);
            // Runs after every branch, including the base fallback. This gives the child this view
            // model as its parent no matter which path stored it.
            childViewModel.SetParentViewModel(this);
        }
        
        /// <inheritdoc />
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Direct cast. Passing view data of any other type throws InvalidCastException before
            // anything is copied.
            ReqIfExportDialogMappingViewData data = (ReqIfExportDialogMappingViewData) viewData;

            // Primitives go through the property setters, so every changed value reruns Validate
            // and raises its notification, while unchanged values are skipped by each setter's
            // Equals check. For example, if only IsExportInProgress differs from the current
            // state, Validate runs once during these six lines.
            LockedStereotypeIds = data.LockedStereotypeIds;
            ElementsToExport = data.ElementsToExport;
            CreateNewMapping = data.CreateNewMapping;
            IsExportInProgress = data.IsExportInProgress;
            IsExportFinished = data.IsExportFinished;
            CreateNewReqIfExchange = data.CreateNewReqIfExchange;

            // Each collection is synced against its view data list by ViewModelCollection, with
            // this view model as owner.
            _existingSpecTypeMappings.CopyFromViewDataCollection(this, data.ExistingSpecTypeMappings);
            _selectedSpecTypeMappings.CopyFromViewDataCollection(this, data.SelectedSpecTypeMappings);
            _specificationMappingRows.CopyFromViewDataCollection(this, data.SpecificationMappingRows);
            _relationshipMappingRows.CopyFromViewDataCollection(this, data.RelationshipMappingRows);
            _requirementMappingRows.CopyFromViewDataCollection(this, data.RequirementMappingRows);
            _relationGroupMappingRows.CopyFromViewDataCollection(this, data.RelationGroupMappingRows);
            _requirementStereoTypeViews.CopyFromViewDataCollection(this, data.RequirementStereoTypeViews);
            _specificationStereoTypeViews.CopyFromViewDataCollection(this, data.SpecificationStereoTypeViews);
            _relationshipStereoTypeViews.CopyFromViewDataCollection(this, data.RelationshipStereoTypeViews);
            _relationGroupStereoTypeViews.CopyFromViewDataCollection(this, data.RelationGroupStereoTypeViews);
            // When the view data carries a file view, ViewModelFactory reuses or creates the
            // matching view model; otherwise the property is set to null. Assigning through the
            // setter gives a non-null view this view model as parent and revalidates when the
            // reference changes.
            ReqIfFileView = data.ReqIfFileView != null 
                ? ViewModelFactory.GetOrCreate<ReqIfFileViewModel>(this,                    data.ReqIfFileView)
                : null;
            // Property views are copied after ReqIfFileView, following the same order as
            // GetChildren.
            _specificationPropertyViews.CopyFromViewDataCollection(this, data.SpecificationPropertyViews);
            _relationshipPropertyViews.CopyFromViewDataCollection(this, data.RelationshipPropertyViews);
            _requirementPropertyViews.CopyFromViewDataCollection(this, data.RequirementPropertyViews);
            _relationGroupPropertyViews.CopyFromViewDataCollection(this, data.RelationGroupPropertyViews);
            // The export data view is handled exactly like ReqIfFileView: resolved through
            // ViewModelFactory when present, null otherwise, and assigned through its setter.
            ReqIfFileExportDataView = data.ReqIfFileExportDataView != null 
                ? ViewModelFactory.GetOrCreate<ReqIfFileExportDataViewModel>(this,                    data.ReqIfFileExportDataView)
                : null;
        }

        /// <inheritdoc />
        protected override void CopyToViewData(ViewData viewData)
        {
            // The same type cast as in CopyFromViewData guards the write direction.
            ReqIfExportDialogMappingViewData data = (ReqIfExportDialogMappingViewData) viewData;
            
            // Writes back all six primitive values, read through their property getters.
            data.LockedStereotypeIds = LockedStereotypeIds;
            data.ElementsToExport = ElementsToExport;
            data.CreateNewMapping = CreateNewMapping;
            data.IsExportInProgress = IsExportInProgress;
            data.IsExportFinished = IsExportFinished;
            data.CreateNewReqIfExchange = CreateNewReqIfExchange;

            // Converts the current items of the two spec type mapping collections and the four
            // mapping row collections into view data lists. SpecTypeMappingViewData and
            // SpecTypeMappingRowData are the element types the view data expects.
            data.ExistingSpecTypeMappings = _existingSpecTypeMappings.GetViewDataCollection<SpecTypeMappingViewData>();
            data.SelectedSpecTypeMappings = _selectedSpecTypeMappings.GetViewDataCollection<SpecTypeMappingViewData>();
            data.SpecificationMappingRows = _specificationMappingRows.GetViewDataCollection<SpecTypeMappingRowData>();
            data.RelationshipMappingRows = _relationshipMappingRows.GetViewDataCollection<SpecTypeMappingRowData>();
            data.RequirementMappingRows = _requirementMappingRows.GetViewDataCollection<SpecTypeMappingRowData>();
            data.RelationGroupMappingRows = _relationGroupMappingRows.GetViewDataCollection<SpecTypeMappingRowData>();
            // The export data view is written back as view data when it is present and as null
            // otherwise. The stereotype views, property views and ReqIfFileView are only read, in
            // CopyFromViewData.
            data.ReqIfFileExportDataView = ReqIfFileExportDataView != null 
                ? ReqIfFileExportDataView.GetViewData<ReqIfFileExportDataViewData>()
                : null;
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Observes this view model's own entity only when it has one. With a null EntityId the
            // iterator yields nothing, so the caller receives an empty sequence instead of a null
            // entry.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion ConstructorsFinalizer

        #region Generated Properties and Validations

        /// <summary>
        /// Primitive Property see <see cref="ReqIfExportDialogMappingViewData.LockedStereotypeIds"/>
        /// </summary>
        public List<string> LockedStereotypeIds
        {
            // Returns the stored reference itself, so callers reading the list see the same
            // instance the setter received.
            get { return _lockedStereotypeIds; }
            set
            {
                // List<string> does not override Equals, so this is a reference check. Assigning a
                // different list with the same strings counts as a change, while adding to or
                // removing from the current list in place raises nothing.
                if (!Equals(_lockedStereotypeIds, value))
                {
                    var oldValue = _lockedStereotypeIds;
                    _lockedStereotypeIds = value;
                    // Validation runs before the notification, so handlers reacting to the change
                    // already see updated validation state.
                    Validate();
                    FirePropertyChanged(nameof(LockedStereotypeIds));
                }
            }
        }

        /// <summary>
        /// Validates property see <see cref="ReqIfExportDialogMappingViewData.LockedStereotypeIds"/>
        /// </summary>
        private void ValidateLockedStereotypeIds()
        {
            // Passes null as the error for LockedStereotypeIds and does not look at the list
            // contents.
            string validationError = null;

            SetValidationError(nameof(LockedStereotypeIds), validationError);
        }
        /// <summary>
        /// View Property see <see cref="ReqIfExportDialogMappingViewData.ReqIfFileView"/>
        /// </summary>
        public ReqIfFileViewModel ReqIfFileView
        {
            // Returns the field, which AddChild may also have set directly.
            get { return _reqIfFileView; }
            set
            {
                // Reference comparison. Assigning the instance that is already held does nothing,
                // so no repeat validation or notification happens.
                if (_reqIfFileView != value)
                {
                    _reqIfFileView = value;
                    // Only a non-null view is given this view model as parent. Assigning null just
                    // clears the field before validation and notification.
                    if(_reqIfFileView != null)
                    {
                        _reqIfFileView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(ReqIfFileView));
                }
            }
        }

        /// <summary>
        /// Validates property see <see cref="ReqIfExportDialogMappingViewData.ReqIfFileView"/>
        /// </summary>
        private void ValidateReqIfFileView()
        {
            // Records null as the error for ReqIfFileView, whether or not a view is present.
            string validationError = null;

            SetValidationError(nameof(ReqIfFileView), validationError);
        }
        /// <summary>
        /// Primitive Property see <see cref="ReqIfExportDialogMappingViewData.ElementsToExport"/>
        /// </summary>
        public string ElementsToExport
        {
            get { return _elementsToExport; }
            set
            {
                // String Equals compares contents, so assigning an equal string held in a
                // different instance is a no-op. Null compared with null is also treated as equal.
                if (!Equals(_elementsToExport, value))
                {
                    var oldValue = _elementsToExport;
                    _elementsToExport = value;
                    Validate();
                    FirePropertyChanged(nameof(ElementsToExport));
                }
            }
        }

        /// <summary>
        /// Primitive Property see <see cref="ReqIfExportDialogMappingViewData.CreateNewMapping"/>
        /// </summary>
        public bool CreateNewMapping
        {
            get { return _createNewMapping; }
            set
            {
                // Bools are compared by value through Equals. Only a real toggle, such as false to
                // true, triggers Validate and the notification.
                if (!Equals(_createNewMapping, value))
                {
                    // The captured old value is not used further in this setter.
                    var oldValue = _createNewMapping;
                    _createNewMapping = value;
                    Validate();
                    FirePropertyChanged(nameof(CreateNewMapping));
                }
            }
        }

        /// <summary>
        /// Primitive Property see <see cref="ReqIfExportDialogMappingViewData.IsExportInProgress"/>
        /// </summary>
        public bool IsExportInProgress
        {
            get { return _isExportInProgress; }
            set
            {
                // Same toggle rule as CreateNewMapping. Setting IsExportInProgress to true twice
                // in a row validates and notifies only once.
                if (!Equals(_isExportInProgress, value))
                {
                    var oldValue = _isExportInProgress;
                    _isExportInProgress = value;
                    Validate();
                    FirePropertyChanged(nameof(IsExportInProgress));
                }
            }
        }

        /// <summary>
        /// Primitive Property see <see cref="ReqIfExportDialogMappingViewData.IsExportFinished"/>
        /// </summary>
        public bool IsExportFinished
        {
            get { return _isExportFinished; }
            set
            {
                // IsExportFinished is independent of IsExportInProgress here; nothing in this
                // setter changes one when the other changes.
                if (!Equals(_isExportFinished, value))
                {
                    var oldValue = _isExportFinished;
                    _isExportFinished = value;
                    Validate();
                    FirePropertyChanged(nameof(IsExportFinished));
                }
            }
        }

        /// <summary>
        /// Validates property see <see cref="ReqIfExportDialogMappingViewData.ElementsToExport"/>
        /// </summary>
        private void ValidateElementsToExport()
        {
            // Records null for ElementsToExport, including when the string is null or empty.
            string validationError = null;

            SetValidationError(nameof(ElementsToExport), validationError);
        }

        /// <summary>
        /// Validates property see <see cref="ReqIfExportDialogMappingViewData.CreateNewMapping"/>
        /// </summary>
        private void ValidateCreateNewMapping()
        {
            // Passes null as the error for CreateNewMapping, regardless of its value.
            string validationError = null;

            SetValidationError(nameof(CreateNewMapping), validationError);
        }

        /// <summary>
        /// Validates property see <see cref="ReqIfExportDialogMappingViewData.IsExportInProgress"/>
        /// </summary>
        private void ValidateIsExportInProgress()
        {
            // Passes null as the error for IsExportInProgress.
            string validationError = null;

            SetValidationError(nameof(IsExportInProgress), validationError);
        }

        /// <summary>
        /// Validates property see <see cref="ReqIfExportDialogMappingViewData.IsExportFinished"/>
        /// </summary>
        private void ValidateIsExportFinished()
        {
            // Passes null as the error for IsExportFinished.
            string validationError = null;

            SetValidationError(nameof(IsExportFinished), validationError);
        }
        /// <summary>
        /// Primitive Property see <see cref="ReqIfExportDialogMappingViewData.CreateNewReqIfExchange"/>
        /// </summary>
        public bool CreateNewReqIfExchange
        {
            get { return _createNewReqIfExchange; }
            set
            {
                // Follows the same value-compare, validate, notify order as the other primitive
                // setters.
                if (!Equals(_createNewReqIfExchange, value))
                {
                    var oldValue = _createNewReqIfExchange;
                    _createNewReqIfExchange = value;
                    Validate();
                    FirePropertyChanged(nameof(CreateNewReqIfExchange));
                }
            }
        }

        /// <summary>
        /// Validates property see <see cref="ReqIfExportDialogMappingViewData.CreateNewReqIfExchange"/>
        /// </summary>
        private void ValidateCreateNewReqIfExchange()
        {
            // Passes null as the error for CreateNewReqIfExchange.
            string validationError = null;

            SetValidationError(nameof(CreateNewReqIfExchange), validationError);
        }

        /// <summary>
        /// Child Property See <see cref="ReqIfExportDialogMappingViewData.SpecificationPropertyViews"/>
        /// </summary>
        public ReadOnlyObservableCollection<ReqIfDomainElementPropertyViewModel> SpecificationPropertyViews { get; private set; }
        /// <summary>
        /// Creates a specification property view. Local initialisation calls InitNew with this view
        /// model's EntityId; otherwise ViewModelService builds the model with this as parent.
        /// </summary>
        public ReqIfDomainElementPropertyViewModel CreateItemInSpecificationPropertyViews(bool localInitialization)
        {
            ReqIfDomainElementPropertyViewModel newModel;
            if (localInitialization)
            {
                newModel = new ReqIfDomainElementPropertyViewModel();
                newModel.InitNew(EntityId, this);
            }
            else
            {
                newModel = ViewModelService.InitViewModel<ReqIfDomainElementPropertyViewModel>(this);
            }

            // The added item becomes visible through SpecificationPropertyViews and is returned by
            // GetChildren from then on.
            _specificationPropertyViews.Add(this, newModel);
            return newModel;
        }
        
        public void RemoveItemFromSpecificationPropertyViews(ReqIfDomainElementPropertyViewModel item)
        {
            _specificationPropertyViews.Remove(item);
        }

        /// <summary>
        /// Child Property See <see cref="ReqIfExportDialogMappingViewData.RelationshipPropertyViews"/>
        /// </summary>
        public ReadOnlyObservableCollection<ReqIfDomainElementPropertyViewModel> RelationshipPropertyViews { get; private set; }
        /// <summary>
        /// Creates a relationship property view using the same two initialisation paths.
        /// </summary>
        public ReqIfDomainElementPropertyViewModel CreateItemInRelationshipPropertyViews(bool localInitialization)
        {
            ReqIfDomainElementPropertyViewModel newModel;
            if (localInitialization)
            {
                newModel = new ReqIfDomainElementPropertyViewModel();
                newModel.InitNew(EntityId, this);
            }
            else
            {
                newModel = ViewModelService.InitViewModel<ReqIfDomainElementPropertyViewModel>(this);
            }

            _relationshipPropertyViews.Add(this, newModel);
            return newModel;
        }
        
        public void RemoveItemFromRelationshipPropertyViews(ReqIfDomainElementPropertyViewModel item)
        {
            _relationshipPropertyViews.Remove(item);
        }

        /// <summary>
        /// Child Property See <see cref="ReqIfExportDialogMappingViewData.RequirementPropertyViews"/>
        /// </summary>
        public ReadOnlyObservableCollection<ReqIfDomainElementPropertyViewModel> RequirementPropertyViews { get; private set; }
        /// <summary>
        /// Creates a requirement property view, owned by this view model.
        /// </summary>
        public ReqIfDomainElementPropertyViewModel CreateItemInRequirementPropertyViews(bool localInitialization)
        {
            ReqIfDomainElementPropertyViewModel newModel;
            if (localInitialization)
            {
                newModel = new ReqIfDomainElementPropertyViewModel();
                newModel.InitNew(EntityId, this);
            }
            else
            {
                newModel = ViewModelService.InitViewModel<ReqIfDomainElementPropertyViewModel>(this);
            }

            _requirementPropertyViews.Add(this, newModel);
            return newModel;
        }
        
        public void RemoveItemFromRequirementPropertyViews(ReqIfDomainElementPropertyViewModel item)
        {
            _requirementPropertyViews.Remove(item);
        }

        /// <summary>
        /// Child Property See <see cref="ReqIfExportDialogMappingViewData.RelationGroupPropertyViews"/>
        /// </summary>
        public ReadOnlyObservableCollection<ReqIfDomainElementPropertyViewModel> RelationGroupPropertyViews { get; private set; }
        /// <summary>
        /// Creates a relation group property view and returns the instance stored in the
        /// collection.
        /// </summary>
        public ReqIfDomainElementPropertyViewModel CreateItemInRelationGroupPropertyViews(bool localInitialization)
        {
            ReqIfDomainElementPropertyViewModel newModel;
            if (localInitialization)
            {
                newModel = new ReqIfDomainElementPropertyViewModel();
                newModel.InitNew(EntityId, this);
            }
            else
            {
                newModel = ViewModelService.InitViewModel<ReqIfDomainElementPropertyViewModel>(this);
            }

            _relationGroupPropertyViews.Add(this, newModel);
            return newModel;
        }
        
        public void RemoveItemFromRelationGroupPropertyViews(ReqIfDomainElementPropertyViewModel item)
        {
            // Only the relation group property list changes. The other three property view
            // collections are separate lists.
            _relationGroupPropertyViews.Remove(item);
        }

        /// <summary>
        /// Validates property see <see cref="ReqIfExportDialogMappingViewData.SpecificationPropertyViews"/>
        /// </summary>
        private void ValidateSpecificationPropertyViews()
        {
            // Property view validators check no items and pass null as the error for their
            // collection's name.
            string validationError = null;

            SetValidationError(nameof(SpecificationPropertyViews), validationError);
        }

        /// <summary>
        /// Validates property see <see cref="ReqIfExportDialogMappingViewData.RelationshipPropertyViews"/>
        /// </summary>
        private void ValidateRelationshipPropertyViews()
        {
            string validationError = null;

            SetValidationError(nameof(RelationshipPropertyViews), validationError);
        }

        /// <summary>
        /// Validates property see <see cref="ReqIfExportDialogMappingViewData.RequirementPropertyViews"/>
        /// </summary>
        private void ValidateRequirementPropertyViews()
        {
            string validationError = null;

            SetValidationError(nameof(RequirementPropertyViews), validationError);
        }

        /// <summary>
        /// Validates property see <see cref="ReqIfExportDialogMappingViewData.RelationGroupPropertyViews"/>
        /// </summary>
        private void ValidateRelationGroupPropertyViews()
        {
            string validationError = null;

            SetValidationError(nameof(RelationGroupPropertyViews), validationError);
        }

        /// <summary>
        /// Validates property see <see cref="ReqIfExportDialogMappingViewData.OperationStatus"/>
        /// </summary>
        private void ValidateOperationStatus()
        {
            // Runs only as part of Validate, because the OperationStatus setter does not call
            // Validate.
            string validationError = null;

            SetValidationError(nameof(OperationStatus), validationError);
        }

        /// <summary>
        /// Validates property see <see cref="ReqIfExportDialogMappingViewData.OperationSucceeded"/>
        /// </summary>
        private void ValidateOperationSucceeded()
        {
            // Reached only through Validate, like the other operation validators.
            string validationError = null;

            SetValidationError(nameof(OperationSucceeded), validationError);
        }

        /// <summary>
        /// Validates property see <see cref="ReqIfExportDialogMappingViewData.OperationFailed"/>
        /// </summary>
        private void ValidateOperationFailed()
        {
            string validationError = null;

            SetValidationError(nameof(OperationFailed), validationError);
        }

        /// <summary>
        /// Validates property see <see cref="ReqIfExportDialogMappingViewData.OperationCanceled"/>
        /// </summary>
        private void ValidateOperationCanceled()
        {
            string validationError = null;

            SetValidationError(nameof(OperationCanceled), validationError);
        }

        # region It's recommended to move this region before ConstructorsFinalizer

        /// <summary>
        /// The conversation the export runs in.
        /// </summary>
        public ConversationData Conversation { get; set; }

        /// <summary>
        /// Validates property see <see cref="ReqIfExportDialogMappingViewData.Conversation"/>
        /// </summary>
        private void ValidateConversation()
        {
            string validationError = null;

            SetValidationError(nameof(Conversation), validationError);
        }
        #endregion

        /// <summary>
        /// View Property see <see cref="ReqIfExportDialogMappingViewData.ReqIfFileExportDataView"/>
        /// </summary>
        public ReqIfFileExportDataViewModel ReqIfFileExportDataView
        {
            // Returns the field, which CopyFromViewData sets through the setter and AddChild sets
            // directly.
            get { return _reqIfFileExportDataView; }
            set
            {
                // Reference comparison, so reassigning the same export data view is ignored.
                if (_reqIfFileExportDataView != value)
                {
                    _reqIfFileExportDataView = value;
                    if(_reqIfFileExportDataView != null)
                    {
                        // Gives the new view this view model as parent before validation runs and
                        // before listeners are notified.
                        _reqIfFileExportDataView.SetParentViewModel(this);
                    }
                    // Revalidates every property, as each generated setter does.
                    Validate();
                    FirePropertyChanged(nameof(ReqIfFileExportDataView));
                }
            }
        }

        /// <summary>
        /// Validates property see <see cref="ReqIfExportDialogMappingViewData.ReqIfFileExportDataView"/>
        /// </summary>
        private void ValidateReqIfFileExportDataView()
        {
            // Passes null as the error for ReqIfFileExportDataView, whether or not a view is set.
            string validationError = null;

            SetValidationError(nameof(ReqIfFileExportDataView), validationError);
        }
        #endregion
    }
}
