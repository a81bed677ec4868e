/*
 * Holds the state of a project plan view: scheduling defaults, the project identity, one root
 * activity shown as a tree grid, grid columns and Gantt view settings. Data arrives through
 * CopyFromViewData. It fills the scalar properties, gets child view models from ViewModelFactory,
 * rebuilds the root list, grid filter and current Gantt settings, and sorts SubElements.
 * CopyToViewData writes a subset back. Most setters skip equal values, rerun Validate over every
 * property, then fire their own name and "Item[]" so bindings through the string indexer refresh.
 * GetSettings collects the Gantt and grid settings to persist and stamps each Gantt model with the
 * expanded hierarchy built from Activity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	/// <summary>
	/// The attribute pairs this view model with ActivityProjectPlanViewData. CopyFromViewData and
	/// CopyToViewData cast their argument to that type, so any other ViewData type throws
	/// InvalidCastException there.
	/// </summary>
	[ViewModel(typeof(ActivityProjectPlanViewData))]
	public class ActivityProjectPlanViewModel : ValidatingViewModel, ISettingsView, IExtendedInitializingView, ISortableTreeGridView, IProjectPlanView, IGanttViewProjectSettings
	{
		#region - public properties -

		/// <summary>
		/// Backing fields for the scheduling defaults; each one is changed only through its
		/// property setter or the string indexer, and both paths validate and notify.
		/// </summary>
		private DateTime _defaultWorkingDayStartTime;

		private DateTime _defaultWorkingDayEndTime;

		private SchedulingPrecision _schedulingPrecision;

		private TimeUnit _defaultWorkingTimeUnit;

		private long _defaultWorkingTimePerDay;

		private string _projectName;

		private EntityId _projectId;

		private ActivityViewModel _activity;

		/// <summary>
		/// Holds zero or one element, matching Activity after InitRootActivityList runs.
		/// SubElements wraps this same list instance, so the list is cleared and refilled in place
		/// and never replaced.
		/// </summary>
		private List<ActivityViewModel> _rootActivityAsList;

		/// <summary>
		/// Extra values keyed by name. They come from the view data and from indexer writes whose
		/// key matches no typed property. The field stays null until one of those assigns it.
		/// </summary>
		private Dictionary<string, object> _additionalValues;

		private string _name;

		private bool _isEditable;

		private GanttViewSettingsModel _ganttViewSettings;

		/// <summary>
		/// A second Gantt settings model kept apart from _ganttViewSettings. CopyFromViewData
		/// creates it with no parent, and it is the Gantt model that GetSettings returns.
		/// </summary>
		private GanttViewSettingsModel _currentGanttViewSettings;

		private CustomizedViewTypeSettingsViewModel _settings;

		private string _stereoTypeHierarchy;

		private WorkloadUnit _workloadUnit;

		private TimeUnit _timeUnit;

		private DateTime _revisionDate;

		/// <summary>
		/// Local-time copy of _revisionDate, recomputed only in the RevisionDate setter.
		/// </summary>
		private DateTime _localRevisionDate;

		private GanttActivityLabelSettings _activityLabelSettings;

		private ObservableCompositeList _subElements;

		private ProjectPlanExportGanttViewSettingsModel _ganttViewExportSettings;

		private ActivityWithPortsViewModel _currentActivityWithPorts;

		private bool _showCriticalPath;

		private GridFilterViewModel _gridFilter;

		private bool _showCriticalPathOnDemand;

		private bool _isShowCriticalPathOnDemandInitialized;

		private bool _inlineCreationOfActivitiesEnabled;

		private long? _instanceIdOfActivityViewWithInlineCreateRowToExpand;

		private bool _isCalendarExportPossible;

		private List<string> _activityStereoTypeIdsWithCreateRights;

		private List<string> _activityStereoTypeIdsWithEditRights;

		private bool _hideExpanderButton;

		public ViewModel AsViewModel
		{
			get { return this; }
		}

		public IList<ProjectPlanAvailableActivityStereoTypeInfo> AvailableStereoTypesForCreationOfActivities { get; set; }

		public IList<ProjectPlanAvailableActivityStereoTypeInfo> AvailableStereoTypesForEditOfActivities { get; set; }

		public HashSet<string> StereoTypesWithHiddenCreateActivityCommand { get; set; }

		public bool RefreshDisabled { get; set; }

		/// <summary>
		/// Column view models for the grid. The constructor observes them for sort changes, and
		/// CopyFromViewData and AddChild refill them.
		/// </summary>
		private readonly ViewModelCollection<GridColumnViewModel> _gridColumns = new ViewModelCollection<GridColumnViewModel>();

		public ActivityProjectPlanViewModel()
		{
			// Every list starts empty rather than null, so readers can enumerate them before any
			// view data arrives.
			_rootActivityAsList = new List<ActivityViewModel>();
			StereoTypesWithHiddenCreateActivityCommand = new HashSet<string>();
			AvailableStereoTypesForCreationOfActivities = new List<ProjectPlanAvailableActivityStereoTypeInfo>();
			AvailableStereoTypesForEditOfActivities = new List<ProjectPlanAvailableActivityStereoTypeInfo>();
			ActivityStereoTypeIdsWithCreateRights = new List<string>();
			// This assignment goes through the property setter, so
			// ProjectPlanViewModelUtil.InitActivityStereoTypesForEdit already runs here, after
			// AvailableStereoTypesForEditOfActivities was assigned above.
			ActivityStereoTypeIdsWithEditRights = new List<string>();

			// Only a change to SortIndex or SortOrder on a column triggers this callback. It
			// announces GridColumns, then re-sorts SubElements by the new column sort unless
			// IsRefreshing is set. CopyFromViewData sorts once itself at its end.
			_gridColumns.Observe(this,
				() =>
				{
					this.FirePropertyChanged(nameof(GridColumns));
					if (!IsRefreshing)
					{
						TreeQueryViewModelHelper.SortSubElements(this, GridColumns, nameof(SubElements));
					}
				},
				nameof(GridColumnViewModel.SortIndex), nameof(GridColumnViewModel.SortOrder));

		}

		public DateTime DefaultWorkingDayStartTime
		{
			get
			{
				return _defaultWorkingDayStartTime;
			}
			set
			{
				// Setters of this shape store a changed value, rerun the whole Validate pass, then
				// fire the property's own name and "Item[]" so that bindings through the string
				// indexer read it again.
				if (_defaultWorkingDayStartTime != value)
				{
					var oldValue = _defaultWorkingDayStartTime;
					_defaultWorkingDayStartTime = value;

					Validate();

					FirePropertyChanged(nameof(DefaultWorkingDayStartTime));
					FirePropertyChanged("Item[]");
				}
			}
		}

		public DateTime DefaultWorkingDayEndTime
		{
			get
			{
				return _defaultWorkingDayEndTime;
			}
			set
			{
				if (_defaultWorkingDayEndTime != value)
				{
					var oldValue = _defaultWorkingDayEndTime;
					_defaultWorkingDayEndTime = value;

					Validate();

					FirePropertyChanged(nameof(DefaultWorkingDayEndTime));
					FirePropertyChanged("Item[]");
				}
			}
		}

		public SchedulingPrecision SchedulingPrecision
		{
			get
			{
				return _schedulingPrecision;
			}
			set
			{
				if (_schedulingPrecision != value)
				{
					var oldValue = _schedulingPrecision;
					_schedulingPrecision = value;

					Validate();

					FirePropertyChanged(nameof(SchedulingPrecision));
					FirePropertyChanged("Item[]");
				}
			}
		}

		public TimeUnit DefaultWorkingTimeUnit
		{
			get
			{
				return _defaultWorkingTimeUnit;
			}
			set
			{
				if (_defaultWorkingTimeUnit != value)
				{
					var oldValue = _defaultWorkingTimeUnit;
					_defaultWorkingTimeUnit = value;

					Validate();

					FirePropertyChanged(nameof(DefaultWorkingTimeUnit));
					FirePropertyChanged("Item[]");
				}
			}
		}

		public long DefaultWorkingTimePerDay
		{
			get
			{
				return _defaultWorkingTimePerDay;
			}
			set
			{
				if (_defaultWorkingTimePerDay != value)
				{
					var oldValue = _defaultWorkingTimePerDay;
					_defaultWorkingTimePerDay = value;

					Validate();

					FirePropertyChanged(nameof(DefaultWorkingTimePerDay));
					FirePropertyChanged("Item[]");
				}
			}
		}

		public string ProjectName
		{
			get
			{
				return _projectName;
			}
			set
			{
				if (_projectName != value)
				{
					var oldValue = _projectName;
					_projectName = value;

					Validate();

					FirePropertyChanged(nameof(ProjectName));
					FirePropertyChanged("Item[]");
				}
			}
		}

		public EntityId ProjectId
		{
			get
			{
				return _projectId;
			}
			set
			{
				// Work around #CF-67A25/RIAFRAMEWORK-7325: the automatically generated comparison fails in this scenario, and only compares the entity id
				var oldValue = _projectId;
				_projectId = value;

				Validate();

				// ProjectId is announced only when the id goes from null to non-null, or when
				// EqualsIgnoreVersion reports a different id. A new version of the same entity
				// therefore stays silent, while "Item[]" below fires in every case.
				if (null == oldValue && null != _projectId ||
					null != oldValue && !oldValue.EqualsIgnoreVersion(_projectId))
				{
					FirePropertyChanged(nameof(ProjectId));
				}
				FirePropertyChanged("Item[]");
			}
		}

		public ActivityViewModel Activity
		{
			get
			{
				return _activity;
			}
			set
			{
				// Reference comparison. A new activity is parented to this plan before validation.
				// Unlike the scalar setters this fires no "Item[]", since the indexer does not
				// expose Activity.
				if (_activity != value)
				{
					_activity = value;
					if (_activity != null)
					{
						_activity.SetParentViewModel(this);
					}

					Validate();

					FirePropertyChanged(nameof(Activity));
				}
			}
		}

		public Dictionary<string, object> AdditionalValues
		{
			get
			{
				return _additionalValues;
			}
			private set
			{
				// Only CopyFromViewData assigns this. The comparison is by reference, so a
				// different dictionary with the same entries still validates and notifies.
				if (_additionalValues != value)
				{
					var oldValue = _additionalValues;
					_additionalValues = value;

					Validate();

					FirePropertyChanged(nameof(AdditionalValues));
					FirePropertyChanged("Item[]");
				}
			}
		}

		/// <summary>
		/// String indexer over the typed properties, refreshed through the "Item[]" notifications
		/// that the setters fire.
		/// </summary>
		public object this[string index]
		{
			get
			{
				// The dictionary is checked first, so a key stored there shadows a typed property
				// of the same name. If AdditionalValues holds "ProjectName", this["ProjectName"]
				// returns that entry and not ProjectName. An unknown key with no entry returns
				// null.
				if (_additionalValues != null && _additionalValues.ContainsKey(index))
				{
					return _additionalValues[index];
				}

				// Read-through for the typed properties. Name, RevisionDate, GridWidth, IsEditable
				// and the on-demand flags are not listed, so they yield null unless
				// AdditionalValues holds that key.
				if (index == nameof(DefaultWorkingDayStartTime))
				{
					return this.DefaultWorkingDayStartTime;
				}

				if (index == nameof(DefaultWorkingDayEndTime))
				{
					return this.DefaultWorkingDayEndTime;
				}

				if (index == nameof(SchedulingPrecision))
				{
					return this.SchedulingPrecision;
				}

				if (index == nameof(DefaultWorkingTimeUnit))
				{
					return this.DefaultWorkingTimeUnit;
				}

				if (index == nameof(DefaultWorkingTimePerDay))
				{
					return this.DefaultWorkingTimePerDay;
				}

				if (index == nameof(ProjectName))
				{
					return this.ProjectName;
				}

				if (index == nameof(ProjectId))
				{
					return this.ProjectId;
				}

				if (index == nameof(StereoTypeHierarchy))
				{
					return this.StereoTypeHierarchy;
				}

				if (index == nameof(WorkloadUnit))
				{
					return this.WorkloadUnit;
				}

				if (index == nameof(TimeUnit))
				{
					return this.TimeUnit;
				}

				if (index == nameof(ActivityLabelSettings))
				{
					return this.ActivityLabelSettings;
				}

				if (index == nameof(ShowCriticalPath))
				{
					return this.ShowCriticalPath;
				}

				if (index == nameof(InlineCreationOfActivitiesEnabled))
				{
					return this.InlineCreationOfActivitiesEnabled;
				}

				if (index == nameof(IsCalendarExportPossible))
				{
					return this.IsCalendarExportPossible;
				}

				if (index == nameof(ActivityStereoTypeIdsWithCreateRights))
				{
					return ActivityStereoTypeIdsWithCreateRights;
				}

				if (index == nameof(ActivityStereoTypeIdsWithEditRights))
				{
					return ActivityStereoTypeIdsWithEditRights;
				}

				if (index == nameof(HideExpanderButton))
				{
					return this.HideExpanderButton;
				}

				return null;
			}
			set
			{
				// Writes go to the typed setters, which validate and notify. The casts are
				// unboxing conversions, so the value must already have the exact type. A boxed int
				// 8 for DefaultWorkingTimePerDay throws InvalidCastException because a boxed long
				// is required. Null for a DateTime or bool key throws NullReferenceException.
				if (index == nameof(DefaultWorkingDayStartTime))
				{
					this.DefaultWorkingDayStartTime = (DateTime)value;
					return;
				}

				if (index == nameof(DefaultWorkingDayEndTime))
				{
					this.DefaultWorkingDayEndTime = (DateTime)value;
					return;
				}

				if (index == nameof(SchedulingPrecision))
				{
					this.SchedulingPrecision = (SchedulingPrecision)value;
					return;
				}

				if (index == nameof(DefaultWorkingTimeUnit))
				{
					this.DefaultWorkingTimeUnit = (TimeUnit)value;
					return;
				}

				if (index == nameof(DefaultWorkingTimePerDay))
				{
					this.DefaultWorkingTimePerDay = (long)value;
					return;
				}

				if (index == nameof(ProjectName))
				{
					this.ProjectName = (string)value;
					return;
				}

				if (index == nameof(ProjectId))
				{
					this.ProjectId = (EntityId)value;
					return;
				}

				if (index == nameof(StereoTypeHierarchy))
				{
					this.StereoTypeHierarchy = (string)value;
					return;
				}

				if (index == nameof(WorkloadUnit))
				{
					this.WorkloadUnit = (WorkloadUnit)value;
					return;
				}

				if (index == nameof(TimeUnit))
				{
					this.TimeUnit = (TimeUnit)value;
					return;
				}

				if (index == nameof(ActivityLabelSettings))
				{
					this.ActivityLabelSettings = (GanttActivityLabelSettings)value;
					return;
				}

				if (index == nameof(ShowCriticalPath))
				{
					this.ShowCriticalPath = (bool)value;
					return;
				}

				if (index == nameof(InlineCreationOfActivitiesEnabled))
				{
					this.InlineCreationOfActivitiesEnabled = (bool)value;
					return;
				}

				if (index == nameof(IsCalendarExportPossible))
				{
					this.IsCalendarExportPossible = (bool)value;
					return;
				}

				if (index == nameof(ActivityStereoTypeIdsWithCreateRights))
				{
					ActivityStereoTypeIdsWithCreateRights = (List<string>)value;
					return;
				}

				if (index == nameof(ActivityStereoTypeIdsWithEditRights))
				{
					ActivityStereoTypeIdsWithEditRights = (List<string>)value;
					return;
				}

				if (index == nameof(HideExpanderButton))
				{
					this.HideExpanderButton = (bool)value;
					return;
				}

				// Any other key is stored in AdditionalValues, and the dictionary is created on
				// first use. Unlike the typed path, this runs no Validate and does not fire
				// AdditionalValues, only "Item[]".
				_additionalValues ??= new Dictionary<string, object>();
				_additionalValues[index] = value;
				FirePropertyChanged("Item[]");
			}
		}

		/// <summary>
		/// Returns a new read-only wrapper on each read. The wrapper reflects the live contents of
		/// _gridColumns, but two reads are different objects by reference.
		/// </summary>
		public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns
		{
			get { return new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns); }
		}

		public string Name
		{
			get
			{
				return _name;
			}
			// Set only by CopyFromViewData and UpdateName. Unlike the scalar settings it fires no
			// "Item[]" and the indexer does not expose it.
			private set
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

		#endregion - public properties -

		public event EventHandler<EventArgs> ChildViewModelsChanged;
		/// <summary>
		/// Raises ChildViewModelsChanged with this plan as sender; nothing happens when there are
		/// no subscribers.
		/// </summary>
		public void InvokeChildViewModelsChanged(EventArgs e)
		{
			if (null != ChildViewModelsChanged)
			{
				ChildViewModelsChanged(this, e);
			}
		}

		/// <summary>
		/// Runs every per-property validator in turn, once per setter call. Each validator here
		/// passes a null message to SetValidationError under its property name. RefreshDisabled
		/// uses a literal name instead of nameof.
		/// </summary>
		protected override void Validate()
		{
			ValidateDefaultWorkingDayStartTime();
			ValidateDefaultWorkingDayEndTime();
			ValidateSchedulingPrecision();
			ValidateDefaultWorkingTimeUnit();
			ValidateDefaultWorkingTimePerDay();
			ValidateProjectName();
			ValidateProjectId();
			ValidateActivity();
			ValidateAdditionalValues();
			ValidateName();
			ValidateRefreshDisabled();
			ValidateIsEditable();
			ValidateGanttViewSettings();
			ValidateSettings();
			ValidateGridWidth();
			ValidateStereoTypeHierarchy();
			ValidateWorkloadUnit();
			ValidateTimeUnit();
			ValidateRevisionDate();
			ValidateActivityLabelSettings();
			ValidateGanttViewExportSettings();
			ValidateShowCriticalPath();
			ValidateShowCriticalPathOnDemand();
			ValidateIsShowCriticalPathOnDemandInitialized();
			ValidateInlineCreationOfActivitiesEnabled();
			ValidateAvailableStereoTypesForCreationOfActivities();
			ValidateInstanceIdOfActivityViewWithInlineCreateRowToExpand();
			ValidateIsCalendarExportPossible();
			ValidateActivityStereoTypeIdsWithCreateRights();
			ValidateStereoTypesWithHiddenCreateActivityCommand();
			ValidateInstanceIdOfCreateActivityViewToFocus();
			ValidateActivityStereoTypeIdsWithEditRights();
			ValidateAvailableStereoTypesForEditOfActivities();
			ValidateCurrentActivityWithPorts();
			ValidateHideExpanderButton();
		}

		private void ValidateDefaultWorkingDayStartTime()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(DefaultWorkingDayStartTime), errorMessage);
		}

		private void ValidateDefaultWorkingDayEndTime()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(DefaultWorkingDayEndTime), errorMessage);
		}

		private void ValidateSchedulingPrecision()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(SchedulingPrecision), errorMessage);
		}

		private void ValidateDefaultWorkingTimeUnit()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(DefaultWorkingTimeUnit), errorMessage);
		}

		private void ValidateDefaultWorkingTimePerDay()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(DefaultWorkingTimePerDay), errorMessage);
		}

		private void ValidateProjectName()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(ProjectName), errorMessage);
		}

		private void ValidateProjectId()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(ProjectId), errorMessage);
		}

		private void ValidateActivity()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(Activity), errorMessage);
		}

		private void ValidateAdditionalValues()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(AdditionalValues), errorMessage);
		}

		private void ValidateName()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(Name), errorMessage);
		}

		protected override List<ViewModel> GetChildren()
		{
			// Appends the four child view models and every grid column to the base list. The
			// property names here mirror the cases in AddChild, which refills the same fields from
			// children.
			List<ViewModel> children = base.GetChildren();

			children.Add(this._activity);
			children.Add(this._ganttViewSettings);
			children.Add(this._settings);
			children.Add(this._ganttViewExportSettings);
			children.AddRange(_gridColumns);

			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Routes a child to its field by property name and writes the field directly, so no
			// setter, Validate or change notification runs. Grid columns are appended, so repeated
			// calls add more columns. Unknown names go to the base class.
			if (propertyName == nameof(Activity))
			{
				_activity = (ActivityViewModel)childViewModel;
			}
			else if (propertyName == nameof(GanttViewSettings))
			{
				_ganttViewSettings = (GanttViewSettingsModel)childViewModel;
			}
			else if (propertyName == nameof(Settings))
			{
				_settings = (CustomizedViewTypeSettingsViewModel)childViewModel;
			}
			else if (propertyName == nameof(GanttViewExportSettings))
			{
				_ganttViewExportSettings = (ProjectPlanExportGanttViewSettingsModel)childViewModel;
			}
			else if (propertyName == nameof(GridColumns))
			{
				_gridColumns.Add((GridColumnViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			// Every child is parented to this plan, whether it was routed here or passed to the
			// base class.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// Refreshes the whole plan from view data. The scalar assignments come first, so each
			// changed value runs Validate and fires its notifications. Later steps depend on
			// order: the root list needs Activity, the filter and grid settings need the copied
			// columns, and the stereotype setup comes last.
			ActivityProjectPlanViewData modelData = (ActivityProjectPlanViewData)viewData;

			this.DefaultWorkingDayStartTime = modelData.DefaultWorkingDayStartTime;
			this.DefaultWorkingDayEndTime = modelData.DefaultWorkingDayEndTime;
			this.SchedulingPrecision = modelData.SchedulingPrecision;
			this.DefaultWorkingTimeUnit = modelData.DefaultWorkingTimeUnit;
			this.DefaultWorkingTimePerDay = modelData.DefaultWorkingTimePerDay;
			this.ProjectName = modelData.ProjectName;
			this.ProjectId = modelData.ProjectId;
			this.StereoTypeHierarchy = modelData.StereoTypeHierarchy;
			this.WorkloadUnit = modelData.WorkloadUnit;
			this.TimeUnit = modelData.TimeUnit;
			this.ActivityLabelSettings = modelData.ActivityLabelSettings;
			this.ShowCriticalPath = modelData.ShowCriticalPath;
			this.InlineCreationOfActivitiesEnabled = modelData.InlineCreationOfActivitiesEnabled;
			this.IsCalendarExportPossible = modelData.IsCalendarExportPossible;
			this.ActivityStereoTypeIdsWithCreateRights = modelData.ActivityStereoTypeIdsWithCreateRights;
			this.ActivityStereoTypeIdsWithEditRights = modelData.ActivityStereoTypeIdsWithEditRights;
			this.HideExpanderButton = modelData.HideExpanderButton;

			// Child view models come from ViewModelFactory.GetOrCreate with this plan as parent; a
			// null in the view data clears the matching property.
			Activity = modelData.Activity != null ? ViewModelFactory.GetOrCreate<ActivityViewModel>(this, modelData.Activity) : null;
			GanttViewSettings = modelData.GanttViewSettings != null ? ViewModelFactory.GetOrCreate<GanttViewSettingsModel>(this, modelData.GanttViewSettings) : null;
			Settings = modelData.Settings != null ? ViewModelFactory.GetOrCreate<CustomizedViewTypeSettingsViewModel>(this, modelData.Settings) : null;
			GanttViewExportSettings = modelData.GanttViewExportSettings != null ? ViewModelFactory.GetOrCreate<ProjectPlanExportGanttViewSettingsModel>(this, modelData.GanttViewExportSettings) : null;
			_gridColumns.CopyFromViewDataCollection(this, modelData.GridColumns);
			Name = modelData.Name;
			AdditionalValues = modelData.AdditionalValues;
			// Must follow the Activity assignment above, because it syncs the root list to that
			// value.
			InitRootActivityList();
			// The plan is editable only when the view data's EntityIdKind is Entity; any other
			// kind makes it read-only.
			IsEditable = EntityIdKind.Entity == modelData.EntityIdKind;
			// Runs after the grid columns are copied, so a filter can be created for each current
			// column.
			InitGridFilter();
			// The first time, CurrentGanttViewSettings is built from the view data without a
			// parent and announced. Later it is re-copied only when the view data refers to a
			// different entity id, so its state is kept for the same id. With no Gantt settings in
			// the view data it becomes an empty model, and no change fires.
			if (modelData.GanttViewSettings != null)
			{
				if (_currentGanttViewSettings == null)
				{
					_currentGanttViewSettings = ViewModelFactory.CreateViewModel<GanttViewSettingsModel>(null, modelData.GanttViewSettings);
					FirePropertyChanged("CurrentGanttViewSettings");
				}
				else if (_currentGanttViewSettings.EntityId != modelData.GanttViewSettings.EntityId)
				{
					_currentGanttViewSettings.InternalCopyFromViewData(modelData.GanttViewSettings);
				}
			}
			else
			{
				_currentGanttViewSettings = new GanttViewSettingsModel();
			}

			ProjectPlanViewModelUtil.SetEditableGridColumns(_gridColumns);
			// Applies the saved grid settings to the columns. The callback is how the stored grid
			// width reaches GridWidth.
			GridSettingsHandler.ApplySettings(GridColumns, Settings, (gridWidth) => { GridWidth = gridWidth; });

			// Sorts the root list once, using the columns' final SortIndex and SortOrder.
			TreeQueryViewModelHelper.SortSubElements(this, GridColumns, nameof(SubElements));
			// Fired unconditionally, so listeners read ActivityLabelSettings again even when its
			// setter saw an equal value.
			FirePropertyChanged("ActivityLabelSettings");
			// Receives this plan only after every other value above has been set.
			ProjectPlanViewModelUtil.InitStereoTypesForCreateActivityView(this);
		}

		private void InitRootActivityList()
		{
			// Keeps the root list in step with Activity. With Activity null, a non-empty list is
			// cleared. With an activity not yet in the list, the list becomes that single
			// activity. SubElements is announced only when the list changed, so calling this twice
			// with the same activity fires once.
			if (Activity == null && _rootActivityAsList.Any())
			{
				_rootActivityAsList.Clear();
				FirePropertyChanged(nameof(SubElements));
			}
			else if (Activity != null && !_rootActivityAsList.Contains(Activity))
			{
				_rootActivityAsList.Clear();
				_rootActivityAsList.Add(Activity);
				FirePropertyChanged(nameof(SubElements));
			}
		}

		public bool IsEditable
		{
			get
			{
				return _isEditable;
			}
			set
			{
				// Derived in CopyFromViewData from EntityIdKind. The setter notifies but, unlike
				// most setters here, does not run Validate.
				if (_isEditable != value)
				{
					_isEditable = value;
					FirePropertyChanged(nameof(this.IsEditable));
				}
			}
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			// Writes back the scheduling defaults, the project name and id, each child's view data
			// (null when the child is null) and the AdditionalValues dictionary itself. The other
			// properties filled by CopyFromViewData are not written here.
			ActivityProjectPlanViewData modelData = (ActivityProjectPlanViewData)viewData;

			modelData.DefaultWorkingDayStartTime = this.DefaultWorkingDayStartTime;
			modelData.DefaultWorkingDayEndTime = this.DefaultWorkingDayEndTime;
			modelData.SchedulingPrecision = this.SchedulingPrecision;
			modelData.DefaultWorkingTimeUnit = this.DefaultWorkingTimeUnit;
			modelData.DefaultWorkingTimePerDay = this.DefaultWorkingTimePerDay;
			modelData.ProjectName = this.ProjectName;
			modelData.ProjectId = this.ProjectId;
			modelData.Activity = this.Activity != null ? this.Activity.GetViewData<ActivityViewData>() : null;
			modelData.GanttViewSettings = this.GanttViewSettings != null ? this.GanttViewSettings.GetViewData<GanttViewSettingsData>() : null;
			modelData.Settings = this.Settings != null ? this.Settings.GetViewData<CustomizedViewTypeSettingsViewData>() : null;
			modelData.GanttViewExportSettings = this.GanttViewExportSettings != null ? this.GanttViewExportSettings.GetViewData<ProjectPlanExportGanttViewSettingsData>() : null;
			modelData.AdditionalValues = this.AdditionalValues;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields at most two ids: this plan's own EntityId first, then ProjectId, each skipped
			// when null.
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (ProjectId != null)
			{
				yield return ProjectId;
			}
		}

		private void ValidateRefreshDisabled()
		{
			string errorMessage = null;

			this.SetValidationError("RefreshDisabled", errorMessage);
		}

		private void ValidateIsEditable()
		{
			string errorMessage = null;
			this.SetValidationError(nameof(this.IsEditable), errorMessage);
		}

		public List<ViewModel> GetTreeGridChildRows()
		{
			// The tree grid has a single top row, the root activity.
			return new List<ViewModel> { this._activity };
		}

		#region - public properties for child view models -

		public GanttViewSettingsModel GanttViewSettings
		{
			get
			{
				return _ganttViewSettings;
			}
			set
			{
				// Reference comparison; a new model is parented to this plan. GetSettings returns
				// CurrentGanttViewSettings, not this model.
				if (_ganttViewSettings != value)
				{
					_ganttViewSettings = value;
					if (_ganttViewSettings != null)
					{
						_ganttViewSettings.SetParentViewModel(this);
					}

					Validate();

					FirePropertyChanged(nameof(GanttViewSettings));
				}
			}
		}

		private void ValidateGanttViewSettings()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(GanttViewSettings), errorMessage);
		}

		public IEnumerable<ViewModel> GetSettings()
		{
			// Builds the settings to persist. The current Gantt model comes first when present,
			// then the grid settings from GridSettingsHandler.
			List<ViewModel> models = new List<ViewModel>();

			if (CurrentGanttViewSettings != null)
			{
				models.Add(CurrentGanttViewSettings);
			}

			var gridSettings = GridSettingsHandler.GetSettings(this, GridWidth, GridColumns, Settings);

			models.AddRange(gridSettings);

			// This Where is lazy. It is enumerated only inside
			// SetExpandedHierarchyToGanttViewSettings, after models is complete, so it covers
			// every Gantt model in the final list, including any that the grid settings
			// contributed.
			var ganttViewSettings = models.Where(cur => cur is GanttViewSettingsModel);
			// The XML is built once from Activity and shared by every Gantt model below.
			var expandedActivitiesSettingsAsXml = GanttViewExpandedHierarchySettingsInitializer.Init(Activity).ToXml();

			SetExpandedHierarchyToGanttViewSettings(ganttViewSettings, expandedActivitiesSettingsAsXml);

			return models;
		}

		private void SetExpandedHierarchyToGanttViewSettings(IEnumerable<ViewModel> ganttViewSettings, string expandedHierarchySettingsAsXml)
		{
			// Overwrites ExpandedActivitiesSettings on each item that is a GanttViewSettingsModel.
			// The cast check also skips any other item when a caller passes an unfiltered
			// sequence.
			foreach (ViewModel vm in ganttViewSettings)
			{
				var settings = vm as GanttViewSettingsModel;

				if (settings != null)
				{
					settings.ExpandedActivitiesSettings = expandedHierarchySettingsAsXml;
				}
			}
		}

		public GanttViewSettingsModel CurrentGanttViewSettings
		{
			// Read-only from outside; only CopyFromViewData replaces or updates the backing field.
			get
			{
				return _currentGanttViewSettings;
			}
		}

		public CustomizedViewTypeSettingsViewModel Settings
		{
			get
			{
				return _settings;
			}
			set
			{
				// Reference comparison; a new settings model is parented here. GridSettingsHandler
				// reads it both when settings are applied and when they are gathered.
				if (_settings != value)
				{
					_settings = value;
					if (_settings != null)
					{
						_settings.SetParentViewModel(this);
					}

					Validate();

					FirePropertyChanged(nameof(Settings));
				}
			}
		}

		private void ValidateSettings()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(Settings), errorMessage);
		}

		/// <summary>
		/// Set by the GridSettingsHandler callback in CopyFromViewData and handed back to
		/// GridSettingsHandler.GetSettings. It is a plain auto-property without validation or
		/// notification.
		/// </summary>
		public double? GridWidth { get; set; }

		private void ValidateGridWidth()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(GridWidth), errorMessage);
		}

		#endregion - public properties for child view models -
		#region - data validation methods for properties -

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
					var oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;

					Validate();

					FirePropertyChanged(nameof(StereoTypeHierarchy));
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateStereoTypeHierarchy()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(StereoTypeHierarchy), errorMessage);
		}
		#endregion  - data validation methods for properties -

		#region - child view models initialization method -

		public ViewModel InitializeViewModel(XElement additionalSerializationInfo)
		{
			// A plan that is still UnInitialized sends an empty array. Otherwise it registers
			// itself with the factory and passes itself as the instance to fill. In both cases the
			// query operation runs with QueryId, and this plan is returned.
			ActivityProjectPlanViewModel[] viewModelArray = new ActivityProjectPlanViewModel[0];
			if (ViewModelState != ViewModelState.UnInitialized)
			{
				ViewModelFactory.Instance.AddViewModel(null, this);
				viewModelArray = new[] { this };
			}
			ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryRiaServices.TreeQueryService", "QueryCustomizedViewType", this, QueryId, viewModelArray, Enumerable.Empty<ViewModel>(), false, null);

			return this;
		}

		#endregion  - child view models initialization method -
		#region - child view models serialization methods -

		public XElement GetAdditionalSerializationInfo()
		{
			// Returns null, so no extra serialization data is produced for this view.
			return null;
		}
		#endregion  - child view models serialization methods -
		#region - nonpersistent properties -

		public WorkloadUnit WorkloadUnit
		{
			get
			{
				return _workloadUnit;
			}
			set
			{
				if (_workloadUnit != value)
				{
					var oldValue = _workloadUnit;
					_workloadUnit = value;

					Validate();

					FirePropertyChanged(nameof(WorkloadUnit));
					FirePropertyChanged("Item[]");
				}
			}
		}

		public TimeUnit TimeUnit
		{
			get
			{
				return _timeUnit;
			}
			set
			{
				if (_timeUnit != value)
				{
					var oldValue = _timeUnit;
					_timeUnit = value;

					Validate();

					FirePropertyChanged(nameof(TimeUnit));
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateWorkloadUnit()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(WorkloadUnit), errorMessage);
		}

		private void ValidateTimeUnit()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(TimeUnit), errorMessage);
		}

		public DateTime RevisionDate
		{
			get
			{
				return _revisionDate;
			}
			set
			{
				// Runs no Validate and fires nothing; it only caches the local-time value. The
				// stored value is read as UTC: a value whose Kind is Local makes ConvertTime throw
				// ArgumentException. For example, 12:00 UTC in a zone at UTC+2 gives a
				// LocalRevisionDate of 14:00.
				if (_revisionDate != value)
				{
					_revisionDate = value;
					// RevisionDate is DateTime stored in UTC, therefore it cannot be displayed as is
					_localRevisionDate = TimeZoneInfo.ConvertTime(_revisionDate, TimeZoneInfo.Utc, TimeZoneInfo.Local);
				}
			}
		}

		public DateTime LocalRevisionDate
		{
			get
			{
				return _localRevisionDate;
			}
		}

		public void UpdateName()
		{
			// Acts only when a RevisionDate is set. Name becomes the localized title template
			// filled with the current Name and the local revision date in the current culture. It
			// reads Name itself, so a second call wraps the already formatted title again.
			if (RevisionDate != default(DateTime))
			{
				Name = string.Format(LocalizationService.Localize("ActivityRevisionView_Title"), Name, LocalRevisionDate.ToString(LocalizationService.GetCurrentCulture()));
			}
		}

		private void ValidateRevisionDate()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(RevisionDate), errorMessage);
		}

		public GanttActivityLabelSettings ActivityLabelSettings
		{
			get
			{
				return _activityLabelSettings;
			}
			set
			{
				if (_activityLabelSettings != value)
				{
					var oldValue = _activityLabelSettings;
					_activityLabelSettings = value;

					Validate();

					FirePropertyChanged(nameof(ActivityLabelSettings));
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateActivityLabelSettings()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(ActivityLabelSettings), errorMessage);
		}

		/// <summary>
		/// Root Activity as List. Used for WpfTreeView.
		/// </summary>
		public ObservableCompositeList SubElements
		{
			get
			{
				// Created on first read and reused after that. It wraps _rootActivityAsList, which
				// is why InitRootActivityList changes that list in place.
				if (_subElements != null)
				{
					return _subElements;
				}

				_subElements = new ObservableCompositeList();
				_subElements.AddList(_rootActivityAsList);
				return _subElements;
			}
		}

		public GridColumnViewModel NameGridColumn
		{
			// First column keyed "Name", or null when no column has that key.
			get { return this.GridColumns?.FirstOrDefault(col => col.Key == "Name"); }
		}

		public ProjectPlanExportGanttViewSettingsModel GanttViewExportSettings
		{
			get
			{
				return _ganttViewExportSettings;
			}
			set
			{
				if (_ganttViewExportSettings != value)
				{
					_ganttViewExportSettings = value;
					if (_ganttViewExportSettings != null)
					{
						_ganttViewExportSettings.SetParentViewModel(this);
					}

					Validate();

					FirePropertyChanged(nameof(GanttViewExportSettings));
				}
			}
		}

		private void ValidateGanttViewExportSettings()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(GanttViewExportSettings), errorMessage);
		}

		protected override List<ViewModel> GetObservedChildren()
		{
			// The ports view model is observed only while one is set, in addition to the base
			// class's observed children.
			var result = base.GetObservedChildren();

			if (this.CurrentActivityWithPorts != null)
			{
				result.Add(this.CurrentActivityWithPorts);
			}

			return result;
		}

		public ActivityWithPortsViewModel CurrentActivityWithPorts
		{
			get
			{
				return this._currentActivityWithPorts;
			}
			set
			{
				if (this._currentActivityWithPorts != value)
				{
					// The outgoing instance is removed from the factory. The incoming one is
					// removed too, and is added again only after SetParentViewModel has run on it.
					if (this._currentActivityWithPorts != null) ViewModelFactory.RemoveViewModelInstanceFromFactory(this._currentActivityWithPorts, true);
					if (value != null) ViewModelFactory.RemoveViewModelInstanceFromFactory(value, true);
					this._currentActivityWithPorts = value;
					if (this._currentActivityWithPorts != null)
					{
						this._currentActivityWithPorts.SetParentViewModel(this);
						ViewModelFactory.AddViewModelInstanceToFactory(this._currentActivityWithPorts, true);
					}

					this.Validate();
					this.FirePropertyChanged("CurrentActivityWithPorts");
				}
			}
		}

		public bool ShowCriticalPath
		{
			get
			{
				return _showCriticalPath;
			}
			set
			{
				if (_showCriticalPath != value)
				{
					var oldValue = _showCriticalPath;
					_showCriticalPath = value;

					Validate();

					FirePropertyChanged(nameof(ShowCriticalPath));
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateShowCriticalPath()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(ShowCriticalPath), errorMessage);
		}

		public GridFilterViewModel GridFilter
		{
			get { return _gridFilter; }
		}

		private void InitGridFilter()
		{
			// The filter is created once and kept across refreshes. Each call then asks it to
			// create a filter for every current column, ignoring both the result and the out
			// value.
			if (_gridFilter == null)
			{
				_gridFilter = new GridFilterViewModel();
				_gridFilter.InitNew(null);
			}

			GridColumnFilterViewModel filter;

			foreach (var column in GridColumns)
			{
				_gridFilter.TryCreateFilterForColumn(column, out filter);
			}
		}

		#region ISortableTreeGridView

		public bool ShowCriticalPathOnDemand
		{
			get { return _showCriticalPathOnDemand; }
			// A plain notifying flag: no Validate and no indexer entry, unlike ShowCriticalPath.
			set
			{
				if (_showCriticalPathOnDemand == value)
				{
					return;
				}

				_showCriticalPathOnDemand = value;
				FirePropertyChanged(nameof(ShowCriticalPathOnDemand));
			}
		}

		/// <summary>
		/// Constant answers for the tree grid: this view always reports support for critical path
		/// display and for inline activity creation.
		/// </summary>
		public bool SupportsDisplayOfCriticalPath
		{
			get { return true; }
		}

		public bool SupportsInlineCreationOfActivities
		{
			get { return true; }
		}


		public bool IsShowCriticalPathOnDemandInitialized
		{
			get { return _isShowCriticalPathOnDemandInitialized; }
			set
			{
				if (_isShowCriticalPathOnDemandInitialized == value)
				{
					return;
				}

				_isShowCriticalPathOnDemandInitialized = value;
				FirePropertyChanged(nameof(IsShowCriticalPathOnDemandInitialized));
			}
		}

		public bool InlineCreationOfActivitiesEnabled
		{
			get
			{
				return _inlineCreationOfActivitiesEnabled;
			}
			set
			{
				if (_inlineCreationOfActivitiesEnabled != value)
				{
					var oldValue = _inlineCreationOfActivitiesEnabled;
					_inlineCreationOfActivitiesEnabled = value;

					Validate();

					FirePropertyChanged(nameof(InlineCreationOfActivitiesEnabled));
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateShowCriticalPathOnDemand()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(ShowCriticalPathOnDemand), errorMessage);
		}

		private void ValidateIsShowCriticalPathOnDemandInitialized()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(IsShowCriticalPathOnDemandInitialized), errorMessage);
		}

		private void ValidateInlineCreationOfActivitiesEnabled()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(InlineCreationOfActivitiesEnabled), errorMessage);
		}

		private void ValidateAvailableStereoTypesForCreationOfActivities()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(AvailableStereoTypesForCreationOfActivities), errorMessage);
		}

		public long? InstanceIdOfActivityViewWithInlineCreateRowToExpand
		{
			get { return _instanceIdOfActivityViewWithInlineCreateRowToExpand; }
			// Notifies on change without running Validate and without an indexer entry.
			set
			{
				if (_instanceIdOfActivityViewWithInlineCreateRowToExpand == value)
					return;

				_instanceIdOfActivityViewWithInlineCreateRowToExpand = value;
				FirePropertyChanged(nameof(InstanceIdOfActivityViewWithInlineCreateRowToExpand));
			}
		}

		/// <summary>
		/// Plain auto-property; setting it fires nothing.
		/// </summary>
		public long? InstanceIdOfCreateActivityViewToFocus { get; set; }

		private void ValidateInstanceIdOfActivityViewWithInlineCreateRowToExpand()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(InstanceIdOfActivityViewWithInlineCreateRowToExpand), errorMessage);
		}

		public bool IsCalendarExportPossible
		{
			get
			{
				return _isCalendarExportPossible;
			}
			set
			{
				if (_isCalendarExportPossible != value)
				{
					var oldValue = _isCalendarExportPossible;
					_isCalendarExportPossible = value;

					Validate();

					FirePropertyChanged(nameof(IsCalendarExportPossible));
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateIsCalendarExportPossible()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(IsCalendarExportPossible), errorMessage);
		}

		public List<string> ActivityStereoTypeIdsWithCreateRights
		{
			get
			{
				return _activityStereoTypeIdsWithCreateRights;
			}
			set
			{
				// Compared by reference. A different list with equal contents still validates and
				// notifies, while adding to the current list in place fires nothing.
				if (_activityStereoTypeIdsWithCreateRights != value)
				{
					var oldValue = _activityStereoTypeIdsWithCreateRights;
					_activityStereoTypeIdsWithCreateRights = value;

					Validate();

					FirePropertyChanged(nameof(ActivityStereoTypeIdsWithCreateRights));
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateActivityStereoTypeIdsWithCreateRights()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(ActivityStereoTypeIdsWithCreateRights), errorMessage);
		}

		private void ValidateStereoTypesWithHiddenCreateActivityCommand()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(StereoTypesWithHiddenCreateActivityCommand), errorMessage);
		}

		private void ValidateInstanceIdOfCreateActivityViewToFocus()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(InstanceIdOfCreateActivityViewToFocus), errorMessage);
		}

		public List<string> ActivityStereoTypeIdsWithEditRights
		{
			get
			{
				return _activityStereoTypeIdsWithEditRights;
			}
			set
			{
				if (_activityStereoTypeIdsWithEditRights != value)
				{
					var oldValue = _activityStereoTypeIdsWithEditRights;
					_activityStereoTypeIdsWithEditRights = value;

					// Rebuilds the edit-related stereotype data from the new list before
					// validation and notification, so listeners see the updated result.
					ProjectPlanViewModelUtil.InitActivityStereoTypesForEdit(this);

					Validate();

					FirePropertyChanged(nameof(ActivityStereoTypeIdsWithEditRights));
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateActivityStereoTypeIdsWithEditRights()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(ActivityStereoTypeIdsWithEditRights), errorMessage);
		}

		private void ValidateAvailableStereoTypesForEditOfActivities()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(AvailableStereoTypesForEditOfActivities), errorMessage);
		}

		private void ValidateCurrentActivityWithPorts()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(CurrentActivityWithPorts), errorMessage);
		}

		public bool HideExpanderButton
		{
			get
			{
				return _hideExpanderButton;
			}
			set
			{
				if (_hideExpanderButton != value)
				{
					var oldValue = _hideExpanderButton;
					_hideExpanderButton = value;

					Validate();

					FirePropertyChanged(nameof(HideExpanderButton));
					FirePropertyChanged("Item[]");
				}
			}
		}

		private void ValidateHideExpanderButton()
		{
			string errorMessage = null;

			this.SetValidationError(nameof(HideExpanderButton), errorMessage);
		}

		public bool HideInputOutputButton
		{
			// Always false for this view.
			get { return false; }
		}
		#endregion ISortableTreeGridView

		#region IProjectPlanView

		/// <summary>
		/// Explicit interface members that forward to the base class's lazy-loading state.
		/// </summary>
		bool IProjectPlanView.HasLazyLoadedChildren
		{
			get { return base.HasLazyLoadedChildren; }
		}

		bool IProjectPlanView.AreLazyChildrenLoaded
		{
			get { return base.AreLazyChildrenLoaded; }
		}

		#endregion IProjectPlanView

		#endregion - nonpersistent properties -
	}
}
