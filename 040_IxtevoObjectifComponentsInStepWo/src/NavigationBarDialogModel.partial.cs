using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels
{
    /// <summary>
    /// navigation bar for View Groups
    /// </summary>
    [ViewModel(typeof(NavigationBarDialogData))]
    public class NavigationBarDialogModel : ValidatingViewModel
    {
        #region Members
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;
        private readonly ViewModelCollection<ViewModel> _privateViewGroups = new ViewModelCollection<ViewModel>();
        private readonly ViewModelCollection<ViewModel> _publicViewGroups = new ViewModelCollection<ViewModel>();
        private ObservableCompositeList _publicViewGroupsAsCompositeList;
        private ObservableCompositeList _privateViewGroupsAsCompositeList;
        private SystemContextViewModel _systemContext;
        private bool _isAdmin;
        private bool _arePrivateViewGroupsEnabled;
        private EntityId _projectUserId;
        private DateTime _queryTimeStamp;
        private bool _isReadOnly;
        private List<EntityId> _queriedPrivateViewGroupsIds;
        private List<EntityId> _queriedPublicViewGroupsIds;
        private bool _showNavigationBarWhenOpeningProject = false;
        private bool _dontLoadLayoutSettingsWhenOpeningProject = false;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationBarDialogModel"/> class.
        /// </summary>
        public NavigationBarDialogModel()
        {
            // The read-only wrappers must exist before the composite lists are built, because both
            // Init methods pass PublicViewGroups and PrivateViewGroups to AddList. Reversing these
            // steps would hand a null list to the composite.
            this.PrivateViewGroups = new ReadOnlyObservableCollection<ViewModel>(this._privateViewGroups);
            this.PublicViewGroups = new ReadOnlyObservableCollection<ViewModel>(this._publicViewGroups);
            // Each composite list is built once over the live read-only wrapper, so later adds and
            // removes on the backing collections show up in it without rebuilding.
            this.InitPublicViewGroupsAsCompositeList();
            this.InitPrivateViewGroupsAsCompositeList();
            // Both backing collections are observed as children, so changes inside any view group
            // reach this model.
            this.ObserveChildren(this._privateViewGroups);
            this.ObserveChildren(this._publicViewGroups);
        }

        #region Properties
        /// <summary>
        /// Get or set the SubElementsSortCriteria property.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }
        /// <summary>
        /// call for functions to get public viewgroups as observable list;
        /// prevent bugs like infinitive properties firechange;
        /// </summary>
        private void InitPublicViewGroupsAsCompositeList()
        {
            this._publicViewGroupsAsCompositeList = new ObservableCompositeList();
            this._publicViewGroupsAsCompositeList.AddList(this.PublicViewGroups);
        }
        /// <summary>
        /// Get PublicViewGroupsAsCompositeList
        /// </summary>
        /// <returns></returns>
        public ObservableCompositeList PublicViewGroupsAsCompositeList
        {
            get
            {
                return this._publicViewGroupsAsCompositeList;
            }
        }
        /// <summary>
        /// call for functions to get privateviewgroups as observable list;
        /// prevent bugs like infinitive properties firechange
        /// </summary>
        private void InitPrivateViewGroupsAsCompositeList()
        {
            this._privateViewGroupsAsCompositeList = new ObservableCompositeList();
            this._privateViewGroupsAsCompositeList.AddList(this.PrivateViewGroups);
        }
        /// <summary>
        /// get and set privateViewGroupsAsCompositeList
        /// </summary>
        /// <returns></returns>
        public ObservableCompositeList PrivateViewGroupsAsCompositeList
        {
            get
            {
                return this._privateViewGroupsAsCompositeList;
            }
        }
        /// <summary>
        /// Set selected view group
        /// </summary>
        public NavigationBarDialogViewGroupViewModel SelectedViewGroup
        {
            get
            {
                // Lookup order: a selected top-level public group wins, then a selected top-level
                // private group. Only after that does the selected item decide.
                var viewGroup = this.PublicViewGroups.OfType<NavigationBarDialogViewGroupViewModel>().FirstOrDefault(cur => cur.IsSelected) ??
                                this.PrivateViewGroups.OfType<NavigationBarDialogViewGroupViewModel>().FirstOrDefault(cur => cur.IsSelected);

                // The selected item may itself be a nested view group, which the top-level search
                // above cannot see.
                if (viewGroup == null && this.SelectedViewGroupItem is NavigationBarDialogViewGroupViewModel)
                {
                    viewGroup = this.SelectedViewGroupItem as NavigationBarDialogViewGroupViewModel;
                }

                // For a selected command, link, pattern, reference or separator item, the owning
                // group is its parent. The result is null when that parent is not a navigation bar
                // view group.
                if (viewGroup == null && this.SelectedViewGroupItem != null)
                {
                    viewGroup = this.SelectedViewGroupItem.ParentViewModel as NavigationBarDialogViewGroupViewModel;
                }

                return viewGroup;
            }
        }

        /// <summary>
        /// Set the SelectedViewgroupItem property.
        /// </summary>
        public ViewModel SelectedViewGroupItem
        {
            get
            {
                // Public groups are searched before private ones. The result comes from the first
                // group that has at least one selected descendant of the listed item types. Inside
                // that group, the first match in GetSelectedChildren order is returned.
                var selectedChildren = this.PublicViewGroups.Concat(this.PrivateViewGroups)
                                           .Select(vg => vg.GetSelectedChildren(true)
                                                           .Where(vm => vm is ViewGroupCommandItemViewModel ||
                                                                        vm is ViewGroupLinkItemViewModel ||
                                                                        vm is ViewGroupPatternItemViewModel ||
                                                                        vm is ViewGroupReferenceItemViewModel ||
                                                                        vm is ViewGroupSeparatorItemViewModel ||
                                                                        vm is NavigationBarDialogViewGroupViewModel))
                                           .FirstOrDefault(cur => cur.Any());

                // Null when no group holds a selected item of those types.
                if (selectedChildren != null)
                {
                    return selectedChildren.FirstOrDefault();
                }

                return null;
            }
        }

        /// <summary>
        /// Reads from SystemContext without a null check, so SystemContext must be set before this
        /// property is read.
        /// </summary>
        public ViewModel SelectedAvailableItem
        {
            get
            {
               return this.SystemContext.GetSelectedChildren(true).FirstOrDefault();
            }
        }

        #endregion

        #region Validation
        /// <summary>
        /// Validates the properties of this view model.
        /// </summary>
        protected override void Validate()
        {
            // Every property setter that calls Validate re-runs this whole list. Each step only
            // clears its own error entry.
            this.ValidateSubElementsSortCriteria();
            this.ValidateSystemContext();
            this.ValidateIsAdmin();
            this.ValidatePrivateViewGroups();
            this.ValidatePublicViewGroups();
            this.ValidateArePrivateViewGroupsEnabled();
            this.ValidateProjectUserId();
            this.ValidateQueryTimeStamp();
            this.ValidateIsReadOnly();
            this.ValidateQueriedPrivateViewGroupsIds();
            this.ValidateQueriedPublicViewGroupsIds();
            this.ValidateShowNavigationBarWhenOpeningProject();
            this.ValidateDontLoadLayoutSettingsWhenOpeningProject();
        }

        #endregion

        #region Child view model handling
        /// <summary>
        /// Gets the view models connected to this view model.
        /// </summary>
        /// <returns></returns>
        protected override List<ViewModel> GetChildren()
        {
            var eChildren = base.GetChildren();

            // SystemContext is added even when it is null, so callers of GetChildren may receive a
            // null entry.
            eChildren.Add(this._systemContext);
            eChildren.AddRange(this._privateViewGroups.Cast<ViewModel>());
            eChildren.AddRange(this._publicViewGroups.Cast<ViewModel>());

            return eChildren;
        }

        /// <summary>
        /// Handles adding a child to this view model.
        /// </summary>
        /// <param name="childViewModel"></param>
        /// <param name="propertyName"></param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The property names must match the view data property names used when children are
            // attached. An unmatched name falls through to the base class.
            if (propertyName == "SystemContext")
            {
                this._systemContext = (SystemContextViewModel)childViewModel;
            }
            else if (propertyName == "PrivateViewGroups")
            {
                this._privateViewGroups.Add(childViewModel);
            }
            else if (propertyName == "PublicViewGroups")
            {
                this._publicViewGroups.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // The parent link is set on every branch, including the base class fallback.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Get the ids of the entities that this view model is observing
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            // ProjectUserId is observed as well as this entity, so changes to the user's entity
            // also reach this model.
            if (this.ProjectUserId != null)
            {
                yield return this.ProjectUserId;
            }
        }

        #endregion
            /// <summary>
        /// Invalidates the indicator that the user has changed the private view group position in navigation bar
        /// </summary>
        private void ValidateHasNewViewGroupPositions()
        {
            // Always clears the error. Nothing in this file calls this method.
            string validationError = null;

            SetValidationError("HasNewViewGroupPositions", validationError);
        }

        #region Validation
        /// <summary>
        /// Invalidates the specific SubElementsSortCriteria
        /// </summary>
        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;

            SetValidationError("SubElementsSortCriteria", validationError);
        }

        #endregion

        /// <summary>
        /// Gets or sets the system context
        /// </summary>
        /// <value>
        /// The system context
        /// </value>
        public SystemContextViewModel SystemContext
        {
            get { return this._systemContext; }
            set
            {
                // The comparison is by reference, so assigning the same instance again does not
                // re-validate or raise a change.
                if (!ReferenceEquals(this._systemContext, value))
                {
                    this._systemContext = value;

                    if (this._systemContext != null)
                    {
                        // The new context is parented here, so it is linked even when assigned
                        // outside CopyFromViewData.
                        this._systemContext.SetParentViewModel(this);
                    }

                    this.Validate();
                    this.FirePropertyChanged("SystemContext");
                }
            }
        }

        /// <summary>
        /// Invalidates the specific system context
        /// </summary>
        private void ValidateSystemContext()
        {
            string validationError = null;

            SetValidationError("SystemContext", validationError);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user is an administrator.
        /// </summary>
        /// <value>
        /// <c>true</c> if the user is an administrator; otherwise, <c>false</c>.
        /// </value>
        public bool IsAdmin
        {
            get { return this._isAdmin; }
            set
            {
                if (this._isAdmin != value)
                {
                    this._isAdmin = value;
                    Validate();
                    this.FirePropertyChanged("IsAdmin");
                }
            }
        }

        /// <summary>
        /// Invalidates the is admin.
        /// </summary>
        private void ValidateIsAdmin()
        {
            string validationError = null;

            this.SetValidationError("IsAdmin", validationError);
        }

        /// <summary>
        /// Gets the private view groups.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> PrivateViewGroups { get; private set; }

        /// <summary>
        /// Copies from view data.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Scalar properties are copied first, so IsAdmin and ArePrivateViewGroupsEnabled
            // already hold their new values when the groups are loaded and stamped below. Each
            // setter that changes a value re-runs Validate.
            var eViewData = (NavigationBarDialogData)viewData;

            this.IsAdmin = eViewData.IsAdmin;
            this.ArePrivateViewGroupsEnabled = eViewData.ArePrivateViewGroupsEnabled;
            this.ProjectUserId = eViewData.ProjectUserId;
            this.QueryTimeStamp = eViewData.QueryTimeStamp;
            this.QueriedPrivateViewGroupsIds = eViewData.QueriedPrivateViewGroupsIds;
            this.QueriedPublicViewGroupsIds = eViewData.QueriedPublicViewGroupsIds;
            this.ShowNavigationBarWhenOpeningProject = eViewData.ShowNavigationBarWhenOpeningProject;
            this.DontLoadLayoutSettingsWhenOpeningProject = eViewData.DontLoadLayoutSettingsWhenOpeningProject;

            // GetOrCreate may return an existing context model for this data. A null context in
            // the data clears the property.
            this.SystemContext = eViewData.SystemContext != null ? ViewModelFactory.GetOrCreate<SystemContextViewModel>(this, eViewData.SystemContext) : null;
            this._privateViewGroups.CopyFromViewDataCollection(this, eViewData.PrivateViewGroups);
            this._publicViewGroups.CopyFromViewDataCollection(this, eViewData.PublicViewGroups);

            // Set current admin mode recursive for view groups
            foreach (var publicViewGroup in this.PublicViewGroups.OfType<NavigationBarDialogViewGroupViewModel>().WithChildren(vg => vg.ChildViewGroups))
            {
                publicViewGroup.IsAdmin = this.IsAdmin;
            }

            foreach (var privateViewGroup in this.PrivateViewGroups.OfType<NavigationBarDialogViewGroupViewModel>().WithChildren(vg => vg.ChildViewGroups))
            {
                privateViewGroup.IsAdmin = this.IsAdmin;
            }
        }

        /// <summary>
        /// Copies to view data.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Only the properties listed here are written back. ArePrivateViewGroupsEnabled,
            // ProjectUserId and SystemContext are not copied to the view data by this method.
            var eViewData = (NavigationBarDialogData)viewData;

            eViewData.IsAdmin = this.IsAdmin;
            eViewData.PrivateViewGroups = this._privateViewGroups.GetViewDataCollection<ViewData>();
            eViewData.PublicViewGroups = this._publicViewGroups.GetViewDataCollection<ViewData>();
            eViewData.QueryTimeStamp = this.QueryTimeStamp;
            eViewData.QueriedPrivateViewGroupsIds = this.QueriedPrivateViewGroupsIds;
            eViewData.QueriedPublicViewGroupsIds = this.QueriedPublicViewGroupsIds;
            eViewData.ShowNavigationBarWhenOpeningProject = this.ShowNavigationBarWhenOpeningProject;
            eViewData.DontLoadLayoutSettingsWhenOpeningProject = this.DontLoadLayoutSettingsWhenOpeningProject;
        }

        /// <summary>
        /// Gets the public view groups.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> PublicViewGroups { get; private set; }

        /// <summary>
        /// Remove the specified view group from the private view group collection.
        /// </summary>
        /// <param name="viewGroupToRemove">The view group to remove.</param>
        internal void RemovePrivateViewGroup(NavigationBarDialogViewGroupViewModel viewGroupToRemove)
        {
            // A null argument is ignored.
            if (viewGroupToRemove == null)
            {
                return;
            }

            // A group with an id is matched by entity id ignoring version, so a different instance
            // of the same group, or an older version of it, is still found. Only the first match
            // is removed. When nothing matches, the collection is left as it is.
            if (viewGroupToRemove.EntityId != null)
            {
                // Try to remove the view group with an equal entity id.
                var viewGroup = this._privateViewGroups.FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(viewGroupToRemove.EntityId));

                if (viewGroup != null)
                {
                    this._privateViewGroups.Remove(viewGroup);
                }
            }
            else
            {
                // Groups without an id are not persisted yet and can only be matched by reference.
                this._privateViewGroups.Remove(viewGroupToRemove);
            }
        }

        /// <summary>
        /// Remove the specified view group from the public view group collection.
        /// </summary>
        /// <param name="viewGroupToRemove">The view group to remove.</param>
        internal void RemovePublicViewGroup(NavigationBarDialogViewGroupViewModel viewGroupToRemove)
        {
            if (viewGroupToRemove == null)
            {
                return;
            }

            // Same matching rule as for private groups: entity id ignoring version when an id is
            // present, otherwise by reference.
            if (viewGroupToRemove.EntityId != null)
            {
                // Try to remove the view group with an equal entity id.
                var viewGroup = this.PublicViewGroups.FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(viewGroupToRemove.EntityId));

                if (viewGroup != null)
                {
                    this._publicViewGroups.Remove(viewGroup);
                }
            }
            else
            {
                this._publicViewGroups.Remove(viewGroupToRemove);
            }
        }

        /// <summary>
        /// Create an item in the public view groups collection.
        /// </summary>
        /// <param name="localInitialization">Indicates if this item should be initialized
        /// locally.</param>
        /// <returns>The new item.</returns>
        public NavigationBarDialogViewGroupViewModel CreateItemInPublicViewGroups(bool localInitialization = true)
        {
            NavigationBarDialogViewGroupViewModel publicViewGroup;

            // Local initialization gives the new group this model's EntityId as owner. Otherwise
            // the view model service creates it with index 0 and no conversation data.
            if (localInitialization)
            {
                publicViewGroup = new NavigationBarDialogViewGroupViewModel();
                publicViewGroup.InitNew(this.EntityId, this);
            }
            else
            {
                publicViewGroup = ViewModelService.InitViewModel<NavigationBarDialogViewGroupViewModel>(this, 0, null);
            }

            // New groups take the current admin flag, matching the stamping done in
            // CopyFromViewData.
            publicViewGroup.IsAdmin = this.IsAdmin;

            this._publicViewGroups.Add(this, publicViewGroup);

            return publicViewGroup;
        }

        /// <summary>
        /// Create an item in the private view groups collection.
        /// </summary>
        /// <param name="localInitialization">Indicates if this item should be initialized
        /// locally.</param>
        /// <returns>The new item.</returns>
        public NavigationBarDialogViewGroupViewModel CreateItemInPrivateViewGroups(bool localInitialization = true)
        {
            // If private view groups are disabled then do not create private view
            // groups.
            if (!this.ArePrivateViewGroupsEnabled)
            {
                return null;
            }

            NavigationBarDialogViewGroupViewModel privateViewGroup;

            if (localInitialization)
            {
                privateViewGroup = new NavigationBarDialogViewGroupViewModel();
                // Private groups are owned by the project user, while public groups are owned by
                // this model's entity.
                privateViewGroup.InitNew(this.ProjectUserId, this);
            }
            else
            {
                privateViewGroup = ViewModelService.InitViewModel<NavigationBarDialogViewGroupViewModel>(this, 0, null);
            }

            privateViewGroup.IsAdmin = this.IsAdmin;

            this._privateViewGroups.Add(this, privateViewGroup);

            return privateViewGroup;
        }

        /// <summary>
        /// Add the specified view group to the public view groups collection.
        /// </summary>
        /// <param name="viewGroup">The view group to add.</param>
        internal void AddPublicViewGroup(NavigationBarDialogViewGroupViewModel viewGroup)
        {
            if (viewGroup == null)
            {
                return;
            }

            // The group is added first and then its owner is switched to this entity.
            this._publicViewGroups.Add(this, viewGroup);
            viewGroup.SetOwnerId(this.EntityId);
        }

        /// <summary>
        /// Add the specified view group to the private view groups collection.
        /// </summary>
        /// <param name="viewGroup">The view group to add.</param>
        internal void AddPrivateViewGroup(NavigationBarDialogViewGroupViewModel viewGroup)
        {
            // Without a project user there is no owner for a private group, so the call does
            // nothing.
            if (viewGroup == null || this.ProjectUserId == null)
            {
                return;
            }

            this._privateViewGroups.Add(this, viewGroup);
            viewGroup.SetOwnerId(this.ProjectUserId);
        }

        /// <summary>
        /// Set the specified view group to be selected and pre-expanded.
        /// </summary>
        /// <param name="viewGroup">The view group to select and pre-expand.</param>
        /// <remarks>The pre-expanding ensures that all parts of this view group that shall be visible
        /// and selected are visible and selected if this view group becomes the selected view
        /// group.</remarks>
        internal void SetPreExpandedViewGroup(ViewModel viewGroup)
        {
            // A null argument is ignored.
            if (viewGroup == null)
            {
                return;
            }

            // In the first step try to find the view group without searching recursively.
            var viewGroupToPreExpand = this.PublicViewGroups.FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(viewGroup.EntityId)) as NavigationBarDialogViewGroupViewModel ??
                                       this.PrivateViewGroups.FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(viewGroup.EntityId)) as NavigationBarDialogViewGroupViewModel;

            if (viewGroupToPreExpand != null)
            {
                // A top-level hit needs no parent expansion.
                viewGroupToPreExpand.IsExpanded = true;
                viewGroupToPreExpand.IsSelected = true;
                return; // Early out.
            }

            // Only view groups are searched recursively. Any other item type that was not found at
            // the top level is left unselected.
            if (!(viewGroup is ViewGroupViewModel))
            {
                return; // Early out.
            }

            // In the second step search recursively.
            try
            {
                // Public viewgroup can be selected.
                viewGroupToPreExpand = this.PublicViewGroups.Cast<NavigationBarDialogViewGroupViewModel>()
                                                            .WithChildren(vg => vg.ChildViewGroups)
                                                            .FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(viewGroup.EntityId)) ??
                                       this.PrivateViewGroups.Cast<NavigationBarDialogViewGroupViewModel>()
                                                             .WithChildren(vg => vg.ChildViewGroups)
                                                             .FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(viewGroup.EntityId));
            }
            catch
            {
                // A view group without EntityId may exist.
                // Return because the item is not found.
                return;
            }

            // Nothing is changed when the group is not found at any depth.
            if (viewGroupToPreExpand == null)
            {
                return;
            }

            // Pre-expand all parents.
            var parentViewGroup = viewGroupToPreExpand.ParentViewModel as NavigationBarDialogViewGroupViewModel;
            // The parent chain is walked to the root, and every ancestor is expanded and selected
            // too, so the nested group becomes reachable in the tree. The walk stops at the first
            // parent that is not a navigation bar view group.
            while (parentViewGroup != null)
            {
                parentViewGroup.IsExpanded = true;
                parentViewGroup.IsSelected = true;

                parentViewGroup = parentViewGroup.ParentViewModel as NavigationBarDialogViewGroupViewModel;
            }

            // Select and expand the final view group.
            viewGroupToPreExpand.IsExpanded = true;
            viewGroupToPreExpand.IsSelected = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether private view groups are enabled.
        /// </summary>
        public bool ArePrivateViewGroupsEnabled
        {
            get { return this._arePrivateViewGroupsEnabled; }
            set
            {
                if (this._arePrivateViewGroupsEnabled != value)
                {
                    this._arePrivateViewGroupsEnabled = value;
                    Validate();
                    this.FirePropertyChanged("ArePrivateViewGroupsEnabled");
                }
            }
        }

        /// <summary>
        /// Invalidates the has project user flag.
        /// </summary>
        private void ValidateHasProjectUser()
        {
            // Always clears the error. This method is not part of Validate.
            string validationError = null;

            SetValidationError("HasProjectUser", validationError);
        }

        /// <summary>
        /// Invalidates the flag that indicates whether private view groups are enabled.
        /// </summary>
        private void ValidateArePrivateViewGroupsEnabled()
        {
            string validationError = null;

            SetValidationError("ArePrivateViewGroupsEnabled", validationError);
        }

        /// <summary>
        /// Gets or sets the project user id.
        /// </summary>
        public EntityId ProjectUserId
        {
            get
            {
                return this._projectUserId;
            }

            set
            {
                // The value is stored and Validate runs on every assignment. The change
                // notification, however, fires only when the id differs ignoring version, so a
                // version-only change is silent. Assigning null over null raises nothing.
                var oldValue = this._projectUserId;
                this._projectUserId = value;
                Validate();

                if ((oldValue == null && this._projectUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._projectUserId)))
                {
                    this.FirePropertyChanged("ProjectUserId");
                }
            }
        }

        /// <summary>
        /// Invalidates the Project User Id.
        /// </summary>
        private void ValidateProjectUserId()
        {
            string validationError = null;

            SetValidationError("ProjectUserId", validationError);
        }

        /// <summary>
        /// Gets or sets the time stamp of the query.
        /// </summary>
        /// <value>
        /// The time stamp of the query.
        /// </value>
        public DateTime QueryTimeStamp
        {
            get { return this._queryTimeStamp; }
            set
            {
                // DateTime comparison is by value, so a new timestamp with the same ticks does not
                // raise a change.
                if (this._queryTimeStamp != value)
                {
                    this._queryTimeStamp = value;
                    Validate();
                    this.FirePropertyChanged("QueryTimeStamp");
                }
            }
        }

        /// <summary>
        /// Invalidates the view data time stamp.
        /// </summary>
        private void ValidateQueryTimeStamp()
        {
            string validationError = null;

            this.SetValidationError("QueryTimeStamp", validationError);
        }

        /// <summary>
        /// Invalidates the private view groups.
        /// </summary>
        private void ValidatePrivateViewGroups()
        {
            string validationError = null;

            SetValidationError("PrivateViewGroups", validationError);
        }

        /// <summary>
        /// Invalidates the public view groups.
        /// </summary>
        private void ValidatePublicViewGroups()
        {
            string validationError = null;

            SetValidationError("PublicViewGroups", validationError);
        }

        /// <summary>
        /// Gets or sets the flag that determines if the model is being the session of the
        /// project read only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return this._isReadOnly;
            }

            set
            {
                // Unlike the other setters, this one does not call Validate before raising the
                // change.
                if (this._isReadOnly != value)
                {
                    this._isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        /// <summary>
        /// Invalidates the is read only flag.
        /// </summary>
        private void ValidateIsReadOnly()
        {
            string validationError = null;

            SetValidationError("IsReadOnly", validationError);
        }

        /// <summary>
        /// Check if the user can create a private view group.
        /// </summary>
        /// <returns></returns>
        internal bool CanCreateViewGroup()
        {
            // Administrators may always create view groups. Other users need the workspace menu to
            // be present and to grant creation for the "ViewGroup" stereotype. Without a menu the
            // answer is false.
            if (this.IsAdmin)
            {
                return true;
            }

            return ApplicationService.WorkspaceMenu != null &&
                   ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType("ViewGroup");
        }

        /// <summary>
        /// Gets or sets the queried private view groups entity IDs.
        /// </summary>
        /// <remarks>This is a copy of the the project user's user data property
        /// "FavoriteToolbarQueriedPrivateViewGroupEntityIds".</remarks>
        public List<EntityId> QueriedPrivateViewGroupsIds
        {
            get
            {
                return this._queriedPrivateViewGroupsIds;
            }

            set
            {
                // The comparison is by list reference. Changing the contents of the same list in
                // place raises no change and runs no validation.
                if (this._queriedPrivateViewGroupsIds != value)
                {
                    this._queriedPrivateViewGroupsIds = value;
                    Validate();
                    this.FirePropertyChanged("QueriedPrivateViewGroupsIds");
                }
            }
        }

        /// <summary>
        /// Gets or sets the queried public view groups entity IDs.
        /// </summary>
        /// <remarks>This is a copy of the the project user's user data property
        /// "FavoriteToolbarQueriedPublicViewGroupEntityIds".</remarks>
        public List<EntityId> QueriedPublicViewGroupsIds
        {
            get
            {
                return this._queriedPublicViewGroupsIds;
            }

            set
            {
                // The comparison is by list reference, as for the private ids.
                if (this._queriedPublicViewGroupsIds != value)
                {
                    this._queriedPublicViewGroupsIds = value;
                    Validate();
                    this.FirePropertyChanged("QueriedPublicViewGroupsIds");
                }
            }
        }

        /// <summary>
        /// Invalidates the private view groups entity IDs.
        /// </summary>
        private void ValidateQueriedPrivateViewGroupsIds()
        {
            string validationError = null;

            this.SetValidationError("QueriedPrivateViewGroupsIds", validationError);
        }

        /// <summary>
        /// Invalidates the public view groups entity IDs.
        /// </summary>
        private void ValidateQueriedPublicViewGroupsIds()
        {
            string validationError = null;

            this.SetValidationError("QueriedPublicViewGroupsIds", validationError);
        }

        /// <summary>
        /// Invalidates the show navigationbar when opening project.
        /// </summary>
        private void ValidateShowNavigationBarWhenOpeningProject()
        {
            string validationError = null;

            SetValidationError("ShowNavigationBarWhenOpeningProject", validationError);
        }

        /// <summary>
        /// Gets or sets the show navigationbar when opening project.
        /// </summary>
        /// <value>
        /// The show navigationbar when opening project.
        /// </value>
        public bool ShowNavigationBarWhenOpeningProject
        {
            get
            {
                return this._showNavigationBarWhenOpeningProject;
            }

            set
            {
                if (this._showNavigationBarWhenOpeningProject != value)
                {
                    this._showNavigationBarWhenOpeningProject = value;
                    Validate();
                    this.FirePropertyChanged("ShowNavigationBarWhenOpeningProject");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the layout settings are not loaded when opening a project.
        /// </summary>
        /// <value>
        /// <c>true</c> if the layout settings are not loaded when opening a project; otherwise, <c>false</c>.
        /// </value>
        public bool DontLoadLayoutSettingsWhenOpeningProject
        {
            get
            {
                return this._dontLoadLayoutSettingsWhenOpeningProject;
            }

            set
            {
                if (this._dontLoadLayoutSettingsWhenOpeningProject != value)
                {
                    this._dontLoadLayoutSettingsWhenOpeningProject = value;
                    Validate();
                    this.FirePropertyChanged("DontLoadLayoutSettingsWhenOpeningProject");
                }
            }
        }

        /// <summary>
        /// Invalidates the Property.
        /// </summary>
        private void ValidateDontLoadLayoutSettingsWhenOpeningProject()
        {
            string validationError = null;

            SetValidationError("DontLoadLayoutSettingsWhenOpeningProject", validationError);
        }

        /// <summary>
        /// Flag that determines whether manual refreshment will be
        /// disabled, even if other properties are set
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is manual refreshment disabled; otherwise, <c>false</c>.
        /// </value>
        public override bool IsManualRefreshDisabled
        {
            get
            {
                // Always true, regardless of any other state of this model.
                return true;
            }
        }

        /// <summary>
        /// Move the specified view group to the public view group collection.
        /// </summary>
        /// <param name="viewGroup">The view group to move.</param>
        public void SetPublicViewGroup(NavigationBarDialogViewGroupViewModel viewGroup)
        {
            // The group is removed before it is added. If the add step returns early for a null
            // argument, the group is left in neither collection. Each add also reassigns the
            // group's owner to match its target collection.
            this.RemovePrivateViewGroup(viewGroup);
            this.AddPublicViewGroup(viewGroup);
        }

        /// <summary>
        /// Move the specified view group to the private view group collection.
        /// </summary>
        /// <param name="viewGroup">The view group to move.</param>
        public void SetPrivateViewGroup(NavigationBarDialogViewGroupViewModel viewGroup)
        {
            // The group is removed from the public list first. AddPrivateViewGroup returns early
            // when ProjectUserId is null, and in that case the group ends up in neither
            // collection.
            this.RemovePublicViewGroup(viewGroup);
            this.AddPrivateViewGroup(viewGroup);
        }
    }
}
