/*
 * Keeps a navigation bar's public and private view-group lists, its settings child and the current
 * project user id in step with the view data. CopyFromViewData fills both lists and then drops
 * groups found in both, so each group is shown in only one list. GetSettings saves the Uuids of
 * expanded groups into the settings child as one comma-joined string, and ApplySettings reads that
 * string back to expand the matching groups. InitializeViewModel queries the whole tree and then
 * applies the settings. Automatic refresh is queued only when a changed entity is of the
 * view-group type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels
{
    [ViewModel(typeof(NavigationBarViewData))]
    public class NavigationBarViewModel : ValidatingViewModel, ISettingsView, IExtendedInitializingView
    {
        /// <summary>
        /// Passed as the depth for both the initial query and every refresh request, so the whole
        /// tree is loaded each time.
        /// </summary>
        private const int FullTreeDepth = 32767;
        /// <summary>
        /// Compared with EntityTypeId in InsertViewModelIntoAutoRefreshQueue to decide whether a
        /// change affects this bar.
        /// </summary>
        private const string ViewGroupEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup";

        private ObservableCompositeList _privateViewGroupsAsCompositeList;
        private ObservableCompositeList _publicViewGroupsAsCompositeList;
        private EntityId _currentProjectUserId;
        private NavigationBarSettingsViewModel _navigationBarSettings;
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.ChangeTime;
        private readonly ViewModelCollection<ViewModel> _publicViewGroups = new ViewModelCollection<ViewModel>();
        private readonly ViewModelCollection<ViewModel> _privateViewGroups = new ViewModelCollection<ViewModel>();

        public NavigationBarViewModel()
        {
            // The read-only wrappers must exist before the Init calls below, because those calls
            // add the wrappers to the composite lists.
            PublicViewGroups = new ReadOnlyObservableCollection<ViewModel>(_publicViewGroups);
            PrivateViewGroups = new ReadOnlyObservableCollection<ViewModel>(_privateViewGroups);

            InitPublicViewGroups();
            InitPrivateViewGroups();

            ObserveChildren(_publicViewGroups);
            ObserveChildren(_privateViewGroups);
        }

        public string Name
        {
            get
            {
                string localizedName = LocalizationService.Localize(GetType().FullName);
                // A localized result that starts with "@" gives an empty name instead.
                return localizedName.StartsWith("@") ? string.Empty : localizedName;
            }
        }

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

        private void InitPrivateViewGroups()
        {
            _privateViewGroupsAsCompositeList = new ObservableCompositeList();
            _privateViewGroupsAsCompositeList.AddList(PrivateViewGroups);
        }

        public ObservableCompositeList PrivateViewGroupsAsCompositeList => _privateViewGroupsAsCompositeList;

        private void InitPublicViewGroups()
        {
            _publicViewGroupsAsCompositeList = new ObservableCompositeList();
            _publicViewGroupsAsCompositeList.AddList(PublicViewGroups);
        }

        public ObservableCompositeList PublicViewGroupsAsCompositeList => _publicViewGroupsAsCompositeList;

        protected override void Validate()
        {
            ValidateSubElementsSortCriteria();
            ValidatePublicViewGroups();
            ValidatePrivateViewGroups();
            ValidateCurrentProjectUserId();
            ValidateNavigationBarSettings();
        }

        protected override List<ViewModel> GetChildren()
        {
            // The settings child comes first, then public groups, then private groups.
            List<ViewModel> result = base.GetChildren();
            result.Add(_navigationBarSettings);
            result.AddRange(_publicViewGroups.Cast<ViewModel>());
            result.AddRange(_privateViewGroups.Cast<ViewModel>());
            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes the child by the property it belongs to. Every branch, including the base
            // one, then gets this view model set as the child's parent.
            if (propertyName == nameof(NavigationBarSettings))
            {
                _navigationBarSettings = (NavigationBarSettingsViewModel)childViewModel;
            }
            else if (propertyName == nameof(PublicViewGroups))
            {
                _publicViewGroups.Add(childViewModel);
            }
            else if (propertyName == nameof(PrivateViewGroups))
            {
                _privateViewGroups.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            NavigationBarViewData specialViewData = (NavigationBarViewData)viewData;

            CurrentProjectUserId = specialViewData.CurrentProjectUserId;
            // GetOrCreate lets an existing settings view model for the same view data be reused
            // instead of replaced.
            NavigationBarSettings = specialViewData.NavigationBarSettings == null ? null : ViewModelFactory.GetOrCreate<NavigationBarSettingsViewModel>(this, specialViewData.NavigationBarSettings);
            _publicViewGroups.CopyFromViewDataCollection(this, specialViewData.PublicViewGroups);
            _privateViewGroups.CopyFromViewDataCollection(this, specialViewData.PrivateViewGroups);

            // This has to run after both collections are copied, because it compares the two
            // finished lists.
            ManuallyAdjustViewGroupCollections(specialViewData);
        }

        private void ManuallyAdjustViewGroupCollections(NavigationBarViewData navigationBarViewData)
        {
            // Despite its name, this list gathers public entries to be removed from the public
            // list.
            List<ViewModel> privateViewGroupsToClear = new List<ViewModel>();
            List<ViewModel> publicViewGroupsToBeMovedToPrivateViewGroups = new List<ViewModel>();
            foreach (ViewModel publicViewGroup in PublicViewGroups.ToList())
            {
                ViewModel alreadyPrivateViewGroup = PrivateViewGroups.FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(publicViewGroup.EntityId));
                if (alreadyPrivateViewGroup != null)
                {
                    // A group that is in both lists stays public if the incoming public view data
                    // contains it, and the private copy is removed. Otherwise the public copy is
                    // removed. Example: public {A,B}, private {B}, incoming public data has B:
                    // private B is dropped, leaving public {A,B} and private {}.
                    if (navigationBarViewData.PublicViewGroups.Items.Any(cur => cur.EntityId.EqualsIgnoreVersion(publicViewGroup.EntityId)))
                    {
                        publicViewGroupsToBeMovedToPrivateViewGroups.Add(alreadyPrivateViewGroup);
                    }
                    else
                    {
                        privateViewGroupsToClear.Add(publicViewGroup);
                    }
                }
            }

            foreach (ViewModel viewModelToClear in privateViewGroupsToClear)
            {
                _publicViewGroups.Remove(viewModelToClear);
            }

            foreach (ViewModel viewModelToClear in publicViewGroupsToBeMovedToPrivateViewGroups)
            {
                _privateViewGroups.Remove(viewModelToClear);
            }

            // The composite lists wrap the same collections, so their listeners are told
            // explicitly that the content changed.
            FirePropertyChanged(nameof(PublicViewGroupsAsCompositeList));
            FirePropertyChanged(nameof(PrivateViewGroupsAsCompositeList));
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            NavigationBarViewData specialViewData = (NavigationBarViewData)viewData;
            // Only the settings are written back. The group lists and the user id are not copied
            // into the view data.
            specialViewData.NavigationBarSettings = NavigationBarSettings == null ? null : NavigationBarSettings.GetViewData<NavigationBarSettingsViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped, so the sequence may be empty or hold one or two ids.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (CurrentProjectUserId != null)
            {
                yield return CurrentProjectUserId;
            }
        }

        private void ValidateSubElementsSortCriteria()
        {
            // Each Validate method sets a null message for its property.
            string value = null;
            SetValidationError(nameof(SubElementsSortCriteria), value);
        }

        public ReadOnlyObservableCollection<ViewModel> PublicViewGroups { get; private set; }

        public ReadOnlyObservableCollection<ViewModel> PrivateViewGroups { get; private set; }

        public override bool RefreshViewOnManualChildRefresh => true;

        private void ValidateCurrentProjectUserId()
        {
            string value = null;
            SetValidationError(nameof(CurrentProjectUserId), value);
        }

        public EntityId CurrentProjectUserId
        {
            get => _currentProjectUserId;
            set
            {
                EntityId old = _currentProjectUserId;
                _currentProjectUserId = value;
                // Validate runs on every assignment, even when the value is unchanged.
                Validate();
                // Ids are compared ignoring version. Setting the same id with another version
                // gives no change notification, while going from null to an id does.
                if ((old == null && _currentProjectUserId != null)
                    || (old != null && !old.EqualsIgnoreVersion(_currentProjectUserId)))
                {
                    FirePropertyChanged(nameof(CurrentProjectUserId));
                }
            }
        }

        public NavigationBarSettingsViewModel NavigationBarSettings
        {
            get => _navigationBarSettings;
            set
            {
                // The check compares references, so a different instance with the same content
                // still counts as a change and gets reparented.
                if (_navigationBarSettings != value)
                {
                    _navigationBarSettings = value;
                    if (_navigationBarSettings != null)
                    {
                        _navigationBarSettings.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(NavigationBarSettings));
                }
            }
        }

        private void ValidatePublicViewGroups()
        {
            string value = null;
            SetValidationError(nameof(PublicViewGroups), value);
        }

        private void ValidatePrivateViewGroups()
        {
            string value = null;
            SetValidationError(nameof(PrivateViewGroups), value);
        }

        private void ValidateNavigationBarSettings()
        {
            string value = null;
            SetValidationError(nameof(NavigationBarSettings), value);
        }

        #region ISettingsView

        /// <summary>
        /// As an iterator, UpdateSettings runs only when the sequence is enumerated. The yielded
        /// value can be null when there is no user id and no settings yet.
        /// </summary>
        public IEnumerable<ViewModel> GetSettings()
        {
            UpdateSettings();
            yield return NavigationBarSettings;
        }

        private void UpdateSettings()
        {
            // Without a user id, new settings cannot be initialized, so nothing is updated.
            if (CurrentProjectUserId == null)
            {
                return;
            }

            if (NavigationBarSettings == null)
            {
                NavigationBarSettings = new NavigationBarSettingsViewModel();
                NavigationBarSettings.InitNew(CurrentProjectUserId, this);
            }

            List<Guid> expandedNodes = new List<Guid>();
            // Private groups come before public ones. Example: private g1 expanded, public g2
            // expanded gives "g1,g2", each Guid in its default string form.
            expandedNodes.AddRange(PrivateViewGroups.OfType<ViewGroupViewModel>().Where(cur => cur.IsExpanded).Select(cur => cur.Uuid));
            expandedNodes.AddRange(PublicViewGroups.OfType<ViewGroupViewModel>().Where(cur => cur.IsExpanded).Select(cur => cur.Uuid));

            NavigationBarSettings.ExpandedViewGroupUuids = string.Join(",", expandedNodes);
        }

        public void ApplySettings()
        {
            if (NavigationBarSettings == null)
            {
                return;
            }

            foreach (ViewGroupViewModel item in PrivateViewGroups.Concat(PublicViewGroups).OfType<ViewGroupViewModel>())
            {
                // The string is searched with Contains, and each Uuid is formatted the same way it
                // was joined. Groups are only ever expanded here, never collapsed.
                if (NavigationBarSettings.ExpandedViewGroupUuids.Contains(item.Uuid.ToString()))
                {
                    item.IsExpanded = true;
                }
            }
        }

        #endregion

        #region IExtendedInitializingView

        public ViewModel InitializeViewModel(XElement additionalSerializationInfo)
        {
            // A view model that has already left the uninitialized state is registered with the
            // factory instance before it is queried.
            if (ViewModelState != ViewModelState.UnInitialized)
            {
                ViewModelFactory.Instance.AddViewModel(null, this);
            }

            // The full-depth query has to finish filling the groups before ApplySettings can find
            // them.
            ViewModelService.QueryViewModel(this, FullTreeDepth, null);
            ApplySettings();

            return this;
        }

        public XElement GetAdditionalSerializationInfo()
        {
            // Nothing beyond the default serialization is stored.
            return null;
        }

        #endregion

        public override bool InsertViewModelIntoAutoRefreshQueue(IEnumerable<EntityId> modifiedEntityIds)
        {
            if (IsAutoRefreshDisabled)
            {
                return false;
            }

            // An empty sequence, or one with no view-group entity, leaves the view out of the
            // queue.
            if (!modifiedEntityIds.Any(id => id.EntityTypeId == ViewGroupEntityTypeId))
            {
                return false;
            }

            return true;
        }

        public override bool GetRefreshQueryRequest(int depth, bool refreshLoadedCompleteSubTree, out QueryRequest queryRequest, out ViewModel viewModelToBeRefreshed)
        {
            // The caller's depth and subtree flag are ignored. Every refresh asks for the full
            // tree with the flag set to false.
            return base.GetRefreshQueryRequest(FullTreeDepth, false, out queryRequest, out viewModelToBeRefreshed);
        }
    }
}
