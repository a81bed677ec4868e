/*
 * Removes a calendar from whichever calendar list its parent view model holds. The parent type
 * picks the list: user availabilities, project user availabilities or project calendars. Each of
 * these receives the calendar through its own RemoveItemFromCalendars.
 */
using System;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(800), CommandRequiredAccessRight(AccessKind.Write)]
    public class CalendarViewRemoveCalendarCommand : ViewModelCommand<CalendarViewModel>
    {
        public override void Execute(CalendarViewModel contextViewModel, object contextView)
        {
            // Each branch tests the parent with `is` and then casts it. A null parent fails every
            // test and reaches the exception.
            if (contextViewModel.ParentViewModel is UserAvailabilitiesViewModel)
            {
                ((UserAvailabilitiesViewModel) contextViewModel.ParentViewModel).RemoveItemFromCalendars(
                    contextViewModel);
            }
            else if (contextViewModel.ParentViewModel is ProjectUserAvailabilitiesViewModel)
            {
                ((ProjectUserAvailabilitiesViewModel) contextViewModel.ParentViewModel).RemoveItemFromCalendars(
                    contextViewModel);
            }
            else if (contextViewModel.ParentViewModel is ProjectCalendarsViewModel)
            {
                ((ProjectCalendarsViewModel) contextViewModel.ParentViewModel).RemoveItemFromCalendars(contextViewModel);
            }
            else
            {
                // A parent of any other type makes the command fail instead of doing nothing.
                throw new ArgumentException("Invalid parent viewmodel");
            }
        }
    }
}
