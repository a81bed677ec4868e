using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
/// <summary>
/// Defines the ResourceAssignmentProjectTreeViewModel class.
/// The view model defines properties that contain information shown in the view. Some of the properties can be commands 
/// users can invoke by interacting with the view. Most of these properties correspond 
/// to properties in the view data returned at construction.
/// </summary>
    [ViewModel(typeof(ResourceAssignmentProjectTreeViewData))]
    public partial class ResourceAssignmentProjectTreeViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Keyed by whole days from the interval start, not by date, so keys are only meaningful
        /// for the interval they were built against. For example, with a start of the 3rd, the 5th
        /// is key 2.
        /// </summary>
        private readonly Dictionary<int, ActivityResourceWorkloadPerDayViewModel> _activityWorkingTimePerDayByDate = new Dictionary<int, ActivityResourceWorkloadPerDayViewModel>();

        /// <summary>
        /// A property returning a dictionary thats key contains the total number of days from the start of the interval to the current date and value represents workloads per day.
        /// </summary>
        public Dictionary<int, ActivityResourceWorkloadPerDayViewModel> ActivityWorkingTimePerDayByDate
        {
            get { return _activityWorkingTimePerDayByDate; }
        }

        private ObservableCompositeList _subElements;

        /// <summary>
        /// A property returning a list of all elements that should be shown below this view model in the UI.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Starts with no sort order until the view sets one.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Unknown;

        /// <summary>
        /// A property defining the sort order for the sub elements.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                // The change notification is raised only on a real change, so setting the same
                // value again does not re-sort the view.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        private void InitSubElements()
        {
            // The composite list wraps the live ActivityResources collection, so later adds and
            // removes show up without rebuilding it. The constructor must assign ActivityResources
            // before this runs.
            _subElements = new ObservableCompositeList();
            _subElements.AddList(ActivityResources);
        }

        /// <summary>
        /// Fills in workloads, <paramref name="intervalStart"/> and <paramref name="intervalEnd"/> must contain all dates of all ActivityDateTimeInterval of all activity resources.
        /// </summary>
        public void FillActivityWorkingTimesPerDayViewModels(DateTime intervalStart, DateTime intervalEnd)
        {
            // Children fill their own per-day values first, then this node's dictionary is rebuilt
            // over the same interval.
            foreach (var activityResource in ActivityResources)
            {
                activityResource.FillActivityWorkingTimesPerDayViewModels(intervalStart, intervalEnd);
            }

            FillWorkloadsPerDayViewModels(intervalStart, intervalEnd);
        }

        private void CreateNewWorkloadViewModelsForInterval(DateTime intervalStart, DateTime intervalEnd)
        {
            // Both ends are inclusive and compared by date only, so a time of day on either bound
            // never adds or drops a day. If the end is before the start, the loop does not run.
            for (DateTime date = intervalStart.Date; date <= intervalEnd.Date; date = date.Date.AddDays(1))
            {
                // The key uses the same day-offset rule as the rebuild from existing workloads, so
                // an existing day is found and not duplicated.
                int daysSinceIntervalStart = (date.Date - intervalStart.Date).Days;
                if (!_activityWorkingTimePerDayByDate.ContainsKey(daysSinceIntervalStart))
                {
                    var newActivityWorkingTimePerDayViewModel = new ActivityResourceWorkloadPerDayViewModel();
                    newActivityWorkingTimePerDayViewModel.InitNew(EntityId, this);
                    newActivityWorkingTimePerDayViewModel.Date = date;
                    // A filler day carries zero planned and zero available time and is flagged as
                    // outside the activity range, so it shows as empty and not as free capacity.
                    newActivityWorkingTimePerDayViewModel.TotalPlannedWorkingTime = 0;
                    newActivityWorkingTimePerDayViewModel.AvailableWorkingTime = 0;
                    newActivityWorkingTimePerDayViewModel.IsOutOfActivityStartEndInterval = true;
                    // The filler is added to both the collection and the dictionary, so the two
                    // stay in step and the filler is sent back with CopyToViewData.
                    _workloadsPerDay.Add(newActivityWorkingTimePerDayViewModel);
                    _activityWorkingTimePerDayByDate.Add(daysSinceIntervalStart, newActivityWorkingTimePerDayViewModel);
                }
            }
        }

        private void UpdateWorkloadPerDayFromExistingWorkingTimes(DateTime intervalStart)
        {
            // The dictionary is rebuilt from WorkloadsPerDay against the new start, because old
            // keys are offsets from the previous start. Add throws if two workloads fall on the
            // same calendar day.
            _activityWorkingTimePerDayByDate.Clear();
            foreach (var workload in WorkloadsPerDay)
            {
                // Days before the start get negative keys. They are kept and are not replaced by
                // fillers.
                _activityWorkingTimePerDayByDate.Add((workload.Date.Date - intervalStart.Date).Days, workload);
            }
        }

        public void FillWorkloadsPerDayViewModels(DateTime intervalStart, DateTime intervalEnd)
        {
            // The rebuild must come first; otherwise existing days would be missing from the
            // dictionary and fillers would be created for them twice.
            UpdateWorkloadPerDayFromExistingWorkingTimes(intervalStart);
            CreateNewWorkloadViewModelsForInterval(intervalStart, intervalEnd);

            // One notification is raised after both steps, so bindings read the dictionary only
            // once it is complete.
            FirePropertyChanged("ActivityWorkingTimePerDayByDate");
        }
    }
}
