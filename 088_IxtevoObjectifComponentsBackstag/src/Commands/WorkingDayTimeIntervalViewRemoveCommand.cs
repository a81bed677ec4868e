/*
 * Removes a time interval from its parent, which may be a working weekday or a working day, and
 * never leaves that parent with no intervals. For any other parent type the command does nothing.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class WorkingDayTimeIntervalViewRemoveCommand : ViewModelCommand<WorkingDayTimeIntervalViewModel>
    {
        public override void Execute(WorkingDayTimeIntervalViewModel contextViewModel, object contextView)
        {
            if (contextViewModel.ParentViewModel is WorkingWeekdayViewModel)
            {
                WorkingWeekdayViewModel tvm = (WorkingWeekdayViewModel)contextViewModel.ParentViewModel;

                tvm.RemoveItemFromWorkingDayTimeIntervals(contextViewModel);

                // Removing the only interval is followed by creating a fresh one, so the weekday
                // ends with one interval instead of none.
                if (tvm.WorkingDayTimeIntervals.Count == 0)
                {
                    tvm.CreateItemInWorkingDayTimeIntervals(true);
                }
            }
            else if (contextViewModel.ParentViewModel is WorkingDayViewModel)
            {
                WorkingDayViewModel tvm = (WorkingDayViewModel)contextViewModel.ParentViewModel;

                tvm.RemoveItemFromWorkingDayTimeIntervals(contextViewModel);

                // The same rule applies to a working day: an emptied list gets one new interval.
                if (tvm.WorkingDayTimeIntervals.Count == 0)
                {
                    tvm.CreateItemInWorkingDayTimeIntervals(true);
                }
            }              
        }
    }
}
