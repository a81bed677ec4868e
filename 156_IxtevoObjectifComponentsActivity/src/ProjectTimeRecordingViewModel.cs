/*
 * Holds one project's time-recording screen: activity rows, cost-center rows, grid columns, a
 * settings child and a date interval. Data arrives through CopyFromViewData, which fills the
 * children and scalar values. It then either sets up the interval for the first time or rebuilds
 * the grid columns through TimeRecordingUtil. The ViewModelAccess built in the constructor gives
 * TimeRecordingUtil getters and setters for the interval dates, the selected date and the load
 * flag, plus the grid columns and the change callback, so helper code can change this state. The
 * date setters pass values through TimeRecordingUtil's week functions and, while
 * BlockIntervalSetters is false, move the other end of the interval through SetIntervalDates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>view model for TimeRecording</summary>
    [ViewModelAttribute(typeof(ProjectTimeRecordingViewData))]
    public class ProjectTimeRecordingViewModel : ValidatingViewModel,
                                                 ISettingsView
    {
        /// <summary>
        /// Reported by GetObservedEntityIds next to this view model's own id, and also exposed by
        /// name through the indexer.
        /// </summary>
        private EntityId _currentProjectUserId;
        /// <summary>
        /// Writable backing list for RootCollection; the constructor also hands it to
        /// ObserveChildren, which it does not do for cost centers.
        /// </summary>
        private ViewModelCollection<ActivityTimeRecordingViewModel> _rootCollection;
        private DateTime _intervalStartDate;
        private DateTime _intervalEndDate;
        private DateTime _selectedDate;
        /// <summary>
        /// Replaced as a whole by CopyFromViewData, and CopyToViewData hands the same dictionary
        /// reference back, so indexer writes reach the outgoing view data.
        /// </summary>
        private Dictionary<string, object> _additionalValues;
        /// <summary>
        /// Filled by CopyFromViewData and shared with ViewModelAccess so TimeRecordingUtil can
        /// rebuild the columns; CopyToViewData does not write it back.
        /// </summary>
        private readonly ViewModelCollection<TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel> _gridColumns;
        private string _name;
        private TimeRecordingUtil.ViewModelAccess _viewModelAccess;
        /// <summary>
        /// Child settings that take part in GetChildren and CopyToViewData.
        /// </summary>
        private TimeRecordingInstanceSettingsViewModel _timeRecordingSettings;
        /// <summary>
        /// A separate settings instance created with no parent; it feeds the initial interval,
        /// FirstFullyVisibleGridDate and GetSettings, and stays outside GetChildren.
        /// </summary>
        private TimeRecordingInstanceSettingsViewModel _currentTimeRecordingSettings;
        /// <summary>
        /// Built once by InitSubElements; it combines activity rows and cost centers.
        /// </summary>
        private ObservableCompositeList _subElements;
        private string _stereoTypeHierarchy;
        private readonly ViewModelCollection<CostCenterTimeRecordingViewModel> _costCenters;

        /// <summary>
        /// Fixed at true for every instance.
        /// </summary>
        public override bool IsAutoRefreshDisabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Indicates, wether the view has already been initialized with data from the server.
        /// </summary>
        public bool IsInitialViewDataLoaded { get; set; }

        /// <summary>
        /// Creates a new instance of the <see cref="ProjectTimeRecordingViewModel" />.
        /// </summary>
        public ProjectTimeRecordingViewModel()
        {
            // The backing collections must exist before the read-only wrappers below are built on
            // them.
            _rootCollection = new ViewModelCollection<ActivityTimeRecordingViewModel>();
            _gridColumns = new ViewModelCollection<TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel>();
            _costCenters = new ViewModelCollection<CostCenterTimeRecordingViewModel>();

            RootCollection = new ReadOnlyObservableCollection<ActivityTimeRecordingViewModel>(_rootCollection);
            CostCenters = new ReadOnlyObservableCollection<CostCenterTimeRecordingViewModel>(_costCenters);

            // The setter lambdas go through the public properties, so values set by
            // TimeRecordingUtil still pass the week functions and raise change notification. Those
            // setters only call back into SetIntervalDates while BlockIntervalSetters is false.
            _viewModelAccess = new TimeRecordingUtil.ViewModelAccess(
                this,
                () => IntervalStartDate,
                value =>
                    {
                        IntervalStartDate = value;
                    },
                () => IntervalEndDate,
                value =>
                    {
                        IntervalEndDate = value;
                    },
                () => SelectedDate,
                value =>
                    {
                        SelectedDate = value;
                    },
                () => IsInitialViewDataLoaded,
                value =>
                    {
                        IsInitialViewDataLoaded = value;
                    },
                _gridColumns,
                FirePropertyChanged,
                () => CurrentTimeRecordingSettings);

            // Has to run after RootCollection and CostCenters are assigned, because it reads both
            // wrappers.
            InitSubElements();
            
            ObserveChildren<ActivityTimeRecordingViewModel>(_rootCollection);
        }

        #region ViewProperties

        public EntityId CurrentProjectUserId
        {
            get
            { 
                return _currentProjectUserId;
            }
            set
            {
                // Change notification for this key only fires when the id really differs, ignoring
                // version; going from null to an id counts as a change.
                var oldValue = _currentProjectUserId;
                _currentProjectUserId = value;
                Validate();
                if ((oldValue == null && _currentProjectUserId != null) ||
                   (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentProjectUserId)))
                {
                    FirePropertyChanged("CurrentProjectUserId");
                }
                // Raised on every assignment because the indexer exposes this value under its own
                // key.
                FirePropertyChanged("Item[]");
            }
        }

        public DateTime IntervalStartDate
        {
            get
            {
                return _intervalStartDate;
            }
            set
            {
                // dayDifference is how far the start moves, and newEndDate moves the end by the
                // same amount. Example: start day 0, end day 13, new weekStart day 7 gives
                // dayDifference 7 and newEndDate day 20, so the length is kept.
                var weekStart = TimeRecordingUtil.GetFirstDayOfWeek(value);

                var dayDifference = (weekStart.Date - _intervalStartDate.Date).Days;
                var newEndDate = _intervalEndDate.Date.AddDays(dayDifference);

                // A start past the current end is set together with the shifted end through
                // SetIntervalDates. The method then returns without assigning _intervalStartDate
                // itself.
                if (weekStart.Date > _intervalEndDate.Date && !_viewModelAccess.BlockIntervalSetters)
                {
                    TimeRecordingUtil.SetIntervalDates(_viewModelAccess, weekStart.Date, newEndDate);
                    return;
                }

                // Compares against the normalized value, so two dates in the same week cause no
                // update at all.
                if (_intervalStartDate != weekStart)
                {
                    // Assigned before SetIntervalDates, so the IntervalStartDate getter already
                    // returns the new start during that call.
                    _intervalStartDate = weekStart;

                    if (!_viewModelAccess.BlockIntervalSetters)
                    {
                        TimeRecordingUtil.SetIntervalDates(_viewModelAccess, _intervalStartDate, newEndDate);
                    }

                    this.FirePropertyChanged("IntervalStartDate");
                }
            }
        }

        public DateTime IntervalEndDate
        {
            get
            {
                return _intervalEndDate;
            }
            set
            {
                // An end before the start shifts the start back by the same amount. Example: start
                // day 0, end day 13, weekEnd day -1 gives dayDifference -14 and a new start of day
                // -14.
                var weekEnd = TimeRecordingUtil.GetLastDayOfWeek(value);

                if (weekEnd.Date < _intervalStartDate.Date && !_viewModelAccess.BlockIntervalSetters)
                {
                    var dayDifference = (weekEnd.Date - _intervalEndDate.Date).Days;
                    var newStartDate = _intervalStartDate.Date.AddDays(dayDifference);
                    TimeRecordingUtil.SetIntervalDates(_viewModelAccess, newStartDate, weekEnd.Date);
                    return;
                }

                if (_intervalEndDate != weekEnd)
                {
                    _intervalEndDate = weekEnd;

                    if (!_viewModelAccess.BlockIntervalSetters)
                    {
                        // Passes the current start unchanged, so here only the end moves and the
                        // interval length changes, unlike the start setter.
                        TimeRecordingUtil.SetIntervalDates(_viewModelAccess, IntervalStartDate, _intervalEndDate);
                    }

                    this.FirePropertyChanged("IntervalEndDate");
                }
            }
        }

        public DateTime SelectedDate
        {
            get
            {
                return _selectedDate;
            }
            set
            {
                // The interval is only shifted when the selected week falls outside it, and the
                // whole interval moves as one. Example: interval days 7 to 20, a selection whose
                // weekStart is day 0 gives dayDifference -7 and a new interval of days 0 to 13.
                var weekStart = TimeRecordingUtil.GetFirstDayOfWeek(value);
                var weekEnd = TimeRecordingUtil.GetLastDayOfWeek(value);

                if (!_viewModelAccess.BlockIntervalSetters)
                {
                    if (weekStart < _intervalStartDate && !_viewModelAccess.BlockIntervalSetters)
                    {
                        var dayDifference = (weekStart.Date - _intervalStartDate.Date).Days;
                        var newSelectedEndDate = _intervalEndDate.Date.AddDays(dayDifference);
                        TimeRecordingUtil.SetIntervalDates(_viewModelAccess, weekStart.Date, newSelectedEndDate);
                    }
                    else if (weekEnd > _intervalEndDate && !_viewModelAccess.BlockIntervalSetters)
                    {
                        var dayDifference = (weekEnd.Date - _intervalEndDate.Date).Days;
                        var newStartDate = _intervalStartDate.Date.AddDays(dayDifference);
                        TimeRecordingUtil.SetIntervalDates(_viewModelAccess, newStartDate, weekEnd.Date);
                    }
                }

                // Stores the raw value, not the week start, and raises notification even when the
                // value is unchanged.
                _selectedDate = value;
                this.FirePropertyChanged("SelectedDate");
            }
        }

        /// <summary>Return the read-only collection of RootCollection</summary>
        public ReadOnlyObservableCollection<ActivityTimeRecordingViewModel> RootCollection { get; private set; }

        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues; 
            }
            private set
            {
                // Reference comparison only: a different dictionary with the same entries still
                // counts as a change.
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
        /// Reads check the dictionary first, so a dictionary entry named CurrentProjectUserId or
        /// StereoTypeHierarchy hides that property on read. Writes always go to the two properties.
        /// </summary>
        public object this[string index]
        {
            get
            {
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }

                if (index == "CurrentProjectUserId")
                {
                    return CurrentProjectUserId;
                }

                if (index == "StereoTypeHierarchy")
                {
                    return StereoTypeHierarchy;
                }

                return null;
            }
            set
            {
                if (index == "CurrentProjectUserId")
                {
                    // The cast throws InvalidCastException for a value of another type; null
                    // passes through.
                    CurrentProjectUserId = (EntityId)value;
                    return;
                }

                if (index == "StereoTypeHierarchy")
                {
                    StereoTypeHierarchy = (string)value;
                    return;
                }

                // Every key other than the two named ones goes into the shared dictionary.
                _additionalValues[index] = value;
                FirePropertyChanged("Item[]");
            }
        }
        /// <summary>Return the read-only collection of GridColumns</summary>
        public ReadOnlyObservableCollection<TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel> GridColumns
        {
            // Each read builds a new wrapper over the same live collection, so two reads are never
            // the same object.
            get { return new ReadOnlyObservableCollection<TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel>(_gridColumns); }
        }

        /// <summary>
        /// This event is raised when one of the child view models of this
        /// one changes. I.e. becomes dirty, invalid or is saved.
        /// </summary>
        public event EventHandler<EventArgs> ChildViewModelsChanged;

        /// <summary>
        /// Invokes the <see cref="ChildViewModelsChanged" /> event.
        /// </summary>
        /// <param name="e">
        /// The arguments for the event.
        /// </param>
        public void InvokeChildViewModelsChanged(EventArgs e)
        {
            if (ChildViewModelsChanged != null)
            {
                ChildViewModelsChanged(this, e);
            }
        }

        /// <summary>
        /// Each Validate method in this class passes a null error for its property. Several setters
        /// call this after they assign.
        /// </summary>
        protected override void Validate()
        {
            ValidateCurrentProjectUserId();
            
            ValidateRootCollection();

            ValidateAdditionalValues();

            ValidateIntervalStartDate();

            ValidateIntervalEndDate();

            ValidateName();

            ValidateTimeRecordingSettings();

            ValidateFirstFullyVisibleGridDate();

            ValidateSelectedDate();

            ValidateIsInitialViewDataLoaded();

            ValidateStereoTypeHierarchy();

            ValidateCostCenters();
        }

        private void ValidateCurrentProjectUserId()
        {
            var error = (string)null;
            SetValidationError("CurrentProjectUserId", error);
        }

        private void ValidateAdditionalValues()
        {
            string error = null;
            SetValidationError("AdditionalValues", error);
        }

        /// <summary>
        /// The settings child is added even when it is null. The current settings instance is not
        /// included.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            children.AddRange(_rootCollection.Cast<ViewModel>());

            children.Add(_timeRecordingSettings);

            children.AddRange(_costCenters.Cast<ViewModel>());

            children.AddRange(_gridColumns.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Adds a child view model.
        /// </summary>
        /// <param name="childViewModel">
        /// The child view model to add.
        /// </param>
        /// <param name="propertyName">
        /// The name of the property.
        /// </param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Picks the target collection or field by property name, and falls back to the base
            // class for any other name. The parent is set in every case.
            if (propertyName == "RootCollection")
            {
                _rootCollection.Add((ActivityTimeRecordingViewModel)childViewModel);
            }
            else if (propertyName == "TimeRecordingSettings")
            {
                _timeRecordingSettings = (TimeRecordingInstanceSettingsViewModel)childViewModel;
            }
            else if (propertyName == "CostCenters")
            {
                _costCenters.Add((CostCenterTimeRecordingViewModel)childViewModel);
            }
            else if (propertyName == "GridColumns")
            {
                _gridColumns.Add((TreeQueryComponent.TreeQueryViewModels.GridColumnViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDdata = (ProjectTimeRecordingViewData)viewData;

            // Scalar values are assigned through their setters first, so each one runs Validate
            // and raises its notifications.
            this.CurrentProjectUserId = viewDdata.CurrentProjectUserId;
            this.StereoTypeHierarchy = viewDdata.StereoTypeHierarchy;

            _rootCollection.CopyFromViewDataCollection<ActivityTimeRecordingViewData>(this, viewDdata.RootCollection);
           
            // Null settings in the view data clear the child; otherwise the factory supplies a
            // view model for that data.
            this.TimeRecordingSettings = (viewDdata.TimeRecordingSettings != null) ? ViewModelFactory.GetOrCreate<TimeRecordingInstanceSettingsViewModel>(this, viewDdata.TimeRecordingSettings) : null;

            _costCenters.CopyFromViewDataCollection<CostCenterTimeRecordingViewData>(this, viewDdata.CostCenters);

            _gridColumns.CopyFromViewDataCollection<TreeQueryComponent.TreeQueryViewDatas.GridColumnViewData>(this, viewDdata.GridColumns);
            
            this.Name = viewDdata.Name;
            this.AdditionalValues = viewDdata.AdditionalValues;

            // The current settings are created only once, which is the only time
            // CurrentTimeRecordingSettings is announced. Later loads copy into it only when the
            // entity id differs ignoring version; a reload of the same entity leaves it unchanged.
            if (viewDdata.TimeRecordingSettings != null)
            {
                if (_currentTimeRecordingSettings == null)
                {
                    _currentTimeRecordingSettings = ViewModelFactory.CreateViewModel<TimeRecordingInstanceSettingsViewModel>(null, viewDdata.TimeRecordingSettings);
                    this.FirePropertyChanged("CurrentTimeRecordingSettings");
                }
                else if (!EntityId.AreEqualIgnoreVersion(_currentTimeRecordingSettings.EntityId, viewDdata.TimeRecordingSettings.EntityId))
                {
                    _currentTimeRecordingSettings.InternalCopyFromViewData(viewDdata.TimeRecordingSettings);
                }
            }

            // DateTime.MinValue is the default of an unset field, so the first load sets the
            // initial interval from the current settings, which may still be null. Later loads
            // rebuild the columns for the interval already shown.
            if (IntervalStartDate == DateTime.MinValue || IntervalEndDate == DateTime.MinValue)
            {
                TimeRecordingUtil.SetInitialStartAndEndDate(_viewModelAccess, _currentTimeRecordingSettings);
            }
            else
            {
                TimeRecordingUtil.UpdateGridColumns(_viewModelAccess, IntervalStartDate, IntervalEndDate);
            }
        }

        /// <summary>
        /// Writes back only the rows, the settings and the cost centers, plus the shared dictionary
        /// reference. Project user, name, stereotype hierarchy and grid columns are not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDdata = (ProjectTimeRecordingViewData)viewData;

            viewDdata.RootCollection = _rootCollection.GetViewDataCollection<ActivityTimeRecordingViewData>();

            viewDdata.TimeRecordingSettings = (TimeRecordingSettings != null) ? TimeRecordingSettings.GetViewData<TimeRecordingInstanceSettingsViewData>() : null;

            viewDdata.CostCenters = _costCenters.GetViewDataCollection<CostCenterTimeRecordingViewData>();

            viewDdata.AdditionalValues = this.AdditionalValues;
        }

        /// <summary>
        /// Yields up to two ids and skips any that are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            
            if (CurrentProjectUserId != null)
            {
                yield return CurrentProjectUserId;
            }
        }

        private void ValidateIntervalStartDate()
        {
            var error = (string)null;
            SetValidationError("IntervalStartDate", error);
        }

        private void ValidateIntervalEndDate()
        {
            var error = (string)null;
            SetValidationError("IntervalEndDate", error);
        }

        public string Name
        {
            get
            {
                return _name;
            }
            // Only CopyFromViewData assigns this.
            private set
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
            var error = (string)null;
            SetValidationError("Name", error);
        }

        #endregion

        /// <summary>
        /// Activity rows come before cost centers, in the same order as SubElements. Settings and
        /// grid columns are left out, unlike GetChildren.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var children = new List<ViewModel>();
            children.AddRange(_rootCollection.Cast<ViewModel>());
            children.AddRange(_costCenters.Cast<ViewModel>());
            return children;
        }

        public TimeRecordingUtil.ViewModelAccess ViewModelAccess
        {
            get
            {
                return _viewModelAccess;
            }
        }

        /// <summary>
        /// Constant true for every instance.
        /// </summary>
        public bool ColumnSummaryChanged
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// localInitialization builds the row here with this view model's EntityId and parent;
        /// otherwise ViewModelService creates it. The row is added with this view model as parent
        /// in both cases.
        /// </summary>
        public ActivityTimeRecordingViewModel CreateItemInRootCollection(bool localInitialization)
        {
        	ActivityTimeRecordingViewModel viewModel;
            if (localInitialization)
            {
            	viewModel = new ActivityTimeRecordingViewModel();
            	viewModel.InitNew(this.EntityId, this);
            }
            else
            {
	            viewModel = ViewModelService.InitViewModel<ActivityTimeRecordingViewModel>(this, 0);
            }
        	_rootCollection.Add(this, viewModel);
        	return viewModel;
        }

        public void RemoveItemFromRootCollection(ActivityTimeRecordingViewModel item)
        {
        	_rootCollection.Remove(item);
        }
        /// <summary>
        /// Gets and sets a reference to the similarly named child view model.
        /// </summary>
        /// <remarks>
        /// By assigning a different view model to this property, an already 
        /// existing child view model will be replaced by the one assigned. 
        /// The replaced child view model will be disposed.
        /// </remarks>
        public TimeRecordingInstanceSettingsViewModel TimeRecordingSettings
        {
            get
            {
                return _timeRecordingSettings;
            }
            set
            {
                // Reference comparison. The parent is set before Validate and notification run, so
                // handlers already see the new child attached.
                if (_timeRecordingSettings != value)
                {
                    _timeRecordingSettings = value;
                    if (_timeRecordingSettings != null)
                    {
                        _timeRecordingSettings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("TimeRecordingSettings");
                }
            }
        }

        private void ValidateTimeRecordingSettings()
        {
            var error = (string)null;
            SetValidationError("TimeRecordingSettings", error);
        }
        /// <summary>
        /// Yields the current settings, not TimeRecordingSettings, and yields nothing while they
        /// are null.
        /// </summary>
        public IEnumerable<ViewModel> GetSettings()
        {
            if (this.CurrentTimeRecordingSettings != null)
            {
                yield return this.CurrentTimeRecordingSettings;
            }
        }

        public TimeRecordingInstanceSettingsViewModel CurrentTimeRecordingSettings
        {
            get
            {
                return _currentTimeRecordingSettings;
            }
        }

        public DateTime? FirstFullyVisibleGridDate
        {
            get
            {
                // Returns null both when no current settings exist and when their date is null.
                return (_currentTimeRecordingSettings != null) ? _currentTimeRecordingSettings.FirstFullyVisibleGridDate : null;
            }
            set
            {
                // Without current settings the value is dropped. No notification is raised here.
                if (_currentTimeRecordingSettings != null)
                {
                    _currentTimeRecordingSettings.FirstFullyVisibleGridDate = value;
                }
            }
        }

        private void ValidateFirstFullyVisibleGridDate()
        {
            var error = (string)null;
            SetValidationError("FirstFullyVisibleGridDate", error);
        }

        private void ValidateRootCollection()
        {
            var error = (string)null;
            SetValidationError("RootCollection", error);
        }

        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }
        /// <summary>
        /// RootCollection and CostCenters are assigned only in the constructor, so the list built
        /// here keeps the same two wrappers for the life of the view model.
        /// </summary>
        private void InitSubElements()
        {
            var compositeList = new ObservableCompositeList();

            compositeList.AddList(this.RootCollection);
            compositeList.AddList(this.CostCenters);

            _subElements = compositeList;
        }

        private void ValidateSelectedDate()
        {
            var error = (string)null;
            SetValidationError("SelectedDate", error);
        }

        private void ValidateIsInitialViewDataLoaded()
        {
            var error = (string)null;
            SetValidationError("IsInitialViewDataLoaded", error);
        }

        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                // Raises Item[] too, because the indexer exposes this value by name.
                if (_stereoTypeHierarchy != value)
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
            string error = null;
            SetValidationError("StereoTypeHierarchy", error);
        }
        /// <summary>Return the read-only collection of CostCenters</summary>
        public ReadOnlyObservableCollection<CostCenterTimeRecordingViewModel> CostCenters { get; private set; }

        /// <summary>
        /// Works like CreateItemInRootCollection, but for the cost-center collection.
        /// </summary>
        public CostCenterTimeRecordingViewModel CreateItemInCostCenters(bool localInitialization)
        {
            CostCenterTimeRecordingViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new CostCenterTimeRecordingViewModel();
                viewModel.InitNew(this.EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<CostCenterTimeRecordingViewModel>(this, 0);
            }
            _costCenters.Add(this, viewModel);
            return viewModel;
        }

        private void ValidateCostCenters()
        {
            var error = (string)null;
            SetValidationError("CostCenters", error);
        }

        /// <summary>
        /// The removed row is not detached or disposed here.
        /// </summary>
        public void RemoveItemFromCostCenters(CostCenterTimeRecordingViewModel item)
        {
            _costCenters.Remove(item);
        }
    }
}
