/*
 * Deletes the working days selected in a project's working-day view after the user confirms.
 * Execute collects the selected children, reports an error when nothing is selected, and picks
 * single or multiple selection wording through ConfirmRemovement. OnDelete is set on the context
 * view model only around the delete call and is reset afterwards whether or not the user
 * confirmed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandRequiredAccessRight()]
    [CommandPosition(1000)]
    public class ProjectWorkingDaysViewRemoveAppointmentCommand : ViewModelCommand<ProjectWorkingDaysViewModel>
    {
        public override void Execute(ProjectWorkingDaysViewModel contextViewModel, object contextView)
        {
            IEnumerable<ViewModel> removedViewModels =
                contextViewModel.GetSelectedChildren(false);

            if (removedViewModels.Count() == 0)
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize("CalendarEditor_Error_Delete_No_Selected_Element"));
                return;
            }

            bool isMultiSelect = false;
            // A single selected item without an EntityId returns silently with no prompt, while
            // with several items no ids are checked.
            if (removedViewModels.Count() > 1) isMultiSelect = true;
            else if (removedViewModels.First().EntityId == null) return;

            if (ConfirmRemovement(isMultiSelect))
            {
                contextViewModel.OnDelete = true;
                ViewModelService.DeleteViewModels(removedViewModels);
            }
            contextViewModel.OnDelete = false;
        }
        /// <summary>
        /// Returns true only when the user accepts the prompt. The message and caption keys differ
        /// by selection count.
        /// </summary>
        protected bool ConfirmRemovement(bool MultipleSelect)
        {
            if (MultipleSelect)
            {
                if (ViewModelService.ViewService.Confirm(LocalizationService.Localize("Calendar_Delete_Message_ConfirmQuestion_MultipleSelect"), LocalizationService.Localize("Calendar_Delete_Message_Caption_MultipleSelect"), this))
                {
                    return true;
                }
            }
            else
            {
                if (ViewModelService.ViewService.Confirm(LocalizationService.Localize("Calendar_Delete_Message_ConfirmQuestion"), LocalizationService.Localize("Calendar_Delete_Message_Caption"), this))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
