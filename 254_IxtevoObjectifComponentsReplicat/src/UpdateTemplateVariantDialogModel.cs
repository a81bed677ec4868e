/*
 * Dialog model for updating template variants from a project template: it holds the variants, the
 * organizations and one project template, loads them from an UpdateTemplateVariantDialogData and
 * writes most of them back. Selection drives the flow. Setting a project clears the result flags,
 * hands that project's creation time to the template's revisions and reannounces SelectionIsValid.
 * That check needs a project id plus either the whole template selected or exactly one usable
 * revision. Selection changes on the template or its revisions are hooked to ResetOperationInfo,
 * so an old result flag does not stay up for a new choice.
 */
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
    using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(UpdateTemplateVariantDialogData))]
    public class UpdateTemplateVariantDialogModel : ValidatingViewModel
    {
        private readonly ViewModelCollection<TemplateVariantViewModel> _templateVariants = new ViewModelCollection<TemplateVariantViewModel>();
        private readonly ViewModelCollection<UpdateTemplateOrgViewModel> _organizations = new ViewModelCollection<UpdateTemplateOrgViewModel>();
        /// <summary>
        /// Holds the single ProjectTemplate as a one-item collection; it is cleared and refilled on
        /// every load.
        /// </summary>
        private readonly ViewModelCollection<ProjectTemplateViewModel> _projectTemplateViewAsCollection = new ViewModelCollection<ProjectTemplateViewModel>();
        /// <summary>
        /// Compared ignoring version when deciding whether to notify.
        /// </summary>
        private EntityId _selectedProjectId;
        private bool _isMergeInProgress;
        private bool _operationSucceeded;
        private bool _operationFailed;
        private bool _operationCanceled;
        private string _operationStatus;
        private string _templateName;
        /// <summary>
        /// Derived on load from the variant count, not taken from the view data.
        /// </summary>
        private bool _hasProjectsToUpdate;
        private ProjectTemplateViewModel _projectTemplate;
        private ProjectStereoType _templateStereoType;

        public UpdateTemplateVariantDialogModel()
        {
            TemplateVariants = new ReadOnlyObservableCollection<TemplateVariantViewModel>(_templateVariants);
            Organizations = new ReadOnlyObservableCollection<UpdateTemplateOrgViewModel>(_organizations);
            ProjectTemplateViewAsCollection = new ReadOnlyObservableCollection<ProjectTemplateViewModel>(_projectTemplateViewAsCollection);
        }

        public ReadOnlyObservableCollection<TemplateVariantViewModel> TemplateVariants { get; private set; }

        public TemplateVariantViewModel CreateItemInTemplateVariants(bool localInitialization)
        {
            TemplateVariantViewModel item;

            // True builds the item here and initialises it with this dialog's EntityId and this
            // dialog as parent; false lets ViewModelService create it with 0 and null.
            if (localInitialization)
            {
                item = new TemplateVariantViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<TemplateVariantViewModel>(this, 0, null);
            }

            // Both paths add the item with this dialog as owner.
            _templateVariants.Add(this, item);

            return item;
        }

        public void RemoveItemFromTemplateVariants(TemplateVariantViewModel item)
        {
            _templateVariants.Remove(item);
        }

        protected override void Validate()
        {
            // Runs every validator; only SelectedProjectId has a rule that can produce an error.
            ValidateTemplateVariants();
            ValidateSelectedProjectId();
            ValidateIsMergeInProgress();
            ValidateOperationSucceeded();
            ValidateOperationFailed();
            ValidateOperationCanceled();
            ValidateOperationStatus();
            ValidateTemplateName();
            ValidateOrganizations();
            ValidateHasProjectsToUpdate();
            ValidateProjectTemplate();
            ValidateProjectTemplateViewAsCollection();
            ValidateTemplateStereoType();
        }

        protected override List<ViewModel> GetChildren()
        {
            // Order is base children, all variants, all organizations, then the single project
            // template.
            var result = base.GetChildren();

            result.AddRange(_templateVariants.Cast<ViewModel>());
            result.AddRange(_organizations.Cast<ViewModel>());
            result.Add(_projectTemplate);

            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(TemplateVariants))
            {
                _templateVariants.Add((TemplateVariantViewModel)childViewModel);
            }
            else if (propertyName == nameof(Organizations))
            {
                _organizations.Add((UpdateTemplateOrgViewModel)childViewModel);
            }
            else if (propertyName == nameof(ProjectTemplate))
            {
                // Assigned to the field, not the setter, so adding the template this way neither
                // validates nor notifies.
                _projectTemplate = (ProjectTemplateViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent is set for every branch, including children passed on to the base class.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (UpdateTemplateVariantDialogData)viewData;

            // These setters run before the collections and the new template are loaded;
            // SelectedProjectId's setter refreshes revisions on whatever ProjectTemplate is still
            // set.
            SelectedProjectId = typedViewData.SelectedProjectId;
            TemplateName = typedViewData.TemplateName;
            TemplateStereoType = typedViewData.TemplateStereoType;

            _templateVariants.CopyFromViewDataCollection<TemplateVariantViewData>(this, typedViewData.TemplateVariants);
            _organizations.CopyFromViewDataCollection<UpdateTemplateOrgViewData>(this, typedViewData.Organizations);
            // Reuses or creates a template model for the view data, or clears it when the view
            // data has none.
            ProjectTemplate = typedViewData.ProjectTemplate != null ?
                              ViewModelFactory.GetOrCreate<ProjectTemplateViewModel>(this, typedViewData.ProjectTemplate) :
                              null;

            // Run after everything is loaded so the flags and validation reflect the final state.
            ResetOperationInfo();
            Validate();

            // At least one variant gives true; for example 0 variants gives false and 3 give true.
            HasProjectsToUpdate = _templateVariants.Count > 0;
            _projectTemplateViewAsCollection.Clear();
            _projectTemplateViewAsCollection.Add(this, ProjectTemplate);

            // Hooks ResetOperationInfo to IsSelected on the items of the one-item collection.
            _projectTemplateViewAsCollection.Observe(this, ResetOperationInfo, nameof(ViewModel.IsSelected));

            if (ProjectTemplate != null)
            {
                // The same hook is passed to the template's revisions, only when a template
                // exists.
                ProjectTemplate.SetObserveActionForProjectTemplateRevisions(ResetOperationInfo, nameof(ViewModel.IsSelected));
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Organizations are loaded in CopyFromViewData but not written here.
            var typedViewData = (UpdateTemplateVariantDialogData)viewData;

            typedViewData.SelectedProjectId = SelectedProjectId;
            typedViewData.TemplateName = TemplateName;
            typedViewData.TemplateStereoType = TemplateStereoType;
            typedViewData.TemplateVariants = _templateVariants.GetViewDataCollection<TemplateVariantViewData>();
            // A missing template writes null.
            typedViewData.ProjectTemplate = ProjectTemplate?.GetViewData<ProjectTemplateViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Observes this dialog's own id and the selected project, each only when set.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (SelectedProjectId != null)
            {
                yield return SelectedProjectId;
            }
        }

        public EntityId SelectedProjectId
        {
            get
            {
                return _selectedProjectId;
            }

            // No equality guard: every assignment clears the flags, refreshes revisions and
            // validates, even with the same id.
            set
            {
                var oldValue = _selectedProjectId;
                _selectedProjectId = value;

                ResetOperationInfo();
                RefreshAvailableRevisionTemplates();
                Validate();

                // && binds tighter than ||, so this notifies when a null id becomes set, or when a
                // set id changes other than by version; null to null, or the same id with another
                // version, stays silent.
                if (oldValue == null && _selectedProjectId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_selectedProjectId)))
                {
                    FirePropertyChanged(nameof(SelectedProjectId));
                }
            }
        }

        private void ValidateSelectedProjectId()
        {
            string validationError = null;

            if (_selectedProjectId == null)
            {
                // The only validation rule in this dialog: a project must be chosen.
                validationError = "<SelectedProjectId> must not be null.";
            }

            SetValidationError(nameof(SelectedProjectId), validationError);
        }

        public bool IsMergeInProgress
        {
            get
            {
                return _isMergeInProgress;
            }

            set
            {
                // Only a changed value validates and notifies.
                if (_isMergeInProgress != value)
                {
                    _isMergeInProgress = value;
                    Validate();
                    FirePropertyChanged(nameof(IsMergeInProgress));
                }
            }
        }

        public bool OperationSucceeded
        {
            get
            {
                return _operationSucceeded;
            }

            // No guard here or in the next three setters, so each assignment notifies even when
            // the value is unchanged.
            set
            {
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
                _operationFailed = value;
                FirePropertyChanged(nameof(OperationFailed));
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
                FirePropertyChanged(nameof(OperationCanceled));
            }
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
                FirePropertyChanged(nameof(OperationStatus));
            }
        }

        private void ValidateIsMergeInProgress()
        {
            string validationError = null;
            SetValidationError(nameof(IsMergeInProgress), validationError);
        }

        private void ValidateOperationSucceeded()
        {
            string validationError = null;
            SetValidationError(nameof(OperationSucceeded), validationError);
        }

        private void ValidateOperationFailed()
        {
            string validationError = null;
            SetValidationError(nameof(OperationFailed), validationError);
        }

        private void ValidateOperationCanceled()
        {
            string validationError = null;
            SetValidationError(nameof(OperationCanceled), validationError);
        }

        private void ValidateOperationStatus()
        {
            string validationError = null;
            SetValidationError(nameof(OperationStatus), validationError);
        }

        private void ValidateTemplateVariants()
        {
            string validationError = null;
            SetValidationError(nameof(TemplateVariants), validationError);
        }

        public string TemplateName
        {
            get
            {
                return _templateName;
            }

            set
            {
                if (_templateName != value)
                {
                    _templateName = value;
                    Validate();
                    FirePropertyChanged(nameof(TemplateName));
                }
            }
        }

        private void ValidateTemplateName()
        {
            // Passes null as the error for TemplateName; no rule is checked.
            string validationError = null;
            SetValidationError(nameof(TemplateName), validationError);
        }

        public ReadOnlyObservableCollection<UpdateTemplateOrgViewModel> Organizations { get; private set; }

        public UpdateTemplateOrgViewModel CreateItemInOrganizations(bool localInitialization)
        {
            UpdateTemplateOrgViewModel item;

            if (localInitialization)
            {
                item = new UpdateTemplateOrgViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<UpdateTemplateOrgViewModel>(this, 0, null);
            }

            _organizations.Add(this, item);

            return item;
        }

        public void RemoveItemFromOrganizations(UpdateTemplateOrgViewModel item)
        {
            _organizations.Remove(item);
        }

        private void ValidateOrganizations()
        {
            string validationError = null;
            SetValidationError(nameof(Organizations), validationError);
        }

        public bool HasProjectsToUpdate
        {
            get
            {
                return _hasProjectsToUpdate;
            }

            // Unlike the other guarded setters this one does not call Validate.
            set
            {
                if (_hasProjectsToUpdate == value)
                {
                    return;
                }

                _hasProjectsToUpdate = value;
                FirePropertyChanged(nameof(HasProjectsToUpdate));
            }
        }

        private void ValidateHasProjectsToUpdate()
        {
            string validationError = null;
            SetValidationError(nameof(HasProjectsToUpdate), validationError);
        }

        public ProjectTemplateViewModel ProjectTemplate
        {
            get
            {
                return _projectTemplate;
            }

            set
            {
                // A new template is made a child of this dialog; setting null skips the parent
                // call but still validates and notifies.
                if (_projectTemplate != value)
                {
                    _projectTemplate = value;
                    _projectTemplate?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(ProjectTemplate));
                }
            }
        }

        private void ValidateProjectTemplate()
        {
            string validationError = null;
            SetValidationError(nameof(ProjectTemplate), validationError);
        }

        public ReadOnlyObservableCollection<ProjectTemplateViewModel> ProjectTemplateViewAsCollection { get; private set; }

        /// <summary>
        /// Only reannounces SelectionIsValid, which is recomputed on every read.
        /// </summary>
        public void ForceValidityCheck() => FirePropertyChanged(nameof(SelectionIsValid));

        public bool ValidateSelection() => SelectionIsValid;

        public bool SelectionIsValid
        {
            get
            {
                // Example: project and template set, template not selected, two selected revisions
                // of which one is flagged IsRevisionDateInvalidForTemplateMerge gives a count of 1
                // and true; two unflagged selected revisions give 2 and false.
                if (SelectedProjectId != null && ProjectTemplate != null)
                {
                    // project template has to be selected (for top level merge)
                    // or
                    // one of revision templates has to be selected
                    return ProjectTemplate.IsSelected
                           || ProjectTemplate.GetSelectedChildren(true).OfType<ProjectTemplateRevisionViewModel>().Count(vm => !vm.IsRevisionDateInvalidForTemplateMerge) == 1;
                }

                // A missing project id or template always makes the selection invalid.
                return false;
            }
        }

        public ProjectStereoType TemplateStereoType
        {
            get
            {
                return _templateStereoType;
            }

            set
            {
                if (_templateStereoType != value)
                {
                    _templateStereoType = value;
                    Validate();
                    FirePropertyChanged(nameof(TemplateStereoType));
                }
            }
        }

        private void ValidateProjectTemplateViewAsCollection()
        {
            string validationError = null;
            SetValidationError(nameof(ProjectTemplateViewAsCollection), validationError);
        }

        private void ValidateTemplateStereoType()
        {
            string validationError = null;
            SetValidationError(nameof(TemplateStereoType), validationError);
        }

        /// <summary>
        /// Both manual and automatic refresh are turned off for this dialog.
        /// </summary>
        public override bool IsManualRefreshDisabled => true;

        public override bool IsAutoRefreshDisabled => true;

        public void RefreshAvailableRevisionTemplates()
        {
            // Takes the first selected UpdateTemplateProjectViewModel among the selected children
            // reported by GetSelectedChildren(true).
            var selectedMergeProject = this.GetSelectedChildren(true)
                                           .OfType<UpdateTemplateProjectViewModel>()
                                           .FirstOrDefault();

            // With no such project the revisions are left as they are, but SelectionIsValid is
            // still reannounced.
            if (selectedMergeProject != null)
            {
                ProjectTemplate?.UpdateAvailableRevisions(selectedMergeProject.CreateRevisionDateTime);
            }

            FirePropertyChanged(nameof(SelectionIsValid));
        }

        /// <summary>
        /// Clears only the three result flags; OperationStatus and IsMergeInProgress keep their
        /// values, and each assignment notifies.
        /// </summary>
        internal void ResetOperationInfo()
        {
            OperationFailed = false;
            OperationSucceeded = false;
            OperationCanceled = false;
        }
    }
}
