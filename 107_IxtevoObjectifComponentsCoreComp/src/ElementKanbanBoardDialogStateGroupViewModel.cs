namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;

	/// <summary>
	/// View Model <b>ElementKanbanBoardDialogStateGroupModel</b><br/>
	/// 
	/// 
	/// </summary>
	/// <seealso cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementKanbanBoardDialogStateGroupViewData">View Data "ElementKanbanBoardDialogStateGroupViewData"</seealso>
	[ViewModel(typeof(ElementKanbanBoardDialogStateGroupViewData))]
	public class ElementKanbanBoardDialogStateGroupViewModel: ValidatingViewModel
	{

		/// <summary>
		/// Private attribute <i>name</i>
		/// </summary>
		private string _name;

		/// <summary>
		/// Gets and sets the name.
		///
		/// <para>Validation errors: Name</para>
		/// </summary>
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
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged(nameof(Name));
				}
			}
		}

		/// <summary>
		/// Private attribute <i>stateNames</i>
		/// </summary>
		private List<string> _stateNames;

		/// <summary>
		/// Gets and sets the state names.
		///
		/// <para>Validation errors: StateNames</para>
		/// </summary>
		public List<string> StateNames
		{
			get
			{
				return _stateNames;
			}
			set
			{
				if (!Equals(_stateNames, value))
				{
					var oldValue = _stateNames;
					_stateNames = value;
					// StateNamesSeperated is computed from _stateNames and has no setter, so
					// bindings on the joined text only refresh through this notification.
					FirePropertyChanged(nameof(StateNamesSeperated));
					Validate();
					FirePropertyChanged(nameof(StateNames));
				}
			}
		}

		/// <summary>
		/// Private attribute <i>position</i>
		/// </summary>
		private long _position;

		/// <summary>
		/// Gets and sets the position.
		///
		/// <para>Validation errors: Position</para>
		/// </summary>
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
					var oldValue = _position;
					_position = value;
					Validate();
					FirePropertyChanged(nameof(Position));
				}
			}
		}

		/// <summary>
		/// Private attribute <i>targetStateId</i>
		/// </summary>
		private EntityId _targetStateId;

		/// <summary>
		/// Gets and sets the target state id.
		///
		/// <para>Validation errors: TargetStateId</para>
		/// </summary>
		public EntityId TargetStateId
		{
			get
			{
				return _targetStateId;
			}
			set
			{
				var oldValue = _targetStateId;
				_targetStateId = value;
				Validate();
				// Fires only when the id actually changed, ignoring version, so a newer version of
				// the same state id stays silent. Validation still runs on every assignment, even
				// a repeated one. Going from a non-null id to null calls EqualsIgnoreVersion with
				// null, so its null handling decides whether that change is announced.
				if ((oldValue == null && _targetStateId != null) || (oldValue!=null && oldValue.EqualsIgnoreVersion(_targetStateId) == false))
				{
					FirePropertyChanged(nameof(TargetStateId));
				}
			}
		}

		private readonly ViewModelCollection<StateGroupAssociatedProjectUserModel> _associatedProjectUsers = new ViewModelCollection<StateGroupAssociatedProjectUserModel>();

		private readonly ViewModelCollection<StateGroupAssociatedProjectGroupModel> _associatedProjectGroups = new ViewModelCollection<StateGroupAssociatedProjectGroupModel>();

		/// <summary>
		///  Initializes a new instance of the <see cref="ElementKanbanBoardDialogStateGroupViewModel"/> class.
		/// </summary>
		public ElementKanbanBoardDialogStateGroupViewModel() 
		{ 
			// The read-only wrappers share the private collections, so changes made through the
			// Create and Remove methods show up in bindings.
			AssociatedProjectUsers = new System.Collections.ObjectModel.ReadOnlyObservableCollection<StateGroupAssociatedProjectUserModel>(this._associatedProjectUsers);
			AssociatedProjectGroups = new System.Collections.ObjectModel.ReadOnlyObservableCollection<StateGroupAssociatedProjectGroupModel>(this._associatedProjectGroups);
			// Sets the text only; WorkInProgressLimit stays at its default of 0, which matches
			// this text.
			WiPLimitAsString = "0";
		}

		// Members for ProjectUserAndGroupNamesSeperated
		/// <summary>
		/// Refresh the ProjectUserAndGroupNamesSeperated property
		/// </summary>
		public void RefreshProjectUserAndGroupNames()
		{
			// The joined names are computed and never stored. Callers must invoke this after
			// changing the users, groups or logged-in filter, because those changes raise no
			// notification for this text.
			this.FirePropertyChanged(nameof(ProjectUserAndGroupNamesSeperated));
		}

		/// <summary>
		/// Validates view model properties
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateStateNames();
			ValidatePosition();
			ValidateTargetStateId();
			ValidateWorkInProgressLimit();
			ValidateHasDefinedWiPLimit();
			ValidateWiPLimitAsString();
			ValidateKanbanBoardTileSize();
			ValidateHasLoggedInUserFilter();
			ValidateAssociatedProjectUsers();
			ValidateAssociatedProjectGroups();
		}

		/// <summary>
		/// Validates "Name".
		/// 
		/// <para>Validation Error: Name</para>
		/// </summary>
		private void ValidateName()
		{
			string errorMessage = null;
			SetValidationError(nameof(Name), errorMessage);
		}

		/// <summary>
		/// Validates "StateNames".
		/// 
		/// <para>Validation Error: StateNames</para>
		/// </summary>
		private void ValidateStateNames()
		{
			string errorMessage = null;
			// An empty list is treated the same as null, so a group needs at least one state to be
			// valid.
			if(_stateNames == null || !_stateNames.Any())
			{
				errorMessage = "<StateNames> must not be null.";
			}
			SetValidationError(nameof(StateNames), errorMessage);
		}

		/// <summary>
		/// Validates "Position".
		/// 
		/// <para>Validation Error: Position</para>
		/// </summary>
		private void ValidatePosition()
		{
			string errorMessage = null;
			SetValidationError(nameof(Position), errorMessage);
		}

		/// <summary>
		/// Validates "TargetStateId".
		/// 
		/// <para>Validation Error: TargetStateId</para>
		/// </summary>
		private void ValidateTargetStateId()
		{
			string errorMessage = null;
			SetValidationError(nameof(TargetStateId), errorMessage);
		}

		/// <summary>
		/// Copies the values of the View Data to the properties of this View Model.
		/// </summary>
		/// <param name="viewData">The view data object from which the values are copied.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var viewDataElementKanbanBoardDialogStateGroup = (ElementKanbanBoardDialogStateGroupViewData)viewData;
			Name = viewDataElementKanbanBoardDialogStateGroup.Name;
			StateNames = viewDataElementKanbanBoardDialogStateGroup.StateNames;
			Position = viewDataElementKanbanBoardDialogStateGroup.Position;
			TargetStateId = viewDataElementKanbanBoardDialogStateGroup.TargetStateId;
			WorkInProgressLimit = viewDataElementKanbanBoardDialogStateGroup.WorkInProgressLimit;
			HasDefinedWiPLimit = viewDataElementKanbanBoardDialogStateGroup.HasDefinedWiPLimit;
			KanbanBoardTileSize = viewDataElementKanbanBoardDialogStateGroup.KanbanBoardTileSize;
			HasLoggedInUserFilter = viewDataElementKanbanBoardDialogStateGroup.HasLoggedInUserFilter;	
			_associatedProjectUsers.CopyFromViewDataCollection(this, viewDataElementKanbanBoardDialogStateGroup.AssociatedProjectUsers);
			_associatedProjectGroups.CopyFromViewDataCollection(this, viewDataElementKanbanBoardDialogStateGroup.AssociatedProjectGroups);

			// Runs after WorkInProgressLimit has been copied, so the edit box shows the stored
			// limit. A stored limit of 0 is shown as "0", the same as the constructor default.
			WiPLimitAsString = WorkInProgressLimit.ToString();
		}

		/// <summary>
		/// Copies the values of this View Model to the correspondig properties of the  View Data.
		/// </summary>
		/// <param name="viewData">The view data object to which the values are copied.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			var viewDataElementKanbanBoardDialogStateGroup = (ElementKanbanBoardDialogStateGroupViewData)viewData;
			viewDataElementKanbanBoardDialogStateGroup.Name = Name;
			viewDataElementKanbanBoardDialogStateGroup.StateNames = StateNames;
			viewDataElementKanbanBoardDialogStateGroup.Position = Position;
			viewDataElementKanbanBoardDialogStateGroup.TargetStateId = TargetStateId;
			viewDataElementKanbanBoardDialogStateGroup.WorkInProgressLimit = WorkInProgressLimit;
			viewDataElementKanbanBoardDialogStateGroup.HasDefinedWiPLimit = HasDefinedWiPLimit;
			viewDataElementKanbanBoardDialogStateGroup.KanbanBoardTileSize = KanbanBoardTileSize;
			viewDataElementKanbanBoardDialogStateGroup.HasLoggedInUserFilter = HasLoggedInUserFilter;
			viewDataElementKanbanBoardDialogStateGroup.AssociatedProjectUsers = _associatedProjectUsers.GetViewDataCollection<StateGroupAssociatedProjectUserData>();
			viewDataElementKanbanBoardDialogStateGroup.AssociatedProjectGroups = _associatedProjectGroups.GetViewDataCollection<StateGroupAssociatedProjectGroupData>();

			// The text box decides the stored limit, overwriting the values copied just above.
			// Blank text stores 0 with no defined limit. Any other text must parse as a long or
			// long.Parse throws. A parsed 0 also counts as "no limit", so "0" and "" end up the
			// same, and "5" stores 5 with HasDefinedWiPLimit true.
			if (string.IsNullOrWhiteSpace(WiPLimitAsString))
			{
				viewDataElementKanbanBoardDialogStateGroup.WorkInProgressLimit = 0;
				viewDataElementKanbanBoardDialogStateGroup.HasDefinedWiPLimit = false;
			}
			else
			{
				viewDataElementKanbanBoardDialogStateGroup.WorkInProgressLimit = long.Parse(WiPLimitAsString);
				if (viewDataElementKanbanBoardDialogStateGroup.WorkInProgressLimit == 0) { viewDataElementKanbanBoardDialogStateGroup.HasDefinedWiPLimit = false; }
				else { viewDataElementKanbanBoardDialogStateGroup.HasDefinedWiPLimit = true; }
			}
		}

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
			if(EntityId != null) { yield return EntityId; }
			// Observes the target state as well as this entity, so changes to either are tracked.
			if(TargetStateId != null) { yield return TargetStateId; }

			yield break;
        }

		/// <summary>
		/// Flags if the state group and the children are valid.
		/// It does not validate the Associated project users and the project groups.
		/// </summary>
		public bool SelfAndChildrenAreValid
		{
			get
			{
				return base.IsValid;
			}
		}

		public override bool IsValid
		{
			get
			{
				// Pushes this model's validation into the dialog before reporting.
				// SelfAndChildrenAreValid reads base.IsValid directly to skip that step.
				this.PropagateDialogValidation();
				return base.IsValid;
			}
		}

		/// <summary>
		/// The seperated string of state names
		/// <para>Is used in state group dialog view</para>
		/// </summary>
		public string StateNamesSeperated
		{
			get
			{
				if (this._stateNames != null)
				{
					return string.Join(", ",this._stateNames); ;
				}
				else
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// The seperated string of associated project user and project group names sorted 
		/// </summary>
		public string ProjectUserAndGroupNamesSeperated
		{
			get
			{
				if (this._associatedProjectGroups != null && this._associatedProjectUsers != null)
				{
					var visibleStates = new List<string>();
					var projectGroupNames = this._associatedProjectGroups.Select(pg => pg.Name).OrderBy(s => s);
					var projectUserNames = this._associatedProjectUsers.Select(pu => pu.Name).OrderBy(s => s);
					
					// The localized "logged in user" entry always comes first. Group names follow
					// in sorted order, then user names in sorted order, with no merging or
					// de-duplication between the two lists. Example: groups B, A and user C give
					// "A, B, C".
					if (this._hasLoggedInUserFilter)
					{
						visibleStates.Add(LocalizationService.Localize("ElementKanbanBoard_ProjectUser_LoggedInUser"));
					}
					visibleStates.AddRange(projectGroupNames.Concat(projectUserNames).ToList());

					return string.Join(", ", visibleStates);
				}
				else
				{
					return string.Empty;
				}
			}
		}
		/// <summary>
		/// Private attribute <i>workInProgressLimit</i>
		/// </summary>
		private long _workInProgressLimit;

		/// <summary>
		/// Gets and sets the wip limit.
		///
		/// <para>Validation errors: WorkInProgressLimit</para>
		/// </summary>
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
					var oldValue = _workInProgressLimit;
					_workInProgressLimit = value;
					Validate();
					FirePropertyChanged(nameof(WorkInProgressLimit));
				}
			}
		}

		/// <summary>
		/// Private attribute <i>wipLimitAsString</i>
		/// </summary>
		private string _wipLimitAsString;

		/// <summary>
		/// Gets and sets the wip limit as text.
		///
		/// <para>Validation errors: WiPLimitAsString</para>
		/// </summary>
		public string WiPLimitAsString
		{
			get
			{
				return _wipLimitAsString;
			}
			set
			{
				if (_wipLimitAsString != value)
				{
					// Validate flags text that is not blank and does not parse as a long, before
					// CopyToViewData parses it.
					_wipLimitAsString = value;
					Validate();
					FirePropertyChanged(nameof(WiPLimitAsString));
				}
			}
		}

		/// <summary>
		/// Validates "WorkInProgressLimit".
		/// 
		/// <para>Validation Error: WorkInProgressLimit</para>
		/// </summary>
		private void ValidateWorkInProgressLimit()
		{
			string errorMessage = null;
			SetValidationError(nameof(WorkInProgressLimit), errorMessage);
		}

		/// <summary>
		/// Private attribute <i>hasDefinedWiPLimit</i>
		/// </summary>
		private bool _hasDefinedWiPLimit;

		/// <summary>
		/// Gets and sets the has defined wip limit.
		///
		/// <para>Validation errors: HasDefinedWiPLimit</para>
		/// </summary>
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
					var oldValue = _hasDefinedWiPLimit;
					_hasDefinedWiPLimit = value;
					Validate();
					FirePropertyChanged(nameof(HasDefinedWiPLimit));
				}
			}
		}

		/// <summary>
		/// Validates "HasDefinedWiPLimit".
		/// 
		/// <para>Validation Error: HasDefinedWiPLimit</para>
		/// </summary>
		private void ValidateHasDefinedWiPLimit()
		{
			string errorMessage = null;
			SetValidationError(nameof(HasDefinedWiPLimit), errorMessage);
		}

		/// <summary>
		/// Validates "WiPLimitAsString".
		/// 
		/// <para>Validation Error: WiPLimitAsString</para>
		/// </summary>
		private void ValidateWiPLimitAsString()
		{
			string errorMessage = null;
			long parsedLimit;
			if (!string.IsNullOrWhiteSpace(_wipLimitAsString) && !long.TryParse(_wipLimitAsString, out parsedLimit))
			{
				errorMessage = "<WiPLimitAsString> must be a whole number.";
			}
			SetValidationError(nameof(WiPLimitAsString), errorMessage);
		}

		/// <summary>
		/// Private attribute <i>kanbanBoardTileSize</i>
		/// </summary>
		private KanbanBoardTileSize _kanbanBoardTileSize;

		/// <summary>
		/// Gets and sets the workitem tile size.
		///
		/// <para>Validation errors: KanbanBoardTileSize</para>
		/// </summary>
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
					var oldValue = _kanbanBoardTileSize;
					_kanbanBoardTileSize = value;
					Validate();
					FirePropertyChanged(nameof(KanbanBoardTileSize));
				}
			}
		}

		/// <summary>
		/// Validates "KanbanBoardTileSize".
		/// 
		/// <para>Validation Error: KanbanBoardTileSize</para>
		/// </summary>
		private void ValidateKanbanBoardTileSize()
		{
			string errorMessage = null;
			SetValidationError(nameof(KanbanBoardTileSize), errorMessage);
		}

		/// <summary>
		/// Private attribute <i>hasLoggedInUserFilter</i>
		/// </summary>
		private bool _hasLoggedInUserFilter;

		/// <summary>
		/// Gets and sets the has logged in user filter.
		///
		/// <para>Validation errors: HasLoggedInUserFilter</para>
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
					FirePropertyChanged(nameof(HasLoggedInUserFilter));
				}
			}
		}

		/// <summary>
		/// Contained list of <see cref="StateGroupAssociatedProjectUserModel"/>
		/// </summary>
		public ReadOnlyObservableCollection<StateGroupAssociatedProjectUserModel> AssociatedProjectUsers { get; private set; }

		/// <summary>
		/// Creates new <see cref="StateGroupAssociatedProjectUserModel"/> in associatedProjectUsers.
		/// </summary>
		/// <returns>created item</returns>
		public StateGroupAssociatedProjectUserModel CreateItemInAssociatedProjectUsers(bool localInitialization)
		{
			StateGroupAssociatedProjectUserModel viewModelStateGroupAssociatedProjectUser;

			// A local instance is initialized with this model's EntityId. Otherwise the view model
			// service creates the instance.
			if (localInitialization)
			{
				viewModelStateGroupAssociatedProjectUser = new StateGroupAssociatedProjectUserModel();
				viewModelStateGroupAssociatedProjectUser.InitNew(EntityId, this);
			}
			else
			{
				viewModelStateGroupAssociatedProjectUser = ViewModelService.InitViewModel<StateGroupAssociatedProjectUserModel>(this);
			}			

			_associatedProjectUsers.Add(this, viewModelStateGroupAssociatedProjectUser);
			return viewModelStateGroupAssociatedProjectUser;
		}

		/// <summary>
		/// Removes item from associatedProjectUsers.
		/// </summary>
		/// <param name="item">item to be removed</param>
		public void RemoveItemFromAssociatedProjectUsers(StateGroupAssociatedProjectUserModel item)
		{
			_associatedProjectUsers.Remove(item);
		}

		/// <summary>
		/// Removes all items from associatedProjectUsers.
		/// </summary>
		public void RemoveAllFromAssociatedProjectUsers()
		{
			// Iterates over a snapshot copy, because removing items while enumerating the live
			// collection would invalidate the enumerator.
			foreach (var viewDataStateGroupAssociatedProjectUser in new System.Collections.Generic.List<StateGroupAssociatedProjectUserModel>(this._associatedProjectUsers))
			{
				RemoveItemFromAssociatedProjectUsers(viewDataStateGroupAssociatedProjectUser);
			}
		}

		/// <summary>
		/// Contained list of <see cref="StateGroupAssociatedProjectGroupModel"/>
		/// </summary>
		public ReadOnlyObservableCollection<StateGroupAssociatedProjectGroupModel> AssociatedProjectGroups { get; private set; }

		/// <summary>
		/// Creates new <see cref="StateGroupAssociatedProjectGroupModel"/> in associatedProjectGroups.
		/// </summary>
		/// <returns>created item</returns>
		public StateGroupAssociatedProjectGroupModel CreateItemInAssociatedProjectGroups(bool localInitialization)
		{
			StateGroupAssociatedProjectGroupModel viewModelStateGroupAssociatedProjectGroup;

			if (localInitialization)
			{
				viewModelStateGroupAssociatedProjectGroup = new StateGroupAssociatedProjectGroupModel();
				viewModelStateGroupAssociatedProjectGroup.InitNew(EntityId, this);
			}
			else
			{
				viewModelStateGroupAssociatedProjectGroup = ViewModelService.InitViewModel<StateGroupAssociatedProjectGroupModel>(this);
			}			

			_associatedProjectGroups.Add(this, viewModelStateGroupAssociatedProjectGroup);
			return viewModelStateGroupAssociatedProjectGroup;
		}

		/// <summary>
		/// Removes item from associatedProjectGroups.
		/// </summary>
		/// <param name="item">item to be removed</param>
		public void RemoveItemFromAssociatedProjectGroups(StateGroupAssociatedProjectGroupModel item)
		{
			_associatedProjectGroups.Remove(item);
		}

		/// <summary>
		/// Removes all items from associatedProjectGroups.
		/// </summary>
		public void RemoveAllFromAssociatedProjectGroups()
		{
			// Iterates over a snapshot copy for the same reason as the user removal above.
			foreach (var viewDataStateGroupAssociatedProjectGroup in new System.Collections.Generic.List<StateGroupAssociatedProjectGroupModel>(this._associatedProjectGroups))
			{
				RemoveItemFromAssociatedProjectGroups(viewDataStateGroupAssociatedProjectGroup);
			}
		}

		/// <summary>
		/// Validates "HasLoggedInUserFilter".
		/// 
		/// <para>Validation Error: HasLoggedInUserFilter</para>
		/// </summary>
		private void ValidateHasLoggedInUserFilter()
		{
			string errorMessage = null;
			SetValidationError(nameof(HasLoggedInUserFilter), errorMessage);
		}

		/// <summary>
		/// Validates "AssociatedProjectUsers".
		/// 
		/// <para>Validation Error: AssociatedProjectUsers</para>
		/// </summary>
		private void ValidateAssociatedProjectUsers()
		{
			string errorMessage = null;
			SetValidationError(nameof(AssociatedProjectUsers), errorMessage);
		}

		/// <summary>
		/// Validates "AssociatedProjectGroups".
		/// 
		/// <para>Validation Error: AssociatedProjectGroups</para>
		/// </summary>
		private void ValidateAssociatedProjectGroups()
		{
			string errorMessage = null;
			SetValidationError(nameof(AssociatedProjectGroups), errorMessage);
		}

		protected override List<ViewModel> GetChildren()
		{
			var childViewModels = base.GetChildren();

			childViewModels.AddRange(_associatedProjectUsers.Cast<ViewModel>());
			childViewModels.AddRange(_associatedProjectGroups.Cast<ViewModel>());
			
			return childViewModels;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Routes the child into the matching private collection by property name. Other names
			// go to the base class. Every child gets this model as its parent afterwards.
			if (propertyName == nameof(AssociatedProjectUsers)) { this._associatedProjectUsers.Add((StateGroupAssociatedProjectUserModel)childViewModel); }
			else if (propertyName == nameof(AssociatedProjectGroups)) { this._associatedProjectGroups.Add((StateGroupAssociatedProjectGroupModel)childViewModel); }
			else { base.AddChild(childViewModel, propertyName); }

			childViewModel.SetParentViewModel(this);
		}
	}
}
