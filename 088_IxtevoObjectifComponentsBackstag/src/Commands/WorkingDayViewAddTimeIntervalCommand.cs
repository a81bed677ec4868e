/*
 * Appends a zero-length time interval to a working day. It starts one hour after the last
 * interval's end, or at the current hour today when the day has no interval.
 */
using System;
using System.Linq;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class WorkingDayViewAddTimeIntervalCommand : ViewModelCommand<WorkingDayViewModel>
    {
        public override void Execute(WorkingDayViewModel contextViewModel, object contextView)
        {
            WorkingDayTimeIntervalViewModel lastInterval = contextViewModel.WorkingDayTimeIntervals.LastOrDefault();

            WorkingDayTimeIntervalViewModel newInterval = contextViewModel.CreateItemInWorkingDayTimeIntervals(true);

            // For example, a last interval ending at 12:00 gives a start of 13:00; with no
            // interval and the clock at 14:37, the start is today at 14:00.
            newInterval.StartTime = (lastInterval == null ? DateTime.Today.AddHours(DateTime.Now.Hour) : lastInterval.EndTime.AddHours(1));
            newInterval.EndTime = newInterval.StartTime;
        }

        public override bool CanExecute(WorkingDayViewModel contextViewModel)
        {
            // Adds no condition beyond the base check.
            return base.CanExecute(contextViewModel);
        }
    }
}
