/*
 * Copies the time intervals of one working weekday to every other selected weekday of the same
 * calendar. Each target first loses all its intervals, then gets new ones with the source's start
 * and end times only. Nothing happens when the weekday's parent is not a calendar.
 */
using System.Linq;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class WorkingWeekdayViewSynchronizeTimeIntervalsCommand : ViewModelCommand<WorkingWeekdayViewModel>
    {
        public override void Execute(WorkingWeekdayViewModel contextViewModel, object contextView)
        {
            CalendarViewModel calendarViewModel = contextViewModel.ParentViewModel as CalendarViewModel;

            if (calendarViewModel == null)
            {
                return;
            }

            // The source weekday is excluded so it is not emptied before its intervals are read.
            foreach (WorkingWeekdayViewModel cwwd in calendarViewModel.WorkingWeekdays.Where(wwd => wwd.IsSelected && wwd != contextViewModel))
            {
                // Removes the first interval until none remain.
                while (cwwd.WorkingDayTimeIntervals.FirstOrDefault() != null)
                {
                    cwwd.RemoveItemFromWorkingDayTimeIntervals(cwwd.WorkingDayTimeIntervals.First());
                }

                foreach (WorkingDayTimeIntervalViewModel wdti in contextViewModel.WorkingDayTimeIntervals)
                {
                    WorkingDayTimeIntervalViewModel newinterval = cwwd.CreateItemInWorkingDayTimeIntervals(true);

                    newinterval.StartTime = wdti.StartTime;
                    newinterval.EndTime = wdti.EndTime;
                }
            }
        }
    }
}
