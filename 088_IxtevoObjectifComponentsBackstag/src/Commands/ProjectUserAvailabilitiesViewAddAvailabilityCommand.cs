/*
 * Adds a project user availability. A calendar is created in the view model's Calendars, filled in
 * by the availability helper from the calendar that was last before the creation, and typed as a
 * project user calendar.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;

using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectUserAvailabilitiesViewAddAvailabilityCommand : ViewModelCommand<ProjectUserAvailabilitiesViewModel>
    {
        public override void Execute(ProjectUserAvailabilitiesViewModel contextViewModel, object contextView)
        {
            // Read before the new calendar is created, so it holds the previous last calendar, or
            // null for an empty list.
            CalendarViewModel lastCalendar = contextViewModel.Calendars.LastOrDefault();

            CalendarViewModel newCalendar = contextViewModel.CreateItemInCalendars(true);

            AvailabilityHelper.InitNewAvailability(newCalendar, lastCalendar);
            newCalendar.CalendarType = CalendarType.ProjectUserCalendar;
        }
    }
}
