/*
 * Compares a baseline project plan with the current one for display as a project plan and Gantt
 * view. It owns four kinds of child: grid columns and three single children, which are the
 * activity difference, the baseline plan and the current plan. CopyFromViewData rebuilds all of
 * these from view data, then creates fresh Gantt settings, recomputes the title from the current
 * plan's name and the revision dates, and refreshes the one-element root list behind SubElements.
 * The view is not editable. Many interface members return fixed values and ignore assignments,
 * among them critical path display, inline creation, the grid filter and the current activity with
 * ports.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ActivityProjectPlanDifferenceViewData)), IsRefreshContextData]
    public class ActivityProjectPlanDifferenceViewModel : ValidatingViewModel, IProjectPlanView, IGanttViewProjectSettings
    {
        /// <summary>
        /// Backing store for GridColumns. Columns enter through CreateItemInGridColumns, AddChild
        /// or CopyFromViewData, and all of them add here.
        /// </summary>
        private readonly ViewModelCollection<GridColumnViewModel> _gridColumns = new ViewModelCollection<GridColumnViewModel>();
        /// <summary>
        /// Public setters can replace these lists at any time. Doing so runs no validation and
        /// raises no change event.
        /// </summary>
        public List<string> ActivityStereoTypeIdsWithCreateRights { get; set; }
        public List<string> ActivityStereoTypeIdsWithEditRights { get; set; }

        public IList<ProjectPlanAvailableActivityStereoTypeInfo> AvailableStereoTypesForCreationOfActivities { get; set; }
        public IList<ProjectPlanAvailableActivityStereoTypeInfo> AvailableStereoTypesForEditOfActivities { get; set; }

        public HashSet<string> StereoTypesWithHiddenCreateActivityCommand { get; set; }

        public event EventHandler<EventArgs> ChildViewModelsChanged;

        /// <summary>
        /// Raises the event with this model as sender. When nothing is subscribed, it does nothing.
        /// </summary>
        public void InvokeChildViewModelsChanged(EventArgs e)
        {
            if (ChildViewModelsChanged != null)
            {
                ChildViewModelsChanged(this, e);
            }
        }

        /// <summary>
        /// Every collection is created here, so none of the list properties is null before the
        /// first CopyFromViewData. The root list must exist before SubElements is first read,
        /// because SubElements wraps that list object.
        /// </summary>
        public ActivityProjectPlanDifferenceViewModel()
        {
            // The read-only wrapper is built over _gridColumns itself, so columns added or removed
            // later show through GridColumns without replacing it.
            GridColumns = new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns);
            StereoTypesWithHiddenCreateActivityCommand = new HashSet<string>();

            // ActivityStereoTypeIdsWithCreateRights and ActivityStereoTypeIdsWithEditRights both
            // start empty.
            ActivityStereoTypeIdsWithCreateRights = new List<string>();
            ActivityStereoTypeIdsWithEditRights = new List<string>();

            AvailableStereoTypesForCreationOfActivities = new List<ProjectPlanAvailableActivityStereoTypeInfo>();
            AvailableStereoTypesForEditOfActivities = new List<ProjectPlanAvailableActivityStereoTypeInfo>();

            _rootActivityDifferenceAsList = new List<ActivityDifferenceViewModel>();
        }

        public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns { get; private set; }

        /// <summary>
        /// With localInitialization true, the column is built and initialised locally with this
        /// model's EntityId. Otherwise ViewModelService creates it. Either way the new column is
        /// appended with this model as owner and returned.
        /// </summary>
        public GridColumnViewModel CreateItemInGridColumns(bool localInitialization)
        {

            GridColumnViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new GridColumnViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<GridColumnViewModel>(this);
            }
            _gridColumns.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromGridColumns(GridColumnViewModel item)
        {
            _gridColumns.Remove(item);
        }

        #region ActivityDifference

        private ActivityDifferenceViewModel _activityDifference;

        public ActivityDifferenceViewModel ActivityDifference
        {
            get
            {
                return _activityDifference;
            }
            // Only a non-null new child gets this model as its parent. The previous child is left
            // as it was. Each real change reruns all of Validate and then raises the event.
            set
            {
                if (_activityDifference != value)
                {
                    _activityDifference = value;
                    if (_activityDifference != null)
                    {
                        _activityDifference.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("ActivityDifference");
                }
            }
        }

        #endregion
        #region BaselineActivityProjectPlan

        private ActivityProjectPlanViewModel _baselineActivityProjectPlan;

        public ActivityProjectPlanViewModel BaselineActivityProjectPlan
        {
            get
            {
                return _baselineActivityProjectPlan;
            }
            // Same pattern as ActivityDifference. Changing a plan here does not call UpdateName,
            // so the title follows a new current plan only after a revision date changes or
            // CopyFromViewData runs.
            set
            {
                if (_baselineActivityProjectPlan != value)
                {
                    _baselineActivityProjectPlan = value;
                    if (_baselineActivityProjectPlan != null)
                    {
                        _baselineActivityProjectPlan.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("BaselineActivityProjectPlan");
                }
            }
        }
        #endregion
        #region CurrentActivityProjectPlan

        private ActivityProjectPlanViewModel _currentActivityProjectPlan;

        public ActivityProjectPlanViewModel CurrentActivityProjectPlan
        {
            get
            {
                return _currentActivityProjectPlan;
            }
            set
            {
                if (_currentActivityProjectPlan != value)
                {
                    _currentActivityProjectPlan = value;
                    if (_currentActivityProjectPlan != null)
                    {
                        _currentActivityProjectPlan.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("CurrentActivityProjectPlan");
                }
            }
        }
        #endregion
        #region Children handling methods

        /// <summary>
        /// The three single children are added even when they are null, so callers of this list may
        /// see null entries.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_gridColumns.Cast<ViewModel>());
            children.Add(_activityDifference);
            children.Add(_baselineActivityProjectPlan);
            children.Add(_currentActivityProjectPlan);
            return children;
        }

        /// <summary>
        /// Fields are set directly rather than through the setters, so no validation or change
        /// event happens here. Unknown property names go to the base class, but every child,
        /// including those, gets this model as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "GridColumns")
            {
                _gridColumns.Add((GridColumnViewModel)childViewModel);
            }
            else if (propertyName == "ActivityDifference")
            {
                _activityDifference = (ActivityDifferenceViewModel)childViewModel;
            }
            else if (propertyName == "BaselineActivityProjectPlan")
            {
                _baselineActivityProjectPlan = (ActivityProjectPlanViewModel)childViewModel;
            }
            else if (propertyName == "CurrentActivityProjectPlan")
            {
                _currentActivityProjectPlan = (ActivityProjectPlanViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        #endregion
        #region ViewData handling methods

        /// <summary>
        /// The order matters. The children must exist before UpdateName, which needs
        /// CurrentActivityProjectPlan, and before InitRootActivityDifferenceList, which needs
        /// ActivityDifference.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ActivityProjectPlanDifferenceViewData aViewData = (ActivityProjectPlanDifferenceViewData)viewData;
            Name = aViewData.Name;
            _gridColumns.CopyFromViewDataCollection(this, aViewData.GridColumns);
            // GetOrCreate receives this model and the child view data. A null in the view data
            // clears the child through its setter.
            ActivityDifference = (aViewData.ActivityDifference != null) ? ViewModelFactory.GetOrCreate<ActivityDifferenceViewModel>(this, aViewData.ActivityDifference) : null;
            BaselineActivityProjectPlan = (aViewData.BaselineActivityProjectPlan != null) ? ViewModelFactory.GetOrCreate<ActivityProjectPlanViewModel>(this, aViewData.BaselineActivityProjectPlan) : null;
            CurrentActivityProjectPlan = (aViewData.CurrentActivityProjectPlan != null) ? ViewModelFactory.GetOrCreate<ActivityProjectPlanViewModel>(this, aViewData.CurrentActivityProjectPlan) : null;

            // Each load starts from new default Gantt settings. Until the first load,
            // CurrentGanttViewSettings is null.
            _currentGanttViewSettings = new GanttViewSettingsModel();
            UpdateName();
            InitRootActivityDifferenceList();
        }

        #endregion
        #region Other methods

        /// <summary>
        /// Only this model's own id is observed. The plans and the difference are not listed here.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion
        #region Name

        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }
            // Validate runs only when the name actually changes.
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
        #region Validate

        /// <summary>
        /// Runs every per-property check in turn. The setters of Name and of the three single
        /// children call it, so any of those changes rechecks everything.
        /// </summary>
        protected override void Validate()
        {
            ValidateGridColumns();
            ValidateActivityDifference();
            ValidateBaselineActivityProjectPlan();
            ValidateCurrentActivityProjectPlan();
            ValidateName();
            ValidateRefreshDisabled();
            ValidateRevisionDate();
            ValidateOlderRevisionDate();
            ValidateShowCriticalPathOnDemand();
            ValidateIsShowCriticalPathOnDemandInitialized();
            ValidateShowCriticalPath();
            ValidateInlineCreationOfActivitiesEnabled();
            ValidateAvailableStereoTypesForCreationOfActivities();
            ValidateInstanceIdOfActivityViewWithInlineCreateRowToExpand();
            ValidateActivityStereoTypeIdsWithCreateRights();
            ValidateStereoTypesWithHiddenCreateActivityCommand();
            ValidateInstanceIdOfCreateActivityViewToFocus();
            ValidateGridWidth();
            ValidateActivityStereoTypeIdsWithEditRights();
            ValidateAvailableStereoTypesForEditOfActivities();
            ValidateCurrentActivityWithPorts();
        }

        private void ValidateActivityDifference()
        {
            string error = null;
            
            SetValidationError("ActivityDifference", error);
        }

        private void ValidateBaselineActivityProjectPlan()
        {
            string error = null;
            
            SetValidationError("BaselineActivityProjectPlan", error);
        }

        private void ValidateCurrentActivityProjectPlan()
        {
            string error = null;
            
            SetValidationError("CurrentActivityProjectPlan", error);
        }

        private void ValidateName()
        {
            string error = null;
            
            SetValidationError("Name", error);
        }
        #endregion

        /// <summary>
        /// Writes back the name, the columns and the view data of each non-null child. The revision
        /// dates, the Gantt settings and the rights lists are not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ActivityProjectPlanDifferenceViewData aViewData = (ActivityProjectPlanDifferenceViewData)viewData;
            aViewData.Name = Name;
            aViewData.GridColumns = _gridColumns.GetViewDataCollection<GridColumnViewData>();
            aViewData.ActivityDifference = (ActivityDifference == null) ? null : ActivityDifference.GetViewData<ActivityDifferenceViewData>();
            aViewData.BaselineActivityProjectPlan = (BaselineActivityProjectPlan == null) ? null : BaselineActivityProjectPlan.GetViewData<ActivityProjectPlanViewData>();
            aViewData.CurrentActivityProjectPlan = (CurrentActivityProjectPlan == null) ? null : CurrentActivityProjectPlan.GetViewData<ActivityProjectPlanViewData>();
        }


        #region IProjectPlanView Members

        #region RefreshDisabled
        public bool RefreshDisabled { get; set; }

        #endregion RefreshDisabled

        #region IsEditable
        /// <summary>
        /// Indicates whether the data in the project plan diffrence can be edited.
        /// </summary>
        /// <remarks>
        /// To edit a project plan diffrence, the user needs edit access to the activities in both the project plans.
        /// </remarks>
        public bool IsEditable => false;

        #endregion IsEditable
        #region RevisionDate and OlderRevisionDate

        /// <summary>
        /// Leaves Name untouched unless there is a current plan and RevisionDate differs from
        /// DateTime's default. If OlderRevisionDate is also set, the between-revisions title gets
        /// three arguments: plan name, older date, newer date. Otherwise the single-revision title
        /// gets plan name and revision date. Dates use ToShortDateString, so they follow the
        /// current culture.
        /// </summary>
        internal void UpdateName()
        {
            if (CurrentActivityProjectPlan != null)
            {
                if (RevisionDate != default)
                {
                    if (OlderRevisionDate != default)
                    {
                        Name = string.Format(LocalizationService.Localize("ProjectPlanDifferenceView_BetweenRevisions_Title"), CurrentActivityProjectPlan.Name, OlderRevisionDate.ToShortDateString(), RevisionDate.ToShortDateString());
                    }
                    else
                    {
                        Name = string.Format(LocalizationService.Localize("ProjectPlanDifferenceView_Title"), CurrentActivityProjectPlan.Name, RevisionDate.ToShortDateString());
                    }
                }
            }
        }

        /// <summary>
        /// Each real change recomputes the title. Setting RevisionDate first and OlderRevisionDate
        /// second produces the single-date title in between, then the between-revisions title.
        /// </summary>
        internal DateTime RevisionDate
        {
            get => _revisionDate;
            set
            {
                if (_revisionDate != value)
                {
                    _revisionDate = value;
                    UpdateName();
                }
            }
        }

        /// <summary>
        /// Recomputes the title on change. On its own this has no visible effect while RevisionDate
        /// is still the default.
        /// </summary>
        internal DateTime OlderRevisionDate
        {
            get => _olderRevisionDate;
            set
            {
                if (_olderRevisionDate != value)
                {
                    _olderRevisionDate = value;
                    UpdateName();
                }
            }
        }
        #endregion RevisionDate and OlderRevisionDate
        #region RevisionDate

        private DateTime _revisionDate;

        #endregion RevisionDate
        #region OlderRevisionDate

        private DateTime _olderRevisionDate;

        private void ValidateRefreshDisabled()
        {
            string error = null;
            
            SetValidationError("RefreshDisabled", error);
        }
        
        private void ValidateRevisionDate()
        {
            string error = null;
            
            SetValidationError("RevisionDate", error);
        }

        private void ValidateGridColumns()
        {
            string error = null;
            
            SetValidationError("GridColumns", error);
        }

        private void ValidateOlderRevisionDate()
        {
            string error = null;
            
            SetValidationError("OlderRevisionDate", error);
        }
        #endregion OlderRevisionDate

        #region WorkloadUnit
        /// <summary>
        /// Gets the work load unit of the current plan.
        /// </summary>
        /// <remarks>
        /// This is the base unit that is used form manday and labour hour.
        /// </remarks>
        public WorkloadUnit WorkloadUnit => CurrentActivityProjectPlan == null ? WorkloadUnit.ManDays : CurrentActivityProjectPlan.WorkloadUnit;

        #endregion WorkloadUnit
        #region TimeUnit
        /// <summary>
        /// Gets the time unit of the current plan.
        /// </summary>
        /// <remarks>
        /// This is the base unit that is used for days and hours.
        /// </remarks>
        public TimeUnit TimeUnit => CurrentActivityProjectPlan == null ? TimeUnit.Day : CurrentActivityProjectPlan.TimeUnit;

        #endregion TimeUnit
        #region GridFilter
        /// <summary>
        /// The difference view supplies no grid filter, so callers always get null.
        /// </summary>
        public GridFilterViewModel GridFilter => null;

        #endregion GridFilter
        #region ShowCriticalPathOnDemand

        /// <summary>
        /// Indicates the state of the "CriticalPathOnDemand" setting in the plan view.
        /// </summary>
        /// <remarks>
        /// This property is relevant only if the underlying data supports this setting and the
        /// flag has been initialized via a call to <see cref="IsShowCriticalPathOnDemandInitialized"/>.
        /// If this setting is supported by the underlying data this properties changes will automatically
        /// be saved when the plan view is saved.
        /// </remarks>
        public bool ShowCriticalPathOnDemand
        {
            get => _showCriticalPathOnDemand;

            // Stores the value and raises the event only on a real change. It does not run
            // Validate.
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

        private bool _showCriticalPathOnDemand;

        #endregion ShowCriticalPathOnDemand
        #region SupportsDisplayOfCriticalPath
        /// <summary>
        /// Indicates whether highlighting of the critical path is supported by the view.
        /// </summary>
        public bool SupportsDisplayOfCriticalPath => false;

        #endregion SupportsDisplayOfCriticalPath
        #region SupportsInlineCreationOfActivities
        /// <summary>
        /// Indicates whether inline creation of activities is supported by the view.
        /// </summary>
        public bool SupportsInlineCreationOfActivities => false;

        #endregion SupportsInlineCreationOfActivities
        #region IsShowCriticalPathOnDemandInitialized

        /// <summary>
        /// Indicates whether the  "CriticalPathOnDemand" setting has been initialized (or loaded) from the underlying data.
        /// </summary>
        /// <remarks>
        /// Once this flag is set the underlying data will be initalized and changes to the data will automatically be saved.
        /// </remarks>
        public bool IsShowCriticalPathOnDemandInitialized
        {
            get => _isShowCriticalPathOnDemandInitialized;

            // Same change-only pattern as ShowCriticalPathOnDemand, again without validation.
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

        private bool _isShowCriticalPathOnDemandInitialized;

        #endregion IsShowCriticalPathOnDemandInitialized
        #region ShowCriticalPath

        /// <summary>
        /// Tells the plan view if the critical path should be highlighted.
        /// </summary>
        /// <remarks>
        /// WARNING: It is not guaranteed that highlighting is effective if <see cref="SupportsDisplayOfCriticalPath"/>
        /// returns false.
        /// </remarks>
        public bool ShowCriticalPath
        {
            // Always false, matching SupportsDisplayOfCriticalPath. Assignments are discarded
            // without any event.
            get => false;
            set
            {
                // Do nothing
            }
        }

        #endregion ShowCriticalPath
        #region InlineCreationOfActivitiesEnabled

        /// <summary>
        /// Tells the plan view if activities should be editable in the grid.
        /// </summary>
        /// <remarks>
        /// WARNING: It is not guaranteed that highlighting is effective if <see cref="SupportsInlineCreationOfActivities"/>
        /// returns false.
        /// </remarks>
        public bool InlineCreationOfActivitiesEnabled
        {
            // Always false, matching SupportsInlineCreationOfActivities. Assignments are
            // discarded.
            get => false;
            set
            {
                // Do nothing
            }
        }

        private void ValidateShowCriticalPathOnDemand()
        {
            string error = null;
            
            SetValidationError(nameof(ShowCriticalPathOnDemand), error);
        }

        private void ValidateIsShowCriticalPathOnDemandInitialized()
        {
            string error = null;

            SetValidationError(nameof(IsShowCriticalPathOnDemandInitialized), error);
        }

        private void ValidateShowCriticalPath()
        {
            string error = null;

            SetValidationError(nameof(ShowCriticalPath), error);
        }

        private void ValidateInlineCreationOfActivitiesEnabled()
        {
            string error = null;

            SetValidationError(nameof(InlineCreationOfActivitiesEnabled), error);
        }

        private void ValidateAvailableStereoTypesForCreationOfActivities()
        {
            string error = null;

            SetValidationError(nameof(AvailableStereoTypesForCreationOfActivities), error);
        }

        #endregion InlineCreationOfActivitiesEnabled
        #region AvailableStereoTypesForCreationOfActivities
        #endregion AvailableStereoTypesForCreationOfActivities
        #region Settings

        /// <summary>
        /// Replaced by a new instance on each CopyFromViewData, so code holding an older instance
        /// will not see later loads.
        /// </summary>
        private GanttViewSettingsModel _currentGanttViewSettings;

        /// <summary>
        /// Provides access to settings used by the Gantt view.
        /// </summary>
        public GanttViewSettingsModel CurrentGanttViewSettings => _currentGanttViewSettings;

        #endregion Settings
        #region InstanceIdOfActivityViewWithInlineCreateRowToExpand

        /// <summary>
        /// Gets or sets the instance id of the activity that has an inline create section showing.
        /// </summary>
        /// <remarks>
        /// If this property is set to non-null value AND the associated activity has an inline create area it will be shown. The
        /// property should be cleared to null when the inline create area is hidden.
        /// </remarks>
        public long? InstanceIdOfActivityViewWithInlineCreateRowToExpand
        {
            // Always null, and assignments are discarded, because this view has no inline create
            // rows.
            get => null;
            set
            {
                // Do nothing
            }
        }

        #endregion InstanceIdOfActivityViewWithInlineCreateRowToExpand
        #region InstanceIdOfCreateActivityViewToFocus
        /// <summary>
        /// Gets or sets the instance id of the activity that has an inline create section that should be focused.
        /// </summary>
        /// <remarks>
        /// If this property is set to non-null value AND the associated activity has an inline create area it 
        /// be moved to focus. The property should be cleared to null when the set to move focus is finished.
        /// Prerequisite: Inline create area must be enabled
        /// </remarks>
        public long? InstanceIdOfCreateActivityViewToFocus { get; set; }

        #endregion InstanceIdOfCreateActivityViewToFocus
        #region AsViewModel
        /// <summary>
        /// This property makes it possible to access an instance of this interface as a
        /// view model wrapper class.
        /// </summary>
        /// <remarks>
        /// Note that this property should be defined once per class there it is added i.e.
        /// MyClass1.ViewModel and MyClass2.ViewModel does NOT need to be similiar!
        /// </remarks>
        public ViewModel AsViewModel => this;

        #endregion AsViewModel
        #region InstanceIdOfActivityViewWithInlineCreateRowToExpand

        private void ValidateInstanceIdOfActivityViewWithInlineCreateRowToExpand()
        {
            string error = null;

            SetValidationError(nameof(InstanceIdOfActivityViewWithInlineCreateRowToExpand), error);
        }

        #endregion InstanceIdOfActivityViewWithInlineCreateRowToExpand
        #region ActivityStereoTypeIdsWithCreateRights
        #endregion ActivityStereoTypeIdsWithCreateRights

        private void ValidateActivityStereoTypeIdsWithCreateRights()
        {
            string error = null;

            SetValidationError("ActivityStereoTypeIdsWithCreateRights", error);
        }

        #region StereoTypesWithHiddenCreateActivityCommand
        #endregion StereoTypesWithHiddenCreateActivityCommand

        private void ValidateStereoTypesWithHiddenCreateActivityCommand()
        {
            string error = null;

            SetValidationError("StereoTypesWithHiddenCreateActivityCommand", error);
        }

        #region RootActivityDifferenceAsList

        private List<ActivityDifferenceViewModel> _rootActivityDifferenceAsList;

        /// <summary>
        /// Built lazily on first read and then cached. It wraps the same list object that
        /// InitRootActivityDifferenceList clears and refills, so that method only has to signal
        /// SubElements instead of building a new composite.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get
            {
                if (_subElements != null)
                {
                    return _subElements;
                }

                _subElements = new ObservableCompositeList();
                _subElements.AddList(_rootActivityDifferenceAsList);

                return _subElements;
            }
        }

        /// <summary>
        /// Keeps the root list either empty or holding exactly the current ActivityDifference. If
        /// ActivityDifference is null and the list has an entry, the list is cleared. If
        /// ActivityDifference is non-null and not yet in the list, it becomes the single entry.
        /// Both of these cases raise the SubElements event. Otherwise nothing happens and no event
        /// fires, for example when the list is already empty with no difference, or when a reload
        /// returns the same difference object.
        /// </summary>
        private void InitRootActivityDifferenceList()
        {
            if (ActivityDifference == null && _rootActivityDifferenceAsList.Any())
            {
                _rootActivityDifferenceAsList.Clear();
                FirePropertyChanged(nameof(SubElements));
                return;
            }

            if (ActivityDifference != null && !_rootActivityDifferenceAsList.Contains(ActivityDifference))
            {
                _rootActivityDifferenceAsList.Clear();
                _rootActivityDifferenceAsList.Add(ActivityDifference);

                FirePropertyChanged(nameof(SubElements));

                return;
            }
        }
        #endregion
        #region Children handling methods

        private ObservableCompositeList _subElements;
        #endregion

        #region SchedulingPrecision

        /// <summary>
        /// Falls back to TickPrecision when there is no current plan, or when the plan gives null.
        /// </summary>
        public SchedulingPrecision SchedulingPrecision => CurrentActivityProjectPlan?.SchedulingPrecision ?? SchedulingPrecision.TickPrecision;

        #endregion SchedulingPrecision

        #region GridWidth

        public double? GridWidth { get; set; }
        #endregion GridWidth
        #region GanttViewExportSettings

        /// <summary>
        /// No export settings exist for the difference view, so this is always null.
        /// </summary>
        public ProjectPlanExportGanttViewSettingsModel GanttViewExportSettings => null;

        #endregion
        #region CurrentActivityWithPorts

        /// <summary>
        /// Always null, and assignments are discarded.
        /// </summary>
        public ActivityWithPortsViewModel CurrentActivityWithPorts { get => null; set { } }

        private void ValidateInstanceIdOfCreateActivityViewToFocus()
        {
            string error = null;

            SetValidationError(nameof(InstanceIdOfCreateActivityViewToFocus), error);
        }

        private void ValidateGridWidth()
        {
            string error = null;

            SetValidationError(nameof(GridWidth), error);
        }

        private void ValidateActivityStereoTypeIdsWithEditRights()
        {
            string error = null;

            SetValidationError(nameof(ActivityStereoTypeIdsWithEditRights), error);
        }

        private void ValidateAvailableStereoTypesForEditOfActivities()
        {
            string error = null;

            SetValidationError(nameof(AvailableStereoTypesForEditOfActivities), error);
        }

        private void ValidateCurrentActivityWithPorts()
        {
            string error = null;

            SetValidationError(nameof(CurrentActivityWithPorts), error);
        }

        /// <summary>
        /// Fixed to true, so the difference view always asks for the input/output button to be
        /// hidden.
        /// </summary>
        public bool HideInputOutputButton => true;

        /// <summary>
        /// These explicit interface members pass the base class's lazy-loading state straight
        /// through to IProjectPlanView.
        /// </summary>
        bool IProjectPlanView.HasLazyLoadedChildren => base.HasLazyLoadedChildren;

        bool IProjectPlanView.AreLazyChildrenLoaded => base.AreLazyChildrenLoaded;

        #endregion
    #endregion IProjectPlanView Members
    }
}
