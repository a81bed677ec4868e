/*
 * Holds the state of one organization resource planning chart: scalar settings and a list of data
 * point child view models, filled from an OrganizationResourcePlanningChartViewData by
 * CopyFromViewData. Data points enter through the framework's AddChild path, keyed by property
 * name, or through CreateItemInOrganizationResourcePlanningDataPoints. They are exposed only as a
 * read-only wrapper over the private collection. The axis bounds for the free-capacity and
 * total-versus-planned series are computed on each read from the current points and rounded
 * outward to a power of ten by GetChartAxisMinMaxValue. Because those bounds have no setters,
 * CopyFromViewData raises their change notifications itself after the points are copied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// CopyFromViewData casts its input to the view data type named in this attribute, so view data
    /// of another type fails with InvalidCastException.
    /// </summary>
    [ViewModel(typeof(OrganizationResourcePlanningChartViewData))]
    public class OrganizationResourcePlanningChartViewModel : ViewModel
    {
        public OrganizationResourcePlanningChartViewModel()
        {
            // Field initializers run before this body, so the private collection already exists
            // here. The wrapper shows every add and remove to bindings while outside code cannot
            // change the list directly.
            OrganizationResourcePlanningDataPoints = new ReadOnlyObservableCollection<OrganizationResourcePlanningDataPointViewModel>(_organizationResourcePlanningDataPoints);
        }

        public string Name
        {
            get { return _name; }
            internal set
            {
                // This setter and the ones below compare before assigning, so a repeated value
                // raises no PropertyChanged; strings are compared by value.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public ReadOnlyObservableCollection<OrganizationResourcePlanningDataPointViewModel> OrganizationResourcePlanningDataPoints { get; private set; }

        /// <summary>
        /// With localInitialization true, the item is built here and given the chart's EntityId and
        /// this chart as parent through InitNew; otherwise ViewModelService.InitViewModel creates
        /// it. Either way it is added to the collection and returned empty, so callers fill in its
        /// values afterwards.
        /// </summary>
        public OrganizationResourcePlanningDataPointViewModel CreateItemInOrganizationResourcePlanningDataPoints(bool localInitialization)
        {
            var item = localInitialization ? new OrganizationResourcePlanningDataPointViewModel() : ViewModelService.InitViewModel<OrganizationResourcePlanningDataPointViewModel>(this);
            if (localInitialization)
                item.InitNew(EntityId, this);
            _organizationResourcePlanningDataPoints.Add(this, item);
            return item;
        }

        public void RemoveItemFromOrganizationResourcePlanningDataPoints(OrganizationResourcePlanningDataPointViewModel item)
        {
            _organizationResourcePlanningDataPoints.Remove(item);
        }

        /// <summary>
        /// Returns the base class's children followed by every data point, in collection order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();
            list.AddRange(_organizationResourcePlanningDataPoints.Cast<ViewModel>());
            return list;
        }

        /// <summary>
        /// Routes a child supplied by the framework to the collection named by propertyName, and
        /// sends any other name to the base class; the cast throws if a child for
        /// OrganizationResourcePlanningDataPoints has another type.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(OrganizationResourcePlanningDataPoints):
                    _organizationResourcePlanningDataPoints.Add((OrganizationResourcePlanningDataPointViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Runs after both branches, so every child added here gets this chart as its parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (OrganizationResourcePlanningChartViewData)viewData;
            ChartType = viewDataTyped.ChartType;
            DataPointInterval = viewDataTyped.DataPointInterval;
            Name = viewDataTyped.Name;
            WorkingTimeUnit = viewDataTyped.WorkingTimeUnit;
            ReportMaxDateRelativeIntervalTimeUnit = viewDataTyped.ReportMaxDateRelativeIntervalTimeUnit;
            ReportMaxDateRelativeIntervalCount = viewDataTyped.ReportMaxDateRelativeIntervalCount;
            StereoTypeHierarchy = viewDataTyped.StereoTypeHierarchy;
            // The data points are copied before the notifications below, so listeners that re-read
            // the axis properties see the new points.
            _organizationResourcePlanningDataPoints.CopyFromViewDataCollection(this, viewDataTyped.OrganizationResourcePlanningDataPoints);
            // The axis properties hold no stored value, so nothing else announces a change to
            // them; all four are raised after each copy, including the constant minimum for total
            // and planned time.
            FirePropertyChanged(nameof(MinChartAxisValueForFreeCapacity));
            FirePropertyChanged(nameof(MaxChartAxisValueForFreeCapacity));
            FirePropertyChanged(nameof(MinChartAxisValueForTotalAndPlannedWorkTime));
            FirePropertyChanged(nameof(MaxChartAxisValueForTotalAndPlannedWorkTime));
        }

        /// <summary>
        /// Yields this view model's EntityId only when it is set; otherwise the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        /// <summary>
        /// Owns the data points; OrganizationResourcePlanningDataPoints is its read-only view.
        /// </summary>
        private readonly ViewModelCollection<OrganizationResourcePlanningDataPointViewModel> _organizationResourcePlanningDataPoints = new ViewModelCollection<OrganizationResourcePlanningDataPointViewModel>();

        public long ChartType
        {
            get { return _chartType; }
            internal set
            {
                if (_chartType != value)
                {
                    _chartType = value;
                    FirePropertyChanged(nameof(ChartType));
                }
            }
        }

        public long DataPointInterval
        {
            get { return _dataPointInterval; }
            internal set
            {
                if (_dataPointInterval != value)
                {
                    _dataPointInterval = value;
                    FirePropertyChanged(nameof(DataPointInterval));
                }
            }
        }

        public TimeUnit WorkingTimeUnit
        {
            get { return _workingTimeUnit; }
            internal set
            {
                if (_workingTimeUnit != value)
                {
                    _workingTimeUnit = value;
                    FirePropertyChanged(nameof(WorkingTimeUnit));
                }
            }
        }

        /// <summary>
        /// Largest positive gap between available and planned time across all points.
        /// Enumerable.Max throws InvalidOperationException when there are no points, and so do the
        /// axis properties below.
        /// </summary>
        public double MaxRemainingFreeWorkingTimeValue
        {
            get
            {
                return OrganizationResourcePlanningDataPoints.Max(dp => dp.RemainingFreeWorkingTime);
            }
        }

        /// <summary>
        /// Most negative shortfall across all points, or 0 when no point is overbooked.
        /// </summary>
        public double MinMissingWorkingTimeValue
        {
            get
            {
                return OrganizationResourcePlanningDataPoints.Min(dp => dp.MissingWorkingTime);
            }
        }

        public double MinChartAxisValueForFreeCapacity
        {
            get
            {
                // The minimum of MissingWorkingTime is at most 0 and the maximum of
                // RemainingFreeWorkingTime is at least 0, so the span always covers zero and the
                // range passed in is never negative.
                return GetChartAxisMinMaxValue(OrganizationResourcePlanningDataPoints.Min(dp => dp.MissingWorkingTime), OrganizationResourcePlanningDataPoints.Max(dp => dp.RemainingFreeWorkingTime), true);
            }
        }

        public double MaxChartAxisValueForFreeCapacity
        {
            get
            {
                return GetChartAxisMinMaxValue(OrganizationResourcePlanningDataPoints.Min(dp => dp.MissingWorkingTime), OrganizationResourcePlanningDataPoints.Max(dp => dp.RemainingFreeWorkingTime), false);
            }
        }

        public double MinChartAxisValueForTotalAndPlannedWorkTime
        {
            // Constant: the total and planned time axis always starts at zero.
            get { return 0; }
        }

        public double MaxChartAxisValueForTotalAndPlannedWorkTime
        {
            get
            {
                // Takes the larger of available and planned time for each point so both series
                // fit. Because the lower end is 0, the magnitude comes from the peak alone; a peak
                // of 37.5 gives magnitude 10 and a maximum of 40.
                return GetChartAxisMinMaxValue(0, OrganizationResourcePlanningDataPoints.Max(dp => Math.Max(dp.AvailableWorkingTime, dp.TotalPlannedWorkingTime)), false);
            }
        }

        /// <summary>
        /// Rounds the requested bound outward to a multiple of the largest power of ten not above
        /// the range. Example: min -35 and max 120 give range 155, magnitude 100, a minimum axis of
        /// -100 and a maximum axis of 200; a range of 0.5 gives magnitude 0.1.
        /// </summary>
        private double GetChartAxisMinMaxValue(double minDataPointValue, double maxDataPointValue, bool getMinAxisValue)
        {
            var maxMinranged = maxDataPointValue - minDataPointValue;
            // A zero range would make Log10 return negative infinity, so 10 is used instead; when
            // min and max are both 0, both bounds stay 0.
            var magnitude = maxMinranged == 0 ? 10 : Math.Pow(10, Math.Floor(Math.Log10(maxMinranged)));
            if (getMinAxisValue)
                return Math.Floor(minDataPointValue / magnitude) * magnitude;
            return Math.Ceiling(maxDataPointValue / magnitude) * magnitude;
        }

        private string _name;
        private long _chartType;
        private long _dataPointInterval;
        private TimeUnit _workingTimeUnit;
        private long _reportMaxDateRelativeIntervalTimeUnit;
        private long _reportMaxDateRelativeIntervalCount;
        private string _stereoTypeHierarchy;

        public long ReportMaxDateRelativeIntervalTimeUnit
        {
            get { return _reportMaxDateRelativeIntervalTimeUnit; }
            internal set
            {
                if (_reportMaxDateRelativeIntervalTimeUnit != value)
                {
                    _reportMaxDateRelativeIntervalTimeUnit = value;
                    FirePropertyChanged(nameof(ReportMaxDateRelativeIntervalTimeUnit));
                }
            }
        }

        public long ReportMaxDateRelativeIntervalCount
        {
            get { return _reportMaxDateRelativeIntervalCount; }
            internal set
            {
                if (_reportMaxDateRelativeIntervalCount != value)
                {
                    _reportMaxDateRelativeIntervalCount = value;
                    FirePropertyChanged(nameof(ReportMaxDateRelativeIntervalCount));
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }
    }
}
