/*
 * Adds a user availability. A calendar is created in the user availabilities view, filled in by
 * the availability helper from the calendar that was last before the creation, and typed as a user
 * calendar.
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
    [IsSessionContextIndependent]
    public class UserAvailabilitiesViewAddAvailabilityCommand : ViewModelCommand<UserAvailabilitiesViewModel>
    {
        public override void Execute(UserAvailabilitiesViewModel contextViewModel, object contextView)
        {
            // Read before the creation, so it is never the new calendar; it is null when Calendars
            // is empty.
            CalendarViewModel lastCalendar = contextViewModel.Calendars.LastOrDefault();

            CalendarViewModel newCalendar = contextViewModel.CreateItemInCalendars(true);

            AvailabilityHelper.InitNewAvailability(newCalendar, lastCalendar);
            newCalendar.CalendarType = CalendarType.UserCalendar;
        }
    }
}
