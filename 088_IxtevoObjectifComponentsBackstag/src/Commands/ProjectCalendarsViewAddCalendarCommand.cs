/*
 * Adds a project calendar to the calendars view. The new calendar is created in the view model's
 * collection, filled in by the availability helper from the calendar that was last before it, and
 * then typed as a project calendar.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;

using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectCalendarsViewAddCalendarCommand : ViewModelCommand<ProjectCalendarsViewModel>
    {
        public override void Execute(ProjectCalendarsViewModel contextViewModel, object contextView)
        {
            // Read before the create call, so it holds the previous last calendar and not the new
            // one; it is null when the list is empty.
            CalendarViewModel lastCalendar = contextViewModel.Calendars.LastOrDefault();

            CalendarViewModel newCalendar = contextViewModel.CreateItemInCalendars(true);

            AvailabilityHelper.InitNewAvailability(newCalendar, lastCalendar);
            newCalendar.CalendarType = CalendarType.ProjectCalendar;
        }
    }
}
