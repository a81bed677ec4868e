/*
 * Deletes the working days selected in a user's calendar after asking for confirmation, with
 * separate wording for one item or several. OnDelete on the calendar view model is set during the
 * delete call and cleared afterwards, whether or not the user confirmed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.All)]
    [CommandPosition(1300)]
    [IsSessionContextIndependent]
    public class UserWorkingDaysViewRemoveAppointmentCommand : ViewModelCommand<UserWorkingDaysViewModel>
    {
        public override void Execute(UserWorkingDaysViewModel contextViewModel, object contextView)
        {
            var selectedWorkingDayViewModels = contextViewModel.GetSelectedChildren();
            if (selectedWorkingDayViewModels.Count() == 0)
            {
                // An empty selection is reported as an error in the output instead of opening a
                // confirmation.
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize("CalendarEditor_Error_Delete_No_Selected_Element"));
                return;
            }
            bool multiSelectionMode = false;
            if (selectedWorkingDayViewModels.Count() > 1)
                multiSelectionMode = true;
            else if (selectedWorkingDayViewModels.First().EntityId == null)
                return;
            if (ConfirmRemovement(multiSelectionMode))
            {
                contextViewModel.OnDelete = true;
                ViewModelService.DeleteViewModels(selectedWorkingDayViewModels);
            }
            // Also runs after a declined confirmation, so OnDelete is false on every path that
            // reaches this line.
            contextViewModel.OnDelete = false;
        }

        /// <summary>
        /// Returns true only when the user accepts the localized confirmation that matches the
        /// selection size.
        /// </summary>
        protected bool ConfirmRemovement(bool MultipleSelect)
        {
            if (MultipleSelect)
            {
                if (ViewModelService.ViewService.Confirm(LocalizationService.Localize("Calendar_Delete_Message_ConfirmQuestion_MultipleSelect"),
                                                         LocalizationService.Localize("Calendar_Delete_Message_Caption_MultipleSelect"), this))
                    return true;
            }
            else
            {
                if (ViewModelService.ViewService.Confirm(LocalizationService.Localize("Calendar_Delete_Message_ConfirmQuestion"),
                                                         LocalizationService.Localize("Calendar_Delete_Message_Caption"), this))
                    return true;
            }
            return false;
        }
    }
}
