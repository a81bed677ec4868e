/*
 * Deletes a link item that belongs to a pattern view group after asking the user to confirm.
 * Execute builds a localized question that includes the item's name and a localized caption. It
 * deletes the context view model through ViewModelService only when the item and its pattern group
 * parent match and the user agrees. There is no CanExecute override.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandPosition(400)]
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupLinkItemViewModel")]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    public class ViewGroupLinkItemViewCommandsExtensionRemovePatternViewGroupCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var viewGroupLinkItemViewModel = contextViewModel as ViewGroupLinkItemViewModel;
            var viewGroupViewModel = contextViewModel.ParentViewModel as PatternViewGroupViewModel;
            // The localized text is used as a format string, and its placeholder receives the item
            // name.
            var confirmationMessage = string.Format(LocalizationService.Localize("ViewGroupRemovePatternViewGroup_ConfirmQuestion").ToString(), viewGroupLinkItemViewModel.Name);
            var confirmationCaption = LocalizationService.Localize("ViewGroupRemovePatternViewGroup_ConfirmCaption").ToString();
            // Because of the && order, the confirmation is only shown when both casts succeeded.
            if (viewGroupLinkItemViewModel != null && viewGroupViewModel != null && ViewModelService.ViewService.Confirm(confirmationMessage, confirmationCaption, contextView))
            {
                ViewModelService.DeleteViewModel(contextViewModel);
            }
        }
    }
}
