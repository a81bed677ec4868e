/*
 * Models one state group of a kanban board pane: its name, state names, position, target state,
 * work-in-progress limit, tile size, and filters on project users, project groups and the
 * logged-in user. CopyFromViewData loads the scalar values through their setters, which validate
 * and notify, and fills the two child collections with this object as their parent; CopyToViewData
 * writes the values and rebuilt collections back. The child collections are exposed read-only and
 * change only through the Create/Remove methods and AddChild. The vertical scroll offset is not
 * stored here but in a dictionary on a parent ElementKanbanBoardPaneModel, keyed by the
 * comma-joined state names.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// The attribute pairs this view model with ElementKanbanBoardPaneStateGroupViewData, the type
    /// both copy methods cast to.
    /// </summary>
    [ViewModel(typeof(ElementKanbanBoardPaneStateGroupViewData))]
    public class ElementKanbanBoardPaneStateGroupViewModel : ValidatingViewModel
    {
        #region Properties (Name) 

        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        #endregion

        #region Properties (StateNames) 

        /// <summary>
        /// StateNames also supplies the dictionary key for VerticalScrollPosition, so changing the
        /// names moves this group to a different scroll entry.
        /// </summary>
        private List<string> _stateNames;

        public List<string> StateNames
        {
            get
            {
                return _stateNames;
            }
            set
            {
                // List references are compared, so adding to or removing from the same list
                // instance raises no notification.
                if (_stateNames != value)
                {
                    List<string> oldValue = _stateNames;
                    _stateNames = value;
                    Validate();
                    FirePropertyChanged("StateNames");
                }
            }
        }

        /// <summary>
        /// Builds display text from the localized logged-in-user label (when that filter is on),
        /// the selected group names sorted, then all user names sorted, joined with ", ". Example:
        /// the flag is on, groups B and A are selected and the user is Z, so the text is
        /// "&lt;label&gt;, A, B, Z".
        /// </summary>
        public string ProjectUserAndGroupNamesSeperated
        {
            get
            {
                // Both backing collections are readonly fields initialized at declaration; when
                // either is null, the fallback is an empty string.
                if (_associatedProjectGroups != null && _associatedProjectUsers != null)
                {
                    List<string> filterParts = new List<string>();
                    var groupNames = _associatedProjectGroups
                        .Where(pg => pg.IsSelectedProjectGroup)
                        .Select(pg => pg.Name)
                        .OrderBy(s => s);
                    var userNames = _associatedProjectUsers
                        .Select(pu => pu.Name)
                        .OrderBy(s => s);
                    if (_hasLoggedInUserFilter)
                    {
                        filterParts.Add(LocalizationService.Localize("ElementKanbanBoard_ProjectUser_LoggedInUser"));
                    }
                    // Groups and users are sorted separately and then concatenated, so group "Zed"
                    // still comes before user "Amy".
                    filterParts.AddRange(groupNames.Concat(userNames).ToList());
                    return string.Join(", ", filterParts);
                }
                else
                {
                    return string.Empty;
                }

            }
        }

        /// <summary>
        /// Counts any group item whether or not IsSelectedProjectGroup is set, so an unselected
        /// group makes this true even though the display text omits it.
        /// </summary>
        public bool HasProjectUserOrGroupFilter
        {
            get
            {
                return _associatedProjectGroups.Any() || _associatedProjectUsers.Any() || _hasLoggedInUserFilter;
            }
        }

        #endregion

        #region Properties (Position) 

        private long _position;

        public long Position
        {
            get
            {
                return _position;
            }
            set
            {
                if (_position != value)
                {
                    long oldValue = _position;
                    _position = value;
                    Validate();
                    FirePropertyChanged("Position");
                }
            }
        }

        #endregion

        #region Properties (TargetStateId) 

        private EntityId _targetStateId;

        public EntityId TargetStateId
        {
            get
            {
                return _targetStateId;
            }
            set
            {
                // Unlike the other setters, this one validates on every assignment, even when the
                // same id is assigned again.
                EntityId oldValue = _targetStateId;
                _targetStateId = value;
                Validate();
                // The notification fires when a null id is first set, or when the new id differs
                // from the old one once versions are ignored; the same entity with only a new
                // version stays silent.
                if ((oldValue == null && _targetStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetStateId)))
                {
                    FirePropertyChanged("TargetStateId");
                }

            }
        }

        #endregion

        #region OtherProperties (AssociatedProjectUsers) 

        /// <summary>
        /// Mutable backing store for AssociatedProjectUsers; the public view is a read-only wrapper
        /// created in the constructor.
        /// </summary>
        private readonly ViewModelCollection<StateGroupAssociatedProjectUserModel> _associatedProjectUsers = new ViewModelCollection<StateGroupAssociatedProjectUserModel>();

        #endregion

        #region OtherProperties (AssociatedProjectGroups) 
        private readonly ViewModelCollection<StateGroupAssociatedProjectGroupModel> _associatedProjectGroups = new ViewModelCollection<StateGroupAssociatedProjectGroupModel>();
        #endregion

        public ElementKanbanBoardPaneStateGroupViewModel()
        {
            // The wrapper reflects adds and removes on the backing collection, but callers must
            // use the Create/Remove methods to change it.
            AssociatedProjectUsers = new ReadOnlyObservableCollection<StateGroupAssociatedProjectUserModel>(_associatedProjectUsers);
            AssociatedProjectGroups = new ReadOnlyObservableCollection<StateGroupAssociatedProjectGroupModel>(_associatedProjectGroups);
        }

        #region Methods 

        /// <summary>
        /// Every setter calls this, so all eleven validators run on any single change.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStateNames();
            ValidatePosition();
            ValidateTargetStateId();
            ValidateElementCollectionOfPaneModel();
            ValidateWorkInProgressLimit();
            ValidateHasDefinedWiPLimit();

            ValidateKanbanBoardTileSize();
            ValidateHasLoggedInUserFilter();
            ValidateAssociatedProjectUsers();
            ValidateAssociatedProjectGroups();
            ValidateVerticalScrollPosition();
        }

        private void ValidateName()
        {
            string errorMessages = null;
            SetValidationError("Name", errorMessages);
        }

        private void ValidateStateNames()
        {
            string errorMessages = null;
            SetValidationError("StateNames", errorMessages);
        }

        private void ValidatePosition()
        {
            string errorMessages = null;
            SetValidationError("Position", errorMessages);
        }

        private void ValidateTargetStateId()
        {
            string errorMessages = null;
            SetValidationError("TargetStateId", errorMessages);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (ElementKanbanBoardPaneStateGroupViewData)viewData;
            Name = vd.Name;
            // Only the List reference is assigned, so the view model and the view data hold the
            // same list instance afterwards.
            StateNames = vd.StateNames;
            Position = vd.Position;
            TargetStateId = vd.TargetStateId;
            WorkInProgressLimit = vd.WorkInProgressLimit;
            HasDefinedWiPLimit = vd.HasDefinedWiPLimit;
            KanbanBoardTileSize = vd.KanbanBoardTileSize;
            HasLoggedInUserFilter = vd.HasLoggedInUserFilter;
            // CopyFromViewDataCollection receives this object, which makes it the parent of the
            // loaded user items.
            _associatedProjectUsers.CopyFromViewDataCollection(this, vd.AssociatedProjectUsers);
            _associatedProjectGroups.CopyFromViewDataCollection(this, vd.AssociatedProjectGroups);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (ElementKanbanBoardPaneStateGroupViewData)viewData;
            vd.Name = Name;
            vd.StateNames = StateNames;
            vd.Position = Position;
            vd.TargetStateId = TargetStateId;
            vd.WorkInProgressLimit = WorkInProgressLimit;
            vd.HasDefinedWiPLimit = HasDefinedWiPLimit;
            vd.KanbanBoardTileSize = KanbanBoardTileSize;
            vd.HasLoggedInUserFilter = HasLoggedInUserFilter;
            // New view data collections are built from the current items on every copy-out.
            vd.AssociatedProjectUsers = _associatedProjectUsers.GetViewDataCollection<StateGroupAssociatedProjectUserData>();
            vd.AssociatedProjectGroups = _associatedProjectGroups.GetViewDataCollection<StateGroupAssociatedProjectGroupData>();
        }

        /// <summary>
        /// These flags are computed on each read; the tile-size setter only raises
        /// "KanbanBoardTileSize", not these names.
        /// </summary>
        public bool IsSmallTileSize => KanbanBoardTileSize == KanbanBoardTileSize.Small;

        public bool IsMediumTileSize => KanbanBoardTileSize == KanbanBoardTileSize.Medium;

        public bool IsDefaultTileSize => KanbanBoardTileSize == KanbanBoardTileSize.Default;

        /// <summary>
        /// Observes the group's own entity and also its target state, each only when set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (TargetStateId != null)
            {
                yield return TargetStateId;
            }
        }
        #endregion

        #region Properties (ElementCollectionOfPaneModel) 
            
        /// <summary>
        /// ElementCollectionOfPaneModel is not part of either copy method, so it is set only by
        /// direct assignment.
        /// </summary>
        private IEnumerable<ElementKanbanBoardPaneElementViewModel> _elementCollectionOfPaneModel;
        
        public IEnumerable<ElementKanbanBoardPaneElementViewModel> ElementCollectionOfPaneModel
        {
            get
            {
                return _elementCollectionOfPaneModel;
            }
            set
            {
                // The references are compared, so assigning the same sequence object again does
                // not notify.
                if (_elementCollectionOfPaneModel != value)
                {
                    _elementCollectionOfPaneModel = value;
                    Validate();
                    FirePropertyChanged("ElementCollectionOfPaneModel");
                }
            }
        }
            
        #endregion
            
        #region Methods (ElementCollectionOfPaneModel) 
            
        private void ValidateElementCollectionOfPaneModel()
        {
            string errorMessages = null;
            SetValidationError("ElementCollectionOfPaneModel", errorMessages);
        }
            
        #endregion

        #region Properties (WorkInProgressLimit) 

        private long _workInProgressLimit;

        public long WorkInProgressLimit
        {
            get
            {
                return _workInProgressLimit;
            }
            set
            {
                if (_workInProgressLimit != value)
                {
                    long oldValue = _workInProgressLimit;
                    _workInProgressLimit = value;
                    Validate();
                    FirePropertyChanged("WorkInProgressLimit");
                }
            }
        }

        #endregion

        #region Methods (WorkInProgressLimit) 

        private void ValidateWorkInProgressLimit()
        {
            string errorMessages = null;
            SetValidationError("WorkInProgressLimit", errorMessages);
        }

        #endregion

        #region Properties (HasDefinedWiPLimit) 

        private bool _hasDefinedWiPLimit;

        public bool HasDefinedWiPLimit
        {
            get
            {
                return _hasDefinedWiPLimit;
            }
            set
            {
                if (_hasDefinedWiPLimit != value)
                {
                    bool oldValue = _hasDefinedWiPLimit;
                    _hasDefinedWiPLimit = value;
                    Validate();
                    FirePropertyChanged("HasDefinedWiPLimit");
                }
            }
        }

        #endregion

        #region Methods (HasDefinedWiPLimit) 

        private void ValidateHasDefinedWiPLimit()
        {
            string errorMessages = null;
            SetValidationError("HasDefinedWiPLimit", errorMessages);
        }

        #endregion

        #region Properties (KanbanBoardTileSize) 
            
        private KanbanBoardTileSize _kanbanBoardTileSize;
        
        public KanbanBoardTileSize KanbanBoardTileSize
        {
            get
            {
                return _kanbanBoardTileSize;
            }
            set
            {
                if (_kanbanBoardTileSize != value)
                {
                    KanbanBoardTileSize oldValue = _kanbanBoardTileSize;
                    _kanbanBoardTileSize = value;
                    Validate();
                    FirePropertyChanged("KanbanBoardTileSize");
                }
            }
        }
            
        #endregion
            
        #region Methods (KanbanBoardTileSize) 
            
        private void ValidateKanbanBoardTileSize()
        {
            string errorMessages = null;
            SetValidationError("KanbanBoardTileSize", errorMessages);
        }
            
        #endregion

        #region Properties (HasLoggedInUserFilter) 
            
        private bool _hasLoggedInUserFilter;
        
        public bool HasLoggedInUserFilter
        {
            get
            {
                return _hasLoggedInUserFilter;
            }
            set
            {
                if (_hasLoggedInUserFilter != value)
                {
                    bool oldValue = _hasLoggedInUserFilter;
                    _hasLoggedInUserFilter = value;
                    Validate();
                    FirePropertyChanged("HasLoggedInUserFilter");
                }
            }
        }
            
        #endregion

        #region Methods (VerticalScrollPosition) 

        /// <summary>
        /// Joins with a bare comma, unlike the ", " used for the display text; for example, Open
        /// and Done give "Open,Done". A null StateNames makes string.Join throw
        /// ArgumentNullException.
        /// </summary>
        public string GetCommaSeperatedStateNames()
        {
            return string.Join(",", StateNames);
        }

        /// <summary>
        /// Two groups with identical state names in the same order produce the same key and
        /// therefore share one stored offset.
        /// </summary>
        public double VerticalScrollPosition
        {
            get
            {
                // Without an ElementKanbanBoardPaneModel parent, or when the key is missing, the
                // getter returns 0.
                if (ParentViewModel is ElementKanbanBoardPaneModel parentViewModel)
                {
                    string stateNames = GetCommaSeperatedStateNames();
                    if (parentViewModel.StateGroupScrollViewerVerticalOffset.TryGetValue(stateNames, out double value))
                    {
                        return value;
                    }
                }
                return 0;
            }
            set
            {
                if (ParentViewModel is ElementKanbanBoardPaneModel parentViewModel)
                {
                    string stateNames = GetCommaSeperatedStateNames();

                    // Overwrites the stored offset when the key exists and otherwise adds a new
                    // entry.
                    if (parentViewModel.StateGroupScrollViewerVerticalOffset.ContainsKey(stateNames))
                    {
                        parentViewModel.StateGroupScrollViewerVerticalOffset[stateNames] = value;
                    }
                    else
                    {
                        parentViewModel.StateGroupScrollViewerVerticalOffset.Add(stateNames, value);
                    }

                    // The notification fires only inside the parent check, so setting the value
                    // with no suitable parent stores nothing and raises nothing.
                    FirePropertyChanged("VerticalScrollPosition");
                }

            }
        }

        #endregion

        #region Collections (AssociatedProjectUsers) 

        /// <summary>
        /// Gets the collection "AssociatedProjectUsers"
        /// </summary>
        public ReadOnlyObservableCollection<StateGroupAssociatedProjectUserModel> AssociatedProjectUsers { get; private set; }

        /// <summary>
        /// Creates a new item and adds it to the collection AssociatedProjectUsers
        /// </summary>
        /// <param name="localInitialization">flag whether the item initialization is done locally (true) or on the server (false) </param>
        /// <returns>The newly created element</returns>
        public StateGroupAssociatedProjectUserModel CreateItemInAssociatedProjectUsers(bool localInitialization)
        {
            // A local item is created with new and initialized with this group's EntityId and this
            // group as parent; otherwise ViewModelService builds it with this group as parent.
            StateGroupAssociatedProjectUserModel item;
            if (localInitialization)
            {
                item = new StateGroupAssociatedProjectUserModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<StateGroupAssociatedProjectUserModel>(this, 0, null);
            }

            // This Add overload takes the owning view model together with the item.
            _associatedProjectUsers.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes an element from the collection "AssociatedProjectUsers"
        /// </summary>
        public void RemoveItemFromAssociatedProjectUsers(StateGroupAssociatedProjectUserModel item)
        {
            _associatedProjectUsers.Remove(item);
        }

        #endregion
        
        #region Methods (HasLoggedInUserFilter) 
            
        private void ValidateHasLoggedInUserFilter()
        {
            string errorMessages = null;
            SetValidationError("HasLoggedInUserFilter", errorMessages);
        }
            
        #endregion

        #region Collections (AssociatedProjectGroups) 

        /// <summary>
        /// Gets the collection "AssociatedProjectGroups"
        /// </summary>
        public ReadOnlyObservableCollection<StateGroupAssociatedProjectGroupModel> AssociatedProjectGroups { get; private set; }

        /// <summary>
        /// Creates a new item and adds it to the collection AssociatedProjectGroups
        /// </summary>
        /// <param name="localInitialization">flag whether the item initialization is done locally (true) or on the server (false) </param>
        /// <returns>The newly created element</returns>
        public StateGroupAssociatedProjectGroupModel CreateItemInAssociatedProjectGroups(bool localInitialization)
        {
            StateGroupAssociatedProjectGroupModel item;
            if (localInitialization)
            {
                item = new StateGroupAssociatedProjectGroupModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<StateGroupAssociatedProjectGroupModel>(this, 0, null);
            }

            _associatedProjectGroups.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes an element from the collection "AssociatedProjectGroups"
        /// </summary>
        public void RemoveItemFromAssociatedProjectGroups(StateGroupAssociatedProjectGroupModel item)
        {
            // Removal goes through the private collection because the public wrapper is read-only.
            _associatedProjectGroups.Remove(item);
        }

        #endregion
            
        #region Methods (AssociatedProjectUsers) 
            
        private void ValidateAssociatedProjectUsers()
        {
            string errorMessages = null;
            SetValidationError("AssociatedProjectUsers", errorMessages);
        }
            
        #endregion
            
        #region Methods (AssociatedProjectGroups) 
            
        private void ValidateAssociatedProjectGroups()
        {
            string errorMessages = null;
            SetValidationError("AssociatedProjectGroups", errorMessages);
        }
            
        #endregion

        #region Others 

        /// <summary>
        /// The base children come first, followed by every user item and then every group item.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_associatedProjectUsers.Cast<ViewModel>());
            result.AddRange(_associatedProjectGroups.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// Routes the child to a collection by property name and falls back to the base class for
        /// any other property.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "AssociatedProjectUsers")
            {
                _associatedProjectUsers.Add((StateGroupAssociatedProjectUserModel)childViewModel);
            }
            else if (propertyName == "AssociatedProjectGroups")
            {
                _associatedProjectGroups.Add((StateGroupAssociatedProjectGroupModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs after every branch, so this group becomes the parent whichever collection or
            // base handler received the child.
            childViewModel.SetParentViewModel(this);
        }

        #endregion
            
        #region Methods (VerticalScrollPosition) 
            
        private void ValidateVerticalScrollPosition()
        {
            // The error text is always null here, because the scroll offset is held on the parent
            // and nothing is checked.
            string errorMessages = null;
            SetValidationError("VerticalScrollPosition", errorMessages);
        }
            
        #endregion

    }
}
