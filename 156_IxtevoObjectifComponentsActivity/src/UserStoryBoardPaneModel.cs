/*
 * Backs a user story board pane: it keeps the activity and state header values, the board's state
 * and requirement child models, and a per-user settings model that stores which states are pinned.
 * CopyFromViewData loads the server data and falls back to cached values for the name, settings
 * and board id. It then reads the pinned flags from the settings and watches IsPinned so that each
 * toggle is written back as a serialized string. CopyToViewData returns only the state id,
 * requirements, settings and board id. UpdateAvailableStates marks the states that every selected
 * requirement may move to. InitializeViewModel and GetAdditionalSerializationInfo carry the board
 * id through XML so the pane can be rebuilt by a service operation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Handlers;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	/// <summary>
	/// The attribute ties this model to UserStoryBoardPaneData, the type that CopyFromViewData and
	/// CopyToViewData cast their argument to.
	/// </summary>
	[ViewModel(typeof(UserStoryBoardPaneData))]
	public class UserStoryBoardPaneModel : ValidatingViewModel, IExtendedInitializingView
	{
		#region Private members

		private string _activityName;

		private byte[] _activityStateIcon;

		private string _activityStateName;

		private EntityId _activityStateId;

		private readonly ViewModelCollection<UserStoryBoardStateViewModel> _states = new ViewModelCollection<UserStoryBoardStateViewModel>();

		private readonly ViewModelCollection<UserStoryBoardRealizeRequirementViewModel> _requirements = new ViewModelCollection<UserStoryBoardRealizeRequirementViewModel>();

		/// <summary>
		/// Holds the name from the last CopyFromViewData after the fallback, so a later load that
		/// brings an empty name keeps the earlier one.
		/// </summary>
		private string _cachedName;

		/// <summary>
		/// Holds the settings from the last load, which are reused when a later load brings none.
		/// </summary>
		private UserStoryBoardInstanceSettingsViewModel _cachedViewSettings;

		/// <summary>
		/// Holds the board id from the last load, which is reused when a later load brings none.
		/// </summary>
		private EntityId _cachedUserStoryBoardId;

		private string _name;

		private UserStoryBoardInstanceSettingsViewModel _viewSettings;

		private EntityId _userStoryBoardId;

		private string _stereoTypeHierarchy;

		private Guid _activityUuid;

		/// <summary>
		/// Backing field of IsAnyRowSelected; writing it directly raises no change notification.
		/// </summary>
		public bool isAnyRowSelected;

		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;

		/// <summary>
		/// Created in the constructor by InitSubElements as a composite view over _states.
		/// </summary>
		private ObservableCompositeList _subElements;

		private bool _isReadOnly;

		#endregion Private members

		public string ActivityName
		{
			get
			{
				return _activityName;
			}
			internal set
			{
				if (_activityName != value)
				{
					_activityName = value;
					FirePropertyChanged("ActivityName");
				}
			}
		}

		public byte[] ActivityStateIcon
		{
			get
			{
				return _activityStateIcon;
			}
			internal set
			{
				if (_activityStateIcon != value)
				{
					_activityStateIcon = value;
					FirePropertyChanged("ActivityStateIcon");
				}
			}
		}

		public string ActivityStateName
		{
			get
			{
				return _activityStateName;
			}
			internal set
			{
				if (_activityStateName != value)
				{
					_activityStateName = value;
					FirePropertyChanged("ActivityStateName");
				}
			}
		}

		public EntityId ActivityStateId
		{
			get
			{
				return _activityStateId;
			}
			set
			{
				var oldValue = _activityStateId;
				_activityStateId = value;
				Validate();
				// Validate runs on every set, but the notification fires only when the id goes
				// from null to a value or changes identity ignoring version, so a newer version of
				// the same entity is stored silently.
				if ((oldValue == null && _activityStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_activityStateId)))
				{
					FirePropertyChanged("ActivityStateId");
				}
			}
		}

		public ReadOnlyObservableCollection<UserStoryBoardStateViewModel> States { get; private set; }

		public UserStoryBoardStateViewModel CreateItemInStates(bool localInitialization)
		{
			UserStoryBoardStateViewModel result;
			// A local item is initialized with this pane's EntityId; otherwise ViewModelService
			// builds it. Either way it joins _states with this pane as owner.
			if (localInitialization)
			{
				result = new UserStoryBoardStateViewModel();
				result.InitNew(EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<UserStoryBoardStateViewModel>(this);
			}
			_states.Add(this, result);
			return result;
		}

		/// <inheritdoc/>
		protected override void Validate()
		{
			// Every validator below passes null as its message for its property.
			ValidateActivityName();
			ValidateActivityStateIcon();
			ValidateActivityStateName();
			ValidateActivityStateId();
			ValidateStates();
			ValidateRequirements();
			ValidateName();
			ValidateViewSettings();
			ValidateUserStoryBoardId();
			ValidateStereoTypeHierarchy();
			ValidateActivityUuid();
			ValidateArePinnedStateSettingsReady();
			ValidateSubElementsSortCriteria();
			ValidateIsAnyRowSelected();
			ValidateIsReadOnly();
		}

		private void ValidateActivityName()
		{
			string result = null;
			SetValidationError("ActivityName", result);
		}

		private void ValidateActivityStateIcon()
		{
			string result = null;
			SetValidationError("ActivityStateIcon", result);
		}

		private void ValidateActivityStateName()
		{
			string result = null;
			SetValidationError("ActivityStateName", result);
		}

		private void ValidateActivityStateId()
		{
			string result = null;
			SetValidationError("ActivityStateId", result);
		}

		private void ValidateStates()
		{
			string result = null;
			SetValidationError("States", result);
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> list = base.GetChildren();
			// The children are the base list plus every state, every requirement and the settings
			// model.
			list.AddRange(_states.Cast<ViewModel>());
			list.AddRange(_requirements.Cast<ViewModel>());
			list.Add(_viewSettings);
			return list;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Routes an incoming child by property name into the matching collection or field; any
			// other name goes to the base, and every child gets this pane as parent.
			switch (propertyName)
			{
				case "States":
					_states.Add((UserStoryBoardStateViewModel)childViewModel);
					break;

				case "Requirements":
					_requirements.Add((UserStoryBoardRealizeRequirementViewModel)childViewModel);
					break;

				case "ViewSettings":
					_viewSettings = (UserStoryBoardInstanceSettingsViewModel)childViewModel;
					break;

				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (UserStoryBoardPaneData)viewData;
			ActivityName = data.ActivityName;
			ActivityStateIcon = data.ActivityStateIcon;
			ActivityStateName = data.ActivityStateName;
			ActivityStateId = data.ActivityStateId;
			Name = data.Name;
			UserStoryBoardId = data.UserStoryBoardId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			ActivityUuid = data.ActivityUuid;
			_states.CopyFromViewDataCollection(this, data.States);
			_requirements.CopyFromViewDataCollection(this, data.Requirements);
			// Reuses or creates the settings model through the factory, or sets null when the data
			// carries no settings.
			ViewSettings = data.ViewSettings != null ? ViewModelFactory.GetOrCreate<UserStoryBoardInstanceSettingsViewModel>(this, data.ViewSettings) : null;


			// Fallbacks to the previous load. For example, a first load named "Sprint" followed by
			// one with an empty name keeps "Sprint".
			if (string.IsNullOrEmpty(Name))
			{
				Name = _cachedName;
			}

			if (ViewSettings == null)
			{
				ViewSettings = _cachedViewSettings;
			}

			if (UserStoryBoardId == null)
			{
				UserStoryBoardId = _cachedUserStoryBoardId;
			}

			// The cache is updated after the fallbacks and before the localized default, so it
			// never holds the default title.
			_cachedName = Name;
			_cachedViewSettings = ViewSettings;
			_cachedUserStoryBoardId = UserStoryBoardId;

			// Runs only when neither the data nor the cache supplied a non-blank name.
			if (string.IsNullOrWhiteSpace(Name))
			{
				Name = LocalizationService.Localize("UserStoryBoardPane_Title");
			}


			// Subscribes to IsPinned on the states before ReadPinnedStateSettings assigns their
			// flags.
			_states.Observe(this, OnStateIsPinnedChanged, "IsPinned");
			ReadPinnedStateSettings();
		}

		private void OnStateIsPinnedChanged(object sender, EventArgs eventArgs)
		{
			// Any sender that is not a state model is ignored; for a state, the whole pinned set
			// is written again, not only the state that changed.
			if (!(sender is UserStoryBoardStateViewModel))
			{
				return;
			}
			WritePinnedStateSettings();
		}

		/// <summary>
		/// Set to false while ReadPinnedStateSettings assigns flags and to true at its end.
		/// </summary>
		public bool ArePinnedStateSettingsReady { get; set; }

		private void ReadPinnedStateSettings()
		{
			ArePinnedStateSettingsReady = false;

			// When no settings exist and a user is logged in, a new settings model is created for
			// that user, keyed by the activity uuid, with grid headers expanded, and inserted
			// through ViewModelService.
			if (ViewSettings == null && ApplicationService.ActiveUser != null)
			{
				this.ViewSettings = new UserStoryBoardInstanceSettingsViewModel();
				this.ViewSettings.InitNew(ApplicationService.ActiveUser.EntityId);
				this.ViewSettings.ViewUuid = ActivityUuid.ToString();
				this.ViewSettings.GridHeadersExpanded = true;
				ViewModelService.InsertViewModel(this.ViewSettings);
			}

			if (ViewSettings != null)
			{
				// An empty or unreadable settings string falls back to the default pinning in
				// InitPinnedStatesWithoutSettings.
				if (string.IsNullOrEmpty(this.ViewSettings.PinnedStateSettings))
				{
					InitPinnedStatesWithoutSettings();
				}
				else
				{
					var pinnedStateSettings = PinnedStateSettings.Deserialize(ViewSettings.PinnedStateSettings);
					if (pinnedStateSettings == null)
					{
						InitPinnedStatesWithoutSettings();
						return;
					}
					List<UserStoryBoardStateViewModel> setupStates = new List<UserStoryBoardStateViewModel>();
					// Saved flags are applied to states matched by Uuid; saved entries whose state
					// no longer exists are skipped.
					foreach (var stateSetting in pinnedStateSettings.StateSettings.ToList())
					{
						var statedPin = this.States.FirstOrDefault(state => state.Uuid == stateSetting.StateUuid);
						if (statedPin != null)
						{
							statedPin.IsPinned = stateSetting.IsPinned;
							setupStates.Add(statedPin);
						}
					}

					// Any state without a saved entry, such as one added since the last save, is
					// pinned. The query is evaluated only after setupStates is complete.
					var newStates = this.States.Where(state => !setupStates.Contains(state));

					foreach (var item in newStates)
					{
						item.IsPinned = true;
					}
				}
			}
			else
			{
				// With no settings model, which happens when no user is active, every state is
				// pinned.
				foreach (var state in States)
				{
					state.IsPinned = true;
				}
			}

			ArePinnedStateSettingsReady = true;
		}

		private void InitPinnedStatesWithoutSettings()
		{
			// Walks the states by Position. The state at position 0 is always pinned but does not
			// start the run. Before the first pin, a state is pinned only if some requirement is
			// currently in it, and every state after that is pinned. For example, with positions 0
			// to 3 and a requirement only in state 2, the result is pinned, unpinned, pinned,
			// pinned. If no requirement matches, all states are pinned.
			bool isStatePinAdded = false;
			foreach (var stateViewModel in States.OrderBy(state => state.Position))
			{
				if (isStatePinAdded || stateViewModel.Position == 0)
				{
					stateViewModel.IsPinned = true;
				}
				else
				{
					isStatePinAdded = stateViewModel.IsPinned = Requirements.Any(req => req.RequirementCurrentStateId.EqualsIgnoreVersion(stateViewModel.EntityId));
				}
			}
			if (!isStatePinAdded)
			{
				foreach (var state in States)
				{
					state.IsPinned = true;
				}
			}
		}

		private void WritePinnedStateSettings()
		{
			if (this.ViewSettings != null)
			{
				// Rebuilds the settings from the current states. A repeated Uuid updates its
				// existing entry, so the last state with that Uuid decides the flag. The
				// serialized result replaces the stored string.
				var pinnedStateSettings = new PinnedStateSettings();
				foreach (var stateViewModel in this.States)
				{
					var existingSetting = pinnedStateSettings.StateSettings.FirstOrDefault(setting => setting.StateUuid == stateViewModel.Uuid);

					if (existingSetting == null)
					{
						pinnedStateSettings.StateSettings.Add(new StateSetting(stateViewModel.Uuid, stateViewModel.IsPinned));
					}
					else
					{
						existingSetting.IsPinned = stateViewModel.IsPinned;
					}
				}
				this.ViewSettings.PinnedStateSettings = pinnedStateSettings.Serialize();
			}
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (UserStoryBoardPaneData)viewData;
			// Only these values go back to the data. The name, activity fields and states are not
			// copied.
			data.ActivityStateId = ActivityStateId;
			data.Requirements = _requirements.GetViewDataCollection<UserStoryBoardRealizeRequirementViewData>();
			data.ViewSettings = ViewSettings != null ? ViewSettings.GetViewData<UserStoryBoardInstanceSettingsViewData>() : null;
			data.UserStoryBoardId = UserStoryBoardId;
			WritePinnedStateSettings();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields only the ids that are set, in the order entity, activity state, board.
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (ActivityStateId != null)
			{
				yield return ActivityStateId;
			}
			if (UserStoryBoardId != null)
			{
				yield return UserStoryBoardId;
			}
		}

		public ReadOnlyObservableCollection<UserStoryBoardRealizeRequirementViewModel> Requirements { get; private set; }

		public UserStoryBoardRealizeRequirementViewModel CreateItemInRequirements(bool localInitialization)
		{
			UserStoryBoardRealizeRequirementViewModel result;
			// Builds a requirement the same way CreateItemInStates builds a state, and adds it to
			// _requirements with this pane as owner.
			if (localInitialization)
			{
				result = new UserStoryBoardRealizeRequirementViewModel();
				result.InitNew(EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<UserStoryBoardRealizeRequirementViewModel>(this);
			}
			_requirements.Add(this, result);
			return result;
		}

		private void ValidateRequirements()
		{
			string result = null;
			SetValidationError("Requirements", result);
		}

		public void RemoveItemFromStates(UserStoryBoardStateViewModel item)
		{
			_states.Remove(item);
		}

		public void RemoveItemFromRequirements(UserStoryBoardRealizeRequirementViewModel item)
		{
			_requirements.Remove(item);
		}

		public UserStoryBoardPaneModel()
		{
			// The public collections are read-only wrappers over the private ones, so callers
			// change items only through the Create and Remove methods.
			States = new ReadOnlyObservableCollection<UserStoryBoardStateViewModel>(_states);
			Requirements = new ReadOnlyObservableCollection<UserStoryBoardRealizeRequirementViewModel>(_requirements);
			// A requirement moving to another state is reported as a change of Requirements.
			_requirements.Observe(this, OnRequirementStateChanged, "RequirementCurrentStateId");
			InitSubElements();
			ObserveChildren(_requirements);
		}

		private void OnRequirementStateChanged()
		{
			FirePropertyChanged("Requirements");
		}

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
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		private void ValidateName()
		{
			string result = null;
			SetValidationError("Name", result);
		}

		public UserStoryBoardInstanceSettingsViewModel ViewSettings
		{
			get
			{
				return _viewSettings;
			}
			set
			{
				// Compares by reference, so only a different instance replaces the settings and
				// gets this pane as its parent.
				if (!ReferenceEquals(_viewSettings, value))
				{
					_viewSettings = value;
					if (_viewSettings != null)
					{
						_viewSettings.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("ViewSettings");
				}
			}
		}

		private void ValidateViewSettings()
		{
			string result = null;
			SetValidationError("ViewSettings", result);
		}

		public EntityId UserStoryBoardId
		{
			get
			{
				return _userStoryBoardId;
			}
			set
			{
				var oldValue = _userStoryBoardId;
				_userStoryBoardId = value;
				Validate();
				if ((oldValue == null && _userStoryBoardId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_userStoryBoardId)))
				{
					FirePropertyChanged("UserStoryBoardId");
				}
			}
		}

		private void ValidateUserStoryBoardId()
		{
			string result = null;
			SetValidationError("UserStoryBoardId", result);
		}

		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		private void ValidateStereoTypeHierarchy()
		{
			string result = null;
			SetValidationError("StereoTypeHierarchy", result);
		}

		public Guid ActivityUuid
		{
			get
			{
				return _activityUuid;
			}
			internal set
			{
				if (_activityUuid != value)
				{
					_activityUuid = value;
					FirePropertyChanged("ActivityUuid");
				}
			}
		}

		private void ValidateActivityUuid()
		{
			string result = null;
			SetValidationError("ActivityUuid", result);
		}

		public Dictionary<string, double?> GetColumnWidths()
		{
			// Column widths are kept in the settings model through BacklogGridSettingsHandler;
			// SetColumnWidth also passes the parent view model.
			return BacklogGridSettingsHandler.GetColumnWidths(this.ViewSettings);
		}

		public void SetColumnWidth(double columnWidth, string columnKey)
		{
			BacklogGridSettingsHandler.SetColumnWidth(ParentViewModel, this.ViewSettings, columnWidth, columnKey);
		}

		private void ValidateArePinnedStateSettingsReady()
		{
			string result = null;
			SetValidationError("ArePinnedStateSettingsReady", result);
		}

		public bool IsAnyRowSelected
		{
			get
			{
				return isAnyRowSelected;
			}
			// Raises a notification on every set, even when the value is unchanged.
			set
			{
				isAnyRowSelected = value;
				FirePropertyChanged("IsAnyRowSelected");
			}
		}

		public void UpdateAvailableStates(IList<UserStoryBoardRealizeRequirementViewModel> models)
		{
			// A state stays available only if every selected requirement may move to it. For
			// example, if A allows S1 and S2 and B allows S2 and S3, only S2 remains available. An
			// empty selection leaves no state available.
			IsAnyRowSelected = true;
			IEnumerable<IEnumerable<UserStoryBoardStateViewModel>> stateIdsPerSelectedRequirement = models.Select(this.GetAllowedStates);
			var availableStateIdsInAllSelectedRequirement = IntersectAll(stateIdsPerSelectedRequirement);
			foreach (UserStoryBoardStateViewModel state in States)
			{
				state.IsAvailable = availableStateIdsInAllSelectedRequirement.Contains(state);
			}
		}

		private IEnumerable<UserStoryBoardStateViewModel> GetAllowedStates(UserStoryBoardRealizeRequirementViewModel contextRequirement)
		{
			// A null requirement, or one not owned by a pane, allows no state, which empties the
			// intersection.
			if (contextRequirement == null)
			{
				return Enumerable.Empty<UserStoryBoardStateViewModel>();
			}
			if (!(contextRequirement.ParentViewModel is UserStoryBoardPaneModel parentUserStoryBoardPane))
			{
				return Enumerable.Empty<UserStoryBoardStateViewModel>();
			}
			// Checks the states of the requirement's own pane for a move drop. The result is lazy
			// and is evaluated when IntersectAll enumerates it.
			var droppableExtension = new UserStoryBoardPaneDroppable();
			return parentUserStoryBoardPane.States.Where(state => droppableExtension.IsDroppableOn(contextRequirement, state, DragDropType.Move));
		}

		private List<T> IntersectAll<T>(IEnumerable<IEnumerable<T>> lists)
		{
			// The first sequence seeds the set and each later one narrows it. With no sequences at
			// all, the result is an empty list.
			HashSet<T> hashSet = null;
			foreach (var list in lists)
			{
				if (hashSet == null)
				{
					hashSet = new HashSet<T>(list);
				}
				else
				{
					hashSet.IntersectWith(list);
				}
			}
			if (hashSet != null)
			{
				return hashSet.ToList();
			}
			return new List<T>();
		}

		/// <summary>
		/// Property declaration for SubElementsSortCriteria
		/// </summary>
		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get
			{
				return (_subElementsSortCriteria);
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

		/// <summary>
		/// Sub elements
		/// </summary>
		public ObservableCompositeList SubElements
		{
			get
			{
				return (_subElements);
			}
		}

		/// <summary>
		/// Initializes sub elements
		/// </summary>
		private void InitSubElements()
		{
			_subElements = new ObservableCompositeList();
			_subElements.AddList(_states);
		}

		/// <summary>
		/// Validates the SubElementsSortCriteria property
		/// </summary>
		private void ValidateSubElementsSortCriteria()
		{
			string result = null;
			SetValidationError("SubElementsSortCriteria", result);
		}

		/// <summary>
		/// Validates the IsAnyRowSelected property
		/// </summary>
		private void ValidateIsAnyRowSelected()
		{
			string result = null;
			SetValidationError("IsAnyRowSelected", result);
		}

		/// <summary>
		/// Property declaration for IsReadOnly
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return (_isReadOnly);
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

		/// <summary>
		/// Validates the IsReadOnly property
		/// </summary>
		private void ValidateIsReadOnly()
		{
			string result = null;
			SetValidationError("IsReadOnly", result);
		}

		/// <summary>
		/// Service and operation that InitializeViewModel runs to build the pane.
		/// </summary>
		private const string QUERY_MODEL_SERVICE_ID = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.UserStoryBoardService";

		private const string QUERY_OPERATION_ID = "CreateUserStoryBoardPane";

		public ViewModel InitializeViewModel(XElement additionalSerializationInfo)
		{
			// When the id is not yet known, it is read from the XML written by
			// GetAdditionalSerializationInfo. A parse exception is swallowed and leaves the id
			// null.
			if (UserStoryBoardId == null && additionalSerializationInfo != null)
			{
				try
				{
					UserStoryBoardId = EntityId.FromXElement(additionalSerializationInfo);
				}
				catch (Exception) { }
			}

			ViewModel parent;
			// With a board id, the operation runs on a context model for that board; without one,
			// it runs on this pane.
			if (UserStoryBoardId != null)
			{
				parent = new EntityContextViewModel();
				parent.Init(UserStoryBoardId, null);
			}
			else
			{
				parent = this;
			}

			return ViewModelService.ExecuteOperation(QUERY_MODEL_SERVICE_ID,
				QUERY_OPERATION_ID,
				parent,
				Enumerable.Empty<ViewModel>(),
				Enumerable.Empty<ViewModel>(),
				false);
		}

		public XElement GetAdditionalSerializationInfo()
		{
			// Returns no XML when there is no board id, so InitializeViewModel then skips the
			// parse.
			if (UserStoryBoardId == null)
			{
				return null;
			}
			return UserStoryBoardId.ToXmlElement("UserStoryBoardId");
		}
	}
}
