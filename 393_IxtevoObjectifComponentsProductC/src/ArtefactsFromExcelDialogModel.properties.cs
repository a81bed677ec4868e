/*
 * Adds the import progress and outcome flags, the selected activity, the two child dialogs and the
 * configuration checks to the Excel import dialog model. The progress and outcome setters only
 * notify, while the other setters also rerun Validate. SelectedOwnerId combines the selected
 * activity and package. NotifyConfigurationChanged derives HasInvalidConfiguration from the
 * mapping dialog and the artefact type, and its validator turns the flag into an error; IsValid
 * runs PropagateDialogValidation before the base check, while SelfAndChildrenAreValid reads the
 * base check plus that flag.
 */
#region using

using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion using

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    public partial class ArtefactsFromExcelDialogModel
    {
        private bool _isImportInProgress;

        public bool IsImportInProgress
        {
            get { return _isImportInProgress; }
            set
            {
                // The progress and outcome setters skip Validate, so changing them notifies
                // bindings but leaves validation errors as they are.
                if (_isImportInProgress != value)
                {
                    bool _oldValue = _isImportInProgress;
                    _isImportInProgress = value;
                    FirePropertyChanged(nameof(IsImportInProgress));
                }
            }
        }

        private bool _operationFailed;
        public bool OperationFailed
        {
            get { return _operationFailed; }
            set
            {
                if(_operationFailed != value)
                {
                    bool _oldValue = _operationFailed;
                    _operationFailed = value;
                    FirePropertyChanged(nameof(OperationFailed));
                }
            }
        }

        private bool _operationSucceeded;
        public bool OperationSucceeded
        {
            get { return _operationSucceeded; }
            set
            {
                if(_operationSucceeded != value)
                {
                    bool _oldValue = _operationSucceeded;
                    _operationSucceeded = value;
                    FirePropertyChanged(nameof(OperationSucceeded));
                }
            }
        }

        private bool _operationCanceled;
        public bool OperationCanceled
        {
            get { return _operationCanceled; }
            set
            {
                if(_operationCanceled != value)
                {
                    bool _oldValue = _operationCanceled;
                    _operationCanceled = value;
                    FirePropertyChanged(nameof(OperationCanceled));
                }
            }
        }

        private string _operationStatus;
        public string OperationStatus
        {
            get { return _operationStatus; }
            set
            {
                if (_operationStatus != value)
                {
                    string _oldValue = _operationStatus;
                    _operationStatus = value;
                    FirePropertyChanged(nameof(OperationStatus));
                }
            }
        }

        private bool _hasImportErrors;
        public bool HasImportErrors
        {
            get { return _hasImportErrors; }
            set
            {
                if (_hasImportErrors != value)
                {
                    bool _oldValue = _hasImportErrors;
                    _hasImportErrors = value;
                    // Unlike the outcome flags, this setter reruns Validate before notifying.
                    Validate();
                    FirePropertyChanged(nameof(HasImportErrors));
                }
            }
        }

        /// <summary>
        /// The validators for the progress and outcome fields pass a null message each time
        /// Validate runs.
        /// </summary>
        private void ValidateIsImportInProgress()
        {
            String errorMessage = null;
            SetValidationError(nameof(IsImportInProgress), errorMessage);
        }

        private void ValidateOperationFailed()
        {
            String errorMessage = null;
            SetValidationError(nameof(OperationFailed), errorMessage);
        }

        private void ValidateOperationSucceeded()
        {
            String errorMessage = null;
            SetValidationError(nameof(OperationSucceeded), errorMessage);
        }

        private void ValidateOperationCanceled()
        {
            String errorMessage = null;
            SetValidationError(nameof(OperationCanceled), errorMessage);
        }

        private void ValidateOperationStatus()
        {
            String errorMessage = null;
            SetValidationError(nameof(OperationStatus), errorMessage);
        }

        private void ValidateHasImportErrors()
        {
            String errorMessage = null;
            SetValidationError(nameof(HasImportErrors), errorMessage);
        }

        private ImportLogDialogModel _artefactsImportErrorDialog;
        public ImportLogDialogModel ArtefactsImportErrorDialog
        {
            get { return _artefactsImportErrorDialog; }
            set
            {
                // Reference comparison: reassigning the same dialog instance does nothing. A new
                // non-null dialog is made a child of this model before Validate and the
                // notification, so listeners already see the parent link; assigning null sets no
                // parent.
                if (_artefactsImportErrorDialog != value)
                {
                    _artefactsImportErrorDialog = value;

                    if (_artefactsImportErrorDialog != null)
                    {
                        _artefactsImportErrorDialog.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(ArtefactsImportErrorDialog));
                }
            }
        }

        private void ValidateArtefactsImportErrorDialog()
        {
            String errorMessage = null;
            SetValidationError(nameof(ArtefactsImportErrorDialog), errorMessage);
        }

        private EntityId _selectedActivityId;
        public EntityId SelectedActivityId
        {
            get { return _selectedActivityId; }
            set
            {
                // Same pattern as SelectedPackageId: stored and validated every time,
                // SelectedOwnerId announced every time, and SelectedActivityId announced only when
                // the id changes with version ignored.
                EntityId _oldValue = _selectedActivityId;
                _selectedActivityId = value;
                FirePropertyChanged("SelectedOwnerId");
                Validate();
                if (_oldValue == null && _selectedActivityId != null || _oldValue != null && !_oldValue.EqualsIgnoreVersion(_selectedActivityId))
                    FirePropertyChanged("SelectedActivityId");
            }
        }

        /// <summary>
        /// Activity wins over package: with an activity selected the result is that activity's id,
        /// otherwise the package id, and null when neither is set. It has no notification of its
        /// own; the two id setters raise it.
        /// </summary>
        public EntityId SelectedOwnerId => SelectedActivityId ?? SelectedPackageId;

        private string _selectedActivityName;
        public string SelectedActivityName
        {
            get { return _selectedActivityName; }
            set
            {
                if (_selectedActivityName != value)
                {
                    string _oldValue = _selectedActivityName;
                    _selectedActivityName = value;
                    Validate();
                    FirePropertyChanged("SelectedActivityName");
                }
            }
        }

        private string _ownerTypeFullName;
        public string OwnerTypeFullName
        {
            get { return _ownerTypeFullName; }
            set
            {
                if (_ownerTypeFullName != value)
                {
                    string _oldValue = _ownerTypeFullName;
                    _ownerTypeFullName = value;
                    Validate();
                    FirePropertyChanged("OwnerTypeFullName");
                }
            }
        }

        private void ValidateSelectedActivityId()
        {
            String errorMessage = null;
            SetValidationError("SelectedActivityId", errorMessage);
        }

        private void ValidateSelectedActivityName()
        {
            String errorMessage = null;
            SetValidationError("SelectedActivityName", errorMessage);
        }

        private ArtefactsExcelMappingDialogModel _mappingDialog;
        public ArtefactsExcelMappingDialogModel MappingDialog
        {
            get { return _mappingDialog; }
            set
            {
                // Same as the error dialog setter: reference comparison, parent set on non-null
                // values, then Validate and notification. The mapping dialog feeds
                // CanCreateNewArtefacts and NotifyConfigurationChanged, which this setter does not
                // call.
                if (_mappingDialog != value)
                {
                    _mappingDialog = value;

                    if (_mappingDialog != null)
                    {
                        _mappingDialog.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(MappingDialog));
                }
            }
        }

        private void ValidateMappingDialog()
        {
            String errorMessage = null;
            SetValidationError(nameof(MappingDialog), errorMessage);
        }

        private void ValidateOwnerTypeFullName()
        {
            String errorMessage = null;
            SetValidationError("OwnerTypeFullName", errorMessage);
        }

        /// <summary>
        /// Clears the progress and outcome flags and the status text and marks the model clean; the
        /// first five setters notify only for values that actually change, and none of them
        /// revalidates.
        /// </summary>
        public void ResetFlags()
        {
            IsImportInProgress = false;
            OperationFailed = false;
            OperationSucceeded = false;
            OperationCanceled = false;
            OperationStatus = null;
            IsDirty = false;
        }

        private bool _hasIdentifier;
        public bool HasIdentifier
        {
            get { return _hasIdentifier; }
            set
            {
                if (_hasIdentifier != value)
                { bool _oldValue = _hasIdentifier;
                    _hasIdentifier = value;
                    Validate();
                    FirePropertyChanged(nameof(HasIdentifier));
                }
            }
        }

        private void ValidateHasIdentifier()
        {
            String errorMessage = null;
            SetValidationError(nameof(HasIdentifier), errorMessage);
        }

        private bool _hasInvalidConfiguration;
        public bool HasInvalidConfiguration
        {
            get { return _hasInvalidConfiguration; }
            set
            {
                // The early exit keeps NotifyConfigurationChanged from revalidating and notifying
                // when the computed result is unchanged.
                if(_hasInvalidConfiguration == value)
                    return;

                _hasInvalidConfiguration = value;
                Validate();
                FirePropertyChanged(nameof(HasInvalidConfiguration));
            }
        }

        private void ValidateHasInvalidConfiguration()
        {
            String errorMessage = null;
            // The message is fixed text, recorded under HasInvalidConfiguration whenever the flag
            // is true and replaced with null once it is false.
            if (_hasInvalidConfiguration)
                errorMessage = "Configuration is not valid.";
            SetValidationError(nameof(HasInvalidConfiguration), errorMessage);
        }

        /// <summary>
        /// Reads base.IsValid directly, so unlike IsValid it does not call
        /// PropagateDialogValidation first, and it also requires the configuration flag to be
        /// false.
        /// </summary>
        public bool SelfAndChildrenAreValid => base.IsValid && !HasInvalidConfiguration;


        /// <summary>
        /// PropagateDialogValidation runs on every read of IsValid, before the base class computes
        /// the result.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        /// <summary>
        /// Sets HasInvalidConfiguration when the mapping dialog reports an invalid configuration,
        /// or when ArtefactTypeFullName equals the IElement full name and no default stereotype
        /// name for new artefacts is available. A missing MappingDialog or Master makes that name
        /// null, so with the IElement name set and no mapping dialog the result is true.
        /// CanCreateNewArtefacts is refreshed afterwards because it reads the same default
        /// stereotype name.
        /// </summary>
        public void NotifyConfigurationChanged()
        {
            HasInvalidConfiguration = MappingDialog?.HasInvalidConfiguration == true || (ArtefactTypeFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement" && string.IsNullOrEmpty(MappingDialog?.Master?.DefaultStereoTypeForNewArtefactsName));
            FireCanCreateNewArtefactsPropertyChanged();
        }

        /// <summary>
        /// Lets code in the same assembly run the protected Validate, refreshing every validation
        /// error at once.
        /// </summary>
        internal void ExecuteValidate()
        {
            Validate();
        }
    }
}
