/*
 * Hosts a dialog whose content area switches between a portfolio step, a backlog-assignment step
 * and a confirmation step. The portfolio and backlog view models are child properties: they are
 * parented to this model, validated, and copied to and from CreateValueStreamsDialogData. The
 * confirmation view model is held only through CurrentContentView. Each Show method either takes a
 * fresh view model or, when passed null, reuses the one already stored, and reports whether
 * anything could be shown. A list of upload file paths is kept alongside but is not validated on
 * change, raises no notification and is not copied to view data.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(CreateValueStreamsDialogData))]
    public class CreateValueStreamsDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Set through ProjectsView or, during child restoration, directly by AddChild, which skips
        /// validation and notification.
        /// </summary>
        private CreateValueStreamsDialogPortfolioViewModel _projectsView;
        /// <summary>
        /// The step view model currently displayed; it may be ProjectsView, BacklogView or a
        /// confirmation view model that is held nowhere else.
        /// </summary>
        private ViewModel _currentContentView;
        private CreateValueStreamsDialogBacklogAssignmentViewModel _backlogView;
        /// <summary>
        /// Created empty by the constructor; the public setter can replace it, including with null.
        /// </summary>
        private List<string> _filePathsToUploadedXmiFiles;

        public CreateValueStreamsDialogPortfolioViewModel ProjectsView
        {
            get
            {
                return _projectsView;
            }
            set
            {
                if (_projectsView != value)
                {
                    _projectsView = value;

                    if (_projectsView != null)
                        _projectsView.SetParentViewModel(this);

                    // Validate runs before FirePropertyChanged, so the error state is already
                    // updated when the change is announced.
                    Validate();

                    FirePropertyChanged();
                }
            }
        }

        public ViewModel CurrentContentView
        {
            get
            {
                return _currentContentView;
            }
            set
            {
                if (_currentContentView != value)
                {
                    _currentContentView = value;

                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// A non-null argument is stored as ProjectsView and shown; null re-shows the stored one.
        /// Returns false only when both the argument and the stored ProjectsView are null, and then
        /// CurrentContentView is left unchanged.
        /// </summary>
        public bool ShowProjectsView(CreateValueStreamsDialogPortfolioViewModel projectsView)
        {
            if (projectsView != null)
            {
                ProjectsView = projectsView;
                // Repeated because the setter skips everything, including SetParentViewModel, when
                // the same instance is already assigned.
                ProjectsView.SetParentViewModel(this);
            }

            if (ProjectsView != null)
            {
                CurrentContentView = ProjectsView;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Same pattern as ShowProjectsView, for the backlog step: the argument replaces
        /// BacklogView, null falls back to the stored one, and false means nothing could be shown.
        /// </summary>
        public bool ShowBacklogView(CreateValueStreamsDialogBacklogAssignmentViewModel backlogView)
        {
            if (backlogView != null)
            {
                BacklogView = backlogView;
                BacklogView.SetParentViewModel(this);
            }

            if (BacklogView != null)
            {
                CurrentContentView = BacklogView;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The confirmation view model has no backing property, so there is no stored one to fall
        /// back on: null simply returns false and keeps the current content.
        /// </summary>
        public bool ShowConfirmView(CreateValueStreamsDialogConfirmViewModel confirmView)
        {
            if (confirmView != null)
            {
                confirmView.SetParentViewModel(this);
                CurrentContentView = confirmView;
                return true;
            }
            return false;
        }

        public CreateValueStreamsDialogModel()
        {
            _filePathsToUploadedXmiFiles = new List<string>();
        }

        /// <summary>
        /// Each validator records a null error message under its property name, so a pass clears
        /// any errors stored for these four properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateProjectsView();
            ValidateCurrentContentView();
            ValidateBacklogView();
            ValidateFilePathsToUploadedXmiFiles();
        }

        private void ValidateProjectsView()
        {
            string errorMessage = null;
            SetValidationError(nameof(ProjectsView), errorMessage);
        }

        /// <summary>
        /// Adds the two step view models to the base list of children; the confirmation view model
        /// is not included.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_projectsView);
            children.Add(_backlogView);
            return children;
        }

        /// <summary>
        /// Assigns the backing fields rather than the properties, so restoring a child neither
        /// validates nor raises notifications. Every child, including those handled by the base, is
        /// then parented to this model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ProjectsView):
                    _projectsView = (CreateValueStreamsDialogPortfolioViewModel)childViewModel;
                    break;
                case nameof(BacklogView):
                    _backlogView = (CreateValueStreamsDialogBacklogAssignmentViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Goes through the property setters, so a changed child gets parented, Validate runs and a
        /// notification fires; a null entry in the view data clears the property.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataConverted = (CreateValueStreamsDialogData)viewData;

            ProjectsView = viewDataConverted.ProjectsView != null
                ? ViewModelFactory.GetOrCreate<CreateValueStreamsDialogPortfolioViewModel>(this,
                    viewDataConverted.ProjectsView)
                : null;
            BacklogView = viewDataConverted.BacklogView != null
                ? ViewModelFactory.GetOrCreate<CreateValueStreamsDialogBacklogAssignmentViewModel>(this,
                    viewDataConverted.BacklogView)
                : null;
        }

        /// <summary>
        /// Only the two step view models are written back; CurrentContentView and
        /// FilePathsToUploadedXmiFiles stay local to this view model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataConverted = (CreateValueStreamsDialogData)viewData;

            viewDataConverted.ProjectsView = ProjectsView != null
                ? ProjectsView.GetViewData<CreateValueStreamsDialogPortfolioViewData>()
                : null;
            viewDataConverted.BacklogView = BacklogView != null
                ? BacklogView.GetViewData<CreateValueStreamsDialogBacklogAssignmentViewData>()
                : null;
        }

        /// <summary>
        /// Observes only this model's own entity, and nothing when EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        private void ValidateCurrentContentView()
        {
            string errorMessage = null;
            SetValidationError(nameof(CurrentContentView), errorMessage);
        }

        public CreateValueStreamsDialogBacklogAssignmentViewModel BacklogView
        {
            get
            {
                return _backlogView;
            }
            set
            {
                if (_backlogView != value)
                {
                    _backlogView = value;

                    if (_backlogView != null)
                        _backlogView.SetParentViewModel(this);

                    Validate();

                    FirePropertyChanged();
                }
            }
        }

        private void ValidateBacklogView()
        {
            string errorMessage = null;

            SetValidationError(nameof(BacklogView), errorMessage);
        }

        /// <summary>
        /// Unlike the other properties, the setter neither validates nor raises a change
        /// notification.
        /// </summary>
        public List<string> FilePathsToUploadedXmiFiles
        {
            get
            {
                return _filePathsToUploadedXmiFiles;
            }
            set
            {
                if (_filePathsToUploadedXmiFiles != value)
                {
                    _filePathsToUploadedXmiFiles = value;
                }
            }
        }

        private void ValidateFilePathsToUploadedXmiFiles()
        {
            string errorMessage = null;

            SetValidationError(nameof(FilePathsToUploadedXmiFiles), errorMessage);
        }
    }
}
