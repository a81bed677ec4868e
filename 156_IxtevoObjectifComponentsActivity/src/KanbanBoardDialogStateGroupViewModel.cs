/*
 * View model for one state group of a Kanban board dialog, kept in step with a
 * KanbanBoardDialogStateGroupViewData by CopyFromViewData and CopyToViewData. Each property setter
 * stores its value, reruns the full Validate pass and raises a change notice, so the dialog's
 * validation errors follow every edit. Associated project groups and users live in two child
 * collections; outside code reads them through read-only wrappers and changes them through the
 * Create and Remove methods. The work-in-progress limit is held both as a number and as editable
 * text, and the text decides what CopyToViewData writes back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// Ties this view model to KanbanBoardDialogStateGroupViewData, the type both copy methods cast
    /// to.
    /// </summary>
    [ViewModel(typeof(KanbanBoardDialogStateGroupViewData))]
    public class KanbanBoardDialogStateGroupViewModel : ValidatingViewModel
    {
        private string _name;
        /// <summary>
        /// Holds the list reference itself, not a copy; adding to or removing from that same list
        /// in place raises no notice and does not revalidate.
        /// </summary>
        private List<string> _stateNames;
        private long _position;
        private EntityId _targetStateId;
        private long _workInProgressLimit;
        private bool _hasDefinedWiPLimit;
        /// <summary>
        /// Text the user edits for the limit; it is kept apart from _workInProgressLimit and only
        /// merged in CopyToViewData.
        /// </summary>
        private string _wipLimitAsString;
        private KanbanBoardTileSize _kanbanBoardTileSize;
        private bool _hasLoggedInUserFilter;

        public string Name
        {
            get { return _name; }
            set
            {
                // Runs only on a real change, and Validate runs before the notice so listeners
                // that react to it already see current errors.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public List<string> StateNames
        {
            get { return _stateNames; }
            set
            {
                // List<string> does not override Equals, so this compares references: a new list
                // with the same names still counts as a change.
                if (!Equals(_stateNames, value))
                {
                    var oldValue = _stateNames;
                    _stateNames = value;
                    // The joined string is derived from _stateNames and has no setter of its own,
                    // so its notice has to be raised here.
                    FirePropertyChanged("StateNamesSeperated");
                    Validate();
                    FirePropertyChanged("StateNames");
                }
            }
        }

        public string StateNamesSeperated
        {
            get
            {
                // For example, ["Open", "Done"] gives "Open, Done", and null gives an empty
                // string.
                if (_stateNames != null)
                    return string.Join(", ", _stateNames);
                else
                    return string.Empty;
            }
        }

        public string ProjectUserAndGroupNamesSeperated
        {
            get
            {
                // Group names are sorted among themselves, then user names among themselves, and
                // the two are not merged: groups {B, A}, users {C, 0} and the flag set give
                // "<logged-in label>, A, B, 0, C".
                if (_associatedProjectGroups != null && _associatedProjectUsers != null)
                {
                    var finalNames = new List<string>();
                    var pgs = _associatedProjectGroups.Select(pg => pg.Name).OrderBy(s => s);
                    var pus = _associatedProjectUsers.Select(pu => pu.Name).OrderBy(s => s);
                    // The localized logged-in-user label always comes first, ahead of every group
                    // and user name.
                    if (_hasLoggedInUserFilter)
                    { finalNames.Add(LocalizationService.Localize("ElementKanbanBoard_ProjectUser_LoggedInUser")); }
                    finalNames.AddRange(pgs.Concat(pus).ToList());
                    return string.Join(", ", finalNames);
                }
                else
                    return string.Empty;
            }
        }

        public long Position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    var oldValue = _position;
                    _position = value;
                    Validate();
                    FirePropertyChanged("Position");
                }
            }
        }

        public EntityId TargetStateId
        {
            get { return _targetStateId; }
            set
            {
                // Unlike the other setters, this one stores the value and validates on every
                // assignment, even when the id is unchanged.
                var oldValue = _targetStateId;
                _targetStateId = value;
                Validate();

                // The notice fires only when the entity changes, not its version: null to an id
                // fires, and the same entity at a new version is stored silently.
                if ((oldValue == null && _targetStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetStateId)))
                {
                    FirePropertyChanged("TargetStateId");
                }
            }
        }

        /// <summary>
        /// Every setter that validates runs the full set of checks. Only StateNames and
        /// WiPLimitAsString can fail at present; the other checks just clear their entry.
        /// </summary>
        protected override void Validate()
        {
            // Each check writes only its own property's error entry, so the order of these calls
            // has no effect on the result.
            ValidateName();
            ValidateStateNames();
            ValidatePosition();
            ValidateTargetStateId();
            ValidateWorkInProgressLimit();
            ValidateHasDefinedWiPLimit();
            ValidateWiPLimitAsString();
            ValidateKanbanBoardTileSize();
            ValidateAssociatedProjectGroups();
            ValidateAssociatedProjectUsers();
            ValidateHasLoggedInUserFilter();
        }

        private void ValidateName()
        {
            string error = null;
            SetValidationError("Name", error);
        }

        private void ValidateStateNames()
        {
            string error = null;
            // An empty list fails as well as a null one; for example, new List<string>() sets this
            // error.
            if (_stateNames == null || !_stateNames.Any())
                error = "<StateNames> must not be null.";
            SetValidationError("StateNames", error);
        }

        private void ValidatePosition()
        {
            string error = null;
            SetValidationError("Position", error);
        }

        private void ValidateTargetStateId()
        {
            string error = null;
            SetValidationError("TargetStateId", error);
        }

        /// <summary>
        /// Values go through the property setters, so every assignment runs Validate and raises its
        /// change notice.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (KanbanBoardDialogStateGroupViewData)viewData;
            Name = data.Name;
            // The view data's list object is stored directly, so this model and the view data
            // share one list.
            StateNames = data.StateNames;
            Position = data.Position;
            TargetStateId = data.TargetStateId;
            WorkInProgressLimit = data.WorkInProgressLimit;
            HasDefinedWiPLimit = data.HasDefinedWiPLimit;
            KanbanBoardTileSize = data.KanbanBoardTileSize;
            HasLoggedInUserFilter = data.HasLoggedInUserFilter;
            _associatedProjectGroups.CopyFromViewDataCollection<StateGroupAssociatedProjectGroupData>(this, data.AssociatedProjectGroups);
            _associatedProjectUsers.CopyFromViewDataCollection<StateGroupAssociatedProjectUserData>(this, data.AssociatedProjectUsers);
            // Runs last so the text field shows the limit just loaded. Setting WiPLimitAsString
            // does not write back to WorkInProgressLimit; the two only meet again in
            // CopyToViewData.
            WiPLimitAsString = WorkInProgressLimit.ToString();
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (KanbanBoardDialogStateGroupViewData)viewData;
            data.Name = Name;
            data.StateNames = StateNames;
            data.Position = Position;
            data.TargetStateId = TargetStateId;
            data.WorkInProgressLimit = WorkInProgressLimit;
            data.HasDefinedWiPLimit = HasDefinedWiPLimit;
            data.KanbanBoardTileSize = KanbanBoardTileSize;
            data.HasLoggedInUserFilter = HasLoggedInUserFilter;
            // The child collections are turned back into view data lists here, replacing whatever
            // lists the view data held.
            data.AssociatedProjectGroups = _associatedProjectGroups.GetViewDataCollection<StateGroupAssociatedProjectGroupData>();
            data.AssociatedProjectUsers = _associatedProjectUsers.GetViewDataCollection<StateGroupAssociatedProjectUserData>();
            // Blank or whitespace text means no limit: the data gets 0 and false, whatever number
            // and flag were copied just above. For example, text "  " with WorkInProgressLimit 5
            // sends 0 and false.
            if (string.IsNullOrWhiteSpace(WiPLimitAsString))
            {
                data.WorkInProgressLimit = 0; //no limit
                data.HasDefinedWiPLimit = false;
            }
            else
            {
                // Parses the text field, not the WorkInProgressLimit property, so whatever the
                // user typed overrides the numeric value copied a few lines above. Text that
                // does not parse as a long is flagged by ValidateWiPLimitAsString first.
                data.WorkInProgressLimit = long.Parse(WiPLimitAsString);
                // For example, "3" gives 3 and true, "0" gives 0 and false, and "-2" gives -2 and
                // true, since only zero turns the flag off.
                if (data.WorkInProgressLimit == 0) //no limit
                    data.HasDefinedWiPLimit = false;
                else
                    data.HasDefinedWiPLimit = true;
            }
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields zero, one or two ids: this group's own id and its target state id, each only
            // when it is not null.
            if (EntityId != null) yield return EntityId;
            if (TargetStateId != null) yield return TargetStateId;
        }

        public bool SelfAndChildrenAreValid
        {
            get
            {
                // Gives the base validity without the PropagateDialogValidation step that the
                // IsValid override takes.
                return base.IsValid;
            }
        }

        public override bool IsValid
        {
            get
            {
                // Each read calls PropagateDialogValidation before it returns the base result, so
                // reading IsValid also does that work.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        /// <summary>
        /// Backing stores for the child models; they are readonly and created with the object, and
        /// the public read-only wrappers in the constructor sit over them.
        /// </summary>
        private readonly ViewModelCollection<StateGroupAssociatedProjectGroupModel> _associatedProjectGroups = new ViewModelCollection<StateGroupAssociatedProjectGroupModel>();
        private readonly ViewModelCollection<StateGroupAssociatedProjectUserModel> _associatedProjectUsers = new ViewModelCollection<StateGroupAssociatedProjectUserModel>();

        public KanbanBoardDialogStateGroupViewModel()
        {
            // ReadOnlyObservableCollection wraps the live collection and passes on its change
            // events, so readers see every add and remove made through the methods below.
            AssociatedProjectGroups = new ReadOnlyObservableCollection<StateGroupAssociatedProjectGroupModel>(_associatedProjectGroups);
            AssociatedProjectUsers = new ReadOnlyObservableCollection<StateGroupAssociatedProjectUserModel>(_associatedProjectUsers);
            // This runs Validate while _stateNames is still null, so a new instance starts with
            // the StateNames error until names are assigned.
            WiPLimitAsString = "0";  //initialize to no limit
        }

        public void RefreshProjectUserAndGroupNames()
        {
            // Raising this notice is the only way the joined names string tells listeners it has
            // changed; call it after editing either child collection or HasLoggedInUserFilter.
            FirePropertyChanged("ProjectUserAndGroupNamesSeperated");
        }
        
        /// <summary>
        /// Plain numeric limit; setting it does not change WiPLimitAsString, and CopyToViewData
        /// overrides it with the parsed text.
        /// </summary>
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
        
        public string WiPLimitAsString
        {
            get { return _wipLimitAsString; }
            set
            {
                if (_wipLimitAsString != value)
                {
                    _wipLimitAsString = value;
                    Validate();
                    FirePropertyChanged("WiPLimitAsString");
                }
            }
        }
        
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
            string error = null;
            SetValidationError("WorkInProgressLimit", error);
        }

        private void ValidateHasDefinedWiPLimit()
        {
            string error = null;
            SetValidationError("HasDefinedWiPLimit", error);
        }

        private void ValidateWiPLimitAsString()
        {
            string error = null;
            long parsedLimit;
            // Blank text passes because it means no limit; "12", "-3" and " 7 " parse, while
            // "abc", "1.5" and digits beyond the long range set the error.
            if (!string.IsNullOrWhiteSpace(_wipLimitAsString) && !long.TryParse(_wipLimitAsString, out parsedLimit))
            {
                error = "<WiPLimitAsString> must be a whole number.";
            }
            SetValidationError("WiPLimitAsString", error);
        }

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
            string error = null;
            SetValidationError("KanbanBoardTileSize", error);
        }

        public ReadOnlyObservableCollection<StateGroupAssociatedProjectGroupModel> AssociatedProjectGroups { get; private set; }

        /// <summary>
        /// With localInitialization set, the model is built here and InitNew gets this group's
        /// EntityId and this view model; otherwise ViewModelService builds it. Either way it is
        /// added with this as parent and returned for the caller to fill.
        /// </summary>
        public StateGroupAssociatedProjectGroupModel CreateItemInAssociatedProjectGroups(bool localInitialization)
        {
            StateGroupAssociatedProjectGroupModel viewModel;
            if (localInitialization)
            {
                viewModel = new StateGroupAssociatedProjectGroupModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<StateGroupAssociatedProjectGroupModel>(this);
            }
            _associatedProjectGroups.Add(this, viewModel);
            return viewModel;
        }
        
        public void RemoveItemFromAssociatedProjectGroups(StateGroupAssociatedProjectGroupModel item)
        {
            _associatedProjectGroups.Remove(item);
        }

        public void RemoveAllFromAssociatedProjectGroups()
        {
            // Works on a snapshot because each removal would otherwise change the collection being
            // enumerated.
            foreach (StateGroupAssociatedProjectGroupModel child in new List<StateGroupAssociatedProjectGroupModel>(_associatedProjectGroups))
            {
                RemoveItemFromAssociatedProjectGroups(child);
            }
        }

        public ReadOnlyObservableCollection<StateGroupAssociatedProjectUserModel> AssociatedProjectUsers { get; private set; }

        public StateGroupAssociatedProjectUserModel CreateItemInAssociatedProjectUsers(bool localInitialization)
        {
            StateGroupAssociatedProjectUserModel viewModel;
            if (localInitialization)
            {
                viewModel = new StateGroupAssociatedProjectUserModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<StateGroupAssociatedProjectUserModel>(this);
            }
            _associatedProjectUsers.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromAssociatedProjectUsers(StateGroupAssociatedProjectUserModel item)
        {
            _associatedProjectUsers.Remove(item);
        }

        public void RemoveAllFromAssociatedProjectUsers()
        {
            // Works on a snapshot for the same reason as RemoveAllFromAssociatedProjectGroups.
            foreach (StateGroupAssociatedProjectUserModel child in new List<StateGroupAssociatedProjectUserModel>(_associatedProjectUsers))
            {
                RemoveItemFromAssociatedProjectUsers(child);
            }
        }

        private void ValidateAssociatedProjectGroups()
        {
            string error = null;
            SetValidationError("AssociatedProjectGroups", error);
        }

        private void ValidateAssociatedProjectUsers()
        {
            string error = null;
            SetValidationError("AssociatedProjectUsers", error);
        }

        /// <summary>
        /// Returns the base children first, then project groups, then project users.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_associatedProjectGroups.Cast<ViewModel>());
            children.AddRange(_associatedProjectUsers.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Sorts a child into a collection by the property name it arrives under; a child of the
        /// wrong type makes the cast throw InvalidCastException.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "AssociatedProjectGroups":
                    _associatedProjectGroups.Add((StateGroupAssociatedProjectGroupModel)childViewModel);
                    break;
                case "AssociatedProjectUsers":
                    _associatedProjectUsers.Add((StateGroupAssociatedProjectUserModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs for every branch, including the base one, so each added child gets this view
            // model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The joined names string reads this flag, but its setter raises no notice for that
        /// string; call RefreshProjectUserAndGroupNames afterwards.
        /// </summary>
        public bool HasLoggedInUserFilter
        {
            get { return _hasLoggedInUserFilter; }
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
            string error = null;
            SetValidationError("HasLoggedInUserFilter", error);
        }
    }
}
