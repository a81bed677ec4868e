/*
 * Backs the dialog for importing artefacts from an Excel sheet: it holds the target package or
 * activity, the create and change options, the identification mode and two child dialogs, and
 * syncs them with ArtefactsFromExcelDialogData. Loading goes through CopyFromViewData, which
 * assigns through the setters, resolves the child dialog view models through ViewModelFactory and
 * then recomputes the configuration flag and CanCreateNewArtefacts. Most setters rerun the full
 * Validate before notifying, so cross-field rules such as the create-or-change requirement stay
 * current. Child dialogs get this model as parent both through their setters and through AddChild.
 */
#region using

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion using

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    [ViewModel(typeof(ArtefactsFromExcelDialogData))]
    public partial class ArtefactsFromExcelDialogModel : ValidatingViewModel
    {
        public override bool IsAutoRefreshDisabled => true;

        private EntityId _selectedPackageId;
        public EntityId SelectedPackageId
        {
            get { return _selectedPackageId; }
            set
            {
                // No equality guard: the id is stored and validated on every assignment.
                // SelectedOwnerId is announced unconditionally because it is derived from this id
                // and SelectedActivityId.
                EntityId _oldValue = _selectedPackageId;
                _selectedPackageId = value;
                FirePropertyChanged("SelectedOwnerId");
                Validate();
                // The id's own notification fires only on a real change, comparing with version
                // ignored; null to an id counts as a change, an id for the same entity at another
                // version does not.
                if (_oldValue == null && _selectedPackageId != null || _oldValue != null && !_oldValue.EqualsIgnoreVersion(_selectedPackageId))
                    FirePropertyChanged("SelectedPackageId");
            }
        }

        private bool _createNewArtefacts;
        public bool CreateNewArtefacts
        {
            get { return _createNewArtefacts; }
            set
            {
                if (_createNewArtefacts != value)
                {
                    bool _oldValue = _createNewArtefacts;
                    _createNewArtefacts = value;
                    Validate();
                    FirePropertyChanged("CreateNewArtefacts");
                }
            }
        }

        public bool CanCreateNewArtefacts
        {
            get
            {
                // Both lookups go by stereotype name against a cache; the default name is read
                // with null-conditional access, so a missing MappingDialog or Master passes null
                // to the lookup.
                var artefactRelationshipHierarchicalId = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdByNameFromCache("ArtifactRelationship");
                var defaultStereotypeForNewArtefactsHierarchicalId = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdByNameFromCache(MappingDialog?.Master?.DefaultStereoTypeForNewArtefactsName);
                // StartsWith checks whether the default stereotype's hierarchical id begins with
                // the ArtifactRelationship id; for example A.B.C against A.B gives false, so new
                // artefacts cannot be created. Comparing with true makes a null default id yield
                // true.
                return (defaultStereotypeForNewArtefactsHierarchicalId?.StartsWith(artefactRelationshipHierarchicalId) != true);
            }
        }

        /// <summary>
        /// CanCreateNewArtefacts has no backing field or setter, so bindings refresh only when this
        /// is called; CopyFromViewData and NotifyConfigurationChanged do so.
        /// </summary>
        public void FireCanCreateNewArtefactsPropertyChanged()
        {
            FirePropertyChanged("CanCreateNewArtefacts");
        }

        private bool _changeExistingArtefacts;
        public bool ChangeExistingArtefacts
        {
            get { return _changeExistingArtefacts; }
            set
            {
                if (_changeExistingArtefacts != value)
                {
                    bool _oldValue = _changeExistingArtefacts;
                    _changeExistingArtefacts = value;
                    Validate();
                    FirePropertyChanged("ChangeExistingArtefacts");
                }
            }
        }

        private bool _identifiedByIdentifier;
        public bool IdentifiedByIdentifier
        {
            get { return _identifiedByIdentifier; }
            set
            {
                if (_identifiedByIdentifier != value)
                {
                    bool _oldValue = _identifiedByIdentifier;
                    _identifiedByIdentifier = value;
                    Validate();
                    FirePropertyChanged("IdentifiedByIdentifier");
                }
            }
        }

        private string _selectedPackageName;
        public string SelectedPackageName
        {
            get { return _selectedPackageName; }
            set
            {
                if (_selectedPackageName != value)
                {
                    string _oldValue = _selectedPackageName;
                    _selectedPackageName = value;
                    Validate();
                    FirePropertyChanged("SelectedPackageName");
                }
            }
        }

        /// <summary>
        /// Runs all nineteen validators across both parts of the class in one pass, so a change to
        /// any one field refreshes every error, including the cross-field one on
        /// CreateNewArtefacts.
        /// </summary>
        protected override void Validate()
        {
            ValidateSelectedPackageId();
            ValidateCreateNewArtefacts();
            ValidateChangeExistingArtefacts();
            ValidateIdentifiedByIdentifier();
            ValidateSelectedPackageName();
            ValidateArtefactTypeFullName();
            ValidateIsImportInProgress();
            ValidateOperationFailed();
            ValidateOperationSucceeded();
            ValidateOperationCanceled();
            ValidateOperationStatus();
            ValidateHasImportErrors();
            ValidateArtefactsImportErrorDialog();
            ValidateSelectedActivityId();
            ValidateSelectedActivityName();
            ValidateOwnerTypeFullName();
            ValidateMappingDialog();
            ValidateHasIdentifier();
            ValidateHasInvalidConfiguration();
        }

        private void ValidateSelectedPackageId()
        {
            String errorMessage = null;
            SetValidationError("SelectedPackageId", errorMessage);
        }

        /// <summary>
        /// The error is recorded under CreateNewArtefacts although it depends on both flags: with
        /// both false the localized empty message is set, and turning either one on replaces it
        /// with null on the next Validate, since both setters call Validate.
        /// </summary>
        private void ValidateCreateNewArtefacts()
        {
            String errorMessage = null;
            if (!_createNewArtefacts && !_changeExistingArtefacts)
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_IsEmpty");
            }
            SetValidationError("CreateNewArtefacts", errorMessage);
        }

        private void ValidateChangeExistingArtefacts()
        {
            String errorMessage = null;
            SetValidationError("ChangeExistingArtefacts", errorMessage);
        }

        private void ValidateIdentifiedByIdentifier()
        {
            String errorMessage = null;
            SetValidationError("IdentifiedByIdentifier", errorMessage);
        }

        private void ValidateSelectedPackageName()
        {
            String errorMessage = null;
            SetValidationError("SelectedPackageName", errorMessage);
        }

        /// <summary>
        /// Appends the error dialog and mapping dialog fields to the children collected by the base
        /// class.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_artefactsImportErrorDialog);
            children.Add(_mappingDialog);
            return children;
        }

        /// <summary>
        /// Stores the two known child dialogs straight into their fields, bypassing their setters,
        /// so this route causes no Validate and no change notification; other property names go to
        /// the base class. The parent link is set on the child in every branch. A child passed
        /// under ArtefactsImportErrorDialog must be an ImportLogDialogModel, and one under
        /// MappingDialog an ArtefactsExcelMappingDialogModel, or the cast throws.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ArtefactsImportErrorDialog")
            {
                _artefactsImportErrorDialog = (ImportLogDialogModel)childViewModel;
            }
            else if (propertyName == "MappingDialog")
            {
                _mappingDialog = (ArtefactsExcelMappingDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ArtefactsFromExcelDialogData castViewData = (ArtefactsFromExcelDialogData)viewData;
            SelectedPackageId = castViewData.SelectedPackageId;
            CreateNewArtefacts = castViewData.CreateNewArtefacts;
            ChangeExistingArtefacts = castViewData.ChangeExistingArtefacts;
            IdentifiedByIdentifier = castViewData.IdentifiedByIdentifier;
            SelectedPackageName = castViewData.SelectedPackageName;
            ArtefactTypeFullName = castViewData.ArtefactTypeFullName;
            HasImportErrors = castViewData.HasImportErrors;
            SelectedActivityId = castViewData.SelectedActivityId;
            SelectedActivityName = castViewData.SelectedActivityName;
            OwnerTypeFullName = castViewData.OwnerTypeFullName;
            HasIdentifier = castViewData.HasIdentifier;
            // Child dialogs are resolved through ViewModelFactory.GetOrCreate with this model as
            // owner, and a null child in the data sets the property to null; the setters then set
            // the parent and revalidate.
            ArtefactsImportErrorDialog = castViewData.ArtefactsImportErrorDialog != null ? ViewModelFactory.GetOrCreate<ImportLogDialogModel>(this, castViewData.ArtefactsImportErrorDialog) : null;
            MappingDialog = castViewData.MappingDialog != null ? ViewModelFactory.GetOrCreate<ArtefactsExcelMappingDialogModel>(this, castViewData.MappingDialog) : null;
            // These two calls must follow the assignments above, because both read MappingDialog
            // and ArtefactTypeFullName; NotifyConfigurationChanged fires the CanCreateNewArtefacts
            // notification a second time after updating HasInvalidConfiguration.
            FireCanCreateNewArtefactsPropertyChanged();
            NotifyConfigurationChanged();
        }

        private string _artefactTypeFullName;
        public string ArtefactTypeFullName
        {
            get { return _artefactTypeFullName; }
            set
            {
                if (_artefactTypeFullName != value)
                {
                    string _oldValue = _artefactTypeFullName;
                    _artefactTypeFullName = value;
                    Validate();
                    FirePropertyChanged("ArtefactTypeFullName");
                }
            }
        }

        /// <summary>
        /// Child dialogs are turned back into view data through GetViewData. Ten values are
        /// written; SelectedActivityName, OwnerTypeFullName and HasImportErrors are loaded in
        /// CopyFromViewData but not written here, and the progress and outcome flags appear in
        /// neither method.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ArtefactsFromExcelDialogData castViewData = (ArtefactsFromExcelDialogData)viewData;
            castViewData.ArtefactsImportErrorDialog = ArtefactsImportErrorDialog != null ? ArtefactsImportErrorDialog.GetViewData<Objectif.Components.CoreComponent.CoreViewDatas.ImportLogDialogData>() : null;
            castViewData.MappingDialog = MappingDialog != null ? MappingDialog.GetViewData<ArtefactsExcelMappingDialogData>() : null;
            castViewData.SelectedPackageId = SelectedPackageId;
            castViewData.SelectedActivityId = SelectedActivityId;
            castViewData.CreateNewArtefacts = CreateNewArtefacts;
            castViewData.ChangeExistingArtefacts = ChangeExistingArtefacts;
            castViewData.IdentifiedByIdentifier = IdentifiedByIdentifier;
            castViewData.SelectedPackageName = SelectedPackageName;
            castViewData.ArtefactTypeFullName = ArtefactTypeFullName;
            castViewData.HasIdentifier = HasIdentifier;
        }

        private void ValidateArtefactTypeFullName()
        {
            String errorMessage = null;
            SetValidationError("ArtefactTypeFullName", errorMessage);
        }

        /// <summary>
        /// Yields the dialog's own id, the selected package id and the selected activity id, each
        /// only when non-null, so both possible owners are followed at once.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {

            if (EntityId != null)
            {
                yield return EntityId;
            }
            if(SelectedPackageId != null)
            {
                yield return SelectedPackageId;
            }
            if(SelectedActivityId != null)
            {
                yield return SelectedActivityId;
            }
        }
    }
}
