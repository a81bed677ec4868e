/*
 * Tracks a list of projects to create and reports on their progress. Each child carries a
 * CreationStatus. The constructor subscribes to changes of that status across the list and raises
 * notices for the four derived properties that read it, so bindings refresh as each project
 * finishes. ProjectCreationStatus builds a localized progress or result text from those counts.
 * IsConfirmed, IsProjectCreationStarted and IsProjectCreationInProgress are stored flags whose
 * setters notify only when the value really changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Enums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    #region Generated code (DO NOT MODIFY)
    [ViewModel(typeof(CreateValueStreamsDialogConfirmViewData))]
    public partial class CreateValueStreamsDialogConfirmViewModel : ValidatingViewModel
    {
        #region ProjectsToCreate
        /// <summary>
        /// Private store for the projects; ProjectsToCreate wraps it read-only, so changes go
        /// through CreateItemInProjectsToCreate or RemoveItemFromProjectsToCreate.
        /// </summary>
        private readonly ViewModelCollection<CreateValueStreamsDialogConfirmProjectViewModel> _projectsToCreate =
            new ViewModelCollection<CreateValueStreamsDialogConfirmProjectViewModel>();
        public ReadOnlyObservableCollection<CreateValueStreamsDialogConfirmProjectViewModel> ProjectsToCreate { get; private set; }

        /// <summary>
        /// With localInitialization true the child is built here and given this view model's
        /// EntityId and itself as parent; otherwise ViewModelService creates it. Either way it
        /// joins the collection with this as owner.
        /// </summary>
        public CreateValueStreamsDialogConfirmProjectViewModel CreateItemInProjectsToCreate(bool localInitialization)
        {
            CreateValueStreamsDialogConfirmProjectViewModel item;
            if (localInitialization)
            {
                item = new CreateValueStreamsDialogConfirmProjectViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<CreateValueStreamsDialogConfirmProjectViewModel>(this, 0, null);
            }

            _projectsToCreate.Add(this, item);
            return item;
        }

        public void RemoveItemFromProjectsToCreate(CreateValueStreamsDialogConfirmProjectViewModel item)
        {
_projectsToCreate.Remove(item);
        }
        #endregion

        #region Constructor
        public CreateValueStreamsDialogConfirmViewModel()
        {
            // The wrapper must be assigned here, since ProjectsToCreate has a private setter and
            // is null until then.
            ProjectsToCreate = new ReadOnlyObservableCollection<CreateValueStreamsDialogConfirmProjectViewModel>(_projectsToCreate);
            // The four derived properties have no setters and store nothing, so this callback is
            // the only place their change notices are raised.
            Action onCreationStatusChanged = () =>
            {
                FirePropertyChanged(nameof(ProjectCreationStatus));
                FirePropertyChanged(nameof(HasAnyProjectCreationFailed));
                FirePropertyChanged(nameof(HasAllProjectCreationSucceeded));
                FirePropertyChanged(nameof(FinishedProjectCreationCount));
            };
            // Subscribes to CreationStatus on the children of _projectsToCreate, so the callback
            // runs whenever a project's status changes.
            _projectsToCreate.Observe(this, onCreationStatusChanged, new[] { "CreationStatus" });
        }
        #endregion

        #region Validation

        protected override void Validate()
        {
            ValidateProjectsToCreate();
            ValidateIsConfirmed();
            ValidateIsProjectCreationStarted();
            ValidateIsProjectCreationInProgress();
        }

        /// <summary>
        /// No check is made: the ProjectsToCreate entry always gets a null message.
        /// </summary>
        private void ValidateProjectsToCreate()
        {
            string errorMessage = null;
            SetValidationError("ProjectsToCreate", errorMessage);
        }
        #endregion

        #region CopyData
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            var dialogConfirmViewData = (CreateValueStreamsDialogConfirmViewData)viewData;
            // Fills the project list from the view data; the CreationStatus subscription from the
            // constructor is on the collection itself.
            _projectsToCreate.CopyFromViewDataCollection(this, dialogConfirmViewData.ProjectsToCreate);
        }

        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            ((CreateValueStreamsDialogConfirmViewData)viewData).ProjectsToCreate =
                _projectsToCreate.GetViewDataCollection<CreateValueStreamsDialogConfirmProjectViewData>();
        }
        #endregion

        #region EntityLifeCycle
        /// <summary>
        /// Yields EntityId only when it is set; otherwise the sequence is empty.
        /// </summary>
        protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion

        #region ChildrenLifeCycle
        protected override List<ViewModel> GetChildren()
        {
            var childViewModels = base.GetChildren();
            childViewModels.AddRange(_projectsToCreate);
            return childViewModels;
        }

        /// <summary>
        /// Routes the child by property name, and other names go to the base class; the parent is
        /// set on every path.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ProjectsToCreate")
            {
                _projectsToCreate.Add((CreateValueStreamsDialogConfirmProjectViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        #endregion
        #endregion
        #region HandCoded
        public string ProjectCreationStatus
        {
            get
            {
                // Until every project has either succeeded or failed, the in-progress text is
                // shown; e.g. 2 of 3 finished formats it with 2 and 3.
                if (FinishedProjectCreationCount != _projectsToCreate.Count)
                {
                    return string.Format(LocalizationService.Localize("CreateValueStreamsDialog_Status_CreationInProgress"), FinishedProjectCreationCount, _projectsToCreate.Count);
                }

                // All finished with at least one failure: a single project gets the single-error
                // text, otherwise the failed count and the total, e.g. 1 and 3.
                if (HasAnyProjectCreationFailed)
                {
                    if (_projectsToCreate.Count == 1)
                    {
                        return LocalizationService.Localize("CreateValueStreamsDialog_Status_CreationFinished_Single_WithErrors");
                    }

                    var failedCreationCount = _projectsToCreate.Count(p => p.CreationStatus == ValueStreamProjectCreationStatus.CreationFailed);
                    return string.Format(LocalizationService.Localize("CreateValueStreamsDialog_Status_CreationFinished_Multiple_WithErrors"), failedCreationCount, _projectsToCreate.Count);
                }

                // All finished with no failures. An empty list also reaches this point, because 0
                // finished equals 0 total, and gets the multiple-success text formatted with 0 and
                // 0.
                if (_projectsToCreate.Count == 1)
                {
                    return LocalizationService.Localize("CreateValueStreamsDialog_Status_CreationFinished_Single_Success");
                }

                var successCreationCount = _projectsToCreate.Count(p => p.CreationStatus == ValueStreamProjectCreationStatus.CreationSucceeded);
                return string.Format(LocalizationService.Localize("CreateValueStreamsDialog_Status_CreationFinished_Multiple_Success"), successCreationCount, _projectsToCreate.Count);
            }
        }

        private bool _isProjectCreationInProgress;

        public bool IsProjectCreationInProgress
        {
            get { return _isProjectCreationInProgress; }
            // Stores the value and raises a change notice, so bindings refresh when it changes.
            set
            {
                if (_isProjectCreationInProgress != value)
                {
                    _isProjectCreationInProgress = value;
                    FirePropertyChanged(nameof(IsProjectCreationInProgress));
                }
            }
        }

        private bool _isProjectCreationStarted;

        public bool IsProjectCreationStarted
        {
            get { return _isProjectCreationStarted; }
            // Raises a change notice for IsProjectCreationStarted itself.
            set
            {
                if (_isProjectCreationStarted != value)
                {
                    _isProjectCreationStarted = value;
                    FirePropertyChanged(nameof(IsProjectCreationStarted));
                }
            }
        }

        /// <summary>
        /// Any returns false for an empty list, so no failure is reported before projects are
        /// added.
        /// </summary>
        public bool HasAnyProjectCreationFailed => _projectsToCreate.Any(p => p.CreationStatus == ValueStreamProjectCreationStatus.CreationFailed);

        /// <summary>
        /// All returns true for an empty list, so this reads true before any project is added.
        /// </summary>
        public bool HasAllProjectCreationSucceeded => _projectsToCreate.All(p => p.CreationStatus == ValueStreamProjectCreationStatus.CreationSucceeded);

        /// <summary>
        /// Counts projects in a final state, succeeded or failed; any other status counts as not
        /// finished yet.
        /// </summary>
        public int FinishedProjectCreationCount => _projectsToCreate.Count(p => p.CreationStatus == ValueStreamProjectCreationStatus.CreationSucceeded || p.CreationStatus == ValueStreamProjectCreationStatus.CreationFailed);

        private bool _isConfirmed;

        public bool IsConfirmed
        {
            get { return _isConfirmed; }
            set
            {
                // The equality guard means setting the same value again raises no notice.
                if (_isConfirmed != value)
                {
                    _isConfirmed = value;
                    FirePropertyChanged(nameof(IsConfirmed));
                }
            }
        }

        #region Validation
        /// <summary>
        /// No check is made: IsConfirmed, IsProjectCreationStarted and IsProjectCreationInProgress
        /// each get a null message.
        /// </summary>
        private void ValidateIsConfirmed()
        {
            string errorMessage = null;
            SetValidationError("IsConfirmed", errorMessage);
        }

        private void ValidateIsProjectCreationStarted()
        {
            string errorMessage = null;
            SetValidationError("IsProjectCreationStarted", errorMessage);
        }

        private void ValidateIsProjectCreationInProgress()
        {
            string errorMessage = null;
            SetValidationError("IsProjectCreationInProgress", errorMessage);
        }
        #endregion
        #endregion
    }
}
