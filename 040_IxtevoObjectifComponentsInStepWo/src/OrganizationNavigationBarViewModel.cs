/*
 * Holds the navigation bar's public and private view group child view models, filled from an
 * OrganizationNavigationBarViewData together with the current user's id. CopyFromViewData copies
 * both collections and then removes one side of each public/private pair that shares an entity id,
 * before the composite lists are re-announced. Each backing collection is exposed read-only and
 * wrapped once in an ObservableCompositeList in the constructor. InitializeViewModel and the
 * refresh override both query with depth 32767, and auto-refresh is accepted only when a modified
 * id has the ViewGroup entity type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels
{
    [ViewModel(typeof(OrganizationNavigationBarViewData))]
    public class OrganizationNavigationBarViewModel : ValidatingViewModel, IExtendedInitializingView
    {
        #region SubElementsSortCriteria

        /// <summary>
        /// Raises PropertyChanged only when the assigned value differs from the current one, so
        /// re-assigning the same criteria is silent.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        /// <summary>
        /// Starts as DateAndTime; nothing in this class changes it except the public setter.
        /// </summary>
        TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.DateAndTime;

        #endregion

        /// <summary>
        /// The read-only wrappers expose the private ViewModelCollections, so additions made
        /// through AddChild or CopyFromViewData show up in PublicViewGroups and PrivateViewGroups
        /// without replacing those objects.
        /// </summary>
        public OrganizationNavigationBarViewModel()
        {
            //ReadOnlyObservableCollection for binding as it supports notification via ListCollectionView whenever items are added or removed
            PublicViewGroups = new ReadOnlyObservableCollection<ViewModel>(_publicViewGroups);
            PrivateViewGroups = new ReadOnlyObservableCollection<ViewModel>(_privateViewGroups);

            // Must run after the wrappers are assigned, because it adds PublicViewGroups to the
            // composite list and would otherwise add null.
            InitPublicViewGroups();

            InitPrivateViewGroups();

            ObserveChildren(_publicViewGroups);
            ObserveChildren(_privateViewGroups);
        }

        /// <summary>
        /// Builds the composite list once; it holds the live read-only wrapper, so later changes to
        /// _privateViewGroups are seen through it.
        /// </summary>
        private void InitPrivateViewGroups()
        {
            _privateViewGroupsAsCompositeList = new ObservableCompositeList();
            _privateViewGroupsAsCompositeList.AddList(PrivateViewGroups);
        }

        public string Name
        {
            get
            {
                string localizedName = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize(GetType().FullName);
                // A localized text starting with "@" is treated as unusable and yields an empty
                // name instead.
                if (!localizedName.StartsWith("@"))
                {
                    return localizedName;
                }
                return string.Empty;
            }
        }

        public ObservableCompositeList PrivateViewGroupsAsCompositeList
        {
            get
            {
                return _privateViewGroupsAsCompositeList;
            }
        }
        private void InitPublicViewGroups()
        {
            _publicViewGroupsAsCompositeList = new ObservableCompositeList();
            _publicViewGroupsAsCompositeList.AddList(PublicViewGroups);
        }

        public ObservableCompositeList PublicViewGroupsAsCompositeList
        {
            get
            {
                return _publicViewGroupsAsCompositeList;
            }
        }

        private ObservableCompositeList _privateViewGroupsAsCompositeList;

        private ObservableCompositeList _publicViewGroupsAsCompositeList;


        /// <summary>
        /// Every validator passes a null error string, so a call clears any validation error on
        /// these four properties. It also runs on each CurrentUserId assignment.
        /// </summary>
        protected override void Validate()
        {
            ValidateSubElementsSortCriteria();
            ValidatePublicViewGroups();
            ValidatePrivateViewGroups();
            ValidateCurrentUserId();
        }

        /// <summary>
        /// The cast throws if a view data of another type is passed. CurrentUserId is set first,
        /// which also runs Validate.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            OrganizationNavigationBarViewData organizationNavigationBarViewData =
                (OrganizationNavigationBarViewData)viewData;
            CurrentUserId = organizationNavigationBarViewData.CurrentUserId;
            _publicViewGroups.CopyFromViewDataCollection(this, organizationNavigationBarViewData.PublicViewGroups);
            _privateViewGroups.CopyFromViewDataCollection(this, organizationNavigationBarViewData.PrivateViewGroups);

            // Runs after both collections are copied, because it compares their contents against
            // each other.
            ManuallyAdjustViewGroupCollections(organizationNavigationBarViewData);
        }

        //this method was written to modify the collections of public and private view group view models before
        //firing property changed or adding the children to the WPF binding
        //--> without this, the binding to MasterDataTreeViews would fire a CREATE query for the specialized viewgroups,
        //but they already get query views at InitializeViewModel (this results in unnecessary traffic)
        private void ManuallyAdjustViewGroupCollections(
            OrganizationNavigationBarViewData orgNavigationBarViewData)
        {
            // Removals are gathered first and applied afterwards, so neither collection changes
            // while the lookup is still running.
            var toRemove = new List<ViewModel>();
            var toRemovePrivates = new List<ViewModel>();
            foreach (ViewModel publicViewGroup in PublicViewGroups.ToList())
            {
                // Matches ignore the entity version, so two groups with the same id but different
                // versions count as the same group.
                var correspondingPrivateViewModel = PrivateViewGroups.FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(publicViewGroup.EntityId));
                if (correspondingPrivateViewModel != null)
                {
                    // If the incoming view data lists the id as public, the private copy is
                    // dropped; otherwise the public copy is dropped. Only the first matching
                    // private view model is taken.
                    if (orgNavigationBarViewData.PublicViewGroups.Items.Any(cur => cur.EntityId.EqualsIgnoreVersion(publicViewGroup.EntityId)))
                    {
                        toRemovePrivates.Add(correspondingPrivateViewModel);
                    }
                    else
                    {
                        //also exists as private viewmodel -> this makes querying the data for both wrong
                        toRemove.Add(publicViewGroup);
                    }
                }
            }

            foreach (ViewModel toRem in toRemove)
            {
                _publicViewGroups.Remove(toRem);
            }

            foreach (ViewModel toRemPrivate in toRemovePrivates)
            {
                _privateViewGroups.Remove(toRemPrivate);
            }
            //we need to reevaluate the composite list
            FirePropertyChanged(nameof(PublicViewGroupsAsCompositeList));
            FirePropertyChanged(nameof(PrivateViewGroupsAsCompositeList));

        }

        protected override void CopyToViewData(ViewData viewData)
        {
            OrganizationNavigationBarViewData organizationNavigationBarViewData =
                (OrganizationNavigationBarViewData)viewData;
        }

        /// <summary>
        /// Yields nothing for a null id, so the sequence has zero, one or two entries.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (CurrentUserId != null)
            {
                yield return CurrentUserId;
            }
        }
        /// <summary>
        /// Public groups come before private groups after whatever the base class returns.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.AddRange(_publicViewGroups.Cast<ViewModel>());
            children.AddRange(_privateViewGroups.Cast<ViewModel>());

            return children;
        }
        /// <summary>
        /// The property name decides the target list; any other name goes to the base class. In
        /// every case the parent is set to this view model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "PublicViewGroups")
            {
                _publicViewGroups.Add(childViewModel);
            }
            else if (propertyName == "PrivateViewGroups")
            {
                _privateViewGroups.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// Always clears the error, since the error string stays null.
        /// </summary>
        private void ValidateSubElementsSortCriteria()
        {
            string errorString = null;
            SetValidationError(nameof(SubElementsSortCriteria), errorString);
        }

        public ReadOnlyObservableCollection<ViewModel> PublicViewGroups { get; private set; }

        public ReadOnlyObservableCollection<ViewModel> PrivateViewGroups { get; private set; }

        private ViewModelCollection<ViewModel> _publicViewGroups = new ViewModelCollection<ViewModel>();
        private ViewModelCollection<ViewModel> _privateViewGroups = new ViewModelCollection<ViewModel>();

        public override bool RefreshViewOnManualChildRefresh => true;
        /// <summary>
        /// Current user is the currently logged in user.
        /// </summary>
        #region CurrentUserId

        private void ValidateCurrentUserId()
        {
            string errorString = null;

            SetValidationError(nameof(CurrentUserId), errorString);
        }

        /// <summary>
        /// After assignment Validate runs before any notification. A change is announced when going
        /// from null to an id, or when the old id differs from the new one ignoring version; the
        /// same id with only a new version raises nothing.
        /// </summary>
        public EntityId CurrentUserId
        {
            get => _currentUserId;
            set
            {
                EntityId oldValue = _currentUserId;
                _currentUserId = value;
                Validate();
                if (oldValue == null && _currentUserId != null)
                {
                    FirePropertyChanged(nameof(CurrentUserId));
                }
                else if (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentUserId))
                {
                    FirePropertyChanged(nameof(CurrentUserId));
                }
            }

        }
        private EntityId _currentUserId;
        #endregion

        #region PublicViewGroups

        private void ValidatePublicViewGroups()
        {
            string errorString = null;

            SetValidationError(nameof(PublicViewGroups), errorString);
        }

        #endregion

        #region PrivateViewGroups

        private void ValidatePrivateViewGroups()
        {
            string errorString = null;

            SetValidationError(nameof(PrivateViewGroups), errorString);
        }

        #endregion


        /// <summary>
        /// The XElement argument is not used. The view model is registered with the factory only
        /// when its state is not the default value, and is then queried whatever the state.
        /// </summary>
        public ViewModel InitializeViewModel(XElement additionalSerializationInfo)
        {
            if (ViewModelState != default(ViewModelState))
            {
                ViewModelFactory.Instance.AddViewModel(null, this);
            }

            // Uses depth 32767 with a null third argument, the same depth the refresh override
            // forces.
            ViewModelService.QueryViewModel(this, 32767, null);

            return this;
        }

        /// <summary>
        /// Nothing extra is serialized, which matches InitializeViewModel ignoring its argument.
        /// </summary>
        public XElement GetAdditionalSerializationInfo()
        {
            return null;
        }

        /// <summary>
        /// Returns true only when auto-refresh is enabled and at least one modified id has the
        /// ViewGroup entity type; for example, ids of only other types return false.
        /// </summary>
        public override bool InsertViewModelIntoAutoRefreshQueue(IEnumerable<EntityId> modifiedEntityIds)
        {
            if (IsAutoRefreshDisabled)
            {
                return false;
            }

            if (modifiedEntityIds.Any(id => id.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup") == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The depth and refreshLoadedCompleteSubTree arguments are ignored; the base is always
        /// called with 32767 and false.
        /// </summary>
        public override bool GetRefreshQueryRequest(int depth, bool refreshLoadedCompleteSubTree, out QueryRequest queryRequest,
            out ViewModel viewModelToBeRefreshed)
        {
            return base.GetRefreshQueryRequest(32767, false, out queryRequest,
                out viewModelToBeRefreshed);
        }
    }
}
