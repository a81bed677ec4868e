/*
 * Represents one column of a Kanban board pane: its title, the ordered state names it shows, its
 * position, its target state, a work-in-progress limit, a tile size and a filter of project users,
 * project groups and a logged-in-user flag. Scalar setters store the value, rerun the full
 * validation pass, then notify. The user and group filters are child view models kept in private
 * collections and exposed read-only. They change through the Create, Remove and AddChild methods
 * or the view data copy. The scroll offset lives in the parent KanbanBoardPaneModel, keyed by the
 * joined state names.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(KanbanBoardPaneStateGroupViewData))]
    public class KanbanBoardPaneStateGroupViewModel : ValidatingViewModel
    {
        private string _name;
        /// <summary>
        /// Bezeichnung der Spalte in der Kanbanansicht
        /// </summary>
        public string Name
        {
            get { return _name; }
            // Uses string equality, so only a different text triggers the validation pass and the
            // notification.
            set
            {
                if(_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// The list is stored and compared by reference, so adding or removing names in the same
        /// list raises no notification; that needs a new list instance. Changing the names also
        /// changes the key under which VerticalScrollPosition is stored.
        /// </summary>
        private List<string> _stateNames;
        /// <summary>
        /// Liste der Status, die in dieser Spalte des Kanbanboards angezeigt werden sollen.
        /// Die Reihenfolge in der die StateNamen in der Liste auftauchen, spiegelt die Reihenfolge wieder in der die 
        /// States angezeigt werden sollen
        /// </summary>
        public List<string> StateNames
        {
            get { return _stateNames; }
            set
            {
                if(_stateNames != value)
                {
                    var oldValue = _stateNames;
                    _stateNames = value;
                    Validate();
                    FirePropertyChanged(nameof(StateNames));
                }
            }
        }

        private long _position;
        public long Position
        {
            get { return _position; }
            set
            {
                if(_position != value)
                {
                    var oldValue = _position;
                    _position = value;
                    Validate();
                    FirePropertyChanged(nameof(Position));
                }
            }
        }

        private EntityId _targetStateId;
        public EntityId TargetStateId
        {
            get { return _targetStateId; }
            set
            {
                // The value is always stored and validated. A notification is raised only when the
                // id goes from null to non-null or when EqualsIgnoreVersion reports a different
                // entity, so a new version of the same state id is swapped in without notifying.
                var oldValue = _targetStateId;
                _targetStateId = value;
                Validate();
                if (oldValue == null && _targetStateId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_targetStateId))
                {
                    FirePropertyChanged(nameof(TargetStateId));
                }
            }
        }

        /// <summary>
        /// Builds a display string. It starts with the localized logged-in-user label when that
        /// filter is on, then lists selected project group names in alphabetical order, then all
        /// project user names in alphabetical order, joined with a comma and a space. With the flag
        /// on, groups QA (selected) and Ops (not selected) and users u2 and u1, the result is the
        /// label followed by QA, u1, u2.
        /// </summary>
        public string ProjectUserAndGroupNamesSeperated
        {
            get
            {
                if(_associatedProjectGroups != null && _associatedProjectUsers != null)
                {
                    List<string> returnValue = new List<string>();

                    var projectGroupNames = _associatedProjectGroups.Where(pg => pg.IsSelectedProjectGroup).Select(pg => pg.Name).OrderBy(s => s);
                    var projectUserNames = _associatedProjectUsers.Select(pu => pu.Name).OrderBy(s => s);

                    if (_hasLoggedInUserFilter)
                    {
                        returnValue.Add(LocalizationService.Localize("ElementKanbanBoard_ProjectUser_LoggedInUser")); 
                    }

                    returnValue.AddRange(projectGroupNames.Concat(projectUserNames).ToList());

                    return string.Join(", ", returnValue);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Counts any associated group, selected or not, whereas the name string above lists only
        /// selected groups.
        /// </summary>
        public bool HasProjectUserOrGroupFilter => _associatedProjectGroups.Any() || _associatedProjectUsers.Any() || _hasLoggedInUserFilter;
        private readonly ViewModelCollection<StateGroupAssociatedProjectUserModel> _associatedProjectUsers = new ViewModelCollection<StateGroupAssociatedProjectUserModel>();
        private readonly ViewModelCollection<StateGroupAssociatedProjectGroupModel> _associatedProjectGroups = new ViewModelCollection<StateGroupAssociatedProjectGroupModel>();
        /// <summary>
        /// The read-only wrappers are views over the private collections. Later Create, Remove,
        /// AddChild and copy operations therefore show up in them and raise their collection change
        /// events.
        /// </summary>
        public KanbanBoardPaneStateGroupViewModel()
        {
            AssociatedProjectUsers = new ReadOnlyObservableCollection<StateGroupAssociatedProjectUserModel>(_associatedProjectUsers);
            AssociatedProjectGroups = new ReadOnlyObservableCollection<StateGroupAssociatedProjectGroupModel>(_associatedProjectGroups);
        }

        /// <summary>
        /// Reruns every per-property validator of this class; each one passes a null message for
        /// its property name to SetValidationError.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStateNames();
            ValidatePosition();
            ValidateTargetStateId();
            ValidateRequirementColectionOfPaneModel();
            ValidateWorkInProgressLimit();
            ValidateHasDefinedWiPLimit();
            ValidateKanbanBoardTileSize();
            ValidateAssociatedProjectUsers();
            ValidateAssociatedProjectGroups();
            ValidateHasLoggedInUserFilter();
            ValidateVerticalScrollPosition();
        }

        private void ValidateName()
        {
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
        }

        private void ValidateStateNames()
        {
            string errorMessage = null;
            SetValidationError("StateNames", errorMessage);
        }

        private void ValidatePosition()
        {
            string errorMessage = null;
            SetValidationError("Position", errorMessage);
        }

        private void ValidateTargetStateId()
        {
            string errorMessage = null;
            SetValidationError("TargetStateId", errorMessage);
        }

        /// <summary>
        /// Scalars go through their setters, so each changed value triggers a validation pass and a
        /// notification. The child collections are then rebuilt from the data with this view model
        /// as their parent. RequirementColectionOfPaneModel and VerticalScrollPosition do not take
        /// part in this copy.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (KanbanBoardPaneStateGroupViewData) viewData;
            Name = data.Name;
            StateNames = data.StateNames;
            Position = data.Position;
            TargetStateId = data.TargetStateId;
            WorkInProgressLimit = data.WorkInProgressLimit;
            HasDefinedWiPLimit = data.HasDefinedWiPLimit;
            KanbanBoardTileSize = data.KanbanBoardTileSize;
            HasLoggedInUserFilter = data.HasLoggedInUserFilter;
            _associatedProjectUsers.CopyFromViewDataCollection(this, data.AssociatedProjectUsers);
            _associatedProjectGroups.CopyFromViewDataCollection(this, data.AssociatedProjectGroups);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (KanbanBoardPaneStateGroupViewData) viewData;
            data.Name = Name;
            // Assigned by reference, so the view data and this view model share one list instance.
            data.StateNames = StateNames;
            data.Position = Position;
            data.TargetStateId = TargetStateId;
            data.WorkInProgressLimit = WorkInProgressLimit;
            data.HasDefinedWiPLimit = HasDefinedWiPLimit;
            data.KanbanBoardTileSize = KanbanBoardTileSize;
            data.HasLoggedInUserFilter = HasLoggedInUserFilter;
            data.AssociatedProjectUsers = _associatedProjectUsers.GetViewDataCollection<StateGroupAssociatedProjectUserData>();
            data.AssociatedProjectGroups = _associatedProjectGroups.GetViewDataCollection<StateGroupAssociatedProjectGroupData>();
        }

        /// <summary>
        /// Computed on each read from KanbanBoardTileSize, so a view can bind each size as a flag.
        /// </summary>
        public bool IsSmallTileSize { get { return KanbanBoardTileSize == KanbanBoardTileSize.Small; } }
        public bool IsMediumTileSize { get { return KanbanBoardTileSize == KanbanBoardTileSize.Medium; } }
        public bool IsDefaultTileSize { get { return KanbanBoardTileSize == KanbanBoardTileSize.Default; } }
        /// <summary>
        /// Yields the column's own id and its target state id, skipping either one when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
            if (TargetStateId != null) yield return TargetStateId;
        }

		private IEnumerable<UserStoryBoardRealizeRequirementViewModel> _requirementColectionOfPaneModel;

		public IEnumerable<UserStoryBoardRealizeRequirementViewModel> RequirementColectionOfPaneModel
		{
			get { return _requirementColectionOfPaneModel; }
			set
			{
				// Compared by reference only, so changes inside the same sequence raise no
				// notification.
				if (_requirementColectionOfPaneModel != value)
				{
					_requirementColectionOfPaneModel = value;
					Validate();
					FirePropertyChanged("RequirementColectionOfPaneModel");
				}
			}
		}
        private void ValidateRequirementColectionOfPaneModel()
		{
			string errorMessage = null;
			SetValidationError("RequirementColectionOfPaneModel", errorMessage);
		}

		/// <summary>
		/// The limit and HasDefinedWiPLimit are separate properties; neither setter changes the
		/// other.
		/// </summary>
		private long _workInProgressLimit;

		public long WorkInProgressLimit
		{
			get { return _workInProgressLimit; }
			set
			{
				if (_workInProgressLimit != value)
				{
					var oldValue = _workInProgressLimit;
					_workInProgressLimit = value;
					Validate();
					FirePropertyChanged("WorkInProgressLimit");
				}
			}
		}

		private bool _hasDefinedWiPLimit;

		public bool HasDefinedWiPLimit
		{
			get { return _hasDefinedWiPLimit; }
			set
			{
				if (_hasDefinedWiPLimit != value)
				{
					var oldValue = _hasDefinedWiPLimit;
					_hasDefinedWiPLimit = value;
					Validate();
					FirePropertyChanged("HasDefinedWiPLimit");
				}
			}
		}

		private void ValidateWorkInProgressLimit()
		{
			string errorMessage = null;
			SetValidationError("WorkInProgressLimit", errorMessage);
		}

		private void ValidateHasDefinedWiPLimit()
		{
			string errorMessage = null;
			SetValidationError("HasDefinedWiPLimit", errorMessage);
		}

        private KanbanBoardTileSize _kanbanBoardTileSize;
        public KanbanBoardTileSize KanbanBoardTileSize
        {
            get { return _kanbanBoardTileSize; }
            set
            {
                if (_kanbanBoardTileSize != value)
                {
                    var oldValue = _kanbanBoardTileSize;
                    _kanbanBoardTileSize = value;
                    Validate();
                    FirePropertyChanged("KanbanBoardTileSize");
                }
            }
        }

        private void ValidateKanbanBoardTileSize()
        {
            string errorMessage = null;
            SetValidationError("KanbanBoardTileSize", errorMessage);
        }
        public ReadOnlyObservableCollection<StateGroupAssociatedProjectUserModel> AssociatedProjectUsers { get; private set; }
        /// <summary>
        /// With localInitialization the item is constructed here and initialized as new with this
        /// view model's EntityId and with this as parent. Otherwise ViewModelService initializes it
        /// against this view model. In both cases the item is added to the private collection with
        /// this as owner and then returned.
        /// </summary>
        public StateGroupAssociatedProjectUserModel CreateItemInAssociatedProjectUsers(bool localInitialization)
        {
            StateGroupAssociatedProjectUserModel newItem;
            if (localInitialization)
            {
                newItem = new StateGroupAssociatedProjectUserModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<StateGroupAssociatedProjectUserModel>(this);
            }
            _associatedProjectUsers.Add(this, newItem);

            return newItem;
        }
        public void RemoveItemFromAssociatedProjectUsers(StateGroupAssociatedProjectUserModel item)
        {
            _associatedProjectUsers.Remove(item);
        }

        public ReadOnlyObservableCollection<StateGroupAssociatedProjectGroupModel> AssociatedProjectGroups { get; private set; }
        /// <summary>
        /// Works like CreateItemInAssociatedProjectUsers, but for group filter items.
        /// </summary>
        public StateGroupAssociatedProjectGroupModel CreateItemInAssociatedProjectGroups(bool localInitialization)
        {
            StateGroupAssociatedProjectGroupModel newItem;
            if (localInitialization)
            {
                newItem = new StateGroupAssociatedProjectGroupModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<StateGroupAssociatedProjectGroupModel>(this);
            }
            _associatedProjectGroups.Add(this, newItem);

            return newItem;
        }
        public void RemoveItemFromAssociatedProjectGroups(StateGroupAssociatedProjectGroupModel item)
        {
            _associatedProjectGroups.Remove(item);
        }
        private void ValidateAssociatedProjectUsers()
        {
            string errorMessage = null;
            SetValidationError("AssociatedProjectUsers", errorMessage);
        }


        private void ValidateAssociatedProjectGroups()
        {
            string errorMessage = null;
            SetValidationError("AssociatedProjectGroups", errorMessage);
        }

        /// <summary>
        /// Joined with a bare comma, so the states New and In Progress give "New,In Progress". A
        /// null StateNames makes string.Join throw ArgumentNullException. The
        /// VerticalScrollPosition accessors call this first whenever a pane parent is present, so
        /// they throw too.
        /// </summary>
        public string GetCommaSeperatedStateNames() => string.Join(",", StateNames);

        /// <summary>
        /// To improve the user experience we would like to remeber the scroll poisition in each lane of the kanban board
        /// </summary>
        public double VerticalScrollPosition
        {
            // Looks the offset up in the parent pane's dictionary under the joined state names. It
            // returns 0 when there is no KanbanBoardPaneModel parent or no stored entry. Because
            // the key is the state list, two columns with identical state lists share one offset.
            get
            {
                if(ParentViewModel is KanbanBoardPaneModel kanbanBoardPaneModel)
                {
                    var key = GetCommaSeperatedStateNames();
                    if (kanbanBoardPaneModel.StateGroupScrollViewerVerticalOffset.TryGetValue(key, out var verticalOffset))
                    {
                        return verticalOffset;
                    }
                    
                }

                return 0;
            }
            // Adds or overwrites the entry and always notifies, even for an unchanged value.
            // Without a KanbanBoardPaneModel parent the value is dropped and nothing is raised.
            // This setter does not run Validate.
            set
            {
                if (ParentViewModel is KanbanBoardPaneModel kanbanBoardPaneModel)
                {
                    var key = GetCommaSeperatedStateNames();
                    if (kanbanBoardPaneModel.StateGroupScrollViewerVerticalOffset.ContainsKey(key))
                    {
                        kanbanBoardPaneModel.StateGroupScrollViewerVerticalOffset[key] = value;
                    }
                    else
                    {
                        kanbanBoardPaneModel.StateGroupScrollViewerVerticalOffset.Add(key, value);
                    }

                    FirePropertyChanged(nameof(VerticalScrollPosition));
                }
            }
        }

        /// <summary>
        /// Extends the base child list with both filter collections, so their items are reported as
        /// children along with those from the base class.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> returnValue = base.GetChildren();
            returnValue.AddRange(this._associatedProjectUsers.Cast<ViewModel>());
            returnValue.AddRange(this._associatedProjectGroups.Cast<ViewModel>());
            return returnValue;
        }

        /// <summary>
        /// Routes a child to a collection by the property name it arrives under and casts it to
        /// that collection's item type, so a mismatched type throws InvalidCastException. The
        /// parent is set afterwards in every branch, including the fallback to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(AssociatedProjectUsers):
                    _associatedProjectUsers.Add((StateGroupAssociatedProjectUserModel)childViewModel);
                    break;
                case nameof(AssociatedProjectGroups):
                    _associatedProjectGroups.Add((StateGroupAssociatedProjectGroupModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }
        private bool _hasLoggedInUserFilter;
        /// <summary>
        /// Also feeds the leading label in ProjectUserAndGroupNamesSeperated and the result of
        /// HasProjectUserOrGroupFilter.
        /// </summary>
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
                    var oldValue = _hasLoggedInUserFilter;
                    _hasLoggedInUserFilter = value;
                    Validate();
                    FirePropertyChanged("HasLoggedInUserFilter");
                }
            }
        }
        private void ValidateHasLoggedInUserFilter()
        {
            string errorMessage = null;
            SetValidationError("HasLoggedInUserFilter", errorMessage);
        }
        private void ValidateVerticalScrollPosition()
        {
            string errorMessage = null;
            SetValidationError("VerticalScrollPosition", errorMessage);
        }
    }
}
