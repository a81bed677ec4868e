/*
 * Drives the license usage report. It keeps the raw usage samples as child view models and derives
 * from them a filtered, summarised list of chart points plus axis settings for the selected date
 * range, time unit, summary kind, weekdays and hours. Loading goes through CopyFromViewData, which
 * fills the samples, applies default settings once and then forces a rebuild of the chart points.
 * Until the defaults have been applied, every rebuild only empties the chart list, so the many
 * setter calls made while defaults are set cause no computation. After that, each filter setter
 * and each IsSelected change on the weekday and hour selections rebuilds the points through
 * LicenseReportChartDataPointConverter and then recomputes the axis settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.LicenseReportChart;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(LicenseReportViewData))]
    public class LicenseReportViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Becomes true at the end of InitDefaultSettings. Until then
        /// UpdateDataPointsForSelectedInterval leaves the chart list empty, and InitDefaultSettings
        /// is still allowed to run.
        /// </summary>
        private bool _settingsInitialized;
        /// <summary>
        /// Owned store of the samples. Outside code sees it only through the read-only
        /// ReportDataPoints wrapper and changes it through the create and remove methods.
        /// </summary>
        private readonly ViewModelCollection<LicenseReportDataPointViewModel> _reportDataPoints = new ViewModelCollection<LicenseReportDataPointViewModel>();

        private List<TimeUnit> _availableReportTimeUnits;
        private List<LicenseReportChartSummaryKind> _availableSummaryKinds;

        private DateTime _reportStartDate;
        private DateTime _reportEndDate;
        private TimeUnit _timeUnit;
        private long _summaryKind;
        private bool _showAsChart;
        private bool _isDataLoaded;
        /// <summary>
        /// Created on the first update, then cleared and refilled in place, so bound views keep the
        /// same collection instance.
        /// </summary>
        private ObservableCollection<LicenseReportChartDataPoint> _dataPointsForSelectedInterval;
        private bool _maxDataPointCountReached;

        private ViewModelCollection<EntityNameViewModel> _weekDays;
        private ViewModelCollection<EntityNameViewModel> _reportTimesPerDay;

        private long _chartYAxisMinimumValue;
        private long _chartYAxisMaximumValue;
        private long _defaultChartXAxisDataPointInterval;
        private long _defaultChartYAxisDataPointInterval;

        public ReadOnlyObservableCollection<LicenseReportDataPointViewModel> ReportDataPoints { get; private set; }

        /// <summary>
        /// Adds a new item without initializing the view model (direct changes)
        /// </summary>
        public LicenseReportDataPointViewModel CreateItemInReportDataPoints(bool localInitialization)
        {
            LicenseReportDataPointViewModel item;
            // With localInitialization, the item is built and initialised here with this report's
            // EntityId and with this report as parent; otherwise ViewModelService does the
            // initialisation. In both cases the item is added with this report as owner, so it
            // appears in ReportDataPoints and in GetChildren.
            if (localInitialization)
            {
                item = new LicenseReportDataPointViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                // perform normal data initialization
                item = ViewModelService.InitViewModel<LicenseReportDataPointViewModel>(this);
            }
            _reportDataPoints.Add(this, item);
            return item;
        }


        /// <summary>
        /// Only removes the item from the collection; the chart points are not rebuilt here.
        /// </summary>
        public void RemoveItemFromReportDataPoints(LicenseReportDataPointViewModel item)
        {
            _reportDataPoints.Remove(item);
        }

        public LicenseReportViewModel()
            : base()
        {
            // The wrapper reflects later additions to and removals from _reportDataPoints.
            ReportDataPoints = new ReadOnlyObservableCollection<LicenseReportDataPointViewModel>(_reportDataPoints);
        }

        /// <summary>
        /// Every per-property check runs after a change to any one of the validated properties.
        /// </summary>
        protected override void Validate()
        {

            ValidateReportDataPoints();

            ValidateReportStartDate();
            ValidateReportEndDate();
            ValidateTimeUnit();
            ValidateSummaryKind();
            ValidateSummaryKindAsEnum();
            ValidateShowAsChart();
            ValidateIsDataLoaded();
            ValidateMaxDataPointCountReached();

            ValidateDefaultChartXAxisDataPointInterval();
            ValidateChartYAxisMinimumValue();
            ValidateChartYAxisMaximumValue();
            ValidateDefaultChartYAxisDataPointInterval();

        }

        private void ValidateReportDataPoints()
        {
            string error = null;

            SetValidationError("ReportDataPoints", error);
        }

        /// <summary>
        /// Extends the base child list with the samples, so anything that walks the children
        /// reaches each data point.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_reportDataPoints.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Children arriving under the name ReportDataPoints go into the sample collection, and all
        /// other names are handled by the base class. In both cases the child's parent is set to
        /// this report afterwards.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ReportDataPoints":
                   _reportDataPoints.Add((LicenseReportDataPointViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Order matters here. The samples must be copied in before the forced rebuild reads them,
        /// and InitDefaultSettings must run first so that its flag lets the rebuild compute. The
        /// true argument makes the rebuild happen even while IsRefreshing is true. IsDataLoaded is
        /// set last, after the chart points exist.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (LicenseReportViewData)viewData;

            _reportDataPoints.CopyFromViewDataCollection(this, data.ReportDataPoints);

            InitDefaultSettings();

            UpdateDataPointsForSelectedInterval(true);

            IsDataLoaded = true;
        }

        /// <summary>
        /// Runs at most once per instance, so later loads keep the user's filter choices. The
        /// UpdateDataPointsForSelectedInterval call below runs while _settingsInitialized is still
        /// false, so at that point it only clears the chart list. The rebuild that actually
        /// computes comes from the caller.
        /// </summary>
        internal void InitDefaultSettings()
        {
            if (_settingsInitialized)
            {
                return;
            }

            InitDefaultReportInterval();
            UpdateDataPointsForSelectedInterval();

            // the all variable should be fired once after setting all parts
            FirePropertyChanged("AllDailyReportTimes");
            FirePropertyChanged("AvailableReportTimeUnits");

            _settingsInitialized = true;

        }

        /// <summary>
        /// Every assignment here goes through a setter that calls
        /// UpdateDataPointsForSelectedInterval. That call returns early because the settings flag
        /// is not yet set.
        /// </summary>
        private void InitDefaultReportInterval()
        {
            // The end date is today at midnight. The start date is taken from the moment six days
            // earlier, passed through the GetFirstDayOfWeek extension.
            ReportEndDate = DateTime.Now.Date;
            ReportStartDate = DateTime.Now.AddDays(-6).GetFirstDayOfWeek();
            TimeUnit = TimeUnit.Hour;

            SummaryKindAsEnum = LicenseReportChartSummaryKind.Maximum;
            ShowAsChart = true;

            // all days and times per day selected by default
            foreach (var day in ReportTimesPerDay)
            {
                day.IsSelected = true;
            }
            foreach (var day in WeekDays)
            {
                day.IsSelected = true;
            }
        }

        /// <summary>
        /// Only the samples are written back. Dates, time unit, summary kind, day and hour
        /// selections and chart settings are not part of the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (LicenseReportViewData)viewData;
            data.ReportDataPoints = _reportDataPoints.GetViewDataCollection<LicenseReportDataPointViewData>();
        }

        #region property change observers
        /// <summary>
        /// Yields nothing when EntityId is null; otherwise it yields only this report's own id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion

        /// <summary>
        /// Actual model property, bound to the summary time unit combo box
        /// </summary>
        public List<TimeUnit> AvailableReportTimeUnits
        {
            // Built on the first read and then returned as the same list instance each time, in
            // the order Day, Hour, Minute, Second.
            get
            {
                if (_availableReportTimeUnits != null)
                {
                    return _availableReportTimeUnits;
                }

                _availableReportTimeUnits = new List<TimeUnit>();
                _availableReportTimeUnits.Add(TimeUnit.Day);
                _availableReportTimeUnits.Add(TimeUnit.Hour);
                _availableReportTimeUnits.Add(TimeUnit.Minute);
                _availableReportTimeUnits.Add(TimeUnit.Second);
                return _availableReportTimeUnits;
            }
        }

        /// <summary>
        /// Available summary kinds
        /// </summary>
        public List<LicenseReportChartSummaryKind> AvailableSummaryKinds
        {
            // Same lazy pattern: Minimum, Maximum and Average are built once and the same list is
            // reused.
            get
            {
                if (_availableSummaryKinds != null)
                {
                    return _availableSummaryKinds;
                }

                _availableSummaryKinds = new List<LicenseReportChartSummaryKind>();
                _availableSummaryKinds.Add(LicenseReportChartSummaryKind.Minimum);
                _availableSummaryKinds.Add(LicenseReportChartSummaryKind.Maximum);
                _availableSummaryKinds.Add(LicenseReportChartSummaryKind.Average);
                return _availableSummaryKinds;
            }
        }

        /// <summary>
        /// Report bounds: start date
        /// </summary>
        public DateTime ReportStartDate
        {
            get { return _reportStartDate; }
            // The chart points are rebuilt before validation and the change notification, so
            // listeners of ReportStartDate already find the new point list. The end date and time
            // unit setters keep the same order.
            set
            {
                if (_reportStartDate != value)
                {
                    _reportStartDate = value;
                    UpdateDataPointsForSelectedInterval();
                    Validate();
                    FirePropertyChanged("ReportStartDate");
                }
            }
        }

        /// <summary>
        /// Report bounds: end date
        /// </summary>
        public DateTime ReportEndDate
        {
            get { return _reportEndDate; }
            set
            {
                if (_reportEndDate != value)
                {
                    _reportEndDate = value;
                    UpdateDataPointsForSelectedInterval();
                    Validate();
                    FirePropertyChanged("ReportEndDate");
                }
            }
        }

        /// <summary>
        /// Report bounds: summary time unit
        /// </summary>
        public TimeUnit TimeUnit
        {
            get { return _timeUnit; }
            set
            {
                if (_timeUnit != value)
                {
                    _timeUnit = value;
                    UpdateDataPointsForSelectedInterval();
                    Validate();
                    FirePropertyChanged("TimeUnit");
                }
            }
        }
        
        private void ValidateReportEndDate()
        {
            string error = null;

            SetValidationError("ReportEndDate", error);
        }

        private void ValidateReportStartDate()
        {
            string error = null;

            SetValidationError("ReportStartDate", error);
        }

        /// <summary>
        /// Integer representation for the binding to the GUI combo box
        /// </summary>
        public long SummaryKind
        {
            get
            {
                return _summaryKind;
            }
            // SummaryKindAsEnum is announced here because it is only a cast view of this value and
            // has no field of its own.
            set
            {
                if (_summaryKind != value)
                {
                    _summaryKind = value;

                    FirePropertyChanged("SummaryKindAsEnum");
                    UpdateDataPointsForSelectedInterval();

                    Validate();
                    FirePropertyChanged("SummaryKind");
                }
            }
        }

        /// <summary>
        /// The summary kind as enum object
        /// </summary>
        public LicenseReportChartSummaryKind SummaryKindAsEnum
        {
            // Casts the stored long. Setting this property goes through SummaryKind, so the
            // equality guard and rebuild there apply to both properties.
            get
            {
                return (LicenseReportChartSummaryKind)SummaryKind;
            }
            set
            {
                SummaryKind = (long)value;
            }
        }

        public bool ShowAsChart
        {
            get { return _showAsChart; }
            set
            {
                if (_showAsChart != value)
                {
                    _showAsChart = value;
                    Validate();
                    FirePropertyChanged("ShowAsChart");
                }
            }
        }

        /// <summary>
        /// Gets or sets the flag if the license report data have been retrieved from the server.
        /// </summary>
        public bool IsDataLoaded
        {
            get { return _isDataLoaded; }
            set
            {
                if (_isDataLoaded != value)
                {
                    _isDataLoaded = value;
                    Validate();
                    FirePropertyChanged("IsDataLoaded");
                }
            }
        }

        private void ValidateTimeUnit()
        {
            string error = null;
            SetValidationError("TimeUnit", error);
        }

        private void ValidateSummaryKind()
        {
            string error = null;
            SetValidationError("SummaryKind", error);
        }

        #region Report Data (intervals and filtering)
        /// <summary>
        /// Null until the first UpdateDataPointsForSelectedInterval call creates the collection.
        /// </summary>
        public ObservableCollection<LicenseReportChartDataPoint> ReportDataPointsForSelectedInterval
        {
            get
            {
                return _dataPointsForSelectedInterval;
            }
        }


        /// <summary>
        /// Updates the model content for the current interval selection. Call it when the selection changes in the GUI.
        /// </summary>
        internal void UpdateDataPointsForSelectedInterval(bool forceOnRefresh = false)
        {
            // The list is cleared before the early return. So while the settings flag is unset, or
            // during a refresh without forceOnRefresh, the chart has no points.
            if (_dataPointsForSelectedInterval == null)
            {
                _dataPointsForSelectedInterval = new ObservableCollection<LicenseReportChartDataPoint>();
            }
            _dataPointsForSelectedInterval.Clear();

            if (!_settingsInitialized || (IsRefreshing == true && forceOnRefresh == false))
            {
                return;
            }

            bool maxDataPointCountReached;
            // 10000 is passed as the point limit. The out flag records whether the converter hit
            // that limit and is published through MaxDataPointCountReached.
            var dataPoints = LicenseReportChartDataPointConverter.GetDataPointsForSelectedInterval(this, 10000, out maxDataPointCountReached);
            MaxDataPointCountReached = maxDataPointCountReached;
            foreach (var dp in dataPoints)
            {
                _dataPointsForSelectedInterval.Add(dp);
            }

            // The axis settings depend on the new list, so they are recomputed only after the list
            // is filled.
            InitChartSettings();

            FirePropertyChanged("ReportDataPointsForSelectedInterval");
            FirePropertyChanged("DefaultChartXAxisDataPointInterval");
        }

        public bool MaxDataPointCountReached
        {
            get { return _maxDataPointCountReached; }
            // Unlike the other report setters, this one does not call Validate.
            set
            {
                if (_maxDataPointCountReached != value)
                {
                    _maxDataPointCountReached = value;
                    FirePropertyChanged("MaxDataPointCountReached");
                }
            }
        }
        #endregion

        #region Data Filter
        /// <summary>
        /// Gets a reference to the week day selection viewmodels
        /// </summary>
        public ViewModelCollection<EntityNameViewModel> WeekDays
        {
            // Built once on first access with seven entries from Monday to Sunday. Each key is the
            // plain enum name, such as Monday.
            get
            {
                if (_weekDays != null)
                {
                    return _weekDays;
                }

                _weekDays = new ViewModelCollection<EntityNameViewModel>();
                _weekDays.Add(GetEnumValueViewModel(Weekday.Monday));
                _weekDays.Add(GetEnumValueViewModel(Weekday.Tuesday));
                _weekDays.Add(GetEnumValueViewModel(Weekday.Wednesday));
                _weekDays.Add(GetEnumValueViewModel(Weekday.Thursday));
                _weekDays.Add(GetEnumValueViewModel(Weekday.Friday));
                _weekDays.Add(GetEnumValueViewModel(Weekday.Saturday));
                _weekDays.Add(GetEnumValueViewModel(Weekday.Sunday));
                // Registered for the property name IsSelected, so toggling a day reruns the
                // interval update.
                _weekDays.Observe(this, () => UpdateDataPointsForSelectedInterval(), "IsSelected");
                return _weekDays;
            }
        }

        /// <summary>
        /// Gets a reference to the report times selection viewmodels
        /// </summary>
        public ViewModelCollection<EntityNameViewModel> ReportTimesPerDay
        {
            get
            {
                if (_reportTimesPerDay != null)
                {
                    return _reportTimesPerDay;
                }

                _reportTimesPerDay = new ViewModelCollection<EntityNameViewModel>();
                // Twenty-four entries, one per hour of the day from 0 to 23.
                for (int i = 0; i < 24; i++)
                {
                    // For hour 13, the key is 13 and the name is the short time text for today at
                    // 13:00 in the current culture, for example 13:00 or 1:00 PM.
                    var vm = new EntityNameViewModel();
                    vm.InitNew();

                    // the keys are not localized, since they are also used for model/datapoint comparisons.
                    vm.Key = i.ToString();
                    // the names are localized...
                    vm.Name = DateTime.Now.Date.AddHours(i).ToShortTimeString();

                    _reportTimesPerDay.Add(vm);
                }
                // As with WeekDays, toggling IsSelected on any hour reruns the interval update.
                _reportTimesPerDay.Observe(this, () => UpdateDataPointsForSelectedInterval(), "IsSelected");
                return _reportTimesPerDay;
            }
        }

        /// <summary>
        /// Builds a selection entry for an enum value. The display name is looked up through
        /// LocalizationService with a key made of the enum type name and the value name, and the
        /// Key stays the unlocalised value name.
        /// </summary>
        private EntityNameViewModel GetEnumValueViewModel(Enum value)
        {
            var vm = new EntityNameViewModel();
            vm.InitNew();

            var nameKey = String.Format("{0}_{1}", value.GetType().Name, value.ToString()); // constructed key: i.e. name key = Weekday_Monday
            vm.Name = (string)LocalizationService.Localize(nameKey, false, true);

            vm.Key = value.ToString();

            return vm;
        }

        #endregion

        private void ValidateSummaryKindAsEnum()
        {
            string error = null;

            SetValidationError("SummaryKindAsEnum", error);
        }

        private void ValidateShowAsChart()
        {
            string error = null;

            SetValidationError("ShowAsChart", error);
        }

        private void ValidateIsDataLoaded()
        {
            string error = null;

            SetValidationError("IsDataLoaded", error);
        }

        #region Chart and Axis
        /// <summary>
        /// Chart y-Axis: get or set the minimum value
        /// </summary>
        public long ChartYAxisMinimumValue
        {
            // The chart setters have no equality guard, so every assignment raises a notification
            // even when the value is unchanged.
            get { return _chartYAxisMinimumValue; }
            set
            {
                _chartYAxisMinimumValue = value;
                FirePropertyChanged("ChartYAxisMinimumValue");
            }
        }

        /// <summary>
        /// Chart y-Axis: gets or sets the maximum value
        /// </summary>
        public long ChartYAxisMaximumValue
        {
            get { return _chartYAxisMaximumValue; }
            set
            {
                _chartYAxisMaximumValue = value;
                FirePropertyChanged("ChartYAxisMaximumValue");
            }
        }

        /// <summary>
        /// Gets or sets the default chart x-axis data point interval, i.e.
        /// for each n-th x-axis data point a label is displayed.
        /// </summary>
        public long DefaultChartXAxisDataPointInterval
        {
            get { return _defaultChartXAxisDataPointInterval; }
            set
            {
                _defaultChartXAxisDataPointInterval = value;
                FirePropertyChanged("DefaultChartXAxisDataPointInterval");
            }
        }

        /// <summary>
        /// Gets or sets the default chart y-axis data point interval, i.e.
        /// for each n-th y-axis data point a label is displayed.
        /// </summary>
        public long DefaultChartYAxisDataPointInterval
        {
            get { return _defaultChartYAxisDataPointInterval; }
            set
            {
                _defaultChartYAxisDataPointInterval = value;
                FirePropertyChanged("DefaultChartYAxisDataPointInterval");
            }
        }

        /// <summary>
        /// Initializes the chart settings based on the (newly) loaded or generated data.
        /// </summary>
        private void InitChartSettings()
        {
            // The y-axis always starts at zero.
            ChartYAxisMinimumValue = 0;

            if (ReportDataPointsForSelectedInterval != null && ReportDataPointsForSelectedInterval.Any())
            {
                // One x-axis label every count/40 points, but at least one: 200 points give 5,
                // while 30 points give 0 and so use 1.
                DefaultChartXAxisDataPointInterval = Math.Max(1, ReportDataPointsForSelectedInterval.Count / 40);
                // The top of the y-axis is the largest AllocatedFloating plus AllocatedNamedUser
                // total times 1.1, truncated. A peak of 50 gives 55; a peak of 7 gives 7.7 and so
                // 7.
                ChartYAxisMaximumValue = (long)(ReportDataPointsForSelectedInterval.Max(dp => dp.AllocatedFloating + dp.AllocatedNamedUser) * 1.1);
                // This aims at about twenty y-axis labels. A maximum of 55 gives an interval of 2
                // after integer division, and maxima below 40 fall back to 1.
                DefaultChartYAxisDataPointInterval = Math.Max(1, ChartYAxisMaximumValue / 20);
            }
            else
            {
                // With no points, every axis value falls back to 1, so the axis range and label
                // steps stay nonzero.
                ChartYAxisMaximumValue = 1;
                DefaultChartXAxisDataPointInterval = 1;
                DefaultChartYAxisDataPointInterval = 1;
            }
        }

        /// <summary>
        /// Like the other checks in this class, it tests no condition and passes a null error for
        /// its property.
        /// </summary>
        private void ValidateMaxDataPointCountReached()
        {
            string error = null;

            SetValidationError("MaxDataPointCountReached", error);
        }

        private void ValidateDefaultChartXAxisDataPointInterval()
        {
            string error = null;

            SetValidationError("DefaultChartXAxisDataPointInterval", error);
        }

        private void ValidateChartYAxisMinimumValue()
        {
            string error = null;

            SetValidationError("ChartYAxisMinimumValue", error);
        }

        private void ValidateChartYAxisMaximumValue()
        {
            string error = null;

            SetValidationError("ChartYAxisMaximumValue", error);
        }

        private void ValidateDefaultChartYAxisDataPointInterval()
        {
            string error = null;

            SetValidationError("DefaultChartYAxisDataPointInterval", error);
        }

        #endregion

    }
}
