/*
 * Presents a project plan (its working-day settings, its root activities and value streams, its
 * grid columns and its Gantt settings) as a bindable view model that is loaded from and written
 * back to ProjectPlanViewData. CopyFromViewData is the main path in: it sets the scalar
 * properties, creates or reuses the child settings models through ViewModelFactory, and syncs the
 * three child collections. It then builds the grid filter, applies stored grid settings and sorts
 * SubElements, in that order, because each step reads GridColumns. Most setters compare the old
 * and new value, re-run the full Validate chain and raise change notifications, including "Item[]"
 * for the properties the string indexer also exposes. GetSettings and InitializeViewModel are the
 * outward paths: one gathers the settings to persist and the other starts the tree query that
 * fills the view.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
    using System.Xml.Linq;
    using System.Linq;
    using System.Collections.ObjectModel;
    using System;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;

    /// <summary>
    /// Binds this view model to ProjectPlanViewData, the type that CopyFromViewData and
    /// CopyToViewData cast their argument to; any other data type fails that cast with
    /// InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ProjectPlanViewData))]

    public class ProjectPlanViewModel : ValidatingViewModel, ISettingsView, IExtendedInitializingView, ISortableTreeGridView, IProjectPlanView, IGanttViewProjectSettings
    {
        /// <summary>
        /// The working-day fields from here to _defaultWorkingTimePerDay are only changed through
        /// their setters, and each setter also notifies "Item[]" because the string indexer reads
        /// and writes the same values.
        /// </summary>
        private DateTime _defaultWorkingDayStartTime;
        private DateTime _defaultWorkingDayEndTime;
        private SchedulingPrecision _schedulingPrecision;
        private TimeUnit _defaultWorkingTimeUnit;
        private long _defaultWorkingTimePerDay;
        private string _projectName;
        private bool _isEditable;
        /// <summary>
        /// Holds indexer keys that match no named property; it is replaced by reference in
        /// CopyFromViewData and stays null until then, unless the indexer first stores an unknown
        /// key and creates it.
        /// </summary>
        private Dictionary<string, object> _additionalValues;
        private string _name;
        /// <summary>
        /// The child created or reused through ViewModelFactory.GetOrCreate with this as parent; it
        /// is the instance CopyToViewData serializes.
        /// </summary>
        private GanttViewSettingsModel _ganttViewSettings;
        private GridFilterViewModel _gridFilter;
        /// <summary>
        /// A separate instance created with no parent, which GetSettings returns; CopyFromViewData
        /// re-copies it only when the incoming settings carry a different EntityId, so its state
        /// survives reloads of the same settings entity.
        /// </summary>
        private GanttViewSettingsModel _currentGanttViewSettings;
        private CustomizedViewTypeSettingsViewModel _settings;
        private string _stereoTypeHierarchy;
        private WorkloadUnit _workloadUnit;
        private TimeUnit _timeUnit;
        private DateTime _revisionDate;
        /// <summary>
        /// Derived from _revisionDate in the RevisionDate setter and never assigned anywhere else.
        /// </summary>
        private DateTime _localRevisionDate;
        private GanttActivityLabelSettings _activityLabelSettings;
        /// <summary>
        /// Built on the first read of SubElements and reused after that.
        /// </summary>
        private ObservableCompositeList _subElements;
        private ProjectPlanExportGanttViewSettingsModel _ganttViewExportSettings;
        /// <summary>
        /// Kept in step with ViewModelFactory registration by the CurrentActivityWithPorts setter,
        /// and reported by GetObservedChildren.
        /// </summary>
        private ActivityWithPortsViewModel _currentActivityWithPorts;
        private bool _showCriticalPath;
        private bool _showCriticalPathOnDemand;
        private bool _isShowCriticalPathOnDemandInitialized;
        private bool _inlineCreationOfActivitiesEnabled;
        private long? _instanceIdOfActivityViewWithInlineCreateRowToExpand;
        private bool _isCalendarExportPossible;
        /// <summary>
        /// Both rights lists are compared by reference in their setters, so changing the contents
        /// of the same list instance raises no notification.
        /// </summary>
        private List<string> _activityStereoTypeIdsWithCreateRights;
        private List<string> _activityStereoTypeIdsWithEditRights;
        private bool _hideExpanderButton;

        /// <summary>
        /// Returns this instance as its base ViewModel type, so code holding only one of the
        /// implemented interfaces can reach the base type without a cast.
        /// </summary>
        public ViewModel AsViewModel { get { return this; } }

        /// <summary>
        /// These three start as empty collections in the constructor, so readers see an empty
        /// collection rather than null before CopyFromViewData and the ProjectPlanViewModelUtil
        /// helpers run.
        /// </summary>
        public IList<ProjectPlanAvailableActivityStereoTypeInfo> AvailableStereoTypesForCreationOfActivities { get; set; }
        public IList<ProjectPlanAvailableActivityStereoTypeInfo> AvailableStereoTypesForEditOfActivities { get; set; }
        public HashSet<string> StereoTypesWithHiddenCreateActivityCommand { get; set; }

        /// <summary>
        /// Raises ChildViewModelsChanged for outside callers with this instance as sender; no other
        /// member of this class raises the event, and with no subscribers the call does nothing.
        /// </summary>
        public void InvokeChildViewModelsChanged(EventArgs e)
        {
            if (ChildViewModelsChanged != null)
            {
                ChildViewModelsChanged(this, e);
            }
        }

        /// <summary>
        /// The three backing collections are readonly and created inline, so the read-only wrappers
        /// built in the constructor stay bound to the same instances for the life of the object.
        /// </summary>
        private readonly ViewModelCollection<GridColumnViewModel>
            _gridColumns = new ViewModelCollection<GridColumnViewModel>();

        private readonly ViewModelCollection<ActivityViewModel>
            _rootActivities = new ViewModelCollection<ActivityViewModel>();

        private readonly ViewModelCollection<ProjectRootViewModel>
            _valueStreams = new ViewModelCollection<ProjectRootViewModel>();

        /// <summary>
        /// Wires the public wrappers and the change observation before any data is copied in, so
        /// that AddChild, CopyFromViewData and the CreateItemIn methods all fill collections that
        /// are already observed.
        /// </summary>
        public ProjectPlanViewModel()
        {
            // Each wrapper forwards to its private collection, so items added through AddChild,
            // CopyFromViewDataCollection or the CreateItemIn methods show up in RootActivities,
            // ValueStreams and SubElements without rebuilding anything.
            RootActivities = new ReadOnlyObservableCollection<ActivityViewModel>(_rootActivities);
            ValueStreams = new ReadOnlyObservableCollection<ProjectRootViewModel>(_valueStreams);
            StereoTypesWithHiddenCreateActivityCommand = new HashSet<string>();
            AvailableStereoTypesForCreationOfActivities = new List<ProjectPlanAvailableActivityStereoTypeInfo>();
            AvailableStereoTypesForEditOfActivities = new List<ProjectPlanAvailableActivityStereoTypeInfo>();

            // The callback is registered for the SortIndex and SortOrder properties of the
            // columns. It always notifies GridColumns, but it re-sorts SubElements only when
            // IsRefreshing is false; CopyFromViewData sorts once itself after the columns and
            // settings are loaded.
            _gridColumns.Observe(this, () =>
            {
                FirePropertyChanged("GridColumns");

                if (!IsRefreshing)
                {
                    TreeQueryViewModelHelper.SortSubElements(this, GridColumns, "SubElements");
                }
            }, "SortIndex", "SortOrder");

            ObserveChildren(_rootActivities);
            ObserveChildren(_valueStreams);
        }

        /// <summary>
        /// Like the other scalar setters in this class, an equal value is ignored; otherwise the
        /// setter stores the value, runs the whole Validate chain, and then fires its own name and
        /// "Item[]" so that bindings through the indexer refresh too.
        /// </summary>
        public DateTime DefaultWorkingDayStartTime
        {
            get
            {
                return _defaultWorkingDayStartTime;
            }
            set
            {
                if(_defaultWorkingDayStartTime != value)
                {
                    _defaultWorkingDayStartTime = value;
                    Validate();
                    FirePropertyChanged("DefaultWorkingDayStartTime");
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
                if(_defaultWorkingDayEndTime != value)
                {
                    _defaultWorkingDayEndTime = value;
                    Validate();
                    FirePropertyChanged("DefaultWorkingDayEndTime");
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
                if(_schedulingPrecision != value)
                {
                    _schedulingPrecision = value;
                    Validate();
                    FirePropertyChanged("SchedulingPrecision");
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
                if(_defaultWorkingTimeUnit != value)
                {
                    _defaultWorkingTimeUnit = value;
                    Validate();
                    FirePropertyChanged("DefaultWorkingTimeUnit");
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
                if(_defaultWorkingTimePerDay != value)
                {
                    _defaultWorkingTimePerDay = value;
                    Validate();
                    FirePropertyChanged("DefaultWorkingTimePerDay");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Runs every per-property validator in turn, and each one passes null as its message to
        /// SetValidationError; the setters call this on every real change, so a single assignment
        /// re-evaluates all listed properties, not only the one that changed.
        /// </summary>
        protected override void Validate()
        {
            ValidateDefaultWorkingDayStartTime();
            ValidateDefaultWorkingDayEndTime();
            ValidateSchedulingPrecision();
            ValidateDefaultWorkingTimeUnit();
            ValidateDefaultWorkingTimePerDay();
            ValidateRootActivities();
            ValidateProjectName();
            ValidateIsEditable();
            ValidateRefreshDisabled();
            ValidateAdditionalValues();
            ValidateName();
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
            ValidateValueStreams();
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
            SetValidationError("DefaultWorkingDayStartTime", errorMessage);
        }
        private void ValidateDefaultWorkingDayEndTime()
        {
            string errorMessage = null;
            SetValidationError("DefaultWorkingDayEndTime", errorMessage);
        }        
        private void ValidateSchedulingPrecision()
        {
            string errorMessage = null;
            SetValidationError("SchedulingPrecision", errorMessage);
        }
        private void ValidateWorkingDayDurationUnit()
        {
            string errorMessage = null;
            SetValidationError("WorkingDayDurationUnit", errorMessage);
        }
        private void ValidateWorkingDayDurationInTicks()
        {
            string errorMessage = null;
            SetValidationError("WorkingDayDurationInTicks", errorMessage);
        }

        /// <summary>
        /// Lists every child model the base class should treat as owned: the three settings
        /// children, then root activities, value streams and grid columns. The settings fields are
        /// added as they stand, so the list holds null entries when those settings are absent.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();

            result.Add(_ganttViewSettings);
            result.Add(_settings);
            result.Add(_ganttViewExportSettings);
            result.AddRange(_rootActivities.Cast<ViewModel>());
            result.AddRange(_valueStreams.Cast<ViewModel>());
            result.AddRange(_gridColumns.Cast<ViewModel>());

            return result;
        }

        /// <summary>
        /// Unlike GetChildren, this returns only the base children plus the root activities; value
        /// streams, columns and settings are left out of the tree view of children.
        /// </summary>
        public List<ViewModel> GetTreeChildren()
        {
            List<ViewModel> result = base.GetChildren();
            result.AddRange(_rootActivities);
            return result;
        }

        /// <summary>
        /// Routes a deserialized child to its field or collection by the name of the property that
        /// owns it; single-valued settings are replaced, and collection children are appended.
        /// Names not matched here go to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "GanttViewSettings")
                _ganttViewSettings = (GanttViewSettingsModel)childViewModel;
            else if (propertyName == "Settings")
                _settings = (CustomizedViewTypeSettingsViewModel)childViewModel;
            else if (propertyName == "GanttViewExportSettings")
                _ganttViewExportSettings = (ProjectPlanExportGanttViewSettingsModel)childViewModel;
            else if (propertyName == "RootActivities")
                _rootActivities.Add((ActivityViewModel)childViewModel);
            else if (propertyName == "ValueStreams")
                _valueStreams.Add((ProjectRootViewModel)childViewModel);
            else if (propertyName == "GridColumns")
                _gridColumns.Add((GridColumnViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);

            // Runs for every branch, the base-handled one included, so each child added here ends
            // up with this instance as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Fills the model from view data in an order the later steps depend on: scalars first,
        /// then child settings, then collections, and only after that the filter, column and sort
        /// helpers that read GridColumns.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var projectPlanViewData = (ProjectPlanViewData)viewData;
            // Each assignment goes through its setter, so every changed value re-runs Validate and
            // notifies its bindings, while values that are already equal cause neither.
            DefaultWorkingDayStartTime = projectPlanViewData.DefaultWorkingDayStartTime;
            DefaultWorkingDayEndTime = projectPlanViewData.DefaultWorkingDayEndTime;
            SchedulingPrecision = projectPlanViewData.SchedulingPrecision;
            DefaultWorkingTimeUnit = projectPlanViewData.DefaultWorkingTimeUnit;
            DefaultWorkingTimePerDay = projectPlanViewData.DefaultWorkingTimePerDay;
            ProjectName = projectPlanViewData.ProjectName;
            StereoTypeHierarchy = projectPlanViewData.StereoTypeHierarchy;
            WorkloadUnit = projectPlanViewData.WorkloadUnit;
            TimeUnit = projectPlanViewData.TimeUnit;
            ActivityLabelSettings = projectPlanViewData.ActivityLabelSettings;
            ShowCriticalPath = projectPlanViewData.ShowCriticalPath;
            InlineCreationOfActivitiesEnabled = projectPlanViewData.InlineCreationOfActivitiesEnabled;
            IsCalendarExportPossible = projectPlanViewData.IsCalendarExportPossible;
            ActivityStereoTypeIdsWithCreateRights = projectPlanViewData.ActivityStereoTypeIdsWithCreateRights;
            // This setter immediately calls
            // ProjectPlanViewModelUtil.InitActivityStereoTypesForEdit. At that point the scalars
            // above are already set, but the settings and collections below are not yet loaded.
            ActivityStereoTypeIdsWithEditRights = projectPlanViewData.ActivityStereoTypeIdsWithEditRights;
            HideExpanderButton = projectPlanViewData.HideExpanderButton;

            // GetOrCreate reuses or builds a child model with this as parent; a null in the data
            // sets the property to null, and the setter skips SetParentViewModel for null.
            GanttViewSettings = projectPlanViewData.GanttViewSettings != null
                ? ViewModelFactory.GetOrCreate<GanttViewSettingsModel>(this, projectPlanViewData.GanttViewSettings)
                : null;

            Settings = projectPlanViewData.Settings != null
                ? ViewModelFactory.GetOrCreate<CustomizedViewTypeSettingsViewModel>(this, projectPlanViewData.Settings)
                : null;

            GanttViewExportSettings = projectPlanViewData.GanttViewExportSettings != null
                ? ViewModelFactory.GetOrCreate<ProjectPlanExportGanttViewSettingsModel>(this, projectPlanViewData.GanttViewExportSettings)
                : null;

            // The collections must be synced before InitGridFilter and the column helpers below,
            // because those helpers iterate GridColumns.
            _rootActivities.CopyFromViewDataCollection(this, projectPlanViewData.RootActivities);
            _valueStreams.CopyFromViewDataCollection(this, projectPlanViewData.ValueStreams);
            _gridColumns.CopyFromViewDataCollection(this, projectPlanViewData.GridColumns);

            Name = projectPlanViewData.Name;

            AdditionalValues = projectPlanViewData.AdditionalValues;

            // Only an EntityIdKind of Entity makes the plan editable; any other kind of id, for
            // example a revision view, gives false.
            IsEditable = projectPlanViewData.EntityIdKind == EntityIdKind.Entity;

            // Creates the filter on the first load only, then offers each current column to it.
            InitGridFilter();
            // With settings present, the first load creates the current copy and notifies it once.
            // Later loads copy into the existing instance only if the EntityId differs, and
            // without raising "CurrentGanttViewSettings" again.
            if (projectPlanViewData.GanttViewSettings != null)
            {
                if (_currentGanttViewSettings == null)
                {
                    _currentGanttViewSettings =
                        ViewModelFactory.CreateViewModel<GanttViewSettingsModel>(null, projectPlanViewData.GanttViewSettings);
                    FirePropertyChanged("CurrentGanttViewSettings");
                }
                else if (_currentGanttViewSettings.EntityId != projectPlanViewData.GanttViewSettings.EntityId)
                {
                    _currentGanttViewSettings.InternalCopyFromViewData(projectPlanViewData.GanttViewSettings);
                }
            }
            else
            {
                // Without settings in the data, a blank model is created once so that
                // CurrentGanttViewSettings is never null after the first load; an existing
                // instance is kept unchanged.
                if (_currentGanttViewSettings == null)
                {
                    _currentGanttViewSettings = new GanttViewSettingsModel();
                }
            }
            // The steps run in order: mark the editable columns, apply stored column settings from
            // Settings (with a callback that writes GridWidth), sort SubElements by the resulting
            // column sort state, and then fill the stereotype lists for creation.
            ProjectPlanViewModelUtil.SetEditableGridColumns(this.GridColumns);
            GridSettingsHandler.ApplySettings(GridColumns, Settings, gridWidth => { GridWidth = gridWidth; });
            TreeQueryViewModelHelper.SortSubElements(this, GridColumns, "SubElements");
            // Raised unconditionally, because the ActivityLabelSettings setter above stays silent
            // when the incoming reference equals the current one.
            FirePropertyChanged("ActivityLabelSettings");
            // In this class, only this call refreshes the stereotypes for creation; assigning
            // ActivityStereoTypeIdsWithCreateRights alone does not recompute them.
            ProjectPlanViewModelUtil.InitStereoTypesForCreateActivityView(this);
        }

        /// <summary>
        /// Writes back a subset of the state: the working-day values, ProjectName, the three
        /// settings children as their own view data, root activities, value streams and
        /// AdditionalValues. Other properties that CopyFromViewData reads, such as GridColumns,
        /// Name or ShowCriticalPath, are not written here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var projectPlanViewData = (ProjectPlanViewData)viewData;
            projectPlanViewData.DefaultWorkingDayStartTime = DefaultWorkingDayStartTime;
            projectPlanViewData.DefaultWorkingDayEndTime = DefaultWorkingDayEndTime;
            projectPlanViewData.SchedulingPrecision = SchedulingPrecision;
            projectPlanViewData.DefaultWorkingTimeUnit = DefaultWorkingTimeUnit;
            projectPlanViewData.DefaultWorkingTimePerDay = DefaultWorkingTimePerDay;
            projectPlanViewData.ProjectName = ProjectName;

            projectPlanViewData.GanttViewSettings = (GanttViewSettings != null)
                ? GanttViewSettings.GetViewData<GanttViewSettingsData>()
                : null;

            projectPlanViewData.Settings = (Settings != null)
                ? Settings.GetViewData<CustomizedViewTypeSettingsViewData>()
                : null;

            projectPlanViewData.GanttViewExportSettings = (GanttViewExportSettings != null)
                ? GanttViewExportSettings.GetViewData<ProjectPlanExportGanttViewSettingsData>()
                : null;

            projectPlanViewData.RootActivities = _rootActivities.GetViewDataCollection<ActivityViewData>();
            projectPlanViewData.ValueStreams = _valueStreams.GetViewDataCollection<ProjectRootViewData>();

            // The dictionary reference is passed on as it is, so keys stored earlier through the
            // indexer travel with it.
            projectPlanViewData.AdditionalValues = AdditionalValues;
        }

        /// <summary>
        /// Yields this model's EntityId as the only observed id, and yields nothing while EntityId
        /// is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Strings compare by value here, so assigning an equal string held in a different instance
        /// raises no notification.
        /// </summary>
        public string ProjectName
        {
            get
            {
                return _projectName;
            }
            set
            {
                if(_projectName != value)
                {
                    _projectName = value;
                    Validate();
                    FirePropertyChanged("ProjectName");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Derived in CopyFromViewData from the entity id kind. This setter neither runs Validate
        /// nor notifies "Item[]", and the indexer does not expose it.
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return _isEditable;
            }
            set
            {
                if (_isEditable != value)
                {
                    _isEditable = value;
                    FirePropertyChanged("IsEditable");
                }
            }
        }

        /// <summary>
        /// A plain auto-property: setting it raises no change notification and runs no validation.
        /// </summary>
        public bool RefreshDisabled
        {
            get;
            set;
        }

        private void ValidateIsEditable()
        {
            string errorMessage = null;

            SetValidationError("IsEditable", errorMessage);
        }

        private void ValidateRefreshDisabled()
        {
            string errorMessage = null;

            SetValidationError("RefreshDisabled", errorMessage);
        }

        /// <summary>
        /// The setter is private, so outside code changes this data only through the indexer, which
        /// modifies the dictionary in place and never replaces it.
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
                if (_additionalValues != value)
                {
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gives bindings a single string-keyed path to the named scalar properties and to any
        /// extra values from the view data.
        /// </summary>
        public object this[string index]
        {
            get
            {
                // AdditionalValues is checked first on read, so a dictionary key such as
                // "ProjectName" hides the real property on get, even though a set of "ProjectName"
                // still writes the property.
                if(_additionalValues != null && _additionalValues.ContainsKey(index))
                    return _additionalValues[index];

                if (index == "DefaultWorkingDayStartTime") { return DefaultWorkingDayStartTime; }
                if (index == "DefaultWorkingDayEndTime") { return DefaultWorkingDayEndTime; }
                if (index == "SchedulingPrecision") { return SchedulingPrecision; }
                if (index == "DefaultWorkingTimeUnit") { return DefaultWorkingTimeUnit; }
                if (index == "DefaultWorkingTimePerDay") { return DefaultWorkingTimePerDay; }
                if (index == "ProjectName") { return ProjectName; }
                if (index == "StereoTypeHierarchy") { return StereoTypeHierarchy; }
                if (index == "WorkloadUnit") { return WorkloadUnit; }
                if (index == "TimeUnit") { return TimeUnit; }
                if (index == "ActivityLabelSettings") { return ActivityLabelSettings; }
                if (index == "ShowCriticalPath") { return ShowCriticalPath; }
                if (index == "InlineCreationOfActivitiesEnabled") { return InlineCreationOfActivitiesEnabled; }
                if (index == "IsCalendarExportPossible") { return IsCalendarExportPossible; }
                if (index == "ActivityStereoTypeIdsWithCreateRights") { return ActivityStereoTypeIdsWithCreateRights; }
                if (index == "ActivityStereoTypeIdsWithEditRights") { return ActivityStereoTypeIdsWithEditRights; }
                if (index == "HideExpanderButton") { return HideExpanderButton; }

                // Any key that matches neither the dictionary nor a named property reads as null
                // and does not throw.
                return null;
            }
            // Named keys are handled before the dictionary and return early. For example, setting
            // this["ShowCriticalPath"] = true goes through the ShowCriticalPath setter, which
            // validates and notifies, and leaves the dictionary untouched.
            set
            {
                // The casts unbox directly, so a value of the wrong type throws
                // InvalidCastException, and null for a value-type property such as
                // DefaultWorkingTimePerDay throws NullReferenceException.
                if (index == "DefaultWorkingDayStartTime") { DefaultWorkingDayStartTime = (DateTime)value; return; }
                if (index == "DefaultWorkingDayEndTime") { DefaultWorkingDayEndTime = (DateTime)value; return; }
                if (index == "SchedulingPrecision") { SchedulingPrecision = (SchedulingPrecision)value; return; }
                if (index == "DefaultWorkingTimeUnit") { DefaultWorkingTimeUnit = (TimeUnit)value; return; }
                if (index == "DefaultWorkingTimePerDay") { DefaultWorkingTimePerDay = (long)value; return; }
                if (index == "ProjectName") { ProjectName = (string)value; return; }
                if (index == "StereoTypeHierarchy") { StereoTypeHierarchy = (string)value; return; }
                if (index == "WorkloadUnit") { WorkloadUnit = (WorkloadUnit)value; return; }
                if (index == "TimeUnit") { TimeUnit = (TimeUnit)value; return; }
                if (index == "ActivityLabelSettings") { ActivityLabelSettings = (GanttActivityLabelSettings)value; return; }
                if (index == "ShowCriticalPath") { ShowCriticalPath = (bool)value; return; }
                if (index == "InlineCreationOfActivitiesEnabled") { InlineCreationOfActivitiesEnabled = (bool)value; return; }
                if (index == "IsCalendarExportPossible") { IsCalendarExportPossible = (bool)value; return; }
                if (index == "ActivityStereoTypeIdsWithCreateRights") { ActivityStereoTypeIdsWithCreateRights = (List<string>)value; return; }
                if (index == "ActivityStereoTypeIdsWithEditRights") { ActivityStereoTypeIdsWithEditRights = (List<string>)value; return; }
                if (index == "HideExpanderButton") { HideExpanderButton = (bool)value; return; }

                // The dictionary is created on the first unknown key when the view data supplied
                // none, so this[key] = value never fails for lack of a dictionary.
                if (_additionalValues == null)
                {
                    _additionalValues = new Dictionary<string, object>();
                }
                // The entry is overwritten if it already exists. Only "Item[]" is raised: Validate
                // is not run and "AdditionalValues" is not notified, because the dictionary
                // reference does not change.
                _additionalValues[index] = value;
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Builds a new read-only wrapper over the same columns on each read, so two reads return
        /// different wrapper objects that show the same items.
        /// </summary>
        public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns
        {
            get
            {
                return new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns);
            }
        }

        private void ValidateAdditionalValues()
        {
            string errorMessage = null;

            SetValidationError("AdditionalValues", errorMessage);
        }

        private void ValidateProjectName()
        {
            string errorMessage = null;
            SetValidationError("ProjectName", errorMessage);
        }

        /// <summary>
        /// Raised only through InvokeChildViewModelsChanged.
        /// </summary>
        public event EventHandler<EventArgs> ChildViewModelsChanged;

        private void ValidateDefaultWorkingTimeUnit()
        {
            string errorMessage = null;
            SetValidationError("DefaultWorkingTimeUnit", errorMessage);
        }

        /// <summary>
        /// Set from view data in CopyFromViewData and rewritten by UpdateName; the indexer does not
        /// expose it, so no "Item[]" is raised.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }

            private set
            {
                if(_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        private void ValidateName()
        {
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
        }
        private void ValidateDefaultWorkingTimePerDay()
        {
            string errorMessage = null;
            SetValidationError("DefaultWorkingTimePerDay", errorMessage);
        }

        /// <summary>
        /// Returns root activities first and then value streams, in a fresh list. This is the
        /// reverse of SubElements, and base children are not included.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var result = new List<ViewModel>();
            result.AddRange(_rootActivities.Cast<ViewModel>());
            result.AddRange(_valueStreams.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// A new non-null instance gets this model as its parent before Validate and the
        /// notification run; assigning null only clears the field.
        /// </summary>
        public GanttViewSettingsModel GanttViewSettings
        {
            get
            {
                return _ganttViewSettings;
            }
            set
            {
                if(_ganttViewSettings != value)
                {
                    _ganttViewSettings = value;
                    if (_ganttViewSettings != null)
                    {
                        _ganttViewSettings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("GanttViewSettings");
                }
            }
        }
        private void ValidateGanttViewSettings()
        {
            string errorMessage = null;
            SetValidationError("GanttViewSettings", errorMessage);
        }

        /// <summary>
        /// Collects the settings to persist: the current Gantt settings if present, then whatever
        /// GridSettingsHandler derives from GridWidth, the columns and Settings. Every Gantt
        /// settings model in that result then receives the XML of the expanded hierarchy.
        /// </summary>
        public IEnumerable<ViewModel> GetSettings()
        {
            var result = new List<ViewModel>();

            if(CurrentGanttViewSettings != null)
            {
                result.Add(CurrentGanttViewSettings);
            }

            result.AddRange(GridSettingsHandler.GetSettings(this, GridWidth, GridColumns, Settings));

            // The Where is evaluated lazily, inside SetExpandedHierarchyToGanttViewSettings, after
            // result is complete, so it also sees any GanttViewSettingsModel returned by
            // GridSettingsHandler.
            var localizedGanttViewSettings = result.Where(cur => cur is GanttViewSettingsModel);

            // The expanded state is captured from ValueStreams and RootActivities at the moment of
            // the call and turned into one XML string that all matching settings share.
            var expandedActivitiesSettings =
                GanttViewExpandedHierarchySettingsInitializer
                .Init(ValueStreams, RootActivities)
                .ToXml();

            SetExpandedHierarchyToGanttViewSettings(localizedGanttViewSettings, expandedActivitiesSettings);

            return result;
        }

        /// <summary>
        /// Assigns the same XML string to each item that is a GanttViewSettingsModel; the as-check
        /// skips anything else, so passing mixed lists does no harm.
        /// </summary>
        private void SetExpandedHierarchyToGanttViewSettings(IEnumerable<ViewModel> ganttViewSettings, string expandedHierarchySettingsAsXml)
        {
            foreach (var settings in ganttViewSettings)
            {
                GanttViewSettingsModel ganttViewSettingsModel = settings as GanttViewSettingsModel;
                if (ganttViewSettingsModel != null)
                {
                    ganttViewSettingsModel.ExpandedActivitiesSettings = expandedHierarchySettingsAsXml;
                }
            }
        }

        /// <summary>
        /// Null until the first CopyFromViewData, because only InitGridFilter creates it.
        /// </summary>
        public GridFilterViewModel GridFilter
        {
            get
            {
                return _gridFilter;
            }
        }
        /// <summary>
        /// The filter is created and initialized once, with InitNew(null). Each later call then
        /// only offers the current columns to TryCreateFilterForColumn again, so columns that
        /// arrived in a reload can get their filter.
        /// </summary>
        private void InitGridFilter()
        {
            if (_gridFilter == null)
            {
                _gridFilter = new GridFilterViewModel();
                _gridFilter.InitNew(null);
            }

            // The created filter is not needed here; the out parameter only satisfies the
            // signature of TryCreateFilterForColumn.
            GridColumnFilterViewModel dummy;

            foreach (var gridColumn in GridColumns)
            {
                _gridFilter.TryCreateFilterForColumn(gridColumn, out dummy);
            }
        }

        /// <summary>
        /// Read-only from outside; CopyFromViewData alone creates it or copies into it, and no
        /// setter exists.
        /// </summary>
        public GanttViewSettingsModel CurrentGanttViewSettings
        {
            get
            {
                return _currentGanttViewSettings;
            }
        }

        /// <summary>
        /// Besides holding the value, this instance is what CopyFromViewData passes to
        /// GridSettingsHandler.ApplySettings and what GetSettings passes to
        /// GridSettingsHandler.GetSettings.
        /// </summary>
        public CustomizedViewTypeSettingsViewModel Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                if(_settings != value)
                {
                    _settings = value;
                    if (_settings != null)
                    {
                        _settings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("Settings");
                }
            }
        }
        private void ValidateSettings()
        {
            string errorMessage = null;
            SetValidationError("Settings", errorMessage);
        }

        /// <summary>
        /// Written by the ApplySettings callback during CopyFromViewData and read back by
        /// GetSettings; it raises no notification when set.
        /// </summary>
        public double? GridWidth
        {
            get;
            set;
        }
        private void ValidateGridWidth()
        {
            string errorMessage = null;
            SetValidationError("GridWidth", errorMessage);
        }

        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if(_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        private void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeHierarchy", errorMessage);
        }
        /// <summary>
        /// Registers this instance with the factory (with no parent) unless it is OutOfSync,
        /// passing it as the only additional view model in that case and none otherwise. It then
        /// asks the tree query service for the customized view type of QueryId and returns this
        /// instance.
        /// </summary>
        public ViewModel InitializeViewModel(XElement additionalSerializationInfo)
        {
            ProjectPlanViewModel[] additionalViewModels = new ProjectPlanViewModel[] { };
            if (this.ViewModelState != ViewModelState.OutOfSync)
            {
                ViewModelFactory.Instance.AddViewModel(null, this);
                additionalViewModels = new ProjectPlanViewModel[] { this };
            }

            // The service and operation are named as strings, so renaming either one on the
            // service side breaks this call only at run time.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryRiaServices.TreeQueryService", "QueryCustomizedViewType", this, QueryId, additionalViewModels, Enumerable.Empty<ViewModel>(), false, null);

            return this;
        }

        /// <summary>
        /// Returns null, so no extra XML travels with this view for its later initialization.
        /// </summary>
        public XElement GetAdditionalSerializationInfo()
        {
            return null;
        }

        /// <summary>
        /// Separate from DefaultWorkingTimeUnit; each of the two is set, validated and exposed
        /// through the indexer on its own.
        /// </summary>
        public WorkloadUnit WorkloadUnit
        {
            get
            {
                return _workloadUnit;
            }
            set
            {
                if(_workloadUnit != value)
                {
                    _workloadUnit = value;
                    Validate();
                    FirePropertyChanged("WorkloadUnit");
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
                if(_timeUnit != value)
                {
                    _timeUnit = value;
                    Validate();
                    FirePropertyChanged("TimeUnit");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        private void ValidateWorkloadUnit()
        {
            string errorMessage = null;
            SetValidationError("WorkloadUnit", errorMessage);
        }

        private void ValidateTimeUnit()
        {
            string errorMessage = null;
            SetValidationError("TimeUnit", errorMessage);
        }

        /// <summary>
        /// Setting this also recomputes LocalRevisionDate. It raises no notification and runs no
        /// validation, so bindings learn of it only through UpdateName changing Name.
        /// </summary>
        public DateTime RevisionDate
        {
            get
            {
                return _revisionDate;
            }
            set
            {
                if (_revisionDate != value)
                {
                    _revisionDate = value;
                    // The value is treated as UTC: with a local zone of UTC+2, 10:00 becomes 12:00
                    // local. A value whose Kind is Local makes ConvertTime throw
                    // ArgumentException, so callers pass a UTC or unspecified DateTime.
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

        /// <summary>
        /// Runs only when a revision date has been set. It formats the localized template with the
        /// current Name as its first argument and the local date in the current culture as its
        /// second, so a second call formats the title it already produced.
        /// </summary>
        public void UpdateName()
        {
            if (RevisionDate != default(DateTime))
            {
                Name = string.Format(LocalizationService.Localize("ActivityRevisionView_Title")
                        , Name, LocalRevisionDate.ToString(LocalizationService.GetCurrentCulture()));
            }
        }

        private void ValidateRevisionDate()
        {
            string errorMessage = null;
            SetValidationError("RevisionDate", errorMessage);
        }

        public GanttActivityLabelSettings ActivityLabelSettings
        {
            get
            {
                return _activityLabelSettings;
            }
            set
            {
                if(_activityLabelSettings != value)
                {
                    _activityLabelSettings = value;
                    Validate();
                    FirePropertyChanged("ActivityLabelSettings");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        private void ValidateActivityLabelSettings()
        {
            string errorMessage = null;
            SetValidationError("ActivityLabelSettings", errorMessage);
        }

        /// <summary>
        /// Built once on first read from the two constructor-made wrappers, which are never
        /// replaced, so the cached list keeps pointing at the live value streams and root
        /// activities. This is the list that TreeQueryViewModelHelper.SortSubElements sorts under
        /// the name "SubElements".
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get
            {
                if (_subElements != null)
                {
                    return _subElements;
                }
                else
                {
                    _subElements = new ObservableCompositeList();
                    // Value streams are added before root activities, so in the composite list
                    // every value stream comes before every root activity.
                    _subElements.AddList(ValueStreams);
                    _subElements.AddList(RootActivities);
                    return _subElements;
                }
            }
        }

        /// <summary>
        /// Returns the first column whose Key is exactly "Name", or null when no column has that
        /// key.
        /// </summary>
        public GridColumnViewModel NameGridColumn
        {
            get
            {
                if(GridColumns == null)
                {
                    return null;
                }
                return GridColumns.FirstOrDefault(col => col.Key == "Name");
            }
        }

        /// <summary>
        /// A new non-null instance gets this model as its parent; the old instance's parent is not
        /// changed.
        /// </summary>
        public ProjectPlanExportGanttViewSettingsModel GanttViewExportSettings
        {
            get
            {
                return _ganttViewExportSettings;
            }
            set
            {
                if(_ganttViewExportSettings != value)
                {
                    _ganttViewExportSettings = value;
                    if (_ganttViewExportSettings != null)
                    {
                        _ganttViewExportSettings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("GanttViewExportSettings");
                }
            }
        }
        private void ValidateGanttViewExportSettings()
        {
            string errorMessage = null;
            SetValidationError("GanttViewExportSettings", errorMessage);
        }

        /// <summary>
        /// Adds the current activity with ports to the observed children only while one is set, so
        /// observing it starts and stops with that property.
        /// </summary>
        protected override List<ViewModel> GetObservedChildren()
        {
            List<ViewModel> result = base.GetObservedChildren();

            if (CurrentActivityWithPorts != null)
            {
                result.Add(CurrentActivityWithPorts);
            }

            return result;
        }

        /// <summary>
        /// Keeps factory registration tied to this property. The outgoing instance is removed, the
        /// incoming one is removed as well before being parented and added back, and null only
        /// removes.
        /// </summary>
        public ActivityWithPortsViewModel CurrentActivityWithPorts
        {
            get
            {
                return _currentActivityWithPorts;
            }
            set
            {
                if (_currentActivityWithPorts != value)
                {
                    if (_currentActivityWithPorts != null)
                    {
                        ViewModelFactory.RemoveViewModelInstanceFromFactory(_currentActivityWithPorts, true);
                    }
                    if (value != null)
                    {
                        ViewModelFactory.RemoveViewModelInstanceFromFactory(value, true);
                    }

                    _currentActivityWithPorts = value;
                    if (_currentActivityWithPorts != null)
                    {
                        _currentActivityWithPorts.SetParentViewModel(this);
                        ViewModelFactory.AddViewModelInstanceToFactory(_currentActivityWithPorts, true);
                    }
                    Validate();
                    FirePropertyChanged("CurrentActivityWithPorts");
                }
            }
        }

        /// <summary>
        /// Persisted through view data and the indexer, and validated on change; unlike
        /// ShowCriticalPathOnDemand, it also raises "Item[]".
        /// </summary>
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
                    _showCriticalPath = value;
                    Validate();
                    FirePropertyChanged("ShowCriticalPath");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateShowCriticalPath()
        {
            string errorMessage = null;

            SetValidationError("ShowCriticalPath", errorMessage);
        }

        /// <summary>
        /// The private setter is used only in the constructor, so SubElements and bindings can hold
        /// these wrappers safely.
        /// </summary>
        public ReadOnlyObservableCollection<ActivityViewModel> RootActivities
        {
            get;
            private set;
        }

        public ReadOnlyObservableCollection<ProjectRootViewModel> ValueStreams
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates a value stream, appends it and returns it. With localInitialization, it is built
        /// here and initialized with this model's EntityId and this as parent; otherwise
        /// ViewModelService.InitViewModel supplies it.
        /// </summary>
        public ProjectRootViewModel CreateItemInValueStreams(bool localInitialization)
        {
            ProjectRootViewModel newItem;

            if (localInitialization)
            {
                newItem = new ProjectRootViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ProjectRootViewModel>(this);
            }

            // Unlike AddChild, this uses the Add overload that takes this model as its first
            // argument.
            _valueStreams.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Works like CreateItemInValueStreams, but for root activities, which are added to
        /// RootActivities and to the end of SubElements.
        /// </summary>
        public ActivityViewModel CreateItemInRootActivities(bool localInitialization)
        {
            ActivityViewModel newItem;

            if (localInitialization)
            {
                newItem = new ActivityViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ActivityViewModel>(this);
            }

            _rootActivities.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Only removes the item from the collection; it makes no factory or parent changes here,
        /// and an item that is not present is simply not found.
        /// </summary>
        public void RemoveItemFromRootActivities(ActivityViewModel item)
        {
            _rootActivities.Remove(item);
        }

        public void RemoveItemFromValueStreams(ProjectRootViewModel item)
        {
            _valueStreams.Remove(item);
        }

        private void ValidateRootActivities()
        {
            string errorMessage = null;
            SetValidationError("RootActivities", errorMessage);
        }

        private void ValidateValueStreams()
        {
            string errorMessage = null;
            SetValidationError("ValueStreams", errorMessage);
        }

        /// <summary>
        /// A view-state flag that only notifies on change; it runs no Validate, is not in the
        /// indexer and is not copied to or from view data here.
        /// </summary>
        public bool ShowCriticalPathOnDemand
        {
            get
            {
                return _showCriticalPathOnDemand;
            }

            set
            {
                if (_showCriticalPathOnDemand != value)
                {
                    _showCriticalPathOnDemand = value;
                    FirePropertyChanged("ShowCriticalPathOnDemand");
                }
            }
        }

        /// <summary>
        /// Always true for this view, as is SupportsInlineCreationOfActivities below; neither
        /// depends on data.
        /// </summary>
        public bool SupportsDisplayOfCriticalPath
        {
            get
            {
                return true;
            }
        }

        public bool SupportsInlineCreationOfActivities
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Notify-only like ShowCriticalPathOnDemand, so it can be flipped without re-running
        /// validation.
        /// </summary>
        public bool IsShowCriticalPathOnDemandInitialized
        {
            get
            {
                return _isShowCriticalPathOnDemandInitialized;
            }

            set
            {
                if (_isShowCriticalPathOnDemandInitialized != value)
                {
                    _isShowCriticalPathOnDemandInitialized = value;
                    FirePropertyChanged("IsShowCriticalPathOnDemandInitialized");
                }
            }
        }

        /// <summary>
        /// Loaded from view data and exposed through the indexer, so a change validates and raises
        /// "Item[]".
        /// </summary>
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
                    _inlineCreationOfActivitiesEnabled = value;
                    Validate();
                    FirePropertyChanged("InlineCreationOfActivitiesEnabled");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateShowCriticalPathOnDemand()
        {
            string errorMessage = null;

            SetValidationError("ShowCriticalPathOnDemand", errorMessage);
        }

        private void ValidateIsShowCriticalPathOnDemandInitialized()
        {
            string errorMessage = null;

            SetValidationError("IsShowCriticalPathOnDemandInitialized", errorMessage);
        }

        private void ValidateInlineCreationOfActivitiesEnabled()
        {
            string errorMessage = null;

            SetValidationError("InlineCreationOfActivitiesEnabled", errorMessage);
        }

        private void ValidateAvailableStereoTypesForCreationOfActivities()
        {
            string errorMessage = null;

            SetValidationError("AvailableStereoTypesForCreationOfActivities", errorMessage);
        }

        /// <summary>
        /// Compares the nullable values, where two nulls count as equal, and returns early;
        /// otherwise it stores the value and notifies without running Validate.
        /// </summary>
        public long? InstanceIdOfActivityViewWithInlineCreateRowToExpand
        {
            get
            {
                return _instanceIdOfActivityViewWithInlineCreateRowToExpand;
            }

            set
            {
                if (_instanceIdOfActivityViewWithInlineCreateRowToExpand == value)
                {
                    return;
                }

                _instanceIdOfActivityViewWithInlineCreateRowToExpand = value;
                FirePropertyChanged("InstanceIdOfActivityViewWithInlineCreateRowToExpand");
            }
        }

        /// <summary>
        /// A plain auto-property, so setting it raises no notification.
        /// </summary>
        public long? InstanceIdOfCreateActivityViewToFocus
        {
            get;
            set;
        }

        private void ValidateInstanceIdOfActivityViewWithInlineCreateRowToExpand()
        {
            string errorMessage = null;

            SetValidationError("InstanceIdOfActivityViewWithInlineCreateRowToExpand", errorMessage);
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
                    _isCalendarExportPossible = value;
                    Validate();
                    FirePropertyChanged("IsCalendarExportPossible");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateIsCalendarExportPossible()
        {
            string errorMessage = null;

            SetValidationError("IsCalendarExportPossible", errorMessage);
        }

        /// <summary>
        /// A change only stores, validates and notifies; the stereotypes for creation are
        /// recomputed only at the end of CopyFromViewData.
        /// </summary>
        public List<string> ActivityStereoTypeIdsWithCreateRights
        {
            get
            {
                return _activityStereoTypeIdsWithCreateRights;
            }
            set
            {
                if (_activityStereoTypeIdsWithCreateRights != value)
                {
                    _activityStereoTypeIdsWithCreateRights = value;
                    Validate();
                    FirePropertyChanged("ActivityStereoTypeIdsWithCreateRights");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateActivityStereoTypeIdsWithCreateRights()
        {
            string errorMessage = null;

            SetValidationError("ActivityStereoTypeIdsWithCreateRights", errorMessage);
        }

        private void ValidateStereoTypesWithHiddenCreateActivityCommand()
        {
            string errorMessage = null;

            SetValidationError("StereoTypesWithHiddenCreateActivityCommand", errorMessage);
        }

        private void ValidateInstanceIdOfCreateActivityViewToFocus()
        {
            string errorMessage = null;

            SetValidationError("InstanceIdOfCreateActivityViewToFocus", errorMessage);
        }

        /// <summary>
        /// Unlike the create-rights list, a change here immediately recomputes the stereotypes for
        /// editing through InitActivityStereoTypesForEdit, before Validate and the notifications
        /// run.
        /// </summary>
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
                    _activityStereoTypeIdsWithEditRights = value;
                    // Runs after the field is updated so that the helper reads the new list
                    // through this instance; replacing the list with the same reference skips it.
                    ProjectPlanViewModelUtil.InitActivityStereoTypesForEdit(this);
                    Validate();
                    FirePropertyChanged("ActivityStereoTypeIdsWithEditRights");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateActivityStereoTypeIdsWithEditRights()
        {
            string errorMessage = null;

            SetValidationError("ActivityStereoTypeIdsWithEditRights", errorMessage);
        }

        private void ValidateAvailableStereoTypesForEditOfActivities()
        {
            string errorMessage = null;

            SetValidationError("AvailableStereoTypesForEditOfActivities", errorMessage);
        }

        private void ValidateCurrentActivityWithPorts()
        {
            string errorMessage = null;

            SetValidationError("CurrentActivityWithPorts", errorMessage);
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
                    _hideExpanderButton = value;
                    Validate();
                    FirePropertyChanged("HideExpanderButton");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateHideExpanderButton()
        {
            string errorMessage = null;

            SetValidationError("HideExpanderButton", errorMessage);
        }

        /// <summary>
        /// Always false for this view, whatever the data.
        /// </summary>
        public bool HideInputOutputButton
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Both explicit IProjectPlanView members forward to the base-class properties of the same
        /// names.
        /// </summary>
        bool IProjectPlanView.HasLazyLoadedChildren
        {
            get
            {
                return base.HasLazyLoadedChildren;
            }
        }

        bool IProjectPlanView.AreLazyChildrenLoaded
        {
            get
            {
                return base.AreLazyChildrenLoaded;
            }
        }
    }
}
