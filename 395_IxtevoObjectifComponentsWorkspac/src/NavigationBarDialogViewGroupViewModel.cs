/*
 * Exposes one navigation-bar dialog view group to the UI as a view model. It holds a name, a
 * position, several flags and seven child collections: reference, project-group, command, pattern,
 * link and separator items, plus nested groups of the same type. State arrives through
 * CopyFromViewData and leaves through CopyToViewData, both working on
 * NavigationBarDialogViewGroupViewData. Children are attached by AddChild, by the CreateItemIn*
 * factories or by the Add* helpers. Most setters call Validate, which reruns every per-property
 * validator. IsPrivate is pushed down into nested groups, and SubElements merges six of the child
 * collections into one observable list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    /// <summary>
    /// The attribute names NavigationBarDialogViewGroupViewData, the same type that
    /// CopyFromViewData and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(NavigationBarDialogViewGroupViewData))]
    public class NavigationBarDialogViewGroupViewModel : ValidatingViewModel
    {
        private string _name;
        private long _position;
        private ObservableCompositeList _subElements;

        /// <summary>
        /// Defaults to sorting by name. Neither copy method reads or writes this value, so it stays
        /// local to this view model.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                // The equality check stops PropertyChanged from firing on a no-op assignment.
                // Unlike Name or Position, this setter does not call Validate.
                if (_subElementsSortCriteria == value) return;
                _subElementsSortCriteria = value;
                FirePropertyChanged("SubElementsSortCriteria");
            }
        }

        /// <summary>
        /// Reads the public read-only wrapper properties, so it must run after the constructor has
        /// assigned them; run earlier, it would add null lists. The merged order is reference,
        /// command, link, pattern, separator, then nested groups. ProjectGroups is left out, and
        /// the order differs from GetChildren.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(ChildViewGroupReferenceItems);
            _subElements.AddList(ChildViewGroupCommandItems);
            _subElements.AddList(ChildViewGroupLinkItems);
            _subElements.AddList(ChildViewGroupPatternItems);
            _subElements.AddList(ChildViewGroupSeparatorItems);
            _subElements.AddList(ChildViewGroups);
        }

        /// <summary>
        /// Returns the single composite list built once in the constructor. Because it wraps the
        /// live collections, adds and removes on them show up here.
        /// </summary>
        public ObservableCompositeList SubElements => _subElements;

        public string Name
        {
            get { return _name; }
            set
            {
                // Validate runs before the change notification, so listeners that react to "Name"
                // already see the recalculated validation errors.
                if (_name == value) return;
                var oldValue = _name;
                _name = value;
                Validate();
                FirePropertyChanged("Name");
            }
        }

        public long Position
        {
            get { return _position; }
            set
            {
                // Same pattern as Name: skip when unchanged, store, revalidate, then notify.
                if (_position == value) return;
                var oldValue = _position;
                _position = value;
                Validate();
                FirePropertyChanged("Position");
            }
        }

        /// <summary>
        /// Every validator runs, not just the one for the changed property, so one setter call
        /// refreshes the errors of all listed properties. IsExpanded, SubElementsSortCriteria and
        /// ArePublicGroupCommandsDisabled have validators here, but their setters never call
        /// Validate.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidatePosition();
            ValidateIsPrivate();
            ValidateChildViewGroupReferenceItems();
            ValidateSubElementsSortCriteria();
            ValidateElementPositionId();
            ValidateProjectGroups();
            ValidateIsAdmin();
            ValidateIsHidden();
            ValidateIsExpanded();
            ValidateProjectGroupsChanged();
            ValidateChildViewGroupCommandItems();
            ValidateChildViewGroupPatternItems();
            ValidateChildViewGroupLinkItems();
            ValidateArePublicGroupCommandsDisabled();
            ValidateChildViewGroupSeparatorItems();
            ValidateChildViewGroups();
        }

        /// <summary>
        /// Passing a null error to SetValidationError records no error for the property. Every
        /// Validate* method in this class follows this form.
        /// </summary>
        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        private void ValidatePosition()
        {
            string validationError = null;
            SetValidationError("Position", validationError);
        }

        /// <summary>
        /// Builds on the base list and appends all seven collections, including ProjectGroups,
        /// which SubElements leaves out. The order is reference, project groups, command, pattern,
        /// link, separator, nested groups.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_childViewGroupReferenceItems.Cast<ViewModel>());
            children.AddRange(_projectGroups.Cast<ViewModel>());
            children.AddRange(_childViewGroupCommandItems.Cast<ViewModel>());
            children.AddRange(_childViewGroupPatternItems.Cast<ViewModel>());
            children.AddRange(_childViewGroupLinkItems.Cast<ViewModel>());
            children.AddRange(_childViewGroupSeparatorItems.Cast<ViewModel>());
            children.AddRange(_childViewGroups.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Picks the target collection from the property name string. If the name matches but the
        /// view model has a different type, the cast throws InvalidCastException. Unknown names go
        /// to the base implementation.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ChildViewGroupReferenceItems") _childViewGroupReferenceItems.Add((ViewGroupReferenceItemViewModel)childViewModel);
            else if (propertyName == "ProjectGroups") _projectGroups.Add((ViewGroupProjectGroupViewModel)childViewModel);
            else if (propertyName == "ChildViewGroupCommandItems") _childViewGroupCommandItems.Add((ViewGroupCommandItemViewModel)childViewModel);
            else if (propertyName == "ChildViewGroupPatternItems") _childViewGroupPatternItems.Add((ViewGroupPatternItemViewModel)childViewModel);
            else if (propertyName == "ChildViewGroupLinkItems") _childViewGroupLinkItems.Add((ViewGroupLinkItemViewModel)childViewModel);
            else if (propertyName == "ChildViewGroupSeparatorItems") _childViewGroupSeparatorItems.Add((ViewGroupSeparatorItemViewModel)childViewModel);
            else if (propertyName == "ChildViewGroups") _childViewGroups.Add((NavigationBarDialogViewGroupViewModel)childViewModel);
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs for every branch, including the base fallback, so each child added this way
            // gets this group as its parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (NavigationBarDialogViewGroupViewData)viewData;
            IsPrivate = data.IsPrivate;
            Name = data.Name;
            Position = data.Position;
            ElementPositionId = data.ElementPositionId;
            IsHidden = data.IsHidden;
            ProjectGroupsChanged = data.ProjectGroupsChanged;
            _childViewGroupReferenceItems.CopyFromViewDataCollection(this, data.ChildViewGroupReferenceItems);
            _projectGroups.CopyFromViewDataCollection(this, data.ProjectGroups);
            _childViewGroupCommandItems.CopyFromViewDataCollection(this, data.ChildViewGroupCommandItems);
            _childViewGroupPatternItems.CopyFromViewDataCollection(this, data.ChildViewGroupPatternItems);
            _childViewGroupLinkItems.CopyFromViewDataCollection(this, data.ChildViewGroupLinkItems);
            _childViewGroupSeparatorItems.CopyFromViewDataCollection(this, data.ChildViewGroupSeparatorItems);
            _childViewGroups.CopyFromViewDataCollection(this, data.ChildViewGroups);
        }
        
        /// <summary>
        /// Mirrors CopyFromViewData. Each child collection in the data is replaced by a fresh
        /// collection built from the children's own view data, rather than merged into the existing
        /// one.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (NavigationBarDialogViewGroupViewData)viewData;
            data.Name = Name;
            data.Position = Position;
            data.ElementPositionId = ElementPositionId;
            data.ChildViewGroupReferenceItems = _childViewGroupReferenceItems.GetViewDataCollection<ViewGroupReferenceItemViewData>();
            data.ProjectGroups = _projectGroups.GetViewDataCollection<ViewGroupProjectGroupViewData>();
            data.ChildViewGroupCommandItems = _childViewGroupCommandItems.GetViewDataCollection<ViewGroupCommandItemViewData>();
            data.ChildViewGroupPatternItems = _childViewGroupPatternItems.GetViewDataCollection<ViewGroupPatternItemViewData>();
            data.ChildViewGroupLinkItems = _childViewGroupLinkItems.GetViewDataCollection<ViewGroupLinkItemViewData>();
            data.ChildViewGroupSeparatorItems = _childViewGroupSeparatorItems.GetViewDataCollection<ViewGroupSeparatorItemViewData>();
            data.ChildViewGroups = _childViewGroups.GetViewDataCollection<NavigationBarDialogViewGroupViewData>();
            data.ProjectGroupsChanged = ProjectGroupsChanged;
            data.IsPrivate = IsPrivate;
            data.IsHidden = IsHidden;
        }

        /// <summary>
        /// Yields zero, one or two ids and skips nulls. For example, a group that has an EntityId
        /// but no ElementPositionId yields only the EntityId.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
            if (ElementPositionId != null) yield return ElementPositionId;
        }

        private bool _isPrivate;

        public bool IsPrivate
        {
            get { return _isPrivate; }
            set
            {
                if (_isPrivate == value) return;
                var oldValue = _isPrivate;
                _isPrivate = value;
                // Visits the direct child groups and, through the ChildViewGroups selector, the
                // groups nested below them. Each child's setter also propagates to its own
                // children, so a deep group can be assigned more than once. The equality check at
                // the top of the setter makes the repeats return at once.
                foreach (var childGroup in _childViewGroups.WithChildren(vg => vg.ChildViewGroups))
                {
                    childGroup.IsPrivate = IsPrivate;
                }
                // Validation and notification happen only after the child groups already hold the
                // new value.
                Validate();
                FirePropertyChanged("IsPrivate");
            }
        }

        private void ValidateIsPrivate()
        {
            string validationError = null;
            SetValidationError("IsPrivate", validationError);
        }

        public ReadOnlyObservableCollection<ViewGroupReferenceItemViewModel> ChildViewGroupReferenceItems { get; private set; }

        /// <summary>
        /// With localInitialization true, the item is built here and seeded with this group's
        /// EntityId and this as parent via InitNew. With false, ViewModelService.InitViewModel
        /// creates it with arguments (this, 0, null). Either way it is added through the
        /// two-argument Add. Only this factory defaults the flag to true; the others require it.
        /// </summary>
        public ViewGroupReferenceItemViewModel CreateItemInChildViewGroupReferenceItems(bool localInitialization = true)
        {
            ViewGroupReferenceItemViewModel newItem;
            if (localInitialization)
            {   
                newItem = new ViewGroupReferenceItemViewModel();
                newItem.InitNew(EntityId, this);
			}
            else
            {
                newItem = ViewModelService.InitViewModel<ViewGroupReferenceItemViewModel>(this, 0, null);
            }
        

            _childViewGroupReferenceItems.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Removes the item from the backing collection, which the read-only wrapper and
        /// SubElements both reflect.
        /// </summary>
        public void RemoveItemFromChildViewGroupReferenceItems(ViewGroupReferenceItemViewModel item)
        {
            _childViewGroupReferenceItems.Remove(item);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;
            SetValidationError("SubElementsSortCriteria", validationError);
        }

        private EntityId _elementPositionId;

        public EntityId ElementPositionId
        {
            get { return _elementPositionId; }
            set
            {
                // Unlike the other setters, this one has no early return: the value is always
                // stored and Validate always runs. The event fires when the value goes from null
                // to non-null, or when a non-null old value differs from the new one. For example,
                // the same id with only a different version is stored but raises no event, because
                // EqualsIgnoreVersion is used.
                var oldValue = _elementPositionId;
                _elementPositionId = value;
                Validate();
                if ((oldValue == null && _elementPositionId != null) ||
                    (oldValue != null && ! oldValue.EqualsIgnoreVersion(_elementPositionId)))
                {
                    FirePropertyChanged("ElementPositionId");
                }
            }
        }

        /// <summary>
        /// These fields are readonly because the ReadOnlyObservableCollection wrappers and the
        /// SubElements composite keep references to these exact instances. Replacing a field would
        /// leave them showing the old collection.
        /// </summary>
        private readonly ViewModelCollection<ViewGroupReferenceItemViewModel> _childViewGroupReferenceItems = new ViewModelCollection<ViewGroupReferenceItemViewModel>();
        private readonly ViewModelCollection<ViewGroupProjectGroupViewModel> _projectGroups = new ViewModelCollection<ViewGroupProjectGroupViewModel>();
        private readonly ViewModelCollection<ViewGroupCommandItemViewModel> _childViewGroupCommandItems = new ViewModelCollection<ViewGroupCommandItemViewModel>();
        private readonly ViewModelCollection<ViewGroupPatternItemViewModel> _childViewGroupPatternItems = new ViewModelCollection<ViewGroupPatternItemViewModel>();
        private readonly ViewModelCollection<ViewGroupLinkItemViewModel> _childViewGroupLinkItems = new ViewModelCollection<ViewGroupLinkItemViewModel>();
        private readonly ViewModelCollection<ViewGroupSeparatorItemViewModel> _childViewGroupSeparatorItems = new ViewModelCollection<ViewGroupSeparatorItemViewModel>();
        private readonly ViewModelCollection<NavigationBarDialogViewGroupViewModel> _childViewGroups = new ViewModelCollection<NavigationBarDialogViewGroupViewModel>();

        /// <summary>
        /// The order matters here. The backing collections exist from field initializers, the
        /// wrappers are built on them next, and only then can InitSubElements read the wrappers.
        /// </summary>
        public NavigationBarDialogViewGroupViewModel()
        {
            ChildViewGroupReferenceItems = new ReadOnlyObservableCollection<ViewGroupReferenceItemViewModel>(_childViewGroupReferenceItems);
            ProjectGroups = new ReadOnlyObservableCollection<ViewGroupProjectGroupViewModel>(_projectGroups);
            ChildViewGroupCommandItems = new ReadOnlyObservableCollection<ViewGroupCommandItemViewModel>(_childViewGroupCommandItems);
            ChildViewGroupPatternItems = new ReadOnlyObservableCollection<ViewGroupPatternItemViewModel>(_childViewGroupPatternItems);
            ChildViewGroupLinkItems = new ReadOnlyObservableCollection<ViewGroupLinkItemViewModel>(_childViewGroupLinkItems);
            ChildViewGroupSeparatorItems = new ReadOnlyObservableCollection<ViewGroupSeparatorItemViewModel>(_childViewGroupSeparatorItems);
            ChildViewGroups = new ReadOnlyObservableCollection<NavigationBarDialogViewGroupViewModel>(_childViewGroups);
            InitSubElements();
            // Six collections are observed. ProjectGroups is not passed to ObserveChildren.
            ObserveChildren(_childViewGroupReferenceItems);
            ObserveChildren(_childViewGroupCommandItems);
            ObserveChildren(_childViewGroupPatternItems);
            ObserveChildren(_childViewGroupLinkItems);
            ObserveChildren(_childViewGroupSeparatorItems);
            ObserveChildren(_childViewGroups);
        }

        private void ValidateElementPositionId()
        {
            string validationError = null;
            SetValidationError("ElementPositionId", validationError);
        }

        public ReadOnlyObservableCollection<ViewGroupProjectGroupViewModel> ProjectGroups { get; private set; }

        /// <summary>
        /// Same two creation paths as CreateItemInChildViewGroupReferenceItems, but the caller must
        /// always choose localInitialization.
        /// </summary>
        public ViewGroupProjectGroupViewModel CreateItemInProjectGroups(bool localInitialization)
        {
            ViewGroupProjectGroupViewModel newItem;
            if (localInitialization)
            {   
                newItem = new ViewGroupProjectGroupViewModel();
                newItem.InitNew(EntityId, this);
			}
            else
            {
                newItem = ViewModelService.InitViewModel<ViewGroupProjectGroupViewModel>(this, 0, null);
            }
        

            _projectGroups.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromProjectGroups(ViewGroupProjectGroupViewModel item)
        {
            _projectGroups.Remove(item);
        }

        /// <summary>
        /// The flag is set first, and its setter validates and notifies; then the list is cleared
        /// and refilled through the one-argument Add. An empty sequence leaves the list empty with
        /// the flag still true. CopyToViewData writes the flag out with the groups.
        /// </summary>
        public void SetProjectGroups(IEnumerable<ViewGroupProjectGroupViewModel> projectGroups)
        {
            ProjectGroupsChanged = true;
            _projectGroups.Clear();
            foreach (var projectGroup in projectGroups)
            {
                _projectGroups.Add(projectGroup);
            }
        }

        /// <summary>
        /// A plain auto-property with no change notification. It is never filled from view data,
        /// yet it grants full rights in CanCreateMember, CanEditGroup and CanDeleteGroup.
        /// </summary>
        public bool IsAdmin { get; set; }

        /// <summary>
        /// A null argument is ignored, so the current OwnerEntityId stays in place.
        /// </summary>
        public void SetOwnerId(EntityId ownerEntityId)
        {
            if (ownerEntityId != null) OwnerEntityId = ownerEntityId;
        }

        private void ValidateIsAdmin()
        {
            string validationError = null;
            SetValidationError("IsAdmin", validationError);
        }

        private bool _isHidden;

        /// <summary>
        /// Follows the same pattern as Name; the value round-trips through both copy methods.
        /// </summary>
        public bool IsHidden
        {
            get { return _isHidden; }
            set
            {
                if (_isHidden == value) return;
                var oldValue = _isHidden;
                _isHidden = value;
                Validate();
                FirePropertyChanged("IsHidden");
            }
        }

        private void ValidateIsHidden()
        {
            string validationError = null;
            SetValidationError("IsHidden", validationError);
        }

        private bool _isExpanded;

        /// <summary>
        /// This setter does not call Validate, and the value is not part of the view data, so
        /// expansion state stays in the view model only.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded == value) return;
                _isExpanded = value;
                FirePropertyChanged("IsExpanded");
            }
        }

        private void ValidateIsExpanded()
        {
            string validationError = null;
            SetValidationError("IsExpanded", validationError);
        }

        private void ValidateChildViewGroupReferenceItems()
        {
            string validationError = null;
            SetValidationError("ChildViewGroupReferenceItems", validationError);
        }

        private void ValidateProjectGroups()
        {
            string validationError = null;
            SetValidationError("ProjectGroups", validationError);
        }

        private bool _projectGroupsChanged;

        /// <summary>
        /// Set to true by SetProjectGroups; it is also loaded from and written back to view data.
        /// </summary>
        public bool ProjectGroupsChanged
        {
            get { return _projectGroupsChanged; }
            set
            {
                if (_projectGroupsChanged == value) return;
                var oldValue = _projectGroupsChanged;
                _projectGroupsChanged = value;
                Validate();
                FirePropertyChanged("ProjectGroupsChanged");
            }
        }

        private void ValidateProjectGroupsChanged()
        {
            string validationError = null;
            SetValidationError("ProjectGroupsChanged", validationError);
        }

        public ReadOnlyObservableCollection<ViewGroupCommandItemViewModel> ChildViewGroupCommandItems { get; private set; }

        public ViewGroupCommandItemViewModel CreateItemInChildViewGroupCommandItems(bool localInitialization)
        {
            ViewGroupCommandItemViewModel newItem;
            if (localInitialization)
            {   
                newItem = new ViewGroupCommandItemViewModel();
                newItem.InitNew(EntityId, this);
			}
            else
            {
                newItem = ViewModelService.InitViewModel<ViewGroupCommandItemViewModel>(this, 0, null);
            }
        

            _childViewGroupCommandItems.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromChildViewGroupCommandItems(ViewGroupCommandItemViewModel item)
        {
            _childViewGroupCommandItems.Remove(item);
        }

        private void ValidateChildViewGroupCommandItems()
        {
            string validationError = null;
            SetValidationError("ChildViewGroupCommandItems", validationError);
        }

        /// <summary>
        /// Uses the one-argument Add, unlike the two-argument Add(this, item) used by the
        /// CreateItemIn* factories.
        /// </summary>
        public void AddViewGroupCommandItem(ViewGroupCommandItemViewModel viewGroupCommandItemViewModel)
        {
            _childViewGroupCommandItems.Add(viewGroupCommandItemViewModel);
        }

        /// <summary>
        /// Adds to the link collection with the one-argument Add, in the same way as
        /// AddViewGroupCommandItem.
        /// </summary>
        public void AddViewGroupLinkItem(ViewGroupLinkItemViewModel viewGroupLinkItemViewModel)
        {
            _childViewGroupLinkItems.Add(viewGroupLinkItemViewModel);
        }

        public ReadOnlyObservableCollection<ViewGroupPatternItemViewModel> ChildViewGroupPatternItems { get; private set; }

        /// <summary>
        /// Same creation paths as the other factories: built locally with InitNew, or obtained from
        /// ViewModelService.InitViewModel, then added with Add(this, newItem).
        /// </summary>
        public ViewGroupPatternItemViewModel CreateItemInChildViewGroupPatternItems(bool localInitialization)
        {
            ViewGroupPatternItemViewModel newItem;
            if (localInitialization)
            {   
                newItem = new ViewGroupPatternItemViewModel();
                newItem.InitNew(EntityId, this);
			}
            else
            {
                newItem = ViewModelService.InitViewModel<ViewGroupPatternItemViewModel>(this, 0, null);
            }
        

            _childViewGroupPatternItems.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromChildViewGroupPatternItems(ViewGroupPatternItemViewModel item)
        {
            _childViewGroupPatternItems.Remove(item);
        }

        private void ValidateChildViewGroupPatternItems()
        {
            string validationError = null;
            SetValidationError("ChildViewGroupPatternItems", validationError);
        }

        public void AddViewGroupPatternItem(ViewGroupPatternItemViewModel viewGroupPatternItemViewModel)
        {
            _childViewGroupPatternItems.Add(viewGroupPatternItemViewModel);
        }

        public ReadOnlyObservableCollection<ViewGroupLinkItemViewModel> ChildViewGroupLinkItems { get; private set; }

        /// <summary>
        /// Follows the same two creation paths as the other factories and adds the new link item
        /// with Add(this, newItem).
        /// </summary>
        public ViewGroupLinkItemViewModel CreateItemInChildViewGroupLinkItems(bool localInitialization)
        {
            ViewGroupLinkItemViewModel newItem;
            if (localInitialization)
            {   
                newItem = new ViewGroupLinkItemViewModel();
                newItem.InitNew(EntityId, this);
			}
            else
            {
                newItem = ViewModelService.InitViewModel<ViewGroupLinkItemViewModel>(this, 0, null);
            }
        

            _childViewGroupLinkItems.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromChildViewGroupLinkItems(ViewGroupLinkItemViewModel item)
        {
            _childViewGroupLinkItems.Remove(item);
        }

        private void ValidateChildViewGroupLinkItems()
        {
            string validationError = null;
            SetValidationError("ChildViewGroupLinkItems", validationError);
        }

        private bool _arePublicGroupCommandsDisabled;

        /// <summary>
        /// This setter does not call Validate. The property is also listed in
        /// AdditionalIgnoredPropertiesForSettingDirtyFlag below, and it is not part of the view
        /// data.
        /// </summary>
        public bool ArePublicGroupCommandsDisabled
        {
            get { return _arePublicGroupCommandsDisabled; }
            set
            {
                if (_arePublicGroupCommandsDisabled == value) return;
                _arePublicGroupCommandsDisabled = value;
                FirePropertyChanged("ArePublicGroupCommandsDisabled");
            }
        }

        /// <summary>
        /// Admins always pass. Otherwise the answer comes from the workspace menu's access check
        /// for the stereotype name. When ApplicationService.WorkspaceMenu is null, the result is
        /// false.
        /// </summary>
        public bool CanCreateMember(string stereoTypeName)
        {
            if (IsAdmin) return true;
            if (ApplicationService.WorkspaceMenu != null)
                if (ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfContextStereoType(stereoTypeName)) { return true; }
            return false;
        }

        /// <summary>
        /// Admin or write access wins outright; otherwise only private groups can be edited, and
        /// only when the caller allows it. Example: with no admin or write access, allow true and
        /// IsPrivate true give true; allow true and IsPrivate false give false.
        /// </summary>
        public bool CanEditGroup(bool allowEditOfPrivateGroups)
        {
            if (IsAdmin || HasWriteAccessKind)
                return true;

            return allowEditOfPrivateGroups && IsPrivate;
        }

        /// <summary>
        /// Uses the same rule as CanEditGroup, but checks HasDeleteAccessKind and the caller's
        /// delete flag.
        /// </summary>
        public bool CanDeleteGroup(bool allowDeleteOfPrivateGroups)
        {
            if (IsAdmin || HasDeleteAccessKind)
                return true;

            return allowDeleteOfPrivateGroups && IsPrivate;
        }


        /// <summary>
        /// Builds a new array on every read: this class's property name first, followed by the
        /// names supplied by the base class.
        /// </summary>
        protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag => new[] { "ArePublicGroupCommandsDisabled" }.Concat(base.AdditionalIgnoredPropertiesForSettingDirtyFlag).ToArray();

        private void ValidateArePublicGroupCommandsDisabled()
        {
            string validationError = null;
            SetValidationError("ArePublicGroupCommandsDisabled", validationError);
        }

        public ReadOnlyObservableCollection<ViewGroupSeparatorItemViewModel> ChildViewGroupSeparatorItems { get; private set; }

        /// <summary>
        /// Uses the same two creation paths as the other factories and adds the separator item with
        /// Add(this, newItem).
        /// </summary>
        public ViewGroupSeparatorItemViewModel CreateItemInChildViewGroupSeparatorItems(bool localInitialization)
        {
            ViewGroupSeparatorItemViewModel newItem;
            if (localInitialization)
            {   
                newItem = new ViewGroupSeparatorItemViewModel();
                newItem.InitNew(EntityId, this);
			}
            else
            {
                newItem = ViewModelService.InitViewModel<ViewGroupSeparatorItemViewModel>(this, 0, null);
            }
        

            _childViewGroupSeparatorItems.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Uses the one-argument Add; the CreateItemInChildViewGroupSeparatorItems factory uses
        /// Add(this, item) instead.
        /// </summary>
        public void AddViewGroupSeparatorItem(ViewGroupSeparatorItemViewModel viewGroupSeparatorItemViewModel)
        {
            _childViewGroupSeparatorItems.Add(viewGroupSeparatorItemViewModel);
        }

        public void RemoveItemFromChildViewGroupSeparatorItems(ViewGroupSeparatorItemViewModel item)
        {
            _childViewGroupSeparatorItems.Remove(item);
        }

        private void ValidateChildViewGroupSeparatorItems()
        {
            string validationError = null;
            SetValidationError("ChildViewGroupSeparatorItems", validationError);
        }

        public ReadOnlyObservableCollection<NavigationBarDialogViewGroupViewModel> ChildViewGroups { get; private set; }

        private void ValidateChildViewGroups()
        {
            string validationError = null;
            SetValidationError("ChildViewGroups", validationError);
        }

        /// <summary>
        /// Creates a nested group of this same type, through the same two paths as the other
        /// factories, and adds it with Add(this, newItem).
        /// </summary>
        public NavigationBarDialogViewGroupViewModel CreateItemInChildViewGroups(bool localInitialization)
        {
            NavigationBarDialogViewGroupViewModel newItem;
            if (localInitialization)
            {   
                newItem = new NavigationBarDialogViewGroupViewModel();
                newItem.InitNew(EntityId, this);
			}
            else
            {
                newItem = ViewModelService.InitViewModel<NavigationBarDialogViewGroupViewModel>(this, 0, null);
            }
        

            _childViewGroups.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Uses the one-argument Add. The added group appears in ChildViewGroups and SubElements
        /// and takes part in IsPrivate propagation.
        /// </summary>
        public void AddChildViewGroup(NavigationBarDialogViewGroupViewModel item)
        {
            _childViewGroups.Add(item);
        }

        /// <summary>
        /// After removal, the group no longer receives IsPrivate changes from this parent and is
        /// left out of CopyToViewData.
        /// </summary>
        public void RemoveItemFromChildViewGroups(NavigationBarDialogViewGroupViewModel item)
        {
            _childViewGroups.Remove(item);
        }
    }
}
