/*
 * Holds the portfolio step of the value stream dialog: an owned list of value stream view models,
 * a selection, and a queue of project ids marked for removal. Both collections are private and
 * exposed only as read-only wrappers. Items therefore enter and leave only through the Create,
 * Remove and queue methods or through child restoration. The constructor ties collection and item
 * changes to notifications for StatusMessage, IsConfirmationRequired,
 * HasAnyValueStreamSomeProjectAssigned and SelfAndChildrenAreValid, which are computed on every
 * read rather than stored. Only the value stream list travels to and from
 * CreateValueStreamsDialogPortfolioViewData.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(CreateValueStreamsDialogPortfolioViewData))]
    public class CreateValueStreamsDialogPortfolioViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Owned list of value stream children; every derived status property is computed from it.
        /// </summary>
        private readonly ViewModelCollection<CreateValueStreamsDialogValueStreamViewModel> _containedValueStreams =
            new ViewModelCollection<CreateValueStreamsDialogValueStreamViewModel>();
        private CreateValueStreamsDialogValueStreamViewModel _selectedValueStream;

        /// <summary>
        /// A plain ObservableCollection, so the same id can be queued more than once.
        /// </summary>
        private readonly ObservableCollection<EntityId> _projectsQueuedForRemoval =
            new ObservableCollection<EntityId>();

        public CreateValueStreamsDialogPortfolioViewModel()
        {
            // Read-only wrappers over the private collections; they reflect later changes to them
            // but cannot modify them.
            ContainedValueStreams =
                new ReadOnlyObservableCollection<CreateValueStreamsDialogValueStreamViewModel>(
                    _containedValueStreams);
            ProjectsQueuedForRemoval = new ReadOnlyObservableCollection<EntityId>(_projectsQueuedForRemoval);

            _containedValueStreams.CollectionChanged += ContainedValueStreamsCollectionChanged;
            // Adding or removing items changes both the counts behind StatusMessage and the result
            // of IsConfirmationRequired, so both are re-announced.
            _containedValueStreams.CollectionChanged += (s, e) =>
            {
                FirePropertyChanged(nameof(StatusMessage));
                FirePropertyChanged(nameof(IsConfirmationRequired));
            };

            // Item-level hooks. A change to an item's EntityId affects the new value stream count
            // in StatusMessage. IsProjectReadyToCreate feeds StatusMessage and
            // IsConfirmationRequired, and ValueStreamProject feeds
            // HasAnyValueStreamSomeProjectAssigned.
            _containedValueStreams.Observe(this, () => FirePropertyChanged(nameof(StatusMessage)), nameof(EntityId));
            _containedValueStreams.Observe(this, () => FirePropertyChanged(nameof(StatusMessage)),
                nameof(CreateValueStreamsDialogValueStreamViewModel.IsProjectReadyToCreate));
            _containedValueStreams.Observe(this, () => FirePropertyChanged(nameof(IsConfirmationRequired)),
                nameof(CreateValueStreamsDialogValueStreamViewModel.IsProjectReadyToCreate));

            _containedValueStreams.Observe(this,
                () => FirePropertyChanged(nameof(HasAnyValueStreamSomeProjectAssigned)),
                nameof(CreateValueStreamsDialogValueStreamViewModel.ValueStreamProject));

            ObserveChildren(_containedValueStreams);
        }

        public ReadOnlyObservableCollection<CreateValueStreamsDialogValueStreamViewModel> ContainedValueStreams { get; private set; }

        /// <summary>
        /// With localInitialization the item is built here and initialised with this portfolio's
        /// EntityId and this as parent; otherwise ViewModelService creates it. Either way it is
        /// appended through Add(this, item) and returned.
        /// </summary>
        public CreateValueStreamsDialogValueStreamViewModel
            CreateItemInContainedValueStreams(bool localInitialization)
        {
            CreateValueStreamsDialogValueStreamViewModel item;
            if (localInitialization)
            {
                item = new CreateValueStreamsDialogValueStreamViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<CreateValueStreamsDialogValueStreamViewModel>(this);
            }

            _containedValueStreams.Add(this, item);

            return item;
        }

        /// <summary>
        /// Creates a new value stream already linked to an existing project. A project view model
        /// is initialised with the given id and a null second argument, then the item is appended
        /// like in the other overload.
        /// </summary>
        public CreateValueStreamsDialogValueStreamViewModel CreateItemInContainedValueStreams(
            EntityId valueStreamProjectId)
        {
            var item = new CreateValueStreamsDialogValueStreamViewModel();
            item.InitNew(EntityId, this);
            item.ValueStreamProject = new CreateValueStreamsDialogProjectViewModel();
            item.ValueStreamProject.Init(valueStreamProjectId, null);

            _containedValueStreams.Add(this, item);

            return item;
        }

        /// <summary>
        /// Removes the item from the list; the resulting collection change re-raises the derived
        /// status notifications.
        /// </summary>
        public void RemoveItemFromContainedValueStreams(CreateValueStreamsDialogValueStreamViewModel item)
        {
            _containedValueStreams.Remove(item);
        }

        public CreateValueStreamsDialogValueStreamViewModel SelectedValueStream
        {
            get
            {
                return _selectedValueStream;
            }
            set
            {
                if (_selectedValueStream != value)
                {
                    _selectedValueStream = value;

                    FirePropertyChanged();
                }
            }
        }

        public ReadOnlyObservableCollection<EntityId> ProjectsQueuedForRemoval { get; private set; }

        /// <summary>
        /// Duplicates are allowed. RemoveProjectFromRemovalQueue takes out one occurrence per call,
        /// and removing an id that is not queued does nothing.
        /// </summary>
        public void AddProjectToRemovalQueue(EntityId projectToRemove)
        {
            _projectsQueuedForRemoval.Add(projectToRemove);
        }

        public void RemoveProjectFromRemovalQueue(EntityId projectToRemove)
        {
            _projectsQueuedForRemoval.Remove(projectToRemove);
        }

        /// <summary>
        /// Joins the non-empty parts with a comma. For example, two items without EntityId and one
        /// item whose project is ready give the plural value stream text formatted with 2, a comma,
        /// then the single project text. With nothing new, the result is an empty string.
        /// </summary>
        public string StatusMessage
        {
            get
            {
                var message1 = GetStatusMessageForNewValueStreams();
                var message2 = GetStatusMessageForNewProjects();

                return string.Join(", ", new[] { message1, message2 }.Where(msg => !string.IsNullOrEmpty(msg)));
            }
        }

        private string GetStatusMessageForNewValueStreams()
        {
            string message = null;

            // An item with no EntityId counts as a value stream that does not exist yet. A count
            // of zero leaves the message null, so StatusMessage drops it.
            var newValueStreamsCount = _containedValueStreams.Count(s => s.EntityId == null);
            if (newValueStreamsCount == 1)
                message = LocalizationService.Localize("CreateValueStreamsDialog_Status_WillCreateSingleValueStream");

            if (newValueStreamsCount > 1)
                message = string.Format(
                    LocalizationService.Localize("CreateValueStreamsDialog_Status_WillCreateMultipleValueStreams"),
                    newValueStreamsCount);
            return message;
        }

        private string GetStatusMessageForNewProjects()
        {
            string message = null;

            // Counts items flagged IsProjectReadyToCreate; 1 uses the singular text, and more than
            // 1 formats the count into the plural text.
            var newProjectsCount = _containedValueStreams.Count(s => s.IsProjectReadyToCreate);
            if (newProjectsCount == 1)
                message = LocalizationService.Localize("CreateValueStreamsDialog_Status_WillCreateSingleProject");

            if (newProjectsCount > 1)
                message = string.Format(
                    LocalizationService.Localize("CreateValueStreamsDialog_Status_WillCreateMultipleProjects"),
                    newProjectsCount);
            return message;
        }

        public bool IsConfirmationRequired
        {
            // True as soon as one item has a project ready to create, which is the same condition
            // that makes the project part of StatusMessage non-empty.
            get { return _containedValueStreams.Any(s => s.IsProjectReadyToCreate); }
        }

        /// <summary>
        /// False for an empty list; otherwise true when some item has a project that carries an
        /// EntityId, so a project object without an id does not count.
        /// </summary>
        public bool HasAnyValueStreamSomeProjectAssigned
        {
            get
            {
                if (!_containedValueStreams.Any())
                    return false;

                return _containedValueStreams.Any(s =>
                    s.ValueStreamProject != null && s.ValueStreamProject.EntityId != null);
            }
        }


        /// <summary>
        /// Any membership change can alter SelfAndChildrenAreValid, which depends on every item's
        /// IsValid.
        /// </summary>
        private void ContainedValueStreamsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            FirePropertyChanged(nameof(SelfAndChildrenAreValid));
        }

        /// <summary>
        /// Each validator stores a null error under its property name, clearing errors for the
        /// list, the selection and the removal queue.
        /// </summary>
        protected override void Validate()
        {
            ValidateContainedValueStreams();
            ValidateSelectedValueStream();
            ValidateProjectsQueuedForRemoval();
        }

        private void ValidateContainedValueStreams()
        {
            string errorMessage = null;
            SetValidationError(nameof(ContainedValueStreams), errorMessage);
        }

        /// <summary>
        /// Every value stream item is added to the base list of children; the removal queue holds
        /// only ids and is not included.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_containedValueStreams);
            return children;
        }

        /// <summary>
        /// Restored value stream children use the single-argument Add, then, like every child, are
        /// parented to this model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ContainedValueStreams):
                    _containedValueStreams.Add((CreateValueStreamsDialogValueStreamViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataConverted = (CreateValueStreamsDialogPortfolioViewData)viewData;

            _containedValueStreams
                .CopyFromViewDataCollection<CreateValueStreamsDialogValueStreamViewData>(this,
                    viewDataConverted.ContainedValueStreams);
        }

        /// <summary>
        /// Only the value stream list is written back; SelectedValueStream and
        /// ProjectsQueuedForRemoval are not part of the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataConverted = (CreateValueStreamsDialogPortfolioViewData)viewData;

            viewDataConverted.ContainedValueStreams = _containedValueStreams.GetViewDataCollection<CreateValueStreamsDialogValueStreamViewData>();

        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

        }

        /// <summary>
        /// Reads base.IsValid, so it does not trigger the PropagateDialogValidation call made by
        /// the IsValid override. It then requires every item to be valid, which holds for an empty
        /// list.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                if (!base.IsValid)
                    return false;

                return ContainedValueStreams.All(s => s.IsValid);
            }
        }

        /// <summary>
        /// PropagateDialogValidation is called before every read of the base result.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        private void ValidateSelectedValueStream()
        {
            string errorMessage = null;
            SetValidationError(nameof(SelectedValueStream), errorMessage);
        }

        public override bool IsAutoRefreshDisabled
        {
            get { return true; }
        }

        private void ValidateProjectsQueuedForRemoval()
        {
            string errorMessage = null;
            SetValidationError(nameof(ProjectsQueuedForRemoval), errorMessage);
        }
    }

}
