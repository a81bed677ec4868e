/*
 * Holds the state behind a project plan view that combines an activity tree grid, Gantt settings
 * and a resource workload chart. Server data enters through CopyFromViewData, which fills the
 * scalar properties, syncs the root activity and grid column collections and resolves the single
 * child view models. It then prepares the grid filter, the current Gantt settings, the editable
 * columns, the saved grid settings, sorting and the creatable stereotypes, in that order. Most
 * scalar setters follow one pattern: compare, assign, rerun the full Validate, then raise change
 * notifications for the property and for "Item[]". The string indexer exposes many of those same
 * properties by name, and unknown keys fall back to a dictionary. CopyToViewData writes back only
 * part of the state.
 */
using System;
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
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// Binds this view model to ProjectPlanWithWorkloadChartViewData, which is the type
    /// CopyFromViewData and CopyToViewData cast their argument to, so passing any other view data
    /// type throws InvalidCastException there.
    /// </summary>
    [ViewModel(typeof(ProjectPlanWithWorkloadChartViewData))]
    public class ProjectPlanWithWorkloadChartViewModel : ValidatingViewModel, ISettingsView, IExtendedInitializingView, ISortableTreeGridView, IProjectPlanView, IGanttViewProjectSettings
    {
        #region properties

        /// <summary>
        /// Returns the instance itself, so code that only holds one of the implemented interfaces
        /// can still reach the ViewModel base API.
        /// </summary>
        public ViewModel AsViewModel => this;

        #endregion

        #region fields

        /// <summary>
        /// Backing list for the root activity rows. It is changed only through
        /// CreateItemInRootActivities, RemoveItemFromRootActivities, AddChild and CopyFromViewData,
        /// and is read through RootActivities, SubElements, GetChildren and GetTreeGridChildRows.
        /// </summary>
        private readonly ViewModelCollection<ActivityViewModel> _rootActivities = new ViewModelCollection<ActivityViewModel>();
        /// <summary>
        /// Backing list for the grid columns. It is filled by AddChild and CopyFromViewData, and
        /// the constructor watches it so that changes to a column's sort properties trigger a
        /// re-sort.
        /// </summary>
        private readonly ViewModelCollection<GridColumnViewModel> _gridColumns = new ViewModelCollection<GridColumnViewModel>();

        #endregion

        public ProjectPlanWithWorkloadChartViewModel()
        {
            // The read-only wrapper is created once over the live list, so later additions and
            // removals on _rootActivities are visible through the same RootActivities instance.
            RootActivities = new ReadOnlyObservableCollection<ActivityViewModel>(_rootActivities);

            // These three start empty rather than null, so consumers can enumerate them before any
            // view data has arrived.
            StereoTypesWithHiddenCreateActivityCommand = new HashSet<string>();
            AvailableStereoTypesForCreationOfActivities = new List<ProjectPlanAvailableActivityStereoTypeInfo>();
            AvailableStereoTypesForEditOfActivities = new List<ProjectPlanAvailableActivityStereoTypeInfo>();

            // The callback is registered for the property names SortIndex and SortOrder. When it
            // runs, it re-announces GridColumns and then reorders the tree rows by the current
            // column sort state.
            _gridColumns.Observe(this, () =>
            {
                FirePropertyChanged("GridColumns");

                // Sorting is skipped while IsRefreshing is true. CopyFromViewData runs its own
                // SortSubElements call once columns and settings are loaded, so the rows are still
                // sorted after a load.
                if (!IsRefreshing)
                {
                    // ReSharper disable once ExplicitCallerInfoArgument
                    TreeQueryViewModelHelper.SortSubElements(this, GridColumns, "SubElements");
                }
            }, "SortIndex", "SortOrder");

            // Hands the root activity list to the base class so it can observe the children it
            // holds.
            ObserveChildren(_rootActivities);
        }

        #region DataDefined properties

        private DateTime _defaultWorkingDayStartTime;

        public DateTime DefaultWorkingDayStartTime
        {
            get
            {
                return _defaultWorkingDayStartTime;
            }
            set
            {
                // The inequality guard makes a repeated assignment of the same value a no-op. No
                // validation pass and no notification happen in that case, and this holds for
                // every guarded setter in this class.
                if (_defaultWorkingDayStartTime != value)
                {
                    var oldValue = _defaultWorkingDayStartTime;
                    _defaultWorkingDayStartTime = value;
                    // Validate reruns every per-property validator, not just the one for this
                    // property, so each effective change clears validation state for all the
                    // listed names.
                    Validate();
                    FirePropertyChanged(nameof(DefaultWorkingDayStartTime));
                    // "Item[]" tells bindings that go through the string indexer to re-read. This
                    // is needed because the indexer returns this same value under the key
                    // "DefaultWorkingDayStartTime".
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private DateTime _defaultWorkingDayEndTime;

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

        private TimeUnit _defaultWorkingTimeUnit;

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

        private long _defaultWorkingTimePerDay;

        /// <summary>
        /// Stored as a long with no range check. The indexer setter unboxes its argument with
        /// (long), so a boxed int passed under this key throws InvalidCastException instead of
        /// being widened.
        /// </summary>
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

        private String _projectName;

        public String ProjectName
        {
            get
            {
                return _projectName;
            }
            set
            {
                // Uses string value equality, so assigning an equal but separate string instance
                // does not trigger validation or notifications.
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

        /// <summary>
        /// Holds the wrapper built in the constructor. The private setter is not used again in the
        /// shown code, so the instance never changes.
        /// </summary>
        public ReadOnlyObservableCollection<ActivityViewModel> RootActivities { get; private set; }

        /// <summary>
        /// With localInitialization true, it creates the activity locally and initializes it as new
        /// with this view's EntityId and this instance as owner. Otherwise it obtains it through
        /// InitViewModel with 0. In both cases the item is appended to the end of the root list,
        /// with this instance passed as owner, and returned to the caller.
        /// </summary>
        public ActivityViewModel CreateItemInRootActivities(bool localInitialization)
        {
            ActivityViewModel item;

             if (localInitialization)
             {
                item = new ActivityViewModel();
                item.InitNew(EntityId, this);
             }
             else
             {
                item = this.InitViewModel<ActivityViewModel>(0);
             }

             _rootActivities.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes the activity from the root list. If the item is not in the list, nothing in this
        /// method reports that.
        /// </summary>
        public void RemoveItemFromRootActivities(ActivityViewModel item)
        {
            _rootActivities.Remove(item);
        }

        /// <summary>
        /// Stores values for indexer keys that match none of the named properties. The indexer
        /// setter fills it lazily, while CopyFromViewData replaces it wholesale with the view
        /// data's dictionary reference.
        /// </summary>
        private Dictionary<String, Object> _additionalValues;

        public Dictionary<String, Object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            // The private setter is used only by CopyFromViewData. Indexer writes bypass it, so
            // they raise "Item[]" but neither run Validate nor announce AdditionalValues.
            private set
            {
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

        #endregion

        #region AdditionalValues indexer methods

        public Object this[String index]
        {
            get
            {
                // The dictionary is checked first, so an entry whose key equals a named property
                // hides that property on read. For example, if AdditionalValues contains
                // "ProjectName", this["ProjectName"] returns the dictionary value even after
                // ProjectName is changed. When the dictionary exists, a null index makes
                // ContainsKey throw ArgumentNullException.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                else if (index == "DefaultWorkingDayStartTime")
                {
                    return DefaultWorkingDayStartTime;
                }
                else if (index == "DefaultWorkingDayEndTime")
                {
                    return DefaultWorkingDayEndTime;
                }
                else if (index == "DefaultWorkingTimeUnit")
                {
                    return DefaultWorkingTimeUnit;
                }
                else if (index == "DefaultWorkingTimePerDay")
                {
                    return DefaultWorkingTimePerDay;
                }
                else if (index == "ProjectName")
                {
                    return ProjectName;
                }
                else if (index == "SchedulingPrecision")
                {
                    return SchedulingPrecision;
                }
                else if (index == "StereoTypeHierarchy")
                {
                    return StereoTypeHierarchy;
                }
                else if (index == "WorkloadUnit")
                {
                    return WorkloadUnit;
                }
                else if (index == "TimeUnit")
                {
                    return TimeUnit;
                }
                else if (index == "ActivityLabelSettings")
                {
                    return ActivityLabelSettings;
                }
                else if (index == "ShowCriticalPath")
                {
                    return ShowCriticalPath;
                }
                else if (index == "InlineCreationOfActivitiesEnabled")
                {
                    return InlineCreationOfActivitiesEnabled;
                }
                else if (index == "IsCalendarExportPossible")
                {
                    return IsCalendarExportPossible;
                }
                else if (index == "ActivityStereoTypeIdsWithCreateRights")
                {
                    return ActivityStereoTypeIdsWithCreateRights;
                }
                else if (index == "ActivityStereoTypeIdsWithEditRights")
                {
                    return ActivityStereoTypeIdsWithEditRights;
                }
                else if (index == "HideExpanderButton")
                {
                    return HideExpanderButton;
                }
                else
                {
                    // Any key that is neither in the dictionary nor one of the named properties
                    // reads as null. A null index with no dictionary also ends here.
                    return null;
                }
            }
            set
            {
                // Named keys are routed to their property setters, so validation and notifications
                // run as for a direct assignment. A value of the wrong type throws
                // InvalidCastException, and null for a value-type property such as
                // DefaultWorkingTimePerDay throws NullReferenceException during unboxing.
                if (index == "DefaultWorkingDayStartTime")
                {
                    DefaultWorkingDayStartTime = (DateTime)value;
                }
                else if (index == "DefaultWorkingDayEndTime")
                {
                    DefaultWorkingDayEndTime = (DateTime)value;
                }
                else if (index == "DefaultWorkingTimeUnit")
                {
                    DefaultWorkingTimeUnit = (TimeUnit)value;
                }
                else if (index == "DefaultWorkingTimePerDay")
                {
                    DefaultWorkingTimePerDay = (long)value;
                }
                else if (index == "ProjectName")
                {
                    ProjectName = (String)value;
                }
                else if (index == "SchedulingPrecision")
                {
                    SchedulingPrecision = (SchedulingPrecision)value;
                }
                else if (index == "StereoTypeHierarchy")
                {
                    StereoTypeHierarchy = (String)value;
                }
                else if (index == "WorkloadUnit")
                {
                    WorkloadUnit = (WorkloadUnit)value;
                }
                else if (index == "TimeUnit")
                {
                    TimeUnit = (TimeUnit)value;
                }
                else if (index == "ActivityLabelSettings")
                {
                    ActivityLabelSettings = (GanttActivityLabelSettings)value;
                }
                else if (index == "ShowCriticalPath")
                {
                    ShowCriticalPath = (Boolean)value;
                }
                else if (index == "InlineCreationOfActivitiesEnabled")
                {
                    InlineCreationOfActivitiesEnabled = (Boolean)value;
                }
                else if (index == "IsCalendarExportPossible")
                {
                    IsCalendarExportPossible = (Boolean)value;
                }
                else if (index == "ActivityStereoTypeIdsWithCreateRights")
                {
                    ActivityStereoTypeIdsWithCreateRights = (List<String>)value;
                }
                else if (index == "ActivityStereoTypeIdsWithEditRights")
                {
                    ActivityStereoTypeIdsWithEditRights = (List<String>)value;
                }
                else if (index == "HideExpanderButton")
                {
                    HideExpanderButton = (Boolean)value;
                }
                else
                {
                    // Unknown keys go to the dictionary, which is created on the first such write.
                    // Writing an existing key overwrites the old value, and a null key throws
                    // ArgumentNullException from the dictionary.
                    if (_additionalValues == null)
                    {
                        _additionalValues = new Dictionary<String, Object>();
                    }
                    _additionalValues[index] = value;
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #endregion

        /// <summary>
        /// A new wrapper is built on every read, so two reads never return the same instance,
        /// although both reflect the same live list. A caller that must keep one subscription
        /// should hold on to a single returned instance.
        /// </summary>
        public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns
        {
            get
            {
                return new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns);
            }
        }

        private String _name;

        /// <summary>
        /// Set only from view data in CopyFromViewData. It is not reachable through the indexer,
        /// raises no "Item[]" notification and is not written back in CopyToViewData.
        /// </summary>
        public String Name
        {
            get
            {
                return _name;
            }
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
  #region ISettingsView

        /// <summary>
        /// Nothing in this class raises this event on its own; it fires only when
        /// InvokeChildViewModelsChanged is called.
        /// </summary>
        public event EventHandler<EventArgs> ChildViewModelsChanged;

        public void InvokeChildViewModelsChanged(EventArgs e)
        {
            // Copies the delegate to a local first, so a handler that unsubscribes between the
            // null check and the call cannot cause a NullReferenceException.
            var handler = ChildViewModelsChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        /// <summary>
        /// Returns a new list holding the current root activities in their present order. Changing
        /// the returned list does not affect the view model, and the list is empty when there are
        /// no root activities.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var childRows = new List<ViewModel>();

            childRows.AddRange(_rootActivities.Cast<ViewModel>());

            return childRows;
        }

        /// <summary>
        /// Each validator writes its own property key, so the calls are independent of each other.
        /// Since every validator in this class passes a null error, a full pass leaves no error
        /// recorded for any of these names.
        /// </summary>
        protected override void Validate()
        {
            ValidateDefaultWorkingDayStartTime();
            ValidateDefaultWorkingDayEndTime();
            ValidateDefaultWorkingTimeUnit();
            ValidateDefaultWorkingTimePerDay();
            ValidateProjectName();
            ValidateRootActivities();
            ValidateAdditionalValues();
            ValidateName();
            ValidateProjectResourceWorkloadChart();
            ValidateSchedulingPrecision();
            ValidateIsEditable();
            ValidateRefreshDisabled();
            ValidateGanttViewSettings();
            ValidateSettings();
            ValidateGridWidth();
            ValidateStereoTypeHierarchy();
            ValidateWorkloadUnit();
            ValidateTimeUnit();
            ValidateActivityLabelSettings();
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

        void ValidateDefaultWorkingDayStartTime()
        {
            // A null error string records that the property has no validation error. The other
            // Validate methods here follow the same shape for their own property names.
            String errorString = null;
            SetValidationError("DefaultWorkingDayStartTime", errorString);
        }
        void ValidateDefaultWorkingDayEndTime()
        {
            String errorString = null;
            SetValidationError("DefaultWorkingDayEndTime", errorString);
        }
        void ValidateDefaultWorkingTimeUnit()
        {
            String errorString = null;
            SetValidationError("DefaultWorkingTimeUnit", errorString);
        }
        void ValidateDefaultWorkingTimePerDay()
        {
            String errorString = null;
            SetValidationError("DefaultWorkingTimePerDay", errorString);
        }
        void ValidateProjectName()
        {
            String errorString = null;
            SetValidationError("ProjectName", errorString);
        }
        void ValidateAdditionalValues()
        {
            String errorString = null;
            SetValidationError("AdditionalValues", errorString);
        }
        void ValidateName()
        {
            String errorString = null;
            SetValidationError("Name", errorString);
        }

        /// <summary>
        /// Appends to the base children the root activities, the three single-valued children and
        /// the grid columns. The single-valued children are added even when they are null, so the
        /// list can contain null entries, and _currentGanttViewSettings and _gridFilter are never
        /// included.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> childrenArray = base.GetChildren();
            childrenArray.AddRange(_rootActivities.Cast<ViewModel>());
            childrenArray.Add(_projectResourceWorkloadChart);
            childrenArray.Add(_ganttViewSettings);
            childrenArray.Add(_settings);
            childrenArray.AddRange(_gridColumns.Cast<ViewModel>());

            return childrenArray;
        }

        /// <summary>
        /// Routes a child by property name to its slot, and passes unrecognized names to the base
        /// class. The single-valued slots are assigned directly to their fields, which bypasses
        /// their setters, so no Validate and no change notification happen. A child of the wrong
        /// type throws InvalidCastException.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            if (propertyName == "RootActivities")
            {
                // Unlike CreateItemInRootActivities, this Add call passes no owner; the parent
                // link is set for every branch just below.
                _rootActivities.Add((ActivityViewModel)childViewModel);
            }
            else if (propertyName == "ProjectResourceWorkloadChart")
            {
                _projectResourceWorkloadChart = (ProjectResourceWorkloadChartViewModel)childViewModel;
            }
            else if (propertyName == "GanttViewSettings")
            {
                _ganttViewSettings = (GanttViewSettingsModel)childViewModel;
            }
            else if (propertyName == "Settings")
            {
                _settings = (CustomizedViewTypeSettingsViewModel)childViewModel;
            }
            else if (propertyName == "GridColumns")
            {
                _gridColumns.Add((GridColumnViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for every branch, including the base fallback, so each added child ends up with
            // this instance as its parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the view data is not of this view's data
            // type.
            ProjectPlanWithWorkloadChartViewData ownViewData = (ProjectPlanWithWorkloadChartViewData)viewData;
            // The scalar values are assigned through their setters, so each one that actually
            // changes triggers a full Validate and its own notifications while the load is still
            // in progress.
            DefaultWorkingDayStartTime = ownViewData.DefaultWorkingDayStartTime;
            DefaultWorkingDayEndTime = ownViewData.DefaultWorkingDayEndTime;
            DefaultWorkingTimeUnit = ownViewData.DefaultWorkingTimeUnit;
            DefaultWorkingTimePerDay = ownViewData.DefaultWorkingTimePerDay;
            ProjectName = ownViewData.ProjectName;
            SchedulingPrecision = ownViewData.SchedulingPrecision;
            StereoTypeHierarchy = ownViewData.StereoTypeHierarchy;
            WorkloadUnit = ownViewData.WorkloadUnit;
            TimeUnit = ownViewData.TimeUnit;
            ActivityLabelSettings = ownViewData.ActivityLabelSettings;
            ShowCriticalPath = ownViewData.ShowCriticalPath;
            InlineCreationOfActivitiesEnabled = ownViewData.InlineCreationOfActivitiesEnabled;
            IsCalendarExportPossible = ownViewData.IsCalendarExportPossible;
            ActivityStereoTypeIdsWithCreateRights = ownViewData.ActivityStereoTypeIdsWithCreateRights;
            // Goes through the setter, which reinitializes the editable stereotypes. That step is
            // skipped if the same list reference is assigned again.
            ActivityStereoTypeIdsWithEditRights = ownViewData.ActivityStereoTypeIdsWithEditRights;
            HideExpanderButton = ownViewData.HideExpanderButton;
            // Syncs the existing root list against the incoming view data collection, rather than
            // building a replacement list.
            _rootActivities.CopyFromViewDataCollection(this, ownViewData.RootActivities);
            // GetOrCreate resolves a view model for each incoming child, and a null child in the
            // view data clears the property. The setters then attach the parent and run Validate.
            ProjectResourceWorkloadChart = ownViewData.ProjectResourceWorkloadChart != null ? ViewModelFactory.GetOrCreate<ProjectResourceWorkloadChartViewModel>(this, ownViewData.ProjectResourceWorkloadChart) : null;
            GanttViewSettings = ownViewData.GanttViewSettings != null ? ViewModelFactory.GetOrCreate<GanttViewSettingsModel>(this, ownViewData.GanttViewSettings) : null;
            Settings = ownViewData.Settings != null ? ViewModelFactory.GetOrCreate<CustomizedViewTypeSettingsViewModel>(this, ownViewData.Settings) : null;
            _gridColumns.CopyFromViewDataCollection(this, ownViewData.GridColumns);
            Name = ownViewData.Name;
            AdditionalValues = ownViewData.AdditionalValues;
            // Editing is allowed only when the view data's id kind is EntityIdKind.Entity; every
            // other kind makes the view read-only.
            IsEditable = ownViewData.EntityIdKind == EntityIdKind.Entity;
            // Runs after the grid columns are synced, because it creates filters from the current
            // GridColumns.
            InitGridFilter();

            // _currentGanttViewSettings is a separate instance from GanttViewSettings, created
            // without a parent. On the first load it is created from the view data and announced.
            // On later loads it is refreshed only when the settings entity id differs, so local
            // changes to the same settings entity survive a reload.
            if (ownViewData.GanttViewSettings != null)
            {
                if (_currentGanttViewSettings == null)
                {
                    _currentGanttViewSettings = ViewModelFactory.CreateViewModel<GanttViewSettingsModel>(null, ownViewData.GanttViewSettings);
                    FirePropertyChanged("CurrentGanttViewSettings");
                }
                else if (_currentGanttViewSettings.EntityId != ownViewData.GanttViewSettings.EntityId)
                {
                    _currentGanttViewSettings.InternalCopyFromViewData(ownViewData.GanttViewSettings);
                }
            }
            else
            {
                // When the view data has no Gantt settings, a fresh default model replaces the
                // current one, and no CurrentGanttViewSettings notification is raised in this
                // branch.
                _currentGanttViewSettings = new GanttViewSettingsModel();
            }

            // Marks the editable columns before saved settings are applied and the rows are
            // sorted.
            ProjectPlanViewModelUtil.SetEditableGridColumns(_gridColumns);

            // Applies the saved Settings to the columns; the callback is the only place in this
            // class where GridWidth is written.
            GridSettingsHandler.ApplySettings(GridColumns, Settings, gridWidth => GridWidth = gridWidth);

            // ReSharper disable once ExplicitCallerInfoArgument
            TreeQueryViewModelHelper.SortSubElements(this, GridColumns, "SubElements");
            // Raised unconditionally because the setter notifies only when the reference changes,
            // and bindings may still need to re-read the same settings object.
            FirePropertyChanged("ActivityLabelSettings");

            // Runs last, after the create rights list and root activities have been loaded, since
            // it derives the stereotypes available for creation from this view.
            ProjectPlanViewModelUtil.InitStereoTypesForCreateActivityView(this);
        }

        /// <summary>
        /// Writes back only the working time defaults, project name, scheduling precision, root
        /// activities, the three single-valued children and AdditionalValues. StereoTypeHierarchy,
        /// the units, the label settings, the flags, the rights lists, Name and GridColumns are not
        /// written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ProjectPlanWithWorkloadChartViewData ownViewData = (ProjectPlanWithWorkloadChartViewData)viewData;
            ownViewData.DefaultWorkingDayStartTime = DefaultWorkingDayStartTime;
            ownViewData.DefaultWorkingDayEndTime = DefaultWorkingDayEndTime;
            ownViewData.DefaultWorkingTimeUnit = DefaultWorkingTimeUnit;
            ownViewData.DefaultWorkingTimePerDay = DefaultWorkingTimePerDay;
            ownViewData.ProjectName = ProjectName;
            ownViewData.SchedulingPrecision = SchedulingPrecision;
            ownViewData.RootActivities = _rootActivities.GetViewDataCollection<ActivityViewData>();
            // A missing child is written as null, so view data that is reused never keeps a stale
            // child from an earlier copy.
            if (ProjectResourceWorkloadChart != null)
                ownViewData.ProjectResourceWorkloadChart = ProjectResourceWorkloadChart.GetViewData<ProjectResourceWorkloadChartViewData>();
            else
                ownViewData.ProjectResourceWorkloadChart = null;
            if (GanttViewSettings != null)
                ownViewData.GanttViewSettings = GanttViewSettings.GetViewData<GanttViewSettingsData>();
            else
                ownViewData.GanttViewSettings = null;
            if (Settings != null)
                ownViewData.Settings = Settings.GetViewData<CustomizedViewTypeSettingsViewData>();
            else
                ownViewData.Settings = null;
            ownViewData.AdditionalValues = AdditionalValues;
        }

        /// <summary>
        /// Yields this view's own EntityId when it is set, and nothing otherwise, so an unsaved
        /// view observes no entities.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #region ProjectResourceWorkloadChart property

        private ProjectResourceWorkloadChartViewModel _projectResourceWorkloadChart;

        public ProjectResourceWorkloadChartViewModel ProjectResourceWorkloadChart
        {
            get
            {
                return _projectResourceWorkloadChart;
            }
            set
            {
                // When a new non-null chart is assigned, it is attached to this parent. The chart
                // being replaced is not detached here.
                if (_projectResourceWorkloadChart != value)
                {
                    var oldValue = _projectResourceWorkloadChart;
                    _projectResourceWorkloadChart = value;
                    if (_projectResourceWorkloadChart != null)
                    {
                        _projectResourceWorkloadChart.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(ProjectResourceWorkloadChart));
                }
            }
        }
        #endregion

        #region SchedulingPrecision property

        void ValidateSchedulingPrecision()
        {
            String errorString = null;
            SetValidationError("SchedulingPrecision", errorString);
        }
        void ValidateProjectResourceWorkloadChart()
        {
            String errorString = null;
            SetValidationError("ProjectResourceWorkloadChart", errorString);
        }
        private SchedulingPrecision _schedulingPrecision;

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
        #endregion

        #region IsEditable property

        private bool _isEditable;

        /// <summary>
        /// Plain notifying property with no Validate call and no indexer key. CopyFromViewData
        /// derives it from the view data's id kind.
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
                    FirePropertyChanged(nameof(IsEditable));
                }
            }
        }
        #endregion

        #region RefreshDisabled property
        void ValidateIsEditable()
        {
            String errorString = null;
            SetValidationError("IsEditable", errorString);
        }
        void ValidateRefreshDisabled()
        {
            String errorString = null;
            SetValidationError("RefreshDisabled", errorString);
        }
        /// <summary>
        /// Auto-property without change notification, so bindings do not see later updates to it.
        /// </summary>
        public bool RefreshDisabled { get; set; }

        #endregion

        #region GanttViewSettings property

        /// <summary>
        /// The settings child that takes part in GetChildren and CopyToViewData. Contrast with
        /// _currentGanttViewSettings, which only GetSettings and CurrentGanttViewSettings use.
        /// </summary>
        private GanttViewSettingsModel _ganttViewSettings;
        private GanttViewSettingsModel _currentGanttViewSettings;

        public GanttViewSettingsModel GanttViewSettings
        {
            get
            {
                return _ganttViewSettings;
            }
            set
            {
                // When a new non-null settings model is assigned, it is attached to this parent.
                // The model being replaced is not detached.
                if (_ganttViewSettings != value)
                {
                    var oldValue = _ganttViewSettings;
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

        void ValidateGanttViewSettings()
        {
            String errorString = null;
            SetValidationError("GanttViewSettings", errorString);
        }

        /// <summary>
        /// Collects CurrentGanttViewSettings when it is non-null, followed by the grid settings
        /// from GridSettingsHandler. It then stamps the expanded-row XML built from RootActivities
        /// onto every Gantt settings model in the result. For example, current settings plus two
        /// grid entries gives three items, and only the first receives the XML. The Gantt settings
        /// model is changed as a side effect of this call.
        /// </summary>
        public IEnumerable<ViewModel> GetSettings()
        {
            var result = new List<ViewModel>();

            if (CurrentGanttViewSettings != null)
            {
                result.Add(CurrentGanttViewSettings);
            }

            result.AddRange(GridSettingsHandler.GetSettings(this, GridColumns, Settings));

            // The filter is lazy and is evaluated inside SetExpandedHierarchyToGanttViewSettings;
            // result is not changed after this point, so the enumeration stays valid.
            var gantSettings = result.Where(cur => cur is GanttViewSettingsModel);
            var xmlString = GanttViewExpandedHierarchySettingsInitializer.Init(RootActivities).ToXml();
            SetExpandedHierarchyToGanttViewSettings(gantSettings, xmlString);

            return result;
        }

        /// <summary>
        /// Assigns the same XML string to each Gantt settings model in the sequence; entries of
        /// other types are skipped by the as-cast.
        /// </summary>
        private void SetExpandedHierarchyToGanttViewSettings(IEnumerable<ViewModel> ganttViewSettings, string expandedHierarchySettingsAsXml)
        {
            foreach (var viewModel in ganttViewSettings)
            {
                var model = viewModel as GanttViewSettingsModel;
                if (model != null)
                {
                    model.ExpandedActivitiesSettings = expandedHierarchySettingsAsXml;
                }
            }
        }
        /// <summary>
        /// Read-only access to the copy maintained by CopyFromViewData. This is the instance
        /// GetSettings returns, not GanttViewSettings.
        /// </summary>
        public GanttViewSettingsModel CurrentGanttViewSettings
        {
            get
            {
                return _currentGanttViewSettings;
            }
        }
        #endregion

        #region Settings property

        private CustomizedViewTypeSettingsViewModel _settings;

        public CustomizedViewTypeSettingsViewModel Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                // When a new non-null settings model is assigned, it is attached to this parent.
                // CopyFromViewData reads this value right after assigning it, to apply grid
                // settings.
                if (_settings != value)
                {
                    var oldValue = _settings;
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
        void ValidateSettings()
        {
            String errorString = null;
            SetValidationError("Settings", errorString);
        }

        /// <summary>
        /// Null until ApplySettings reports a width. It raises no change notification.
        /// </summary>
        public double? GridWidth { get; set; }

        void ValidateGridWidth()
        {
            String errorString = null;
            SetValidationError("GridWidth", errorString);
        }
        #endregion

        #region RootActivities property

        void ValidateRootActivities()
        {
            String errorString = null;
            SetValidationError("RootActivities", errorString);
        }
        #endregion

        #region StereoTypeHierarchy property

        /// <summary>
        /// Read and written through the indexer and loaded from view data, but not written back in
        /// CopyToViewData.
        /// </summary>
        private String _stereoTypeHierarchy;

        public String StereoTypeHierarchy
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

        void ValidateStereoTypeHierarchy()
        {
            String errorString = null;
            SetValidationError("StereoTypeHierarchy", errorString);
        }
        #endregion

        #region IViewParameterOwner

        /// <summary>
        /// If the view model is already past UnInitialized, it registers itself with the factory
        /// and passes itself as the required parameter. Otherwise it passes an empty array. In both
        /// cases it runs the tree query service's QueryCustomizedViewType operation with QueryId
        /// and returns this. The additionalSerializationInfo argument is not used.
        /// </summary>
        public ViewModel InitializeViewModel(XElement additionalSerializationInfo)
        {
            ProjectPlanWithWorkloadChartViewModel[] requiredParams = new ProjectPlanWithWorkloadChartViewModel[] { };
            if (ViewModelState != ViewModelState.UnInitialized)
            {
                ViewModelFactory.Instance.AddViewModel(null, this);
                requiredParams = new[] { this };
            }
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryRiaServices.TreeQueryService", "QueryCustomizedViewType", this, QueryId, requiredParams, Enumerable.Empty<ViewModel>(), false);
            return this;
        }

        /// <summary>
        /// Returns null, so there is no extra serialization info for InitializeViewModel to
        /// receive.
        /// </summary>
        public XElement GetAdditionalSerializationInfo()
        {
            return null;
        }

        #endregion

        #region WorkloadUnit property

        private WorkloadUnit _workloadUnit;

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
        #endregion

        #region TimeUnit property

        private TimeUnit _timeUnit;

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
        void ValidateWorkloadUnit()
        {
            String errorString = null;
            SetValidationError("WorkloadUnit", errorString);
        }
        void ValidateTimeUnit()
        {
            String errorString = null;
            SetValidationError("TimeUnit", errorString);
        }
        #endregion

        #region ActivityLabelSettings property

        private GanttActivityLabelSettings _activityLabelSettings;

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
        void ValidateActivityLabelSettings()
        {
            String errorString = null;
            SetValidationError("ActivityLabelSettings", errorString);
        }
        #endregion

        #region SubElements property

        /// <summary>
        /// Built on first read and then reused. It wraps RootActivities, so later changes to the
        /// root list show through it, and it is the list the sort helper calls target by the name
        /// "SubElements".
        /// </summary>
        private ObservableCompositeList _subElements;

        public ObservableCompositeList SubElements
        {
            get
            {
                if (_subElements != null)
                {
                    return _subElements;
                }
                _subElements = new ObservableCompositeList();
                _subElements.AddList(RootActivities);
                return _subElements;
            }
        }
        #endregion

        #region NameGridColumn property

        /// <summary>
        /// Returns the first column whose Key is "Name", or null when no such column exists.
        /// </summary>
        public GridColumnViewModel NameGridColumn
        {
            get
            {
                if (GridColumns == null)
                {
                    return null;
                }
                return GridColumns.FirstOrDefault(col => col.Key == "Name");
            }
        }
        #endregion

        #region ShowCriticalPath property

        private bool _showCriticalPath;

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

        void ValidateShowCriticalPath()
        {
            String errorString = null;
            SetValidationError("ShowCriticalPath", errorString);
        }
        #endregion

        #region GridFilter property

        private GridFilterViewModel _gridFilter;

        public GridFilterViewModel GridFilter
        {
            get
            {
                return _gridFilter;
            }
        }

        /// <summary>
        /// The filter is created and initialized once, the first time this runs. Each later call,
        /// one per CopyFromViewData, asks it again to create a filter for every current column.
        /// Columns added since the last load get a chance at a filter, and the out result is not
        /// used.
        /// </summary>
        private void InitGridFilter()
        {
            if (_gridFilter == null)
            {
                _gridFilter = new GridFilterViewModel();
                _gridFilter.InitNew(null);
            }
           
            GridColumnFilterViewModel columnFilter = default(GridColumnFilterViewModel);
            foreach (var gridColumnViewModel in GridColumns)
            {
                _gridFilter.TryCreateFilterForColumn(gridColumnViewModel, out columnFilter);
            }
        }

        #endregion

        #region IProjectPlanView

        private bool _showCriticalPathOnDemand;
        private bool _isShowCriticalPathOnDemandInitialized;

        /// <summary>
        /// Both capability flags are constant true for this view.
        /// </summary>
        public bool SupportsDisplayOfCriticalPath => true;

        public bool SupportsInlineCreationOfActivities => true;

        /// <summary>
        /// Separate from ShowCriticalPath. It only notifies, does not run Validate, has no indexer
        /// key and is not written back to view data.
        /// </summary>
        public bool ShowCriticalPathOnDemand
        {
            get => _showCriticalPathOnDemand;
            set
            {
                if (_showCriticalPathOnDemand == value) return;
                _showCriticalPathOnDemand = value;
                FirePropertyChanged(nameof(ShowCriticalPathOnDemand));
            }
        }

        /// <summary>
        /// Same notify-only pattern, with no validation and no view data round trip.
        /// </summary>
        public bool IsShowCriticalPathOnDemandInitialized
        {
            get => _isShowCriticalPathOnDemandInitialized;
            set
            {
                if (_isShowCriticalPathOnDemandInitialized == value) return;
                _isShowCriticalPathOnDemandInitialized = value;
                FirePropertyChanged(nameof(IsShowCriticalPathOnDemandInitialized));
            }
        }



        #region InlineCreationOfActivitiesEnabled property

        private bool _inlineCreationOfActivitiesEnabled;

        public bool InlineCreationOfActivitiesEnabled
        {
            get
            {
                return _inlineCreationOfActivitiesEnabled;
            }
            set
            {
                // Goes through the indexer and is loaded from view data, but CopyToViewData does
                // not write it back.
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

        void ValidateShowCriticalPathOnDemand()
        {
            String errorString = null;
            SetValidationError(nameof(ShowCriticalPathOnDemand), errorString);
        }

        void ValidateIsShowCriticalPathOnDemandInitialized()
        {
            String errorString = null;
            SetValidationError(nameof(IsShowCriticalPathOnDemandInitialized), errorString);
        }

        void ValidateInlineCreationOfActivitiesEnabled()
        {
            String errorString = null;
            SetValidationError("InlineCreationOfActivitiesEnabled", errorString);
        }

        void ValidateAvailableStereoTypesForCreationOfActivities()
        {
            String errorString = null;
            SetValidationError(nameof(AvailableStereoTypesForCreationOfActivities), errorString);
        }
        #endregion

        /// <summary>
        /// Auto-property without notification. It starts as an empty list, and
        /// InitStereoTypesForCreateActivityView is called at the end of each CopyFromViewData.
        /// </summary>
        public IList<ProjectPlanAvailableActivityStereoTypeInfo> AvailableStereoTypesForCreationOfActivities { get; set; }

        #region InstanceIdOfActivityViewWithInlineCreateRowToExpand

        private long? _instanceIdOfActivityViewWithInlineCreateRowToExpand;

        /// <summary>
        /// Nullable, so null means no row is marked for expansion. It notifies only on a real
        /// change.
        /// </summary>
        public long? InstanceIdOfActivityViewWithInlineCreateRowToExpand
        {
            get
            {
                return _instanceIdOfActivityViewWithInlineCreateRowToExpand;
            }
            set
            {
                if (_instanceIdOfActivityViewWithInlineCreateRowToExpand == value) return;
                _instanceIdOfActivityViewWithInlineCreateRowToExpand = value;
                FirePropertyChanged(nameof(InstanceIdOfActivityViewWithInlineCreateRowToExpand));
            }
        }

        /// <summary>
        /// Auto-property with no change notification.
        /// </summary>
        public long? InstanceIdOfCreateActivityViewToFocus { get; set; }

        void ValidateInstanceIdOfActivityViewWithInlineCreateRowToExpand()
        {
            String errorString = null;
            SetValidationError(nameof(InstanceIdOfActivityViewWithInlineCreateRowToExpand), errorString);
        }

        #endregion

        #region IsCalendarExportPossible property

        private bool _isCalendarExportPossible;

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

        void ValidateIsCalendarExportPossible()
        {
            String errorString = null;
            SetValidationError("IsCalendarExportPossible", errorString);
        }
        #endregion

        #region ActivityStereoTypeIdsWithCreateRights

        private List<string> _activityStereoTypeIdsWithCreateRights;

        public List<string> ActivityStereoTypeIdsWithCreateRights
        {
            get
            {
                return _activityStereoTypeIdsWithCreateRights;
            }
            set
            {
                // Unlike the edit-rights setter, changing this list does not recompute anything
                // immediately; the create stereotypes are initialized at the end of
                // CopyFromViewData.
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

        void ValidateActivityStereoTypeIdsWithCreateRights()
        {
            String errorString = null;
            SetValidationError("ActivityStereoTypeIdsWithCreateRights", errorString);
        }
        #endregion

        /// <summary>
        /// Starts as an empty set created in the constructor; nothing else in this class fills it.
        /// </summary>
        public HashSet<string> StereoTypesWithHiddenCreateActivityCommand { get; set; }

        void ValidateStereoTypesWithHiddenCreateActivityCommand()
        {
            String errorString = null;
            SetValidationError("StereoTypesWithHiddenCreateActivityCommand", errorString);
        }

        /// <summary>
        /// Always null for this view.
        /// </summary>
        public ProjectPlanExportGanttViewSettingsModel GanttViewExportSettings => null;

        /// <summary>
        /// The getter always returns null and the setter discards the value, so assignments have no
        /// effect.
        /// </summary>
        public ActivityWithPortsViewModel CurrentActivityWithPorts
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        void ValidateInstanceIdOfCreateActivityViewToFocus()
        {
            String errorString = null;
            SetValidationError(nameof(InstanceIdOfCreateActivityViewToFocus), errorString);
        }

        #region ActivityStereoTypeIdsWithEditRights

        private List<string> _activityStereoTypeIdsWithEditRights;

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
                    // Recomputes the editable stereotypes before Validate and the notifications,
                    // so listeners already see the updated list. It runs only when a different
                    // list reference is assigned.
                    ProjectPlanViewModelUtil.InitActivityStereoTypesForEdit(this);
                    Validate();
                    FirePropertyChanged(nameof(ActivityStereoTypeIdsWithEditRights));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        void ValidateActivityStereoTypeIdsWithEditRights()
        {
            String errorString = null;
            SetValidationError("ActivityStereoTypeIdsWithEditRights", errorString);
        }



        void ValidateAvailableStereoTypesForEditOfActivities()
        {
            String errorString = null;
            SetValidationError(nameof(AvailableStereoTypesForEditOfActivities), errorString);
        }

        /// <summary>
        /// Starts empty from the constructor. The edit-rights setter is the only code in this class
        /// that triggers its refresh.
        /// </summary>
        public IList<ProjectPlanAvailableActivityStereoTypeInfo> AvailableStereoTypesForEditOfActivities { get; set; }

        #endregion

        void ValidateCurrentActivityWithPorts()
        {
            String errorString = null;
            SetValidationError("CurrentActivityWithPorts", errorString);
        }



        #region HideExpanderButton

        private bool _hideExpanderButton;

        public bool HideExpanderButton
        {
            get
            {
                return _hideExpanderButton;
            }
            set
            {
                // Goes through the indexer and is loaded from view data, but CopyToViewData does
                // not write it back.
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

        void ValidateHideExpanderButton()
        {
            String errorString = null;
            SetValidationError("HideExpanderButton", errorString);
        }
        #endregion

        /// <summary>
        /// Constant true for this view.
        /// </summary>
        public bool HideInputOutputButton => true;

        /// <summary>
        /// Explicit interface members that forward to the members of the same name available on
        /// this instance, so IProjectPlanView callers see the same lazy-loading state.
        /// </summary>
        bool IProjectPlanView.HasLazyLoadedChildren => HasLazyLoadedChildren;

        bool IProjectPlanView.AreLazyChildrenLoaded => AreLazyChildrenLoaded;

        #endregion
    }
}
