/*
 * Appends a time interval to a working weekday of a calendar. The new interval first copies the
 * interval at the same position in the preceding weekday. If there is none, it starts one hour
 * after this weekday's last interval, or at the current hour today, and lasts one hour. IsTimeSet
 * is set on both paths.
 */
using System;
using System.Linq;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class WorkingWeekdayViewAddTimeIntervalCommand : ViewModelCommand<WorkingWeekdayViewModel>
    {
        public override void Execute(WorkingWeekdayViewModel contextViewModel, object contextView)
        {
            // Read before the creation, so it holds the previous last interval, or null when the
            // weekday had none.
            WorkingDayTimeIntervalViewModel lastInterval = contextViewModel.WorkingDayTimeIntervals.LastOrDefault();

            WorkingDayTimeIntervalViewModel newInterval = contextViewModel.CreateItemInWorkingDayTimeIntervals(true);

            if (!SetValueFromPreviousWeekday(contextViewModel, newInterval))
            {
                // For example, a last interval ending at 12:00 gives 13:00 to 14:00; with no
                // interval and the clock at 09:20, it gives today 09:00 to 10:00.
                newInterval.StartTime = (lastInterval != null ? lastInterval.EndTime.AddHours(1) : DateTime.Today.AddHours(DateTime.Now.Hour));
                newInterval.EndTime = newInterval.StartTime.AddHours(1);

                newInterval.IsTimeSet = true;
            }
        }

        /// <summary>
        /// Sets values of the new time interval to values from the previous weekday
        /// </summary>
        /// <param name="currentWorkingWeeday">working weekday viewmodel</param>
        /// <param name="newTimeInterval">new time interval viewmodel</param>
        /// <returns>true if there is a value in the previous weekday</returns>
        private bool SetValueFromPreviousWeekday(WorkingWeekdayViewModel currentWorkingWeeday, WorkingDayTimeIntervalViewModel newTimeInterval)
        {
            System.Collections.ObjectModel.ReadOnlyObservableCollection<WorkingWeekdayViewModel> workingWeekdays = null;

            if (currentWorkingWeeday.ParentViewModel is CalendarViewModel)
            {
                workingWeekdays = ((CalendarViewModel)currentWorkingWeeday.ParentViewModel).WorkingWeekdays;
            }
            else
            {
                // A weekday whose parent is not a CalendarViewModel raises an ArgumentException,
                // which propagates out of Execute.
                throw new ArgumentException("contextviewmodel.parentviewmodel");
            }

            // An undefined weekday skips copying and returns false.
            if (currentWorkingWeeday.Weekday != Weekday.Undefined)
            {
                // The preceding weekday is the one whose enum value is one lower. If the calendar
                // has no such weekday, nothing is copied.
                WorkingWeekdayViewModel previousWorkingDay = workingWeekdays.FirstOrDefault(wwd => wwd.Weekday == currentWorkingWeeday.Weekday - 1);

                if (previousWorkingDay != null)
                {
                    // This is the position of the new interval in this weekday, for example 2
                    // after two existing intervals. The preceding weekday then needs at least
                    // three intervals to supply one.
                    int newIntervalIndex = currentWorkingWeeday.WorkingDayTimeIntervals.IndexOf(newTimeInterval);

                    if (previousWorkingDay.WorkingDayTimeIntervals.Count > newIntervalIndex)
                    {
                        newTimeInterval.StartTime = previousWorkingDay.WorkingDayTimeIntervals[newIntervalIndex].StartTime;
                        newTimeInterval.EndTime = previousWorkingDay.WorkingDayTimeIntervals[newIntervalIndex].EndTime;

                        newTimeInterval.IsTimeSet = true;

                        return true;
                    }
                }
            }

            return false;
        }

    }
}
