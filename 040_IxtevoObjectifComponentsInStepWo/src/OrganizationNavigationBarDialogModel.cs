/*
 * Serves as the view model for a navigation-bar dialog, holding organization packages and two
 * lists of view groups, one public and one private. CopyFromViewData fills the three backing
 * collections from the view data and pushes IsAdmin into every view group and its nested child
 * groups. CopyToViewData writes IsAdmin, both view-group lists and QueryTimeStamp back. Read-only
 * wrappers and composite lists expose the backing collections for binding. The Create*, Add*,
 * Remove* and Set* methods change the lists directly, and the Set* methods move a group between
 * public and private by removing it from one list and adding it to the other with a new owner id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels
{
    [ViewModel(typeof(OrganizationNavigationBarDialogData))]
    public class OrganizationNavigationBarDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Each composite list wraps one of the read-only collections and is built once in the
        /// constructor.
        /// </summary>
        private ObservableCompositeList _subPackages;
        private ObservableCompositeList _publicViewGroupsAsCompositeList;
        private ObservableCompositeList _privateViewGroupsAsCompositeList;

        /// <summary>
        /// The change event is raised only when the value differs; the default is Name, set at the
        /// field. Unlike IsAdmin, this setter does not run Validate.
        /// </summary>
        public TreeViewSortCriteria SubPackagesSortCriteria
        {
            get
            {
                return _subPackagesSortCriteria;
            }
            set
            {
                if (_subPackagesSortCriteria != value)
                {
                    _subPackagesSortCriteria = value;
                    FirePropertyChanged("SubPackagesSortCriteria");
                }
            }
        }

        /// <summary>
        /// Reads Packages, so it must run after the constructor has assigned that wrapper; called
        /// earlier, it would hand null to AddList.
        /// </summary>
        private void InitSubPackages()
        {
            _subPackages = new ObservableCompositeList();
            _subPackages.AddList(Packages);
        }

        public ObservableCompositeList SubPackages
        {
            get
            {
                return _subPackages;
            }
        }
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        private void InitPublicViewGroupsAsCompositeList()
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

        private void InitPrivateViewGroupsAsCompositeList()
        {
            _privateViewGroupsAsCompositeList = new ObservableCompositeList();
            _privateViewGroupsAsCompositeList.AddList(PrivateViewGroups);
        }

        public ObservableCompositeList PrivateViewGroupsAsCompositeList
        {
            get
            {
                return _privateViewGroupsAsCompositeList;
            }
        }

        /// <summary>
        /// Flattens the selected children of each package in Packages order and returns the first
        /// one. Returns null when there are no packages or nothing is selected.
        /// </summary>
        public ViewModel SelectedAvailableItem
        {
            get
            {

                return Packages
                    .SelectMany(p => p.GetSelectedChildren(true))
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Public groups are searched before private ones. For each top-level group, its selected
        /// children are filtered to the six listed item kinds; the first group with any match
        /// supplies its first match. Example: public group A has no match and private group B has a
        /// selected link item L, so L is returned. The ?. yields null when no group matches.
        /// </summary>
        public ViewModel SelectedViewGroupItem
        {
            get
            {
                return PublicViewGroups
                    .Concat(PrivateViewGroups)
                    .Select(vg => vg.GetSelectedChildren(true).Where(vm =>
                                vm is ViewGroupCommandItemViewModel ||
                                vm is ViewGroupPatternItemViewModel ||
                                vm is ViewGroupReferenceItemViewModel ||
                                vm is ViewGroupLinkItemViewModel ||
                                vm is ViewGroupSeparatorItemViewModel ||
                                vm is NavigationBarDialogViewGroupViewModel)
                    )
                    .FirstOrDefault(cur => cur.Any())
                    ?.FirstOrDefault();
            }
        }

        /// <summary>
        /// Tries three sources in order: a top-level group that is itself selected (public before
        /// private), then the selected item if it is a group, then that item's parent if the parent
        /// is a group. SelectedViewGroupItem rescans the trees on each of its up to two evaluations
        /// here.
        /// </summary>
        public NavigationBarDialogViewGroupViewModel SelectedViewGroup
        {
            get
            {
                var item = PublicViewGroups.OfType<NavigationBarDialogViewGroupViewModel>().FirstOrDefault(cur => cur.IsSelected) ?? PrivateViewGroups.OfType<NavigationBarDialogViewGroupViewModel>().FirstOrDefault(cur => cur.IsSelected);

                return item
                    ?? (SelectedViewGroupItem as NavigationBarDialogViewGroupViewModel)
                    ?? (SelectedViewGroupItem?.ParentViewModel as NavigationBarDialogViewGroupViewModel);
            }
        }

        private TreeViewSortCriteria _subPackagesSortCriteria = TreeViewSortCriteria.Name;
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.ViewModelTypeAndName;
        /// <summary>
        /// The backing collections are readonly and changed only through this class; outside code
        /// sees them through the ReadOnlyObservableCollection wrappers.
        /// </summary>
        private readonly ViewModelCollection<OrgPackageViewModel> _packages = new ViewModelCollection<OrgPackageViewModel>();
        private readonly ViewModelCollection<ViewModel> _publicViewGroups = new ViewModelCollection<ViewModel>();
        private readonly ViewModelCollection<ViewModel> _privateViewGroups = new ViewModelCollection<ViewModel>();

        /// <summary>
        /// The wrappers are assigned first because the Init methods read them. ObserveChildren is
        /// called for the two view-group collections only; packages are not passed to it.
        /// </summary>
        public OrganizationNavigationBarDialogModel()
        {
            Packages = new ReadOnlyObservableCollection<OrgPackageViewModel>(_packages);
            PublicViewGroups = new ReadOnlyObservableCollection<ViewModel>(_publicViewGroups);
            PrivateViewGroups = new ReadOnlyObservableCollection<ViewModel>(_privateViewGroups);


            InitPublicViewGroupsAsCompositeList();
            InitPrivateViewGroupsAsCompositeList();
            InitSubPackages();

            ObserveChildren(_publicViewGroups);
            ObserveChildren(_privateViewGroups);
        }



        public ReadOnlyObservableCollection<ViewModel> PublicViewGroups
        {
            get;
            private set;
        }

        public ReadOnlyObservableCollection<OrgPackageViewModel> Packages
        {
            get;
            private set;
        }

        /// <summary>
        /// Each Validate* call passes null as the error for its property and checks no condition.
        /// The IsAdmin, CurrentUserId, ArePrivateViewGroupsEnabled and QueryTimeStamp setters each
        /// run this whole method.
        /// </summary>
        protected override void Validate()
        {
            ValidatePublicViewGroups();
            ValidateSubElementsSortCriteria();
            ValidatePackages();
            ValidateSubPackagesSortCriteria();
            ValidateIsAdmin();
            ValidatePrivateViewGroups();
            ValidateCurrentUserId();
            ValidateArePrivateViewGroupsEnabled();
            ValidateQueryTimeStamp();
            ValidateIsReadOnly();
        }

        /// <summary>
        /// Returns the base children followed by packages, public groups and private groups, in
        /// that order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();
            result.AddRange(_packages.Cast<ViewModel>());
            result.AddRange(_publicViewGroups.Cast<ViewModel>());
            result.AddRange(_privateViewGroups.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// Routes a child by the property name it belongs to, and unmatched names fall through to
        /// the base. The parent is set on every branch. A child routed to Packages that is not an
        /// OrgPackageViewModel makes the cast throw InvalidCastException.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Packages")
            {
                _packages.Add((OrgPackageViewModel)childViewModel);
            }
            else if (propertyName == "PublicViewGroups")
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
        /// The cast throws when another ViewData type is passed. Scalars are copied before the
        /// collections, so IsAdmin already holds the new value when the loops push it into the
        /// groups. Each scalar setter may run Validate.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            OrganizationNavigationBarDialogData myViewData = (OrganizationNavigationBarDialogData)viewData;

            IsAdmin = myViewData.IsAdmin;
            CurrentUserId = myViewData.CurrentUserId;
            ArePrivateViewGroupsEnabled = myViewData.ArePrivateViewGroupsEnabled;
            QueryTimeStamp = myViewData.QueryTimeStamp;

            _packages.CopyFromViewDataCollection(this, myViewData.Packages);
            _publicViewGroups.CopyFromViewDataCollection(this, myViewData.PublicViewGroups);
            _privateViewGroups.CopyFromViewDataCollection(this, myViewData.PrivateViewGroups);

            // WithChildren walks the nested ChildViewGroups as well, so deeper groups get the
            // flags too. Public and private groups alike get ArePublicGroupCommandsDisabled set to
            // true.
            foreach (var currChild in PublicViewGroups.OfType<NavigationBarDialogViewGroupViewModel>().WithChildren(vg => vg.ChildViewGroups))
            {
                currChild.IsAdmin = IsAdmin;
                currChild.ArePublicGroupCommandsDisabled = true;
            }

            foreach (var currChild in PrivateViewGroups.OfType<NavigationBarDialogViewGroupViewModel>().WithChildren(vg => vg.ChildViewGroups))
            {
                currChild.IsAdmin = IsAdmin;
                currChild.ArePublicGroupCommandsDisabled = true;
            }
        }

        /// <summary>
        /// Packages, CurrentUserId, ArePrivateViewGroupsEnabled and IsReadOnly are not written back
        /// here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            OrganizationNavigationBarDialogData myViewData = (OrganizationNavigationBarDialogData)viewData;

            myViewData.IsAdmin = IsAdmin;
            myViewData.PrivateViewGroups = _privateViewGroups.GetViewDataCollection<ViewData>();
            myViewData.PublicViewGroups = _publicViewGroups.GetViewDataCollection<ViewData>();
            myViewData.QueryTimeStamp = QueryTimeStamp;
        }

        /// <summary>
        /// Yields the model's own EntityId, then the current user id, skipping either when null, so
        /// the sequence holds zero, one or two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (CurrentUserId != null)
                yield return CurrentUserId;
        }

        private void ValidateHasNewViewGroupPositions()
        {
            string errorString = null;
            SetValidationError("HasNewViewGroupPositions", errorString);
        }

        /// <summary>
        /// Like the other Validate* methods, passes a null error for its property and checks no
        /// condition.
        /// </summary>
        private void ValidateSubElementsSortCriteria()
        {
            string errorString = null;
            SetValidationError("SubElementsSortCriteria", errorString);
        }

        private void ValidateSubPackagesSortCriteria()
        {
            string errorString = null;
            SetValidationError("SubPackagesSortCriteria", errorString);
        }

        /// <summary>
        /// With local initialization, the new package is built here with this model's EntityId as
        /// owner; otherwise ViewModelService creates it. Both paths add it through
        /// _packages.Add(this, item).
        /// </summary>
        public OrgPackageViewModel CreateItemInPackages(bool localInitialization)
        {
            OrgPackageViewModel item;

            if (localInitialization)
            {
                item = new OrgPackageViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<OrgPackageViewModel>(this);
            }

            _packages.Add(this, item);

            return item;
        }

        public void RemoveItemFromPackages(OrgPackageViewModel item)
        {
            _packages.Remove(item);
        }

        /// <summary>
        /// Runs only on a real change, validating before raising the event. Existing view groups
        /// keep their old IsAdmin; only CopyFromViewData and the two Create* methods copy it into
        /// groups.
        /// </summary>
        public bool IsAdmin
        {
            get
            {
                return _isAdmin;
            }
            set
            {
                if (_isAdmin != value)
                {
                    _ = _isAdmin;
                    _isAdmin = value;
                    Validate();
                    FirePropertyChanged("IsAdmin");
                }
            }
        }

        private void ValidateIsAdmin()
        {
            string errorString = null;
            SetValidationError("IsAdmin", errorString);
        }

        private void ValidateCurrentUser()
        {
            string errorString = null;
            SetValidationError("CurrentUser", errorString);
        }

        public ReadOnlyObservableCollection<ViewModel> PrivateViewGroups
        {
            get;
            private set;
        }

        /// <summary>
        /// A null argument is ignored. When the group has an EntityId, the first list entry whose
        /// EntityId compares equal with == is removed. Without an EntityId, the instance itself is
        /// passed to Remove. A group not in the list leaves it unchanged.
        /// </summary>
        internal void RemovePrivateViewGroup(NavigationBarDialogViewGroupViewModel viewGroupToRemove)
        {
            if (viewGroupToRemove == null)
            {
                return;
            }

            if (viewGroupToRemove.EntityId != null)
            {
                ViewModel foundViewGroup = _privateViewGroups.FirstOrDefault(cur => cur.EntityId == viewGroupToRemove.EntityId);
                if (foundViewGroup != null)
                {
                    _privateViewGroups.Remove(foundViewGroup);
                }
            }
            else
            {
                _privateViewGroups.Remove(viewGroupToRemove);
            }
        }

        /// <summary>
        /// Same lookup as RemovePrivateViewGroup, applied to the public list; PublicViewGroups
        /// wraps _publicViewGroups, so searching it finds the same entries.
        /// </summary>
        internal void RemovePublicViewGroup(NavigationBarDialogViewGroupViewModel viewGroupToRemove)
        {
            if (viewGroupToRemove == null)
            {
                return;
            }

            if (viewGroupToRemove.EntityId != null)
            {
                ViewModel foundViewGroup = PublicViewGroups.FirstOrDefault(cur => cur.EntityId == viewGroupToRemove.EntityId);
                if (foundViewGroup != null)
                {
                    _publicViewGroups.Remove(foundViewGroup);
                }
            }
            else
            {
                _publicViewGroups.Remove(viewGroupToRemove);
            }
        }

        /// <summary>
        /// The owner of a locally initialized group is this model's EntityId. IsAdmin is copied
        /// before the group is added.
        /// </summary>
        public NavigationBarDialogViewGroupViewModel CreateItemInPublicViewGroups(bool localInitialization)
        {
            NavigationBarDialogViewGroupViewModel item;
            if (localInitialization)
            {
                item = new NavigationBarDialogViewGroupViewModel();
                item.InitNew(this.EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<NavigationBarDialogViewGroupViewModel>(this);
            }

            item.IsAdmin = this.IsAdmin;
            _publicViewGroups.Add(this, item);

            return item;
        }

        /// <summary>
        /// Returns null and creates nothing while CurrentUserId is null. A locally initialized
        /// group is owned by the current user rather than the organization.
        /// </summary>
        public NavigationBarDialogViewGroupViewModel CreateItemInPrivateViewGroups(bool localInitialization)
        {
            if (CurrentUserId == null)
            {
                return null;
            }

            NavigationBarDialogViewGroupViewModel item;
            if (localInitialization)
            {
                item = new NavigationBarDialogViewGroupViewModel();
                item.InitNew(CurrentUserId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<NavigationBarDialogViewGroupViewModel>(this);
            }

            item.IsAdmin = this.IsAdmin;
            _privateViewGroups.Add(this, item);

            return item;
        }

        /// <summary>
        /// Only adds and re-owns; it does not remove the group from the private list, so moves go
        /// through SetPublicViewGroup.
        /// </summary>
        internal void AddPublicViewGroup(NavigationBarDialogViewGroupViewModel viewGroup)
        {
            if (viewGroup == null) return;
            _publicViewGroups.Add(this, viewGroup);
            viewGroup.SetOwnerId(this.EntityId);
        }

        /// <summary>
        /// Does nothing when no current user is known, so the group is neither added nor re-owned.
        /// </summary>
        internal void AddPrivateViewGroup(NavigationBarDialogViewGroupViewModel viewGroup)
        {
            if (viewGroup == null || CurrentUserId == null) return;
            _privateViewGroups.Add(this, viewGroup);
            viewGroup.SetOwnerId(CurrentUserId);
        }

        private void ValidateCurrentOrganizationId()
        {
            string errorString = null;
            SetValidationError("CurrentOrganizationId", errorString);
        }

        /// <summary>
        /// Always stores and validates, but raises the event only when the id actually changes,
        /// ignoring version. Example: null to X fires; X to X with another version does not; null
        /// to null does not.
        /// </summary>
        public EntityId CurrentUserId
        {
            get
            {
                return _currentUserId;
            }
            set
            {
                var oldValue = _currentUserId;
                _currentUserId = value;
                Validate();
                if ((oldValue == null && _currentUserId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentUserId)))
                {
                    FirePropertyChanged("CurrentUserId");
                }
            }
        }

        /// <summary>
        /// First looks among top-level groups, public before private, matching by EntityId ignoring
        /// version. A match is expanded and selected, and the method returns.
        /// </summary>
        internal void SetPreExpandedViewGroup(ViewModel viewGroup)
        {
            if (viewGroup == null)
                return;

            NavigationBarDialogViewGroupViewModel foundViewGroup = PublicViewGroups.FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(viewGroup.EntityId)) as NavigationBarDialogViewGroupViewModel
                ?? PrivateViewGroups.FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(viewGroup.EntityId)) as NavigationBarDialogViewGroupViewModel;

            if (foundViewGroup != null)
            {
                foundViewGroup.IsExpanded = true;
                foundViewGroup.IsSelected = true;
                return;
            }

            // Only for a ViewGroupViewModel argument, the search repeats over the nested trees.
            // Cast throws if a list holds another kind of view model. The empty catch swallows any
            // such exception, leaving foundViewGroup as last assigned.
            if (viewGroup is ViewGroupViewModel)
            {
                try
                {
                    foundViewGroup = PublicViewGroups.Cast<NavigationBarDialogViewGroupViewModel>().WithChildren(vg => vg.ChildViewGroups).FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(viewGroup.EntityId));

                    if (foundViewGroup == null)
                    {
                        foundViewGroup = PrivateViewGroups.Cast<NavigationBarDialogViewGroupViewModel>().WithChildren(vg => vg.ChildViewGroups).FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(viewGroup.EntityId));
                    }
                }
                catch
                {
                }

                if (foundViewGroup != null)
                {
                    // Walks up the ParentViewModel chain while parents are dialog view groups,
                    // stopping at the first parent of another type, such as this model. Example: C
                    // inside B inside top-level A expands and selects B, then A, then C.
                    for (var parent = foundViewGroup.ParentViewModel as NavigationBarDialogViewGroupViewModel; parent != null; parent = parent.ParentViewModel as NavigationBarDialogViewGroupViewModel)
                    {
                        parent.IsExpanded = true;
                        parent.IsSelected = true;
                    }

                    foundViewGroup.IsExpanded = true;
                    foundViewGroup.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Only stored, validated and reported here; CreateItemInPrivateViewGroups and
        /// AddPrivateViewGroup check CurrentUserId, not this flag.
        /// </summary>
        public bool ArePrivateViewGroupsEnabled
        {
            get
            {
                return _arePrivateViewGroupsEnabled;
            }
            set
            {
                if (_arePrivateViewGroupsEnabled != value)
                {
                    _ = _arePrivateViewGroupsEnabled;
                    _arePrivateViewGroupsEnabled = value;
                    Validate();
                    FirePropertyChanged("ArePrivateViewGroupsEnabled");
                }
            }
        }

        private void ValidateCurrentUserId()
        {
            string errorString = null;
            SetValidationError("CurrentUserId", errorString);
        }

        private void ValidateArePrivateViewGroupsEnabled()
        {
            string errorString = null;
            SetValidationError("ArePrivateViewGroupsEnabled", errorString);
        }

        /// <summary>
        /// Read from the view data and written back unchanged in CopyToViewData unless set in
        /// between.
        /// </summary>
        public DateTime QueryTimeStamp
        {
            get
            {
                return _queryTimeStamp;
            }
            set
            {
                if (_queryTimeStamp != value)
                {
                    _ = _queryTimeStamp;
                    _queryTimeStamp = value;
                    Validate();
                    FirePropertyChanged("QueryTimeStamp");
                }
            }
        }

        private void ValidateQueryTimeStamp()
        {
            string errorString = null;
            SetValidationError("QueryTimeStamp", errorString);
        }

        private void ValidatePackages()
        {
            string errorString = null;
            SetValidationError("Packages", errorString);
        }

        private void ValidatePublicViewGroups()
        {
            string errorString = null;
            SetValidationError("PublicViewGroups", errorString);
        }

        private void ValidatePrivateViewGroups()
        {
            string errorString = null;
            SetValidationError("PrivateViewGroups", errorString);
        }

        /// <summary>
        /// Unlike the other scalar setters, this one does not run Validate, and CopyFromViewData
        /// does not set it.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string errorString = null;

            SetValidationError("IsReadOnly", errorString);
        }

        bool _isAdmin;
        /// <summary>
        /// Stays null until CopyFromViewData or the setter supplies a user, and until then private
        /// groups can be neither created nor added.
        /// </summary>
        EntityId _currentUserId = null;
        bool _arePrivateViewGroupsEnabled;
        DateTime _queryTimeStamp;
        bool _isReadOnly;

        /// <summary>
        /// Always true, whatever the model's state.
        /// </summary>
        public override bool IsManualRefreshDisabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Removal runs before the add, so a group found in the private list leaves it before
        /// joining the public one with the organization's EntityId as owner. A null argument makes
        /// both calls return at once.
        /// </summary>
        public void SetPublicViewGroup(NavigationBarDialogViewGroupViewModel viewGroup)
        {
            this.RemovePrivateViewGroup(viewGroup);
            this.AddPublicViewGroup(viewGroup);
        }

        /// <summary>
        /// With CurrentUserId null, the group is still removed from the public list, but
        /// AddPrivateViewGroup returns without adding it, so it ends up in neither list.
        /// </summary>
        public void SetPrivateViewGroup(NavigationBarDialogViewGroupViewModel viewGroup)
        {
            this.RemovePublicViewGroup(viewGroup);
            this.AddPrivateViewGroup(viewGroup);
        }
    }
}
