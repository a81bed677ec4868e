/*
 * Holds two child lists of available item view models, organizations and projects. Each list is
 * exposed read-only while the class keeps the writable ViewModelCollection for itself. Items enter
 * a list through the Create methods, through AddChild keyed by property name, or in bulk from view
 * data in CopyFromViewData. GetChildren reports both lists on top of the base children. Children
 * added through AddChild get this model as their parent.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(UserBoardAvailableTilesViewData))]
    public class UserBoardAvailableTilesViewModel : ViewModel
    {
        private bool _isReadOnly;
        private readonly ViewModelCollection<UserBoardAvailableItemViewModel> _availableOrganizations
          = new ViewModelCollection<UserBoardAvailableItemViewModel>();
        private readonly ViewModelCollection<UserBoardAvailableItemViewModel> _availableProjects
          = new ViewModelCollection<UserBoardAvailableItemViewModel>();

        public UserBoardAvailableTilesViewModel()
        {
            // The read-only wrappers are built once over the private collections, so the public
            // properties reflect later adds and removes without being replaced.
            AvailableOrganizations = new ReadOnlyObservableCollection<UserBoardAvailableItemViewModel>(_availableOrganizations);

            AvailableProjects = new ReadOnlyObservableCollection<UserBoardAvailableItemViewModel>(_availableProjects);
        }

        public ReadOnlyObservableCollection<UserBoardAvailableItemViewModel> AvailableOrganizations { get; private set; }

        /// <summary>
        /// With localInitialization set, the item is created here and initialized against this
        /// model's EntityId, with this model as parent. Otherwise ViewModelService builds it. In
        /// both cases the item is appended to the organizations list before it is returned.
        /// </summary>
        public UserBoardAvailableItemViewModel CreateItemInAvailableOrganizations(bool localInitialization)
        {
            UserBoardAvailableItemViewModel item;

            if (localInitialization)
            {
                item = new UserBoardAvailableItemViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<UserBoardAvailableItemViewModel>(this);
            }

            _availableOrganizations.Add(this, item);

            return item;
        }

        public void RemoveItemFromAvailableOrganizations(UserBoardAvailableItemViewModel item)
        {
            _availableOrganizations.Remove(item);
        }

        protected override List<ViewModel> GetChildren()
        {
            // Starts from the base list so children the base class knows about are kept, then
            // appends organizations before projects.
            var result = base.GetChildren();

            result.AddRange(_availableOrganizations.Cast<ViewModel>());
            result.AddRange(_availableProjects.Cast<ViewModel>());

            return result;
        }

        /// <summary>
        /// Routes a child by the name of the collection property it belongs to, and any other name
        /// falls through to the base class. The parent is set after the switch, so it is set for
        /// both lists and for the default case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(AvailableOrganizations):
                    _availableOrganizations.Add((UserBoardAvailableItemViewModel)childViewModel);
                    break;

                case nameof(AvailableProjects):
                    _availableProjects.Add((UserBoardAvailableItemViewModel)childViewModel);
                    break;

                default:

                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (UserBoardAvailableTilesViewData)viewData;

            // IsReadOnly is set first, then both lists are rebuilt from their view data
            // collections, organizations before projects.
            IsReadOnly = typedViewData.IsReadOnly;

            _availableOrganizations.CopyFromViewDataCollection(this, typedViewData.AvailableOrganizations);
            _availableProjects.CopyFromViewDataCollection(this, typedViewData.AvailableProjects);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public ReadOnlyObservableCollection<UserBoardAvailableItemViewModel> AvailableProjects { get; private set; }

        /// <summary>
        /// Works like CreateItemInAvailableOrganizations but appends the item to the projects list.
        /// </summary>
        public UserBoardAvailableItemViewModel CreateItemInAvailableProjects(bool localInitialization)
        {
            UserBoardAvailableItemViewModel item;

            if (localInitialization)
            {
                item = new UserBoardAvailableItemViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<UserBoardAvailableItemViewModel>(this);
            }

            _availableProjects.Add(this, item);

            return item;
        }

        public void RemoveItemFromAvailableProjects(UserBoardAvailableItemViewModel item)
        {
            _availableProjects.Remove(item);
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            internal set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;

                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }
    }
}
