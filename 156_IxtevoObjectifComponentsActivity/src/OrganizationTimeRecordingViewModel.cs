/*
 * Holds the state of an organization time-recording grid: one root organization row, cost center
 * rows, grid columns, a date interval, a selected date and time-recording settings.
 * CopyFromViewData fills this state from an OrganizationTimeRecordingViewData. It keeps a separate
 * working copy of the settings, rebuilds the one-item root list, and then either sets the first
 * interval or refreshes the grid columns through TimeRecordingUtil. The interval and selected-date
 * setters snap values to week boundaries and pass changes to TimeRecordingUtil.SetIntervalDates
 * through a shared ViewModelAccess object. While that object's BlockIntervalSetters flag is set,
 * the setters store values without shifting anything. SubElements joins the root list and the cost
 * centers into one list for display.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModelAttribute(typeof(OrganizationTimeRecordingViewData))]
    public class OrganizationTimeRecordingViewModel : ValidatingViewModel, ISettingsView
    {
        /// <summary>
        /// Returns true in every case, overriding the base class value.
        /// </summary>
        public override bool IsAutoRefreshDisabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A plain flag with no notification; TimeRecordingUtil reads and writes it through the
        /// getter and setter handed to ViewModelAccess.
        /// </summary>
        public bool IsInitialViewDataLoaded { get; set; }

        /// <summary>
        /// Order matters here. The collections must exist before ViewModelAccess captures
        /// _gridColumns, and CostCenters and _rootCollection must exist before InitSubElements adds
        /// them to the composite list.
        /// </summary>
        public OrganizationTimeRecordingViewModel()
        {
            _gridColumns = new ViewModelCollection<GridColumnViewModel>();
            _costCenters = new ViewModelCollection<CostCenterTimeRecordingViewModel>();
            CostCenters = new ReadOnlyObservableCollection<CostCenterTimeRecordingViewModel>(_costCenters);

            // The lambdas go through the public properties, so when TimeRecordingUtil writes a
            // date, the snapping and change notification in these setters still run.
            // CurrentTimeRecordingSettings is read through a lambda on each call, so a settings
            // copy created later by CopyFromViewData is still seen.
            _viewModelAccess = new TimeRecordingUtil.ViewModelAccess(
                    this,
                    () => IntervalStartDate,
                    value => IntervalStartDate = value,
                    () => IntervalEndDate,
                    value => IntervalEndDate = value,
                    () => SelectedDate,
                    value => SelectedDate = value,
                    () => IsInitialViewDataLoaded,
                    value => IsInitialViewDataLoaded = value,
                    _gridColumns,
                    FirePropertyChanged,
                    () => CurrentTimeRecordingSettings);

            _rootCollection = new ObservableCollection<OrganizationTimeRecordingRowViewModel>();
            InitSubElements();
        }

        // RootOrganization
        private OrganizationTimeRecordingRowViewModel _rootOrganization;

        public OrganizationTimeRecordingRowViewModel RootOrganization
        {
            get
            {
                return _rootOrganization;
            }
            set
            {
                if (_rootOrganization != value)
                {
                    var oldValue = _rootOrganization;
                    _rootOrganization = value;

                    // The new root is made a child of this view model; a null root is stored
                    // without a parent call.
                    if (_rootOrganization != null)
                    {
                        _rootOrganization.SetParentViewModel(this);
                    }

                    Validate();

                    FirePropertyChanged(nameof(RootOrganization));
                }
            }
        }

        // AdditionalValues
        private Dictionary<string, object> _additionalValues;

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
                    var oldValue = _additionalValues;
                    _additionalValues = value;

                    Validate();

                    FirePropertyChanged(nameof(AdditionalValues));
                    // The indexer reads from this dictionary, so bindings on the indexer are told
                    // to read again.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        // Indexer
        public object this[string index]
        {
            // Dictionary entries win over the property: a "StereoTypeHierarchy" key in
            // AdditionalValues shadows the real property. Unknown keys, or a null dictionary, give
            // null.
            get
            {
                if (_additionalValues != null
                    && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                else if (index == "StereoTypeHierarchy")
                {
                    return StereoTypeHierarchy;
                }

                return null;
            }
            set
            {
                // This key goes through the property setter, which validates and raises "Item[]"
                // itself.
                if (index == "StereoTypeHierarchy")
                {
                    StereoTypeHierarchy = (string)value;
                    return;
                }

                // Other keys are written into the dictionary taken from view data, so
                // AdditionalValues must be non-null here. This path skips Validate and does not
                // notify AdditionalValues.
                _additionalValues[index] = value;
                FirePropertyChanged("Item[]");
            }
        }

        private readonly ViewModelCollection<GridColumnViewModel> _gridColumns;

        public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns
        {
            get
            {
                // A new read-only wrapper is built on each read, unlike CostCenters, which is
                // built once. Every wrapper views the same _gridColumns, so changes still show
                // through.
                return new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns);
            }
        }

        // Name
        private string _name;

        public string Name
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

        public event EventHandler<EventArgs> ChildViewModelsChanged;
        /// <summary>
        /// The event is raised only when a caller invokes this method. The null check covers the
        /// case with no subscribers.
        /// </summary>
        public void InvokeChildViewModelsChanged(EventArgs e)
        {
            if (ChildViewModelsChanged != null) ChildViewModelsChanged(this, e);
        }

        /// <summary>
        /// The root comes first, then the cost centers in collection order. With no root
        /// organization, the first entry is null.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var childRows = new List<ViewModel>() { _rootOrganization };
            childRows.AddRange(_costCenters.Cast<ViewModel>());
            return childRows;
        }

        /// <summary>
        /// Each check sets a null error for its own property, so validation never reports a
        /// failure.
        /// </summary>
        protected override void Validate()
        {
            ValidateRootOrganization();
            ValidateAdditionalValues();
            ValidateName();
            ValidateIntervalStartDate();
            ValidateIntervalEndDate();
            ValidateTimeRecordingSettings();
            ValidateFirstFullyVisibleGridDate();
            ValidateSelectedDate();
            ValidateIsInitialViewDataLoaded();
            ValidateStereoTypeHierarchy();
            ValidateCostCenters();
        }

        private void ValidateRootOrganization()
        {
            string errorMessage = null; // no error
            SetValidationError(nameof(RootOrganization), errorMessage);
        }

        private void ValidateAdditionalValues()
        {
            string errorMessage = null; // no error
            SetValidationError(nameof(AdditionalValues), errorMessage);
        }

        private void ValidateName()
        {
            string errorMessage = null; // no error
            SetValidationError(nameof(Name), errorMessage);
        }

        /// <summary>
        /// The root and the bound settings are added even when null. The
        /// _currentTimeRecordingSettings working copy is not listed, because it is created with no
        /// parent.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_rootOrganization);
            children.Add(_timeRecordingSettings);
            children.AddRange(_costCenters.Cast<ViewModel>());
            children.AddRange(_gridColumns.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Assigns the backing fields directly instead of using the setters, so no Validate or
        /// change notification runs. The parent is still set for every child, including those
        /// passed to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "RootOrganization")
            {
                _rootOrganization = (OrganizationTimeRecordingRowViewModel)childViewModel;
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
                _gridColumns.Add((GridColumnViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalar properties go through their setters, which validate and notify. The two
        /// collections are synced in place, so their wrapper objects stay the same.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (OrganizationTimeRecordingViewData)viewData;
            StereoTypeHierarchy = vd.StereoTypeHierarchy;
            RootOrganization = vd.RootOrganization != null ? ViewModelFactory.GetOrCreate<OrganizationTimeRecordingRowViewModel>(this, vd.RootOrganization) : null;
            TimeRecordingSettings = vd.TimeRecordingSettings != null ? ViewModelFactory.GetOrCreate<TimeRecordingInstanceSettingsViewModel>(this, vd.TimeRecordingSettings) : null;
            _costCenters.CopyFromViewDataCollection(this, vd.CostCenters);
            _gridColumns.CopyFromViewDataCollection(this, vd.GridColumns);
            Name = vd.Name;
            AdditionalValues = vd.AdditionalValues;

            // The working copy is created only once, with no parent, and kept apart from
            // TimeRecordingSettings. Later loads copy into it only when the entity id differs,
            // ignoring version. A reload of the same settings with a new version leaves local
            // values such as FirstFullyVisibleGridDate in place. If the view data has no settings,
            // the existing copy is kept.
            if (vd.TimeRecordingSettings != null)
            {
                if (_currentTimeRecordingSettings == null)
                {
                    _currentTimeRecordingSettings = ViewModelFactory.CreateViewModel<TimeRecordingInstanceSettingsViewModel>(null, vd.TimeRecordingSettings);
                    FirePropertyChanged(nameof(CurrentTimeRecordingSettings));
                }
                else if(!Ixtevo.RiaFramework.RiaViewData.EntityId.AreEqualIgnoreVersion(_currentTimeRecordingSettings.EntityId, vd.TimeRecordingSettings.EntityId))
                {
                    // Copying into the existing instance keeps references held through
                    // CurrentTimeRecordingSettings and GetSettings valid. No notification is
                    // raised on this path.
                    _currentTimeRecordingSettings.InternalCopyFromViewData(vd.TimeRecordingSettings);
                }
            }

            // _rootCollection holds zero or one item. It is cleared and refilled only when the
            // root instance changes, so reloading the same root leaves the list and SubElements
            // consumers untouched.
            if (RootOrganization == null)
            {
                _rootCollection.Clear();
            }
            else
            {
                if (!_rootCollection.Contains(RootOrganization))
                {
                    _rootCollection.Clear();
                    _rootCollection.Add(RootOrganization);
                }
            }

            // DateTime.MinValue is the unset default of the backing fields, so this branch runs on
            // the first load and builds the interval from the settings copy. Later loads keep the
            // user's interval and only rebuild the grid columns for it.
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
        /// Writes back only the root, bound settings, cost centers and additional values. Name,
        /// grid columns, dates and StereoTypeHierarchy are not copied into the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (OrganizationTimeRecordingViewData)viewData;
            vd.RootOrganization = RootOrganization != null ? RootOrganization.GetViewData<OrganizationTimeRecordingRowViewData>() : null;
            vd.TimeRecordingSettings = TimeRecordingSettings != null ? TimeRecordingSettings.GetViewData<TimeRecordingInstanceSettingsViewData>() : null;
            vd.CostCenters = _costCenters.GetViewDataCollection<CostCenterTimeRecordingViewData>();
            vd.AdditionalValues = AdditionalValues;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Nothing is observed until this view model has an entity id.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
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
                // The new start is snapped to a week start. The old end is shifted by the same
                // number of days, so the interval keeps its length. For example, with start day 0
                // and end day 13, a snapped start of day 21 gives an offset of 21 and a new end of
                // day 34.
                var newFirstDate = TimeRecordingUtil.GetFirstDayOfWeek(value);
                var newEndDate = _intervalEndDate.Date.AddDays((newFirstDate.Date - _intervalStartDate.Date).Days);
                // If the new start lies past the current end, the whole shifted interval goes to
                // SetIntervalDates, which does the storing. The field is not written here.
                if (newFirstDate.Date > _intervalEndDate.Date && !_viewModelAccess.BlockIntervalSetters)
                {
                    TimeRecordingUtil.SetIntervalDates(_viewModelAccess, newFirstDate.Date, newEndDate);
                }
                else
                {
                    if (_intervalStartDate != newFirstDate)
                    {
                        _intervalStartDate = newFirstDate;

                        // With BlockIntervalSetters set, only the snapped start is stored and the
                        // end stays put. This lets TimeRecordingUtil assign both dates one after
                        // the other.
                        if (!_viewModelAccess.BlockIntervalSetters)
                        {
                            TimeRecordingUtil.SetIntervalDates(_viewModelAccess, _intervalStartDate, newEndDate);
                        }

                        FirePropertyChanged(nameof(IntervalStartDate));
                    }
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
                // The value is snapped to the last day of its week.
                var newValue = TimeRecordingUtil.GetLastDayOfWeek(value);
                // If the new end falls before the start, the start is shifted by the same number
                // of days as the end, keeping the length. For example, with start day 14 and end
                // day 27, a new end of day 6 gives an offset of -21 and a start of day -7.
                if (newValue.Date < _intervalStartDate.Date && !_viewModelAccess.BlockIntervalSetters)
                {
                    TimeRecordingUtil.SetIntervalDates(_viewModelAccess, _intervalStartDate.Date.AddDays((newValue.Date - _intervalEndDate.Date).Days), newValue.Date);
                }
                else
                {
                    if (_intervalEndDate != newValue)
                    {
                        _intervalEndDate = newValue;

                        // Unlike the start setter, this path keeps the current start, so moving
                        // the end changes the interval's length.
                        if(!_viewModelAccess.BlockIntervalSetters)
                        {
                            TimeRecordingUtil.SetIntervalDates(_viewModelAccess, IntervalStartDate, _intervalEndDate);
                        }

                        FirePropertyChanged(nameof(IntervalEndDate));
                    }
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
                // The week that contains the value is compared with the interval. If it starts
                // earlier, the interval slides back to begin at that week. If it ends later, the
                // interval slides forward to end there. In both cases the length stays the same.
                var newStartDate = TimeRecordingUtil.GetFirstDayOfWeek(value);
                var newEndDate = TimeRecordingUtil.GetLastDayOfWeek(value);
                if (!_viewModelAccess.BlockIntervalSetters)
                {
                    if (newStartDate < _intervalStartDate && !_viewModelAccess.BlockIntervalSetters)
                    {
                        var newEnd = _intervalEndDate.Date.AddDays((newStartDate.Date - _intervalStartDate.Date).Days);
                        TimeRecordingUtil.SetIntervalDates(_viewModelAccess, newStartDate.Date, newEnd);
                    }
                    else if (newEndDate > _intervalEndDate && !_viewModelAccess.BlockIntervalSetters)
                    {
                        var newStart = _intervalStartDate.Date.AddDays((newEndDate.Date - _intervalEndDate.Date).Days);
                        TimeRecordingUtil.SetIntervalDates(_viewModelAccess, newStart, newEndDate.Date);
                    }
                }

                // The raw value is stored without snapping, and change is raised even when the
                // value is unchanged.
                _selectedDate = value;

                FirePropertyChanged(nameof(SelectedDate));
            }
        }

        /// <summary>
        /// Holds at most the single root row, in list form, so that it can be joined with the cost
        /// centers in SubElements.
        /// </summary>
        private readonly ObservableCollection<OrganizationTimeRecordingRowViewModel> _rootCollection;

        public ObservableCollection<OrganizationTimeRecordingRowViewModel> RootCollection
        {
            get
            {
                return _rootCollection;
            }
        }

        private TimeRecordingUtil.ViewModelAccess _viewModelAccess;

        /// <summary>
        /// Exposed so that outside code can call TimeRecordingUtil against this view model's dates,
        /// columns and settings.
        /// </summary>
        public TimeRecordingUtil.ViewModelAccess ViewModelAccess
        {
            get
            {
                return _viewModelAccess;
            }
        }

        /// <summary>
        /// Returns true in every case.
        /// </summary>
        public bool ColumnSummaryChanged
        {
            get
            {
                return true;
            }
        }

        #region property ViewModel.IntervalStartDate [Attribute:datetime]

        /// <summary>
        /// Stays DateTime.MinValue until first set; CopyFromViewData treats that as "interval not
        /// yet set".
        /// </summary>
        private DateTime _intervalStartDate;

        private void ValidateIntervalStartDate()
        {
            string errorMessage = null; // no error
            SetValidationError("IntervalStartDate", errorMessage);
        }

        #endregion

        #region property ViewModel.IntervalEndDate [Attribute:datetime]

        private DateTime _intervalEndDate;

        private void ValidateIntervalEndDate()
        {
            string errorMessage = null; // no error
            SetValidationError("IntervalEndDate", errorMessage);
        }

        #endregion

        private TimeRecordingInstanceSettingsViewModel _timeRecordingSettings;

        public TimeRecordingInstanceSettingsViewModel TimeRecordingSettings
        {
            get
            {
                return _timeRecordingSettings;
            }
            set
            {
                // Same pattern as RootOrganization: set the parent, validate, then notify. This is
                // the instance bound from view data, not the working copy.
                if (_timeRecordingSettings != value)
                {
                    var oldValue = _timeRecordingSettings;
                    _timeRecordingSettings = value;

                    if (_timeRecordingSettings != null)
                    {
                        _timeRecordingSettings.SetParentViewModel(this);
                    }

                    Validate();

                    FirePropertyChanged(nameof(TimeRecordingSettings));
                }
            }
        }

        private void ValidateTimeRecordingSettings()
        {
            string errorMessage = null; // no error
            SetValidationError(nameof(TimeRecordingSettings), errorMessage);
        }

        /// <summary>
        /// Yields the working settings copy, not TimeRecordingSettings. With no copy it yields
        /// nothing.
        /// </summary>
        public IEnumerable<ViewModel> GetSettings()
        {
            if(CurrentTimeRecordingSettings != null)
            {
                yield return CurrentTimeRecordingSettings;
            }
        }

        private TimeRecordingInstanceSettingsViewModel _currentTimeRecordingSettings;

        public TimeRecordingInstanceSettingsViewModel CurrentTimeRecordingSettings
        {
            get
            {
                return _currentTimeRecordingSettings;
            }
        }

        /// <summary>
        /// Reads and writes pass to the working settings copy. Reads give null and writes are
        /// dropped while no copy exists. No change notification is raised here.
        /// </summary>
        public DateTime? FirstFullyVisibleGridDate
        {
            get
            {
                if (_currentTimeRecordingSettings == null)
                    return null;

                return _currentTimeRecordingSettings.FirstFullyVisibleGridDate;
            }
            set
            {
                if (_currentTimeRecordingSettings != null)
                    _currentTimeRecordingSettings.FirstFullyVisibleGridDate = value;
            }
        }

        private void ValidateFirstFullyVisibleGridDate()
        {
            string errorMessage = null; // no error
            SetValidationError(nameof(FirstFullyVisibleGridDate), errorMessage);
        }



        #region SubElements

        private ObservableCompositeList _subElements;

        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        /// <summary>
        /// Root rows come before cost centers. The list is built once and never replaced, so it
        /// always holds these same two collections.
        /// </summary>
        private void InitSubElements()
        {
            var collection = new ObservableCompositeList();
            collection.AddList(RootCollection);
            collection.AddList(CostCenters);
            _subElements = collection;
        }

        #endregion

        #region property ViewModel.SelectedDate [Attribute:datetime]

        /// <summary>
        /// Stores the unsnapped date last passed to SelectedDate.
        /// </summary>
        private DateTime _selectedDate;

        private void ValidateSelectedDate()
        {
            string errorMessage = null; // no error
            SetValidationError("SelectedDate", errorMessage);
        }

        #endregion

        #region property ViewModel.IsInitialViewDataLoaded [Attribute:bool]

        private void ValidateIsInitialViewDataLoaded()
        {
            string errorMessage = null; // no error
            SetValidationError("IsInitialViewDataLoaded", errorMessage);
        }

        #endregion

        #region property ViewModel.StereoTypeHierarchy [Attribute:string]

        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            // Raises "Item[]" as well, because the indexer also exposes this property.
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
            string errorMessage = null; // no error
            SetValidationError("StereoTypeHierarchy", errorMessage);
        }

        #endregion

        #region property ViewModel.CostCenters

        private readonly ViewModelCollection<CostCenterTimeRecordingViewModel> _costCenters;

        public ReadOnlyObservableCollection<CostCenterTimeRecordingViewModel> CostCenters { get; private set; }

        /// <summary>
        /// With local initialization, the item is built here and initialized with this view model's
        /// entity id and this view model as parent. Otherwise ViewModelService creates it. In both
        /// cases it is added to the cost centers and returned.
        /// </summary>
        public CostCenterTimeRecordingViewModel CreateItemInCostCenters(bool localInitialization)
        {
            CostCenterTimeRecordingViewModel _;
            if (localInitialization)
            {
                _ = new CostCenterTimeRecordingViewModel();
                _.InitNew(this.EntityId, this);
            }
            else
            {
                _ = ViewModelService.InitViewModel<CostCenterTimeRecordingViewModel>(this, 0, null);
            }

            _costCenters.Add(this, _);
            return _;
        }

        /// <summary>
        /// Removes the item from the backing collection, which the read-only CostCenters view and
        /// SubElements reflect.
        /// </summary>
        public void RemoveItemFromCostCenters(CostCenterTimeRecordingViewModel item)
        {
            _costCenters.Remove(item);
        }

        private void ValidateCostCenters()
        {
            string errorMessage = null; // no error
            SetValidationError(nameof(CostCenters), errorMessage);
        }

        #endregion
    }
}
