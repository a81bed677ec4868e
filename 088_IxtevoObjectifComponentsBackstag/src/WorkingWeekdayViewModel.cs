/*
 * Represents one weekday of a calendar and the working time intervals it holds. Loading from view
 * data always leaves at least one interval. Saving drops intervals whose start or end was never
 * set. Validity is worked out from the interval children: selected days must not have overlapping
 * intervals, and a change in a child's IsValid is raised again on the day so the parent calendar
 * can react.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(WorkingWeekdayViewData))]
    public class WorkingWeekdayViewModel : ValidatingViewModel
    {
        #region Fields

        private Weekday _weekday;

        /// <summary>
        /// Backing list for the read-only WorkingDayTimeIntervals wrapper.
        /// </summary>
        readonly ViewModelCollection<WorkingDayTimeIntervalViewModel> _workingDayTimeIntervals = new ViewModelCollection<WorkingDayTimeIntervalViewModel>();
        #endregion

        public WorkingWeekdayViewModel()
        {
            WorkingDayTimeIntervals = new ReadOnlyObservableCollection<WorkingDayTimeIntervalViewModel>(_workingDayTimeIntervals);

            // Passes a child's IsValid change up as this day's own IsValid change, which the
            // calendar observes to refresh its ErrorMessage.
            _workingDayTimeIntervals.Observe(this, () => FirePropertyChanged(nameof(IsValid)), nameof(IsValid));
            ObserveChildren(_workingDayTimeIntervals);
        }

        public Weekday Weekday
        {
            get => _weekday;
            set
            {
                if (_weekday != value)
                {
                    var oldValue = _weekday;
                    _weekday = value;
                    Validate();
                    FirePropertyChanged(nameof(Weekday));
                }
            }
        }

        public ReadOnlyObservableCollection<WorkingDayTimeIntervalViewModel> WorkingDayTimeIntervals { get; private set; }

        /// <summary>
        /// With true, the interval is initialized here with this day's EntityId and this as parent;
        /// otherwise the view model service creates it. Both paths add it to the backing list.
        /// </summary>
        public WorkingDayTimeIntervalViewModel CreateItemInWorkingDayTimeIntervals(bool localInitialization)
        {
            WorkingDayTimeIntervalViewModel item;
            if (localInitialization)
            {
                item = new WorkingDayTimeIntervalViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<WorkingDayTimeIntervalViewModel>(this);
            }
            _workingDayTimeIntervals.Add(this, item);
            return item;
        }

        public void RemoveItemFromWorkingDayTimeIntervals(WorkingDayTimeIntervalViewModel item)
        {
            _workingDayTimeIntervals.Remove(item);
        }

        protected override void Validate()
        {
            ValidateWeekday();
            ValidateWorkingDayTimeIntervals();
        }

        private void ValidateWeekday()
        {
            string errorMessage = null;
            SetValidationError(nameof(Weekday), errorMessage);
        }

        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_workingDayTimeIntervals.Cast<ViewModel>());
            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(WorkingDayTimeIntervals):
                    _workingDayTimeIntervals.Add((WorkingDayTimeIntervalViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var workingWeekdayViewData = (WorkingWeekdayViewData)viewData;
            Weekday = workingWeekdayViewData.Weekday;
            _workingDayTimeIntervals.CopyFromViewDataCollection(this, workingWeekdayViewData.WorkingDayTimeIntervals);
            // A day loaded without intervals gets one default interval, so the editor always has a
            // row to edit.
            if (_workingDayTimeIntervals.Count == 0)
            {
                CreateItemInWorkingDayTimeIntervals(true);
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var workingWeekdayViewData = (WorkingWeekdayViewData)viewData;
            workingWeekdayViewData.Weekday = Weekday;
            workingWeekdayViewData.WorkingDayTimeIntervals = _workingDayTimeIntervals.GetViewDataCollection<WorkingDayTimeIntervalViewData>();

            // Intervals whose start or end is still DateTime.MinValue are dropped from the
            // outgoing view data only; the view model keeps them. ToList takes a snapshot so that
            // the removals below do not change the list being enumerated.
            var invalidTimeIntervals = workingWeekdayViewData.WorkingDayTimeIntervals.Items.Where(ti => ti.StartTime == System.DateTime.MinValue || ti.EndTime == System.DateTime.MinValue).ToList();
            foreach (var ti in invalidTimeIntervals)
            {
                workingWeekdayViewData.WorkingDayTimeIntervals.Items.Remove(ti);
            }
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// An unselected day counts as valid whenever its own fields are valid. A selected day also
        /// needs no overlaps and every interval valid.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                if (base.IsValid)
                {
                    if (IsSelected)
                    {
                        if (TimeIntervalsAreValid)
                        { 
                            return WorkingDayTimeIntervals.Any(wdti => wdti.SelfAndChildrenAreValid == false) == false;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Checks each interval that has valid times against every other interval, matched by
        /// reference, and fails on the first overlap. The comparisons are inclusive, so 08:00–12:00
        /// and 12:00–16:00 already count as overlapping because they share 12:00. The other side of
        /// each comparison is not filtered by HasValidTimes.
        /// </summary>
        internal bool TimeIntervalsAreValid
        {
            get
            {
                var timeIntervals = WorkingDayTimeIntervals.Where(ti => ti.HasValidTimes());
                foreach (var timeIntervalToCheck in timeIntervals)
                {
                    if (WorkingDayTimeIntervals.Any(wdti => timeIntervalToCheck != wdti
                        && ((timeIntervalToCheck.StartTime.CompareTo(wdti.StartTime) >= 0 && timeIntervalToCheck.StartTime.CompareTo(wdti.EndTime) <= 0)
                            || (timeIntervalToCheck.EndTime.CompareTo(wdti.StartTime) >= 0 && timeIntervalToCheck.EndTime.CompareTo(wdti.EndTime) <= 0)
                            || (timeIntervalToCheck.StartTime.CompareTo(wdti.StartTime) <= 0 && timeIntervalToCheck.EndTime.CompareTo(wdti.EndTime) >= 0))))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public override bool IsValid
        {
            get
            {
                // Pushes the dialog validation state before reading the base result, in the same
                // way as the calendar does.
                PropagateDialogValidation();

                return base.IsValid;
            }
        }

        private void ValidateWorkingDayTimeIntervals()
        {
            string errorMessage = null;
            SetValidationError(nameof(WorkingDayTimeIntervals), errorMessage);
        }
    }
}
