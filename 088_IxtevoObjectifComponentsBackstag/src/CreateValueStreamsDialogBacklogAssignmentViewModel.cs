/*
 * Holds two child lists, source value streams and backlog views. Each list is exposed through a
 * read-only wrapper built in the constructor over a private ViewModelCollection. CopyFromViewData
 * fills both lists from the view data, then subscribes to IsSelected changes in every value
 * stream's packages, so SelectedBacklog and SelectedBacklogs raise change notices whenever a
 * package's selection flips. SelectedBacklogs walks each value stream's packages to yield the
 * selected ones, and its setter pushes a selection back onto them. CopyToViewData writes back the
 * backlog views only.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    #region Generated code (DO NOT MODIFY)
    [ViewModel(typeof(CreateValueStreamsDialogBacklogAssignmentViewData))]
    public partial class CreateValueStreamsDialogBacklogAssignmentViewModel : ValidatingViewModel
    {
        #region ValueStreams
        /// <summary>
        /// Private store for the value-stream children; ValueStreams wraps it read-only, so other
        /// code changes it only through CreateItemInValueStreams or RemoveItemFromValueStreams.
        /// </summary>
        private readonly ViewModelCollection<CreateValueStreamsDialogSourceValueStreamViewModel> _valueStreams =
            new ViewModelCollection<CreateValueStreamsDialogSourceValueStreamViewModel>();
        public ReadOnlyObservableCollection<CreateValueStreamsDialogSourceValueStreamViewModel> ValueStreams { get; private set; }

        /// <summary>
        /// With localInitialization true the child is constructed here and initialised with this
        /// view model's EntityId and itself as parent; otherwise ViewModelService builds it. Either
        /// way it is then added to the collection with this as owner.
        /// </summary>
        public CreateValueStreamsDialogSourceValueStreamViewModel CreateItemInValueStreams(bool localInitialization)
        {
            CreateValueStreamsDialogSourceValueStreamViewModel item;
            if (localInitialization)
            {
                item = new CreateValueStreamsDialogSourceValueStreamViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<CreateValueStreamsDialogSourceValueStreamViewModel>(this, 0, null);
            }

            _valueStreams.Add(this, item);
            return item;
        }

        public void RemoveItemFromValueStreams(CreateValueStreamsDialogSourceValueStreamViewModel item)
        {
_valueStreams.Remove(item);
        }
        #endregion

        #region BacklogViews
        private readonly ViewModelCollection<CreateValueStreamsDialogBacklogViewViewModel> _backlogViews =
            new ViewModelCollection<CreateValueStreamsDialogBacklogViewViewModel>();
        public ReadOnlyObservableCollection<CreateValueStreamsDialogBacklogViewViewModel> BacklogViews { get; private set; }

        /// <summary>
        /// Same two creation paths as CreateItemInValueStreams, applied to backlog views.
        /// </summary>
        public CreateValueStreamsDialogBacklogViewViewModel CreateItemInBacklogViews(bool localInitialization)
        {
            CreateValueStreamsDialogBacklogViewViewModel item;
            if (localInitialization)
            {
                item = new CreateValueStreamsDialogBacklogViewViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<CreateValueStreamsDialogBacklogViewViewModel>(this, 0, null);
            }

            _backlogViews.Add(this, item);
            return item;
        }

        public void RemoveItemFromBacklogViews(CreateValueStreamsDialogBacklogViewViewModel item)
        {
_backlogViews.Remove(item);
        }
        #endregion

        #region Constructor
        public CreateValueStreamsDialogBacklogAssignmentViewModel()
        {
            // The wrappers have to be built here over the private collections, since ValueStreams
            // and BacklogViews have private setters and stay null until assigned.
            ValueStreams = new ReadOnlyObservableCollection<CreateValueStreamsDialogSourceValueStreamViewModel>(_valueStreams);
            BacklogViews = new ReadOnlyObservableCollection<CreateValueStreamsDialogBacklogViewViewModel>(_backlogViews);
        }
        #endregion

        #region Validation

        protected override void Validate()
        {
            ValidateValueStreams();
            ValidateBacklogViews();
            ValidateSelectedBacklogs();
        }

        /// <summary>
        /// No check is made: the ValueStreams entry is always given a null message.
        /// </summary>
        private void ValidateValueStreams()
        {
            string errorMessage = null;
            SetValidationError("ValueStreams", errorMessage);
        }

        private void ValidateBacklogViews()
        {
            string errorMessage = null;
            SetValidationError("BacklogViews", errorMessage);
        }
        #endregion

        #region CopyData
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            var dialogBacklogAssignmentViewData = (CreateValueStreamsDialogBacklogAssignmentViewData)viewData;
            // Both collections are filled before the loop, so the subscriptions below reach every
            // value stream read from the view data.
            _valueStreams.CopyFromViewDataCollection(this, dialogBacklogAssignmentViewData.ValueStreams);
            _backlogViews.CopyFromViewDataCollection(this, dialogBacklogAssignmentViewData.BacklogViews);
            foreach (CreateValueStreamsDialogSourceValueStreamViewModel valueStreamVm in _valueStreams)
            {
                // Each IsSelected change in a stream's packages raises a notice for
                // SelectedBacklog and SelectedBacklogs, because both are computed from package
                // selection and store nothing of their own.
                valueStreamVm.ObserveAllPackages(this, () => FirePropertyChanged(nameof(SelectedBacklog)), new[] { "IsSelected" });
                valueStreamVm.ObserveAllPackages(this, () => FirePropertyChanged(nameof(SelectedBacklogs)), new[] { "IsSelected" });
            }
        }

        /// <summary>
        /// Only BacklogViews is written back; the value streams and their package selection are not
        /// copied into the view data here.
        /// </summary>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            ((CreateValueStreamsDialogBacklogAssignmentViewData)viewData).BacklogViews =
                _backlogViews.GetViewDataCollection<CreateValueStreamsDialogBacklogViewViewData>();
        }
        #endregion

        #region EntityLifeCycle
        protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            // Yields nothing when EntityId is null, so the observed sequence is then empty.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion

        #region ChildrenLifeCycle
        protected override List<ViewModel> GetChildren()
        {
            // Appends the value streams and then the backlog views to the base class's children.
            var childViewModels = base.GetChildren();
            childViewModels.AddRange(_valueStreams);
            childViewModels.AddRange(_backlogViews);
            return childViewModels;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes the child by property name, and any other name goes to the base class; the
            // parent is set on every path.
            if (propertyName == "ValueStreams")
            {
                _valueStreams.Add((CreateValueStreamsDialogSourceValueStreamViewModel)childViewModel);
            }
            else if (propertyName == "BacklogViews")
            {
                _backlogViews.Add((CreateValueStreamsDialogBacklogViewViewModel)childViewModel);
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
        /// <summary>
        /// Returns the one selected package only when exactly one is selected; with none or with
        /// two selected it returns null. The whole selection is materialised to count it.
        /// </summary>
        public CreateValueStreamsDialogPackageViewModel SelectedBacklog
        {
            get
            {
                CreateValueStreamsDialogPackageViewModel[] selectedBacklogArray = SelectedBacklogs.ToArray();
                if (selectedBacklogArray.Length == 1)
                {
                    return selectedBacklogArray.First();
                }

                return null;
            }
        }

        public IEnumerable<CreateValueStreamsDialogPackageViewModel> SelectedBacklogs
        {
            get
            {
                // Lazily walks each value stream in order. When AreAllProjectPackagesShown is true
                // it flattens the ProjectPackages tree, each package with its nested Packages via
                // WithChildren; otherwise it reads ProjectBacklogs alone.
                foreach (CreateValueStreamsDialogSourceValueStreamViewModel valueStreamVm in _valueStreams)
                {
                    IEnumerable<CreateValueStreamsDialogPackageViewModel> allProjectBacklogs = valueStreamVm.AreAllProjectPackagesShown
          ? valueStreamVm.ProjectPackages.SelectMany(p => p.WithChildren(pck => pck.Packages))
          : valueStreamVm.ProjectBacklogs;

                    foreach (CreateValueStreamsDialogPackageViewModel backlog in allProjectBacklogs.Where(p => p.IsSelected))
                    {
                        yield return backlog;
                    }
                }
            }

            set
            {
                foreach (CreateValueStreamsDialogSourceValueStreamViewModel valueStreamVm in _valueStreams)
                {
                    // Covers both ProjectBacklogs and the full package tree whatever
                    // AreAllProjectPackagesShown says, and Union drops packages found in both, so
                    // each is set once. A package ends up selected exactly when value contains it,
                    // so an empty value deselects all.
                    foreach (CreateValueStreamsDialogPackageViewModel backlog in valueStreamVm.ProjectBacklogs.Union(valueStreamVm.ProjectPackages.WithChildren<CreateValueStreamsDialogPackageViewModel>(vm => vm.Packages)))
                    {
                        backlog.IsSelected = value.Contains(backlog);
                    }
                }
            }
        }

        #region Validation
        /// <summary>
        /// No check is made; the SelectedBacklogs entry keeps a null message.
        /// </summary>
        private void ValidateSelectedBacklogs()
        {
            string errorMessage = null;
            SetValidationError("SelectedBacklogs", errorMessage);
        }
        #endregion
        #endregion
    }
}
