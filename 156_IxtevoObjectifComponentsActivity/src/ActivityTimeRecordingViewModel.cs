/*
 * Holds one activity row of a time-recording grid and keeps it in sync with its view data.
 * CopyFromViewData loads the scalar fields and the child lists from an
 * ActivityTimeRecordingViewData. It then pads the per-day list with zero-valued placeholder days
 * for the interval of an enclosing project or organization view model, and computes the row
 * summary. Every scalar setter validates and raises both its own change notification and "Item[]",
 * so bindings through the string indexer refresh too. Child activities nest recursively, so
 * per-day filling can walk the whole subtree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using ViewModel = Ixtevo.RiaFramework.RiaViewModel.ViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
    /// <summary>
    /// Bound to ActivityTimeRecordingViewData; the field values move between the two types in
    /// CopyFromViewData and CopyToViewData.
    /// </summary>
    [ViewModel(typeof(ActivityTimeRecordingViewData))]
    public class ActivityTimeRecordingViewModel : ValidatingViewModel {
        /// <summary>
        /// Private mutable backing list; callers see it only through the read-only wrapper built in
        /// the constructor and change it through the Create/Remove methods.
        /// </summary>
        private readonly ViewModelCollection<ActivityResourceTimeRecordingViewModel> _activityResources = new ViewModelCollection<ActivityResourceTimeRecordingViewModel>();
        private long _percentageDone;
        private bool _isStarted;
        private bool _isFinished;
        private bool _ignoreChildren;
        private long _remainingWorkTime;
        private long _position;
        private readonly ViewModelCollection<ActivityWorkingTimeRecordingViewModel> _activityWorkingTimes = new ViewModelCollection<ActivityWorkingTimeRecordingViewModel>();
        private readonly ViewModelCollection<ActivityTimeRecordingViewModel> _childActivities = new ViewModelCollection<ActivityTimeRecordingViewModel>();
        private DateTime _startDate;
        private DateTime _endDate;
        private TimeUnit _durationUnit;
        private long _durationInTicks;
        private string _name;
        /// <summary>
        /// Created lazily by the indexer setter for keys that are not named properties, or replaced
        /// wholesale by CopyFromViewData; it may be null until then.
        /// </summary>
        private Dictionary<string, object> _additionalValues;
        /// <summary>
        /// Composite list that is exposed as SubElements; it is built once in the constructor and
        /// holds only ChildActivities.
        /// </summary>
        private ObservableCompositeList _subElements;
        /// <summary>
        /// Starts as visible with zero totals; CopyFromViewData either hides it or recomputes the
        /// totals from the per-day entries.
        /// </summary>
        private TimeRecordingUtil.RowSummary _rowSummary;
        private readonly ViewModelCollection<ActivityWorkingTimePerDayViewModel> _activityWorkingTimesPerDay = new ViewModelCollection<ActivityWorkingTimePerDayViewModel>();
        /// <summary>
        /// Extra rows shown under this activity in the tree grid alongside child activities; they
        /// are filled only from view data or AddChild.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
        /// <summary>
        /// Maps a day offset from the current interval start (0 = first day) to that day's entry;
        /// it is rebuilt on every FillActivityWorkingTimesPerDayViewModels call.
        /// </summary>
        private Dictionary<int, ActivityWorkingTimePerDayViewModel> _activityWorkingTimePerDayByDate = new Dictionary<int, ActivityWorkingTimePerDayViewModel>();

        /// <summary>
        /// The wrappers are live read-only views over the private lists, so later additions to
        /// those lists show through without reassigning the properties.
        /// </summary>
        public ActivityTimeRecordingViewModel() {
            ActivityResources = new ReadOnlyObservableCollection<ActivityResourceTimeRecordingViewModel>(_activityResources);
            ActivityWorkingTimes = new ReadOnlyObservableCollection<ActivityWorkingTimeRecordingViewModel>(_activityWorkingTimes);
            ChildActivities = new ReadOnlyObservableCollection<ActivityTimeRecordingViewModel>(_childActivities);
            ActivityWorkingTimesPerDay = new ReadOnlyObservableCollection<ActivityWorkingTimePerDayViewModel>(_activityWorkingTimesPerDay);
            // Must run after ChildActivities is assigned above, because InitSubElements adds that
            // wrapper to the composite list; swapping the order would add a null list.
            InitSubElements();
            _rowSummary = new TimeRecordingUtil.RowSummary(Visibility.Visible, 0, 0);
            // Only resources and working times are passed to ObserveChildren; child activities,
            // per-day entries and additional rows are not.
            ObserveChildren(_activityResources);
            ObserveChildren(_activityWorkingTimes);
        }

        /// <summary>
        /// Plain auto-property: it raises no change notification and does not trigger Validate,
        /// although Validate includes ValidateShortName.
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// Every scalar setter below follows this pattern: skip when the value is unchanged, store
        /// it, run the full Validate, then notify. The code enforces no range; for example, a
        /// negative percentage is stored as given.
        /// </summary>
        public long PercentageDone {
            get => _percentageDone;
            set {
                if (_percentageDone != value) {
                    var oldValue = _percentageDone;
                    _percentageDone = value;
                    Validate();
                    FirePropertyChanged(nameof(PercentageDone));
                    // Raised so that bindings that read this property through the string indexer,
                    // such as this["PercentageDone"], are refreshed as well.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public bool IsStarted {
            get => _isStarted;
            set {
                if (_isStarted != value) {
                    var oldValue = _isStarted;
                    _isStarted = value;
                    Validate();
                    FirePropertyChanged(nameof(IsStarted));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public bool IsFinished {
            get => _isFinished;
            set {
                if (_isFinished != value) {
                    var oldValue = _isFinished;
                    _isFinished = value;
                    Validate();
                    FirePropertyChanged(nameof(IsFinished));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public bool IgnoreChildren {
            get => _ignoreChildren;
            set {
                if (_ignoreChildren != value) {
                    var oldValue = _ignoreChildren;
                    _ignoreChildren = value;
                    Validate();
                    FirePropertyChanged(nameof(IgnoreChildren));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public long RemainingWorkTime {
            get => _remainingWorkTime;
            set {
                if (_remainingWorkTime != value) {
                    var oldValue = _remainingWorkTime;
                    _remainingWorkTime = value;
                    Validate();
                    FirePropertyChanged(nameof(RemainingWorkTime));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public long Position {
            get => _position;
            set {
                if (_position != value) {
                    var oldValue = _position;
                    _position = value;
                    Validate();
                    FirePropertyChanged(nameof(Position));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public DateTime StartDate {
            get => _startDate;
            set {
                if (_startDate != value) {
                    var oldValue = _startDate;
                    _startDate = value;
                    Validate();
                    FirePropertyChanged(nameof(StartDate));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public DateTime EndDate {
            get => _endDate;
            set {
                if (_endDate != value) {
                    var oldValue = _endDate;
                    _endDate = value;
                    Validate();
                    FirePropertyChanged(nameof(EndDate));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public TimeUnit DurationUnit {
            get => _durationUnit;
            set {
                if (_durationUnit != value) {
                    var oldValue = _durationUnit;
                    _durationUnit = value;
                    Validate();
                    FirePropertyChanged(nameof(DurationUnit));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public long DurationInTicks {
            get => _durationInTicks;
            set {
                if (_durationInTicks != value) {
                    var oldValue = _durationInTicks;
                    _durationInTicks = value;
                    Validate();
                    FirePropertyChanged(nameof(DurationInTicks));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// String != compares by value, so assigning an equal string with a different reference
        /// raises no notification.
        /// </summary>
        public string Name {
            get => _name;
            set {
                if (_name != value) {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Read-only view over _activityResources; items are added with
        /// CreateItemInActivityResources and removed with RemoveItemFromActivityResources.
        /// </summary>
        public ReadOnlyObservableCollection<ActivityResourceTimeRecordingViewModel> ActivityResources { get; private set; }

        /// <summary>
        /// Creates a child resource row, adds it to this activity and returns it. With
        /// localInitialization true the row is built here and initialised against this activity's
        /// EntityId; otherwise ViewModelService creates it.
        /// </summary>
        public ActivityResourceTimeRecordingViewModel CreateItemInActivityResources(bool localInitialization) {
            ActivityResourceTimeRecordingViewModel newItem;
            if (localInitialization) {
                newItem = new ActivityResourceTimeRecordingViewModel();
                newItem.InitNew(EntityId, this);
            } else {
                newItem = ViewModelService.InitViewModel<ActivityResourceTimeRecordingViewModel>(this);
            }

            // The two-argument Add passes this view model as owner, unlike the single-argument Add
            // used by AddChild and the placeholder loop.
            _activityResources.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromActivityResources(ActivityResourceTimeRecordingViewModel item) {
            _activityResources.Remove(item);
        }

        public ReadOnlyObservableCollection<ActivityWorkingTimeRecordingViewModel> ActivityWorkingTimes { get; private set; }

        /// <summary>
        /// Same creation path as CreateItemInActivityResources, for working-time rows.
        /// </summary>
        public ActivityWorkingTimeRecordingViewModel CreateItemInActivityWorkingTimes(bool localInitialization) {
            ActivityWorkingTimeRecordingViewModel newItem;
            if (localInitialization) {
                newItem = new ActivityWorkingTimeRecordingViewModel();
                newItem.InitNew(EntityId, this);
            } else {
                newItem = ViewModelService.InitViewModel<ActivityWorkingTimeRecordingViewModel>(this);
            }

            _activityWorkingTimes.Add(this, newItem);
            return newItem;
        }

        public ReadOnlyObservableCollection<ActivityTimeRecordingViewModel> ChildActivities { get; private set; }

        public ReadOnlyObservableCollection<ActivityWorkingTimePerDayViewModel> ActivityWorkingTimesPerDay { get; private set; }

        /// <summary>
        /// Same creation path as CreateItemInActivityResources, for per-day rows. Rows added here
        /// are not entered in ActivityWorkingTimePerDayByDate until the next Fill call rebuilds
        /// that map.
        /// </summary>
        public ActivityWorkingTimePerDayViewModel CreateItemInActivityWorkingTimesPerDay(bool localInitialization) {
            ActivityWorkingTimePerDayViewModel newItem;
            if (localInitialization) {
                newItem = new ActivityWorkingTimePerDayViewModel();
                newItem.InitNew(EntityId, this);
            } else {
                newItem = ViewModelService.InitViewModel<ActivityWorkingTimePerDayViewModel>(this);
            }

            _activityWorkingTimesPerDay.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromActivityWorkingTimesPerDay(ActivityWorkingTimePerDayViewModel item) {
            _activityWorkingTimesPerDay.Remove(item);
        }
        /// <summary>
        /// The private setter is used only by CopyFromViewData. It compares references, so
        /// reassigning the same dictionary instance neither validates nor notifies.
        /// </summary>
        public Dictionary<string, object> AdditionalValues {
            get => _additionalValues;
            private set {
                if (_additionalValues != value) {
                    var oldValue = _additionalValues;
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged(nameof(AdditionalValues));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// String-keyed access used for column bindings. It covers the named scalar properties plus
        /// any extra values stored in _additionalValues.
        /// </summary>
        public object this[string index] {
            get {
                // The extra values are checked first, so a key stored there under a property name
                // such as "Name" is returned instead of the property's value.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                    return _additionalValues[index];
                if (index == "PercentageDone")
                    return PercentageDone;
                if (index == "IsStarted")
                    return IsStarted;
                if (index == "IsFinished")
                    return IsFinished;
                if (index == "IgnoreChildren")
                    return IgnoreChildren;
                if (index == "RemainingWorkTime")
                    return RemainingWorkTime;
                if (index == "Position")
                    return Position;
                if (index == "StartDate")
                    return StartDate;
                if (index == "EndDate")
                    return EndDate;
                if (index == "DurationUnit")
                    return DurationUnit;
                if (index == "DurationInTicks")
                    return DurationInTicks;
                if (index == "Name")
                    return Name;
                if (index == "StereoTypeName")
                    return StereoTypeName;
                if (index == "StereoTypeId")
                    return StereoTypeId;
                if (index == "StereoTypeHierarchy")
                    return StereoTypeHierarchy;
                // Unknown keys read as null rather than throwing.
                return null;
            }
            // Named keys go through the typed property setters, so they validate and notify as
            // usual; every other key is stored in _additionalValues.
            set {
                if (index == "PercentageDone") {
                    // The cast throws InvalidCastException when the boxed value is not exactly a
                    // long (a boxed int fails too), and NullReferenceException when value is null;
                    // the bool, DateTime and TimeUnit cases below behave the same way.
                    PercentageDone = (long)value;
                    return;
                }
                if (index == "IsStarted") {
                    IsStarted = (bool)value;
                    return;
                }
                if (index == "IsFinished") {
                    IsFinished = (bool)value;
                    return;
                }
                if (index == "IgnoreChildren") {
                    IgnoreChildren = (bool)value;
                    return;
                }
                if (index == "RemainingWorkTime") {
                    RemainingWorkTime = (long)value;
                    return;
                }
                if (index == "Position") {
                    Position = (long)value;
                    return;
                }
                if (index == "StartDate") {
                    StartDate = (DateTime)value;
                    return;
                }
                if (index == "EndDate") {
                    EndDate = (DateTime)value;
                    return;
                }
                if (index == "DurationUnit") {
                    DurationUnit = (TimeUnit)value;
                    return;
                }
                if (index == "DurationInTicks") {
                    DurationInTicks = (long)value;
                    return;
                }
                if (index == "Name") {
                    Name = (string)value;
                    return;
                }
                if (index == "StereoTypeName") {
                    StereoTypeName = (string)value;
                    return;
                }
                if (index == "StereoTypeId") {
                    StereoTypeId = (EntityId)value;
                    return;
                }
                if (index == "StereoTypeHierarchy") {
                    StereoTypeHierarchy = (string)value;
                    return;
                }
                // Extra keys create the dictionary on first use; an existing key is overwritten,
                // and a null value is stored as an entry.
                if (_additionalValues == null)
                    _additionalValues = new Dictionary<string, object>();
                _additionalValues[index] = value;
                // Extra keys trigger no Validate and no per-property notification; only the
                // indexer change is raised.
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Each read builds a new read-only wrapper over the same private list.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows => new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);

        /// <summary>
        /// Runs after every scalar change and calls each per-property validator in turn; the names
        /// passed to SetValidationError are the keys under which each message is recorded.
        /// </summary>
        protected override void Validate() {
            ValidatePercentageDone();
            ValidateIsStarted();
            ValidateIsFinished();
            ValidateIgnoreChildren();
            ValidateRemainingWorkTime();
            ValidatePosition();
            ValidateStartDate();
            ValidateEndDate();
            ValidateDurationUnit();
            ValidateDurationInTicks();
            ValidateName();
            ValidateActivityResources();
            ValidateActivityWorkingTimes();
            ValidateChildActivities();
            ValidateActivityWorkingTimesPerDay();
            ValidateAdditionalValues();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateIsExpanded();
            ValidateShortName();
        }



        /// <summary>
        /// Reports a null message under "PercentageDone"; every validator below follows this shape
        /// with its own property name.
        /// </summary>
        private void ValidatePercentageDone() {
            // No validation implemented
            String message = null;
            SetValidationError("PercentageDone", message);
        }


        private void ValidateIsStarted() {
            // No validation implemented
            String message = null;
            SetValidationError("IsStarted", message);
        }


        private void ValidateIsFinished() {
            // No validation implemented
            String message = null;
            SetValidationError("IsFinished", message);
        }


        private void ValidateIgnoreChildren() {
            // No validation implemented
            String message = null;
            SetValidationError("IgnoreChildren", message);
        }


        private void ValidateRemainingWorkTime() {
            // No validation implemented
            String message = null;
            SetValidationError("RemainingWorkTime", message);
        }


        private void ValidatePosition() {
            // No validation implemented
            String message = null;
            SetValidationError("Position", message);
        }


        private void ValidateDurationUnit() {
            // No validation implemented
            String message = null;
            SetValidationError("DurationUnit", message);
        }


        private void ValidateDurationInTicks() {
            // No validation implemented
            String message = null;
            SetValidationError("DurationInTicks", message);
        }


        private void ValidateName() {
            // No validation implemented
            String message = null;
            SetValidationError("Name", message);
        }


        private void ValidateAdditionalValues() {
            // No validation implemented
            String message = null;
            SetValidationError("AdditionalValues", message);
        }

        /// <summary>
        /// Appends this activity's five child lists after the base children, in the order
        /// resources, working times, child activities, per-day entries, additional rows.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            var result = base.GetChildren();
            result.AddRange(_activityResources.Cast<ViewModel>());
            result.AddRange(_activityWorkingTimes.Cast<ViewModel>());
            result.AddRange(_childActivities.Cast<ViewModel>());
            result.AddRange(_activityWorkingTimesPerDay.Cast<ViewModel>());
            result.AddRange(_additionalChildRows.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// Routes a child into the list named by propertyName; unrecognised names fall through to
        /// the base class. The casts throw InvalidCastException when the child's type does not
        /// match the named list.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if (propertyName == nameof(ActivityResources))
                _activityResources.Add((ActivityResourceTimeRecordingViewModel)childViewModel);
            else if (propertyName == nameof(ActivityWorkingTimes))
                _activityWorkingTimes.Add((ActivityWorkingTimeRecordingViewModel)childViewModel);
            else if (propertyName == nameof(ChildActivities))
                _childActivities.Add((ActivityTimeRecordingViewModel)childViewModel);
            else if (propertyName == nameof(ActivityWorkingTimesPerDay))
                _activityWorkingTimesPerDay.Add((ActivityWorkingTimePerDayViewModel)childViewModel);
            else if (propertyName == nameof(AdditionalChildRows))
                _additionalChildRows.Add(childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            // Runs for every branch, including the base fallback, so the child's parent is always
            // set to this activity.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Loads this activity from view data. The order matters: collections must be loaded before
        /// the per-day padding, and padding must finish before the row summary is computed from the
        /// per-day list.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            var viewDataConverted = (ActivityTimeRecordingViewData)viewData;
            PercentageDone = viewDataConverted.PercentageDone;
            IsStarted = viewDataConverted.IsStarted;
            IsFinished = viewDataConverted.IsFinished;
            IgnoreChildren = viewDataConverted.IgnoreChildren;
            RemainingWorkTime = viewDataConverted.RemainingWorkTime;
            Position = viewDataConverted.Position;
            StartDate = viewDataConverted.StartDate;
            EndDate = viewDataConverted.EndDate;
            DurationUnit = viewDataConverted.DurationUnit;
            DurationInTicks = viewDataConverted.DurationInTicks;
            Name = viewDataConverted.Name;
            StereoTypeName = viewDataConverted.StereoTypeName;
            StereoTypeId = viewDataConverted.StereoTypeId;
            StereoTypeHierarchy = viewDataConverted.StereoTypeHierarchy;
            // Child lists are loaded after the scalars, and each call passes this view model as
            // owner.
            _activityResources.CopyFromViewDataCollection(this, viewDataConverted.ActivityResources);
            _activityWorkingTimes.CopyFromViewDataCollection(this, viewDataConverted.ActivityWorkingTimes);
            _childActivities.CopyFromViewDataCollection(this, viewDataConverted.ChildActivities);
            _activityWorkingTimesPerDay.CopyFromViewDataCollection(this, viewDataConverted.ActivityWorkingTimesPerDay);
            _additionalChildRows.CopyFromViewDataCollection(this, viewDataConverted.AdditionalChildRows);
            // Assigned through the private setter, which stores the view data's dictionary
            // reference as is.
            AdditionalValues = viewDataConverted.AdditionalValues;
            // In a project view, pads the per-day list to cover the project's interval for its
            // current project user. Nothing is padded when no such parent exists.
            var projectTimeRecordingViewModel = ViewModelNavigationService.FindParentViewModel<ProjectTimeRecordingViewModel>(this);
            if (projectTimeRecordingViewModel != null) {
                FillActivityWorkingTimesPerDayViewModels(projectTimeRecordingViewModel.IntervalStartDate, projectTimeRecordingViewModel.IntervalEndDate, projectTimeRecordingViewModel.CurrentProjectUserId);
            }

            // In an organization view, the interval comes from the organization but the project
            // user comes from the enclosing project row; both parents must be found. If a project
            // view model is also found, the padding runs twice, and the second call rebuilds the
            // day map.
            var organizationTimeRecordingViewModel = ViewModelNavigationService.FindParentViewModel<OrganizationTimeRecordingViewModel>(this);
            var projectRow = ViewModelNavigationService.FindParentViewModel<ProjectTimeRecordingRowViewModel>(this);
            if (organizationTimeRecordingViewModel != null && projectRow != null) {
                FillActivityWorkingTimesPerDayViewModels(organizationTimeRecordingViewModel.IntervalStartDate, organizationTimeRecordingViewModel.IntervalEndDate, projectRow.CurrentProjectUserId);
            }

            // A parent activity shows no own totals, so its summary is hidden. A leaf sums its
            // per-day entries, including zero-valued placeholders, which leave the totals
            // unchanged.
            if (_childActivities.Any()) {
                _rowSummary.Visibility = Visibility.Hidden;
            } else {
                _rowSummary.CalculateTotalPlannedAndTotalActual(_activityWorkingTimesPerDay);
            }

            // Raised after the row summary is settled so column totals see the updated values.
            TimeRecordingUtil.FireColumnSummaryChanged(this);
        }

        /// <summary>
        /// Writes back the scalar fields, resources, working times, per-day entries and extra
        /// values; child activities and additional child rows are not written to the view data
        /// here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            var viewDataConverted = (ActivityTimeRecordingViewData)viewData;
            viewDataConverted.PercentageDone = PercentageDone;
            viewDataConverted.IsStarted = IsStarted;
            viewDataConverted.IsFinished = IsFinished;
            viewDataConverted.IgnoreChildren = IgnoreChildren;
            viewDataConverted.RemainingWorkTime = RemainingWorkTime;
            viewDataConverted.Position = Position;
            viewDataConverted.StartDate = StartDate;
            viewDataConverted.EndDate = EndDate;
            viewDataConverted.DurationUnit = DurationUnit;
            viewDataConverted.DurationInTicks = DurationInTicks;
            viewDataConverted.Name = Name;
            viewDataConverted.StereoTypeName = StereoTypeName;
            viewDataConverted.StereoTypeId = StereoTypeId;
            // Each list is converted into a fresh view-data collection of the given item type.
            viewDataConverted.ActivityResources = _activityResources.GetViewDataCollection<ActivityResourceTimeRecordingViewData>();
            viewDataConverted.ActivityWorkingTimes = _activityWorkingTimes.GetViewDataCollection<ActivityWorkingTimeRecordingViewData>();
            viewDataConverted.ActivityWorkingTimesPerDay = _activityWorkingTimesPerDay.GetViewDataCollection<ActivityWorkingTimePerDayViewData>();
            viewDataConverted.AdditionalValues = AdditionalValues;
        }

        /// <summary>
        /// Yields between zero and two ids: this activity's own id and its stereotype id, each only
        /// when non-null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) {
                yield return EntityId;
            }

            if (StereoTypeId != null) {
                yield return StereoTypeId;
            }
        }

        /// <summary>
        /// Exposes the live map itself, not a copy, so changes made by later Fill calls are visible
        /// to existing readers.
        /// </summary>
        public Dictionary<int, ActivityWorkingTimePerDayViewModel> ActivityWorkingTimePerDayByDate => _activityWorkingTimePerDayByDate;

        /// <summary>
        /// Brings the per-day list and the day map up to date for one interval. Existing entries
        /// are re-keyed first, and then only missing days get placeholders, so repeated calls with
        /// the same interval add no duplicates.
        /// </summary>
        public void FillActivityWorkingTimesPerDayViewModels(DateTime intervalStart, DateTime intervalEnd, EntityId projectUserEntityId) {
            // The map is cleared and rebuilt, because offsets are relative to intervalStart and
            // shift when the interval changes.
            UpdateWorkingTimesPerDayFromExistingWorkingTimes(intervalStart);
            CreateNewWorkingTimeViewModelsForInterval(intervalStart, intervalEnd, projectUserEntityId);
            FirePropertyChanged(nameof(ActivityWorkingTimePerDayByDate));
        }

        /// <summary>
        /// Fills this activity first, then each child depth-first, all with the same interval and
        /// project user.
        /// </summary>
        public void FillActivityWorkingTimesPerDayViewModelsRecursive(DateTime intervalStart, DateTime intervalEnd, EntityId projectUserEntityId) {
            FillActivityWorkingTimesPerDayViewModels(intervalStart, intervalEnd, projectUserEntityId);
            foreach (var childActivity in _childActivities) {
                childActivity.FillActivityWorkingTimesPerDayViewModelsRecursive(intervalStart, intervalEnd, projectUserEntityId);
            }
        }

        /// <summary>
        /// Re-keys every existing per-day entry, including placeholders from earlier calls, by its
        /// whole-day offset from intervalStart.
        /// </summary>
        private void UpdateWorkingTimesPerDayFromExistingWorkingTimes(DateTime intervalStart) {
            _activityWorkingTimePerDayByDate.Clear();
            foreach (var workingTimePerDay in _activityWorkingTimesPerDay) {
                // Only the calendar date of intervalStart is used. Entries dated before it get
                // negative keys and stay in the map; for example, an entry one day before the
                // start gets key -1. Two entries that fall on the same offset make Dictionary.Add
                // throw ArgumentException.
                _activityWorkingTimePerDayByDate.Add((workingTimePerDay.Date - intervalStart.Date).Days, workingTimePerDay);
            }
        }

        /// <summary>
        /// Walks each calendar day from the start date to the end date inclusive and adds a
        /// zero-valued entry for any day with no map key. Example: start on day D at 14:00, end on
        /// D+2 at 09:00, one existing entry on D+1; offsets 0, 1 and 2 are checked and placeholders
        /// are made for 0 and 2.
        /// </summary>
        private void CreateNewWorkingTimeViewModelsForInterval(DateTime intervalStart, DateTime intervalEnd, EntityId projectUserEntityId) {
            var curDate = intervalStart.Date;
            var intervalEndDate = intervalEnd.Date;
            // Times of day are dropped on both ends; if the end date is before the start date, the
            // loop does not run and nothing is added.
            while (curDate <= intervalEndDate) {
                var dateInt = (curDate.Date - intervalStart.Date).Days;
                // The day offset is computed exactly as in the rebuild above, so existing entries
                // and placeholders share one key space.
                if (!_activityWorkingTimePerDayByDate.ContainsKey(dateInt)) {
                    var dummy = new ActivityWorkingTimePerDayViewModel();
                    dummy.InitNew(EntityId, this);
                    dummy.ProjectUserId = projectUserEntityId;
                    dummy.ActivityId = EntityId;
                    dummy.Date = curDate;
                    dummy.PlannedWorkingTime = 0;
                    dummy.TotalActualWorkingTime = 0;
                    // Placeholders are flagged as outside the activity's start/end range, with
                    // zero planned and actual time and the caller's project user.
                    dummy.IsOutOfActivityStartEndInterval = true;
                    // Added to both the list and the map, so a later day in the same loop, or a
                    // later call, sees the entry as existing.
                    _activityWorkingTimesPerDay.Add(dummy);
                    _activityWorkingTimePerDayByDate.Add(dateInt, dummy);
                }
                // Advances by one calendar day from the date at midnight.
                curDate = curDate.Date.AddDays(1);
            }
        }
        /// <summary>
        /// Removes a working-time row added through CreateItemInActivityWorkingTimes or loaded from
        /// view data.
        /// </summary>
        public void RemoveItemFromActivityWorkingTimes(ActivityWorkingTimeRecordingViewModel item) {
            _activityWorkingTimes.Remove(item);
        }
       /// <summary>
       /// Child rows for the tree grid: child activities first, then additional rows. Resources,
       /// working times and per-day entries are not rows here.
       /// </summary>
       public List<ViewModel> GetTreeGridChildRows() {
            List<ViewModel> childRows = new List<ViewModel>();
            childRows.AddRange(_childActivities.Cast<ViewModel>());
            childRows.AddRange(_additionalChildRows.Cast<ViewModel>());
            return childRows;
        }
        private void ValidateStartDate() {
            // No validation implemented
            String message = null;
            SetValidationError("StartDate", message);
        }


        private void ValidateEndDate() {
            // No validation implemented
            String message = null;
            SetValidationError("EndDate", message);
        }
        /// <summary>
        /// Built once in the constructor; because it wraps the live ChildActivities view, it
        /// follows later changes to the child list.
        /// </summary>
        public ObservableCompositeList SubElements => _subElements;

        /// <summary>
        /// The list is fully built before it is assigned to the field, so SubElements never returns
        /// a partly built list.
        /// </summary>
        private void InitSubElements() {
            var newList = new ObservableCompositeList();
            newList.AddList(ChildActivities);
            _subElements = newList;
        }
        private void ValidateActivityResources() {
            // No validation implemented
            String message = null;
            SetValidationError("ActivityResources", message);
        }

        /// <summary>
        /// Returns the one summary object created in the constructor; CopyFromViewData changes that
        /// object instead of replacing it.
        /// </summary>
        public TimeRecordingUtil.RowSummary RowSummary => _rowSummary;

        private void ValidateActivityWorkingTimes() {
            // No validation implemented
            String message = null;
            SetValidationError("ActivityWorkingTimes", message);
        }


        private void ValidateChildActivities() {
            // No validation implemented
            String message = null;
            SetValidationError("ChildActivities", message);
        }


        private void ValidateActivityWorkingTimesPerDay() {
            // No validation implemented
            String message = null;
            SetValidationError("ActivityWorkingTimesPerDay", message);
        }
        public string StereoTypeName {
            get => _stereoTypeName;
            set {
                if (_stereoTypeName != value) {
                    var oldValue = _stereoTypeName;
                    _stereoTypeName = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeName));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one always stores the value and validates, even when
        /// nothing changed. It raises StereoTypeId only when the id really changes, ignoring
        /// version, and always raises "Item[]".
        /// </summary>
        public EntityId StereoTypeId {
            get => _stereoTypeId;
            set {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // Changing from null to an id notifies. Changing from one id to another notifies
                // only when EqualsIgnoreVersion is false, so two versions of the same entity count
                // as unchanged. Null to null does not notify.
                if ((oldValue == null && _stereoTypeId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))) {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
                // Raised outside the change check, so even an unchanged assignment refreshes
                // indexer bindings.
                FirePropertyChanged("Item[]");
            }
        }

        public string StereoTypeHierarchy {
            get => _stereoTypeHierarchy;
            set {
                if (_stereoTypeHierarchy != value) {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateStereoTypeName() {
            // No validation implemented
            String message = null;
            SetValidationError("StereoTypeName", message);
        }


        private void ValidateStereoTypeId() {
            // No validation implemented
            String message = null;
            SetValidationError("StereoTypeId", message);
        }


        private void ValidateStereoTypeHierarchy() {
            // No validation implemented
            String message = null;
            SetValidationError("StereoTypeHierarchy", message);
        }
        /// <summary>
        /// Plain auto-property with no change notification; it is not copied to or from view data
        /// here.
        /// </summary>
        public bool IsExpanded { get; set; }

        private void ValidateIsExpanded() {
            // No validation implemented
            String message = null;
            SetValidationError("IsExpanded", message);
        }

        /// <summary>
        /// Last validator called by Validate; it reports under "ShortName", although ShortName
        /// itself has no setter logic that calls Validate.
        /// </summary>
        private void ValidateShortName() {
            // No validation implemented
            string message = null;
            SetValidationError("ShortName", message);
        }
    }
}
