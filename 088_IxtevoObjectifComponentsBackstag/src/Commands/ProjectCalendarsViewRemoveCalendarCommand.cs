/*
 * Removes the first selected calendar from a project calendars view, and does nothing when no
 * calendar is selected.
 */
using System.Linq;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectCalendarsViewRemoveCalendarCommand : ViewModelCommand<ProjectCalendarsViewModel>
    {
        public override void Execute(ProjectCalendarsViewModel contextViewModel, object contextView)
        {
            // Only the first selected calendar is removed, even when several are selected.
            CalendarViewModel calendarToRemove = contextViewModel.Calendars.FirstOrDefault(c => c.IsSelected);

            if (calendarToRemove != null)
            {
                contextViewModel.RemoveItemFromCalendars(calendarToRemove);
            }
        }
    }
}
