/*
 * Backs a two-step wizard dialog that derives requirements from a query in a source project: the
 * user picks a project, a query and either a target package or the package-structure option, then
 * loads the query's rows into a grid and chooses which rows to import. Property setters validate
 * the whole model and raise change events, and a PropertyChanged handler set up in the constructor
 * turns changes of the step, selection or grid into the enable flags for each wizard step.
 * TryGetQueryWithAvailableRequirements runs a server operation, installs the resulting grid
 * through SetQueryGrid and reports problems through the operation status fields. Selection is kept
 * in three places: each row's IsSelected, a set of row ids counted as visible, and the three-state
 * AllElementsAreChecked value, which UpdateAllElementsAreChecked recomputes after selection or
 * visibility changes. State moves to and from DeriveRequirementsFromProjectDialogData through
 * CopyFromViewData and CopyToViewData.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Enums;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// View model for the derive-requirements wizard, bound to
    /// DeriveRequirementsFromProjectDialogData by the attribute; scalar state lives in the fields
    /// below, and the query grid and import log are child view models whose parent is set to this
    /// instance.
    /// </summary>
    [ViewModel(typeof(DeriveRequirementsFromProjectDialogData))]
    public class DeriveRequirementsFromProjectDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Service and operation identifiers that TryGetQueryWithAvailableRequirements passes to
        /// ViewModelService.ExecuteOperation to fetch the query grid of available requirements.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DeriveRequirementsFromProjectDialogService";
        private const string OperationId = "QueryAvailableRequirements";

        private bool _canShowLogEntries;
        private bool _createPackageStructureForRequirements;
        private ImportLogDialogModel _deriveImportLog;
        /// <summary>
        /// Current wizard step; SetValidWizardActions reads it to decide which set of enable flags
        /// applies.
        /// </summary>
        private DeriveRequirementsFromProjectDialogWizardStep _executedStep;
        private bool _hasOperationErrorStatus;
        private bool _hasOperationSuccessStatus;
        private bool _importAssociatedAttachments;
        private bool _importAssociatedTestCases;
        private bool _isImportRequirementsAllowed;
        /// <summary>
        /// Backs IsLoadingRequirements, which is true only while
        /// TryGetQueryWithAvailableRequirements is waiting on the server operation.
        /// </summary>
        private bool _isLoadingRequirments;
        private bool _isQueryRequirementsStepAllowed;
        /// <summary>
        /// True means the database query dialog is open.
        /// </summary>
        private bool _isRequestingSourceQueryDialog;
        private bool _isRequirementsSelectionStep;
        private bool _isSettingsStep;
        private bool _isShowSettingsStepAllowed;
        private string _operationStatusMainMessage;
        private string _operationStatusDetailMessage;
        /// <summary>
        /// Grid of requirement rows returned by the server query; replaced through SetQueryGrid so
        /// row change handlers move from the old grid to the new one.
        /// </summary>
        private QueryGridViewModel _requirementsQueryGrid;
        private EntityId _requirementsTargetPackageId;
        private string _requirementsTargetPackageName;
        private EntityId _sourceProjectEntityId;
        private string _sourceProjectName;
        private EntityId _sourceQueryId;
        private string _sourceQueryName;
        private Guid _sourceQueryUuid;
        /// <summary>
        /// Three-state selection summary: true when every row is selected, false when none is (or
        /// there is no grid), null when only some are; UpdateAllElementsAreChecked keeps it in step
        /// with the rows.
        /// </summary>
        private bool? _allElementsAreChecked = false;
        /// <summary>
        /// Ids of rows counted as visible in the list; selecting all through the checkbox only
        /// selects rows whose id is in this set, while clearing deselects every row.
        /// </summary>
        private readonly HashSet<string> _visibleInList = new HashSet<string>();

        /// <summary>
        /// Hooks the model's own PropertyChanged so that changes to the listed properties recompute
        /// the wizard enable flags, and a new import log updates CanShowLogEntries from its entry
        /// count; because setters fire only on an actual change, unchanged assignments don't
        /// recompute anything.
        /// </summary>
        public DeriveRequirementsFromProjectDialogModel()
        {
            PropertyChanged += (sender, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(RequirementsQueryGrid):
                    case nameof(SourceProjectEntityId):
                    case nameof(ExecutedStep):
                    case nameof(SourceQueryUuid):
                    case nameof(SourceQueryName):
                    case nameof(SourceQueryId):
                    case nameof(CreatePackageStructureForRequirements):
                    case nameof(RequirementsTargetPackageId):
                        SetValidWizardActions();
                        break;
                    case nameof(DeriveImportLog):
                        // Example: a log with 3 entries gives true, a null log or one with 0
                        // entries gives false; a later SetValidWizardActions run in either handled
                        // step sets it back to false.
                        CanShowLogEntries = DeriveImportLog != null && DeriveImportLog.LogEntriesList.Count > 0;
                        break;
                }
            };
        }

        /// <summary>
        /// Null marks the ThreeStateCheckBox as indeterminate.
        /// </summary>
        public bool? AllElementsAreChecked
        {
            // The setter never writes the backing field itself; the value is applied to the rows
            // and UpdateAllElementsAreChecked then derives the stored state from the rows.
            get => _allElementsAreChecked;
            set
            {
                // A repeated value, including null while already indeterminate, changes nothing
                // and raises no events.
                if (value == _allElementsAreChecked)
                {
                    return;
                }

                // A three-state checkbox cycles through null, so null is turned into the opposite
                // of the current state: from true the click clears all rows, from false it selects
                // the visible rows.
                if (value == null && _allElementsAreChecked == true)
                {
                    value = false;
                }
                else if (value == null && _allElementsAreChecked == false)
                {
                    value = true;
                }

                // Example: 4 rows, 3 in the visible set, current state false: value null becomes
                // true, the 3 visible rows are selected, and the recount stores null because one
                // row stays unselected.
                ToggleAllElements(value);
                UpdateAllElementsAreChecked();
                FirePropertyChanged(nameof(AllElementsAreChecked));
                FirePropertyChanged(nameof(HasSelectedRequirements));
            }
        }
        
        public bool CanShowLogEntries
        {
            get => _canShowLogEntries;
            set
            {
                if (_canShowLogEntries == value)
                {
                    return;
                }
                _canShowLogEntries = value;
                FirePropertyChanged(nameof(CanShowLogEntries));
            }
        }

        /// <summary>
        /// Choosing to create a package structure lets the settings step move on without a target
        /// package and lets import proceed without one, through the constructor handler and
        /// GetIsImportRequirementsAllowed.
        /// </summary>
        public bool CreatePackageStructureForRequirements
        {
            get => _createPackageStructureForRequirements;
            set
            {
                if (_createPackageStructureForRequirements == value)
                {
                    return;
                }

                var oldValue = _createPackageStructureForRequirements;
                _createPackageStructureForRequirements = value;
                Validate();
                FirePropertyChanged(nameof(CreatePackageStructureForRequirements));
            }
        }

        public ImportLogDialogModel DeriveImportLog
        {
            get => _deriveImportLog;
            set
            {
                if (_deriveImportLog == value)
                {
                    return;
                }
                // The new log gets this model as parent before validation and the change event,
                // which triggers the CanShowLogEntries update in the constructor handler.
                _deriveImportLog = value;
                _deriveImportLog?.SetParentViewModel(this);

                Validate();
                FirePropertyChanged(nameof(DeriveImportLog));
            }
        }
        
        public DeriveRequirementsFromProjectDialogWizardStep ExecutedStep
        {
            get => _executedStep;
            set
            {
                if (_executedStep == value)
                {
                    return;
                }
                _executedStep = value;
                Validate();
                FirePropertyChanged(nameof(ExecutedStep));
            }
        }

        public bool HasOperationErrorStatus
        {
            get => _hasOperationErrorStatus;
            set
            {
                if (_hasOperationErrorStatus == value)
                {
                    return;
                }
                _hasOperationErrorStatus = value;
                FirePropertyChanged(nameof(HasOperationErrorStatus));
            }
        }
        
        public bool HasOperationSuccessStatus
        {
            get => _hasOperationSuccessStatus;
            set
            {
                if (_hasOperationSuccessStatus == value)
                {
                    return;
                }
                _hasOperationSuccessStatus = value;
                FirePropertyChanged(nameof(HasOperationSuccessStatus));
            }
        }
        
        /// <summary>
        /// True when the selection state is true or null, i.e. at least one row is selected; it
        /// relies on UpdateAllElementsAreChecked having refreshed the state after the last row
        /// change.
        /// </summary>
        public bool HasSelectedRequirements => _allElementsAreChecked != false;
        
        public bool ImportAssociatedAttachments
        {
            get => _importAssociatedAttachments;
            set
            {
                if (_importAssociatedAttachments == value)
                {
                    return;
                }
                var oldValue = _importAssociatedAttachments;
                _importAssociatedAttachments = value;
                Validate();
                FirePropertyChanged(nameof(ImportAssociatedAttachments));
            }
        }
        
        public bool ImportAssociatedTestCases
        {
            get => _importAssociatedTestCases;
            set
            {
                if (_importAssociatedTestCases == value)
                {
                    return;
                }
                var oldValue = _importAssociatedTestCases;
                _importAssociatedTestCases = value;
                Validate();
                FirePropertyChanged(nameof(ImportAssociatedTestCases));
            }
        }

        public override bool IsAutoRefreshDisabled => true;
        
        /// <summary>
        /// Set from GetIsImportRequirementsAllowed while in the requirements step and after a new
        /// grid is installed; forced to false in the settings step.
        /// </summary>
        public bool IsImportRequirementsAllowed
        {
            get => _isImportRequirementsAllowed;
            set
            {
                if (_isImportRequirementsAllowed == value)
                {
                    return;
                }
                _isImportRequirementsAllowed = value;
                FirePropertyChanged(nameof(IsImportRequirementsAllowed));
            }
        }
        
        public bool IsLoadingRequirements
        {
            get => _isLoadingRequirments;
            set
            {
                if (_isLoadingRequirments == value)
                {
                    return;
                }
                _isLoadingRequirments = value;
                FirePropertyChanged(nameof(IsLoadingRequirements));
            }
        }
        
        public bool IsQueryRequirementsStepAllowed
        {
            get => _isQueryRequirementsStepAllowed;
            set
            {
                if (_isQueryRequirementsStepAllowed == value)
                {
                    return;
                }
                _isQueryRequirementsStepAllowed = value;
                FirePropertyChanged(nameof(IsQueryRequirementsStepAllowed));
            }
        }
        
        public bool IsRequestingSourceQueryDialog
        {
            get => _isRequestingSourceQueryDialog;
            set
            {
                if (_isRequestingSourceQueryDialog == value)
                {
                    return;
                }
                _isRequestingSourceQueryDialog = value;
                FirePropertyChanged(nameof(IsRequestingSourceQueryDialog));
            }
        }

        public bool IsRequirementsSelectionStep
        {
            get => _isRequirementsSelectionStep;
            set
            {
                if (_isRequirementsSelectionStep == value)
                {
                    return;
                }
                _isRequirementsSelectionStep = value;
                FirePropertyChanged(nameof(IsRequirementsSelectionStep));
            }
        }
        
        public bool IsSettingsStep
        {
            get => _isSettingsStep;
            set
            {
                if (_isSettingsStep == value)
                {
                    return;
                }
                _isSettingsStep = value;
                FirePropertyChanged(nameof(IsSettingsStep));
            }
        }
        
        public bool IsShowSettingsStepAllowed
        {
            get => _isShowSettingsStepAllowed;
            set
            {
                if (_isShowSettingsStepAllowed == value)
                {
                    return;
                }
                _isShowSettingsStepAllowed = value;
                FirePropertyChanged(nameof(IsShowSettingsStepAllowed));
            }
        }

        /// <summary>
        /// Changing either message part also raises OperationStatusMessage, since that property is
        /// built from both.
        /// </summary>
        public string OperationStatusDetailMessage
        {
            get => _operationStatusDetailMessage;
            set
            {
                if (_operationStatusDetailMessage == value)
                {
                    return;
                }
                _operationStatusDetailMessage = value;
                FirePropertyChanged(nameof(OperationStatusDetailMessage));
                FirePropertyChanged(nameof(OperationStatusMessage));
            }
        }

        public string OperationStatusMainMessage
        {
            get => _operationStatusMainMessage;
            set
            {
                if (_operationStatusMainMessage == value)
                {
                    return;
                }
                _operationStatusMainMessage = value;
                FirePropertyChanged(nameof(OperationStatusMainMessage));
                FirePropertyChanged(nameof(OperationStatusMessage));
            }
        }

        /// <summary>
        /// Joins the main and detail messages, each followed by a line break, skipping null or
        /// empty parts; example: main "Failed" and no detail gives "Failed" plus one line break,
        /// and both empty gives an empty string.
        /// </summary>
        public string OperationStatusMessage
        {
            get
            {
                var sb = new StringBuilder();

                if (!String.IsNullOrEmpty(_operationStatusMainMessage))
                {
                    sb.AppendLine(_operationStatusMainMessage);
                }

                if (!String.IsNullOrEmpty(_operationStatusDetailMessage))
                {
                    sb.AppendLine(_operationStatusDetailMessage);
                }

                return sb.ToString();
            }
        }
        
        public QueryGridViewModel RequirementsQueryGrid
        {
            get => _requirementsQueryGrid;
            set
            {
                if (_requirementsQueryGrid == value)
                {
                    return;
                }
                // The grid gets this model as parent; the setter does not attach row handlers or
                // fill the visible set, which SetQueryGrid does before calling it.
                _requirementsQueryGrid = value;
                _requirementsQueryGrid?.SetParentViewModel(this);

                Validate();
                FirePropertyChanged(nameof(RequirementsQueryGrid));
            }
        }
        
        /// <summary>
        /// The value is stored and validated on every assignment, but the change event, which
        /// drives the wizard flags, fires only when the id differs ignoring version: null to null
        /// and the same entity with a new version stay silent, null to an id fires.
        /// </summary>
        public EntityId RequirementsTargetPackageId
        {
            get => _requirementsTargetPackageId;
            set
            {
                var originalValue = _requirementsTargetPackageId;
                _requirementsTargetPackageId = value;
                Validate();
                if (!(originalValue == null && _requirementsTargetPackageId == null ||
                      (originalValue != null && originalValue.EqualsIgnoreVersion(_requirementsTargetPackageId))))
                {
                    FirePropertyChanged(nameof(RequirementsTargetPackageId));
                }
            }
        }

        public string RequirementsTargetPackageName
        {
            get => _requirementsTargetPackageName;
            set
            {
                if (_requirementsTargetPackageName == value)
                {
                    return;
                }
                var oldValue = _requirementsTargetPackageName;
                _requirementsTargetPackageName = value;
                Validate();
                FirePropertyChanged(nameof(RequirementsTargetPackageName));
            }
        }
        
        /// <summary>
        /// Same rule as RequirementsTargetPackageId: always stored and validated, change event only
        /// when the id differs ignoring version.
        /// </summary>
        public EntityId SourceProjectEntityId
        {
            get => _sourceProjectEntityId;
            set
            {
                var originalValue = _sourceProjectEntityId;
                _sourceProjectEntityId = value;
                Validate();
                if (!(originalValue == null && _sourceProjectEntityId == null ||
                      (originalValue != null && originalValue.EqualsIgnoreVersion(_sourceProjectEntityId))))
                {
                    FirePropertyChanged(nameof(SourceProjectEntityId));
                }
            }
        }
        
        public string SourceProjectName
        {
            get => _sourceProjectName;
            set
            {
                if (_sourceProjectName == value)
                {
                    return;
                }
                var oldValue = _sourceProjectName;
                _sourceProjectName = value;
                Validate();
                FirePropertyChanged(nameof(SourceProjectName));
            }
        }

        /// <summary>
        /// Same rule as RequirementsTargetPackageId: always stored and validated, change event only
        /// when the id differs ignoring version.
        /// </summary>
        public EntityId SourceQueryId
        {
            get => _sourceQueryId;
            set
            {
                var originalValue = _sourceQueryId;
                _sourceQueryId = value;
                Validate();
                if (!(originalValue == null && _sourceQueryId == null ||
                      (originalValue != null && originalValue.EqualsIgnoreVersion(_sourceQueryId))))
                {
                    FirePropertyChanged(nameof(SourceQueryId));
                }
            }
        }
        
        public string SourceQueryName
        {
            get => _sourceQueryName;
            set
            {
                if (_sourceQueryName == value)
                {
                    return;
                }
                var oldValue = _sourceQueryName;
                _sourceQueryName = value;
                Validate();
                FirePropertyChanged(nameof(SourceQueryName));
            }
        }
        
        /// <summary>
        /// Guid.Empty marks no query, as set by ResetProjectAndQuerySelection.
        /// </summary>
        public Guid SourceQueryUuid
        {
            get => _sourceQueryUuid;
            set
            {
                if (_sourceQueryUuid == value)
                {
                    return;
                }
                var oldValue = _sourceQueryUuid;
                _sourceQueryUuid = value;                
                Validate();
                FirePropertyChanged(nameof(SourceQueryUuid));
            }
        }

        /// <summary>
        /// Children that the framework attaches for the grid and the log go straight into the
        /// backing fields, skipping the setters, so no validation, change event or wizard recompute
        /// happens here; other property names go to the base class, and every child gets this model
        /// as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (string.Equals(nameof(RequirementsQueryGrid), propertyName))
            {
                _requirementsQueryGrid = (QueryGridViewModel) childViewModel;
            }
            else if (string.Equals(nameof(DeriveImportLog), propertyName))
            {
                _deriveImportLog = (ImportLogDialogModel) childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Values go through the public setters, so each one validates and raises its change event,
        /// and changed ids or settings recompute the wizard flags along the way.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedViewData = (DeriveRequirementsFromProjectDialogData)viewData;
            SourceProjectName = castedViewData.SourceProjectName;
            SourceProjectEntityId = castedViewData.SourceProjectEntityId;
            ImportAssociatedTestCases = castedViewData.ImportAssociatedTestCases;
            ImportAssociatedAttachments = castedViewData.ImportAssociatedAttachments;
            CreatePackageStructureForRequirements = castedViewData.CreatePackageStructureForRequirements;
            SourceQueryUuid = castedViewData.SourceQueryUuid;
            RequirementsTargetPackageId = castedViewData.RequirementsTargetPackageId;
            RequirementsTargetPackageName = castedViewData.RequirementsTargetPackageName;
            SourceQueryId = castedViewData.SourceQueryId;
            SourceQueryName = castedViewData.SourceQueryName;
            // Child view data is turned into view models through ViewModelFactory.GetOrCreate;
            // assigning through the setter does not attach row handlers or fill the visible set as
            // SetQueryGrid does.
            RequirementsQueryGrid = castedViewData.RequirementsQueryGrid != null ? ViewModelFactory.GetOrCreate<QueryGridViewModel>(this, castedViewData.RequirementsQueryGrid) : null;
            DeriveImportLog = castedViewData.DeriveImportLog != null ? ViewModelFactory.GetOrCreate<ImportLogDialogModel>(this, castedViewData.DeriveImportLog) : null;
            // ExecutedStep is not read from the view data, so this call recomputes the flags for
            // the step already held, even when no watched property changed above.
            SetValidWizardActions();
        }

        /// <summary>
        /// Writes back the same twelve values CopyFromViewData reads, with the grid and log turned
        /// into their view data or null; step, flags and status messages stay in the view model
        /// only.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var castedViewData = (DeriveRequirementsFromProjectDialogData) viewData;
            castedViewData.RequirementsQueryGrid = RequirementsQueryGrid?.GetViewData<QueryGridViewData>();
            castedViewData.DeriveImportLog = DeriveImportLog?.GetViewData<ImportLogDialogData>();
            castedViewData.SourceProjectName = SourceProjectName;
            castedViewData.SourceProjectEntityId = SourceProjectEntityId;
            castedViewData.ImportAssociatedTestCases = ImportAssociatedTestCases;
            castedViewData.ImportAssociatedAttachments = ImportAssociatedAttachments;
            castedViewData.CreatePackageStructureForRequirements = CreatePackageStructureForRequirements;
            castedViewData.SourceQueryUuid = SourceQueryUuid;
            castedViewData.RequirementsTargetPackageId = RequirementsTargetPackageId;
            castedViewData.RequirementsTargetPackageName = RequirementsTargetPackageName;
            castedViewData.SourceQueryId = SourceQueryId;
            castedViewData.SourceQueryName = SourceQueryName;
        }

        /// <summary>
        /// Appends the grid and import log fields to the base children, whatever values they hold.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_requirementsQueryGrid);
            children.Add(_deriveImportLog);
            return children;
        }

        /// <summary>
        /// Yields, in order, this model's own id, the source project, the target package and the
        /// source query, skipping any that are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (SourceProjectEntityId != null)
            {
                yield return SourceProjectEntityId;
            }
            if (RequirementsTargetPackageId != null)
            {
                yield return RequirementsTargetPackageId;
            }
            if (SourceQueryId != null)
            {
                yield return SourceQueryId;
            }
        }

        /// <summary>
        /// Runs one validator per property and each replaces that property's error; only
        /// ValidateSourceProjectName and ValidateSourceQueryName can produce an error, all others
        /// clear theirs with null.
        /// </summary>
        protected override void Validate()
        {
            ValidateSourceProjectName();
            ValidateSourceProjectEntityId();
            ValidateImportAssociatedTestCases();
            ValidateImportAssociatedAttachments();
            ValidateCreatePackageStructureForRequirements();
            ValidateSourceQueryUuid();
            ValidateExecutedStep();
            ValidateIsImportRequirementsAllowed();
            ValidateIsQueryRequirementsStepAllowed();
            ValidateIsSettingsStep();
            ValidateIsRequirementsSelectionStep();
            ValidateRequirementsQueryGrid();
            ValidateRequirementsTargetPackageId();
            ValidateRequirementsTargetPackageName();
            ValidateSourceQueryId();
            ValidateSourceQueryName();
            ValidateIsLoadingRequirements();
            ValidateCanShowLogEntries();
            ValidateIsShowSettingsStepAllowed();
            ValidateOperationStatusMainMessage();
            ValidateHasOperationErrorStatus();
            ValidateHasOperationSuccessStatus();
            ValidateOperationStatusDetailMessage();
            ValidateDeriveImportLog();
            ValidateIsRequestingSourceQueryDialog();
            ValidateAllElementsAreChecked();
        }

        private void ValidateAllElementsAreChecked()
        {
            string error = null;
            // there is no validation for this property
            SetValidationError(nameof(AllElementsAreChecked), error);
        }

        private void ValidateCanShowLogEntries()
        {
            string error = null;

            SetValidationError(nameof(CanShowLogEntries), error);
        }

        private void ValidateCreatePackageStructureForRequirements()
        {
            string error = null;
            SetValidationError(nameof(CreatePackageStructureForRequirements), error);
        }

        private void ValidateDeriveImportLog()
        {
            string error = null;
            SetValidationError(nameof(DeriveImportLog), error);
        }
        
        private void ValidateExecutedStep()
        {
            string error = null;
            SetValidationError(nameof(ExecutedStep), error);
        }

        private void ValidateHasOperationSuccessStatus()
        {
            string error = null;
            SetValidationError(nameof(HasOperationSuccessStatus), error);
        }
        
        private void ValidateHasOperationErrorStatus()
        {
            string error = null;
            SetValidationError(nameof(HasOperationErrorStatus), error);
        }

        private void ValidateImportAssociatedAttachments()
        {
            string error = null;
            SetValidationError(nameof(ImportAssociatedAttachments), error);
        }

        private void ValidateImportAssociatedTestCases()
        {
            string error = null;
            SetValidationError(nameof(ImportAssociatedTestCases), error);
        }

        private void ValidateIsImportRequirementsAllowed()
        {
            string error = null;
            SetValidationError(nameof(IsImportRequirementsAllowed), error);
        }

        private void ValidateIsLoadingRequirements()
        {
            string error = null;
            SetValidationError(nameof(IsLoadingRequirements), error);
        }

        private void ValidateIsQueryRequirementsStepAllowed()
        {
            string error = null;
            SetValidationError(nameof(IsQueryRequirementsStepAllowed), error);
        }

        private void ValidateIsRequestingSourceQueryDialog()
        {
            string error = null;
            SetValidationError(nameof(IsRequestingSourceQueryDialog), error);
        }
        
        private void ValidateIsRequirementsSelectionStep()
        {
            string error = null;
            SetValidationError(nameof(IsRequirementsSelectionStep), error);
        }
        
        private void ValidateIsSettingsStep()
        {
            string error = null;
            SetValidationError(nameof(IsSettingsStep), error);
        }
        
        private void ValidateIsShowSettingsStepAllowed()
        {
            string error = null;
            SetValidationError(nameof(IsShowSettingsStepAllowed), error);
        }
        
        private void ValidateOperationStatusDetailMessage()
        {
            string error = null;
            SetValidationError(nameof(OperationStatusDetailMessage), error);
        }

        private void ValidateOperationStatusMainMessage()
        {
            string error = null;
            SetValidationError(nameof(OperationStatusMainMessage), error);
        }
        
        private void ValidateRequirementsQueryGrid()
        {
            string error = null;
            SetValidationError(nameof(RequirementsQueryGrid), error);
        }

        private void ValidateRequirementsTargetPackageId()
        {
            string error = null;
            SetValidationError(nameof(RequirementsTargetPackageId), error);
        }
        
        private void ValidateRequirementsTargetPackageName()
        {
            string error = null;
            SetValidationError(nameof(RequirementsTargetPackageName), error);
        }
        
        private void ValidateSourceProjectEntityId()
        {
            string error = null;
            SetValidationError(nameof(SourceProjectEntityId), error);
        }

        /// <summary>
        /// Only null fails; an empty string passes.
        /// </summary>
        private void ValidateSourceProjectName()
        {
            string error = null;

            if (_sourceProjectName == null)
            {
                error = "<SourceProjectName> must not be null.";
            }

            SetValidationError(nameof(SourceProjectName), error);
        }

        private void ValidateSourceQueryId()
        {
            string error = null;
            SetValidationError(nameof(SourceQueryId), error);
        }
        
        /// <summary>
        /// A null query name gives the localized "query not set" text as the error; an empty name
        /// passes.
        /// </summary>
        private void ValidateSourceQueryName()
        {
            string error = null;
            if (_sourceQueryName == null)
            {
                error = $"{LocalizationService.Localize(nameof(Localization.DeriveRequirementsFromProjectDialog_Error_QueryNotSet))}";
            }

            SetValidationError(nameof(SourceQueryName), error);
        }

        private void ValidateSourceQueryUuid()
        {
            string error = null;
            SetValidationError(nameof(SourceQueryUuid), error);
        }

        /// <summary>
        /// Import needs a project and query, a loaded grid whose Rows is not null, and either
        /// package-structure creation or a target package; example: project and query set, grid
        /// loaded, package structure off and no target package gives false. Row count and selection
        /// are not checked here.
        /// </summary>
        private bool GetIsImportRequirementsAllowed()
        {
            if (!GetIsQueryRequirementsStepAllowed())
            {
                return false;
            }

            if (RequirementsQueryGrid?.Rows == null)
            {
                return false;
            }

            if (CreatePackageStructureForRequirements)
            {
                return true;
            }

            return RequirementsTargetPackageId != null;
        }

        /// <summary>
        /// The requirements step is reachable only when both the source project and the source
        /// query ids are set.
        /// </summary>
        private bool GetIsQueryRequirementsStepAllowed()
        {
            if(SourceProjectEntityId == null)
            {
                return false;
            }

            return SourceQueryId != null;
        }

        /// <summary>
        /// Input list for the target package picker, preselecting the current target package if one
        /// is set.
        /// </summary>
        internal IList<QueryBrowserInfoModel> GetSelectRequirementsTargetPackageInputModel()
            => GetSelectTargetItemInputModel(RequirementsTargetPackageId);

        /// <summary>
        /// Input list for the query picker, preselecting the current source query if one is set.
        /// </summary>
        internal IList<QueryBrowserInfoModel> GetSelectQueryInputModel()
            => GetSelectTargetItemInputModel(SourceQueryId);

        /// <summary>
        /// Returns an empty list when nothing is to be preselected, otherwise a single freshly
        /// initialized QueryBrowserInfoModel whose PreLoadedEntityId carries the id.
        /// </summary>
        internal IList<QueryBrowserInfoModel> GetSelectTargetItemInputModel(EntityId entityIdOfItemToPreselect)
        {
            IList<QueryBrowserInfoModel> inputEntries = new List<QueryBrowserInfoModel>();

            if (entityIdOfItemToPreselect == null)
            {
                return inputEntries;
            }

            var preselectedPackage = new QueryBrowserInfoModel()
            {
                PreLoadedEntityId = entityIdOfItemToPreselect
            };

            preselectedPackage.InitNew(null);

            inputEntries.Add(preselectedPackage);

            return inputEntries;
        }

        /// <summary>
        /// Clears project and query through their setters, so validation, change events and the
        /// wizard flag recompute all run; Guid.Empty is the cleared value for the uuid.
        /// </summary>
        internal void ResetProjectAndQuerySelection()
        {
            SourceProjectEntityId = null;
            SourceProjectName = null;

            SourceQueryUuid = Guid.Empty;
            SourceQueryId = null;
            SourceQueryName = null;
        }
        
        /// <summary>
        /// Copies id and name from the chosen project and query, reading the query name with
        /// TryGetName; SourceQueryUuid is left as it was, and the result is true in every case.
        /// </summary>
        internal bool SetProjectAndQuerySelection(SelectElementOrActivityFromProjectsProjectViewModel parentProjectOfQuery, ViewModel selectedQuery)
        {
            SourceProjectEntityId = parentProjectOfQuery.EntityId;
            SourceProjectName = parentProjectOfQuery.Name;
            SourceQueryId = selectedQuery.EntityId;
            SourceQueryName = selectedQuery.TryGetName();

            return true;
        }
        
        /// <summary>
        /// Stores the chosen package's id and TryGetName name as the import target; the result is
        /// true in every case.
        /// </summary>
        internal bool SetRequirementsTargetPackage(ViewModel selectedPackage)
        {
            RequirementsTargetPackageId = selectedPackage.EntityId;
            RequirementsTargetPackageName = selectedPackage.TryGetName();

            return true;
        }
        
        /// <summary>
        /// SettingsStep and RequirementsDeriveStep each set a full group of flags; any other step
        /// value leaves all flags as they are.
        /// </summary>
        private void SetValidWizardActions()
        {
            switch (ExecutedStep)
            {
                case DeriveRequirementsFromProjectDialogWizardStep.SettingsStep:
                    SetWizardActionsForQuerySelectionStep();
                    break;
                case DeriveRequirementsFromProjectDialogWizardStep.RequirementsDeriveStep:
                    SetWizardActionsForQueryRequirementsStep();
                    break;
            }
        }

        /// <summary>
        /// Flags for the settings step: only the settings page shows, and moving to the
        /// requirements step is allowed once package-structure creation is chosen or a target
        /// package is set.
        /// </summary>
        private void SetWizardActionsForQuerySelectionStep()
        {
            IsRequirementsSelectionStep = false;
            IsShowSettingsStepAllowed = false;
            IsImportRequirementsAllowed = false;
            CanShowLogEntries = false;
            IsSettingsStep = true;
            // Example: package structure off and target package null gives false; setting either
            // enables the next step.
            IsQueryRequirementsStepAllowed = CreatePackageStructureForRequirements || RequirementsTargetPackageId != null;
        }

        /// <summary>
        /// Flags for the requirements step: the selection page shows, going back to settings is
        /// allowed, and import follows GetIsImportRequirementsAllowed.
        /// </summary>
        private void SetWizardActionsForQueryRequirementsStep()
        {
            IsSettingsStep = false;
            IsQueryRequirementsStepAllowed = false;
            IsRequirementsSelectionStep = true;
            IsShowSettingsStepAllowed = true;
            IsImportRequirementsAllowed = GetIsImportRequirementsAllowed();
            CanShowLogEntries = false;
        }
        
        /// <summary>
        /// Queries the server to get requirements available in specified query on selected project.
        /// </summary>
        /// <remarks>
        /// Populates <see cref="RequirementsQueryGrid"/> property with available requirements.
        /// </remarks>
        internal bool TryGetQueryWithAvailableRequirements()
        {
            // Without a query there is nothing to run; returns false without setting any operation
            // status.
            if (SourceQueryId == null)
            {
                return false;
            }

            // The query id is wrapped in an element view model, which is passed as both the model
            // and input arguments of the operation.
            var modelInput = new SimpleElementViewModel();

            modelInput.Init(SourceQueryId);

            QueryGridViewModel resultQueryGrid = null;
            try
            {
                // The loading flag is cleared in the finally block, so it falls back to false on
                // success, on a null result and on an exception.
                IsLoadingRequirements = true;
                // A result that is null or not a QueryGridViewModel yields null through the as
                // cast.
                resultQueryGrid = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, modelInput, modelInput, Enumerable.Empty<ViewModel>()) as QueryGridViewModel;

                // No grid came back: the localized "not loaded" error is shown and the current
                // grid is left in place.
                if (resultQueryGrid == null)
                {
                    SetErrorOperationStatus(nameof(Localization.DeriveRequirementsFromProjectDialog_Error_SelectQuery_NotLoaded), null, true);
                    return false;
                }

                // Installs the grid, selecting all of its rows and recomputing the import flag.
                SetQueryGrid(resultQueryGrid);

                // An empty result still counts as success and the empty grid stays installed, but
                // a localized main and detail error tells the user the query gave no requirements.
                if (RequirementsQueryGrid.Rows.Count == 0)
                {
                    SetErrorOperationStatus(nameof(Localization.DeriveRequirementsFromProjectDialog_Error_SelectQuery_NoRequirements_Main), nameof(Localization.DeriveRequirementsFromProjectDialog_Error_SelectQuery_NoRequirements_Detail), true);
                }

                return true;
            }
            catch (Exception)
            {
                SetErrorOperationStatus(nameof(Localization.DeriveRequirementsFromProjectDialog_Error_SelectQuery_NotLoaded), null, true);
                return false;
            }
            finally
            {
                IsLoadingRequirements = false;
            }
        }

        /// <summary>
        /// Null without a grid; otherwise a deferred filter over the grid rows, evaluated each time
        /// it is enumerated.
        /// </summary>
        public IEnumerable<ViewModel> GetSelectedRequirements()
        {
            if (RequirementsQueryGrid == null)
            {
                return null;
            }

            return RequirementsQueryGrid.Rows.Where(r => r.IsSelected);
        }

        /// <summary>
        /// Clears the current selection first, then selects the grid rows whose entity ids match
        /// the given view models; ids not found in the grid are skipped.
        /// </summary>
        public void SetSelectedRequirements(IEnumerable<ViewModel> selectedRequirements)
        {
            if (RequirementsQueryGrid == null)
            {
                return;
            }
            ResetRequirementsSelection();
            
            foreach (var r in selectedRequirements)
            {
                if (RequirementsQueryGrid.TryGetChildViewModel(r.EntityId, out ViewModel selectedRequirementRow))
                {
                    selectedRequirementRow.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Used for a newly loaded grid: every row id joins the visible set, every row is selected,
        /// and all detail rows are removed; ids are only added here, and a null grid empties the
        /// set instead.
        /// </summary>
        public void SelectAllRequirements(QueryGridViewModel queryGrid)
        {
            if (queryGrid == null)
            {
                _visibleInList.Clear();
                return;
            }
            foreach (var row in queryGrid.Rows)
            {
                _visibleInList.Add(row.EntityId.Id);
                row.IsSelected = true;
                // Iterates over a copied list so that removing detail rows does not alter the
                // sequence being enumerated.
                foreach (var detailRow in row.DetailGridRows.ToList())
                {
                    row.RemoveItemFromDetailGridRows(detailRow);
                }
            }
        }

        /// <summary>
        /// Deselects every selected row; if row handlers are attached, each change triggers a
        /// recount through Row_PropertyChanged.
        /// </summary>
        public void ResetRequirementsSelection()
        {
            if (RequirementsQueryGrid == null)
            {
                return;
            }
            foreach (var requirement in GetSelectedRequirements())
            {
                requirement.IsSelected = false;
            }
        }

        /// <summary>
        /// Writes the backing fields directly and raises change events only for the two flags and
        /// the combined message, not for the main and detail message properties.
        /// </summary>
        public void ResetOperationStatus()
        {
            _hasOperationErrorStatus = false;
            _hasOperationSuccessStatus = false;
            _operationStatusMainMessage = null;
            _operationStatusDetailMessage = null;

            NotifyOperationStatusChanged();
        }

        /// <summary>
        /// Marks the status as an error (success flag false) with the given messages, localized
        /// when asked.
        /// </summary>
        public void SetErrorOperationStatus(string mainMessage, string detailMessage, bool localize)
        {
            SetOperationStatus(true, mainMessage, detailMessage, localize);
        }

        /// <summary>
        /// Marks the status as a success (error flag false) with the given messages, localized when
        /// asked.
        /// </summary>
        public void SetSuccessOperationStatus(string mainMessage, string detailMessage, bool localize)
        {
            SetOperationStatus(false, mainMessage, detailMessage, localize);
        }

        /// <summary>
        /// Replaces only the detail text, leaving both status flags and the main message unchanged,
        /// and raises a change only for the combined message.
        /// </summary>
        public void SetDetailErrorMessage(string detailMessage)
        {
            _operationStatusDetailMessage = detailMessage;
            FirePropertyChanged(nameof(OperationStatusMessage));
        }

        /// <summary>
        /// The two flags are set as opposites, so a status is either error or success, never both.
        /// </summary>
        private void SetOperationStatus(bool hasError, string mainMessage, string detailMessage, bool localize)
        {
            _hasOperationErrorStatus = hasError;
            _hasOperationSuccessStatus = !hasError;
            // A message is localized only when it is not null and localize is true; the
            // non-short-circuit & gives the same result here as &&. Example: the key "X_NotLoaded"
            // with localize true goes through LocalizationService.Localize, while a null detail
            // stays null.
            _operationStatusMainMessage = mainMessage != null & localize ? LocalizationService.Localize(mainMessage) : mainMessage;
            _operationStatusDetailMessage = detailMessage != null & localize ? LocalizationService.Localize(detailMessage) : detailMessage;
            NotifyOperationStatusChanged();
        }

        private void NotifyOperationStatusChanged()
        {
            FirePropertyChanged(nameof(HasOperationErrorStatus));
            FirePropertyChanged(nameof(HasOperationSuccessStatus));
            FirePropertyChanged(nameof(OperationStatusMessage));
        }
        /// <summary>
        /// Null is ignored, and so is a missing grid or row list; true selects only rows whose ids
        /// are in the visible set, leaving hidden rows as they are, and false deselects every row,
        /// hidden ones included.
        /// </summary>
        private void ToggleAllElements(bool? selected)
        {
            if (!selected.HasValue || RequirementsQueryGrid?.Rows == null)
            {
                return;
            }

            if (selected.Value)
            {
                foreach (var r in RequirementsQueryGrid.Rows)
                {
                    if (_visibleInList.Contains(r.EntityId.Id))
                    {
                        r.IsSelected = true;
                    }
                }
            }
            else
            {
                foreach (var r in RequirementsQueryGrid.Rows)
                {
                    r.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Recomputes the three-state summary from the rows and raises its change event, plus
        /// HasSelectedRequirements when there is a grid; no grid or no row list counts as false.
        /// </summary>
        public void UpdateAllElementsAreChecked()
        {
            if (RequirementsQueryGrid?.Rows == null)
            {
                _allElementsAreChecked = false;
                FirePropertyChanged(nameof(AllElementsAreChecked));
                return;
            }

            // An empty grid is not all checked; All on an empty list is true, so it falls to all
            // unchecked and stores false.
            bool isAllChecked = RequirementsQueryGrid.Rows.Count > 0 && RequirementsQueryGrid.Rows.All(e => e.IsSelected);
            bool isAllUnchecked = RequirementsQueryGrid.Rows.All(e => !e.IsSelected);

            // Example: 5 rows with 5 selected gives true, 0 selected gives false, 2 selected gives
            // null.
            if (isAllChecked)
            {
                _allElementsAreChecked = true;
            }
            else if (isAllUnchecked)
            {
                _allElementsAreChecked = false;
            }
            else
            {
                _allElementsAreChecked = null;
            }

            FirePropertyChanged(nameof(AllElementsAreChecked));
            FirePropertyChanged(nameof(HasSelectedRequirements));
        }

        /// <summary>
        /// Removing before adding means repeated calls leave one subscription per row instead of
        /// stacking duplicates.
        /// </summary>
        public void AttachToRowsPropertyChanged(QueryGridViewModel queryGrid)
        {
            if (queryGrid?.Rows == null)
            {
                return;
            }

            foreach (var row in queryGrid.Rows)
            {
                row.PropertyChanged -= Row_PropertyChanged;
                row.PropertyChanged += Row_PropertyChanged;
            }
        }

        /// <summary>
        /// Unsubscribes every row of the given grid; rows that were never subscribed are
        /// unaffected.
        /// </summary>
        public void DetachFromRowsPropertyChanged(QueryGridViewModel queryGrid)
        {
            if (queryGrid?.Rows == null)
            {
                return;
            }

            foreach (var row in queryGrid.Rows)
            {
                row.PropertyChanged -= Row_PropertyChanged;
            }
        }

        /// <summary>
        /// Recounts the summary when a row's IsSelected changes, but only for rows contained in the
        /// current grid, so rows of any other grid are ignored.
        /// </summary>
        private void Row_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (RequirementsQueryGrid?.Rows == null)
            {
                return;
            }

            if (!(sender is RowViewModel row))
            {
                return;
            }

            if (e.PropertyName == nameof(RowViewModel.IsSelected))
            {
                if (RequirementsQueryGrid.Rows.Contains(row))
                {
                    UpdateAllElementsAreChecked();
                }
            }
        }

        /// <summary>
        /// Swaps in a new grid: the old grid's rows lose their handler and the old instance is
        /// removed from the factory before the new grid is wired up.
        /// </summary>
        private void SetQueryGrid(QueryGridViewModel queryGrid)
        {
            if (_requirementsQueryGrid != null)
            {
                DetachFromRowsPropertyChanged(_requirementsQueryGrid);
                ViewModelFactory.RemoveViewModelInstanceFromFactory(RequirementsQueryGrid, true);
            }

            // Handlers are attached before selecting all rows, but RequirementsQueryGrid still
            // holds the previous grid at this point, so Row_PropertyChanged skips rows not
            // contained in it; the explicit recount after the assignment produces the summary for
            // the new grid.
            AttachToRowsPropertyChanged(queryGrid);
            SelectAllRequirements(queryGrid);

            RequirementsQueryGrid = queryGrid;
            UpdateAllElementsAreChecked();
            // The import flag is recomputed here as well as through the step flags, so a freshly
            // loaded grid updates it even when the wizard handler does not reach it.
            IsImportRequirementsAllowed = GetIsImportRequirementsAllowed();
        }

        /// <summary>
        /// Adds visible row ids and then removes hidden ones, so a row present in both lists ends
        /// up hidden; the recount still covers all rows, so visibility changes affect only what a
        /// later select-all will select.
        /// </summary>
        public void UpdateVisibilityInList(IList<RowViewModel> visibleRows, IList<RowViewModel> hiddenRows)
        {
            foreach (var row in visibleRows)
            {
                _visibleInList.Add(row.EntityId.Id);
            }
            foreach (var row in hiddenRows)
            {
                _visibleInList.Remove(row.EntityId.Id);
            }
            UpdateAllElementsAreChecked();
        }
    }
}
