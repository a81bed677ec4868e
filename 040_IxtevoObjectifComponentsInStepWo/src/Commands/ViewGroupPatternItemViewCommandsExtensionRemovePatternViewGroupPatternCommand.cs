/*
 * Deletes a pattern item that belongs to a pattern view group after a confirmation prompt. Execute
 * formats a localized question with the item's name and adds a localized caption. It calls
 * DeleteViewModel on the context only when the item and its pattern group parent match and the
 * user confirms. The confirmation texts use the same localization keys as the link item removal
 * command.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandPosition(400)]
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupPatternItemViewModel")]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ViewGroupPatternItemViewCommandsExtensionRemovePatternViewGroupPatternCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var viewGroupPatternViewModel = contextViewModel as ViewGroupPatternItemViewModel;
            var viewGroupViewModel = contextViewModel.ParentViewModel as PatternViewGroupViewModel;
            var confirmationMessage = string.Format(LocalizationService.Localize("ViewGroupRemovePatternViewGroup_ConfirmQuestion").ToString(), viewGroupPatternViewModel.Name);
            var confirmationCaption = LocalizationService.Localize("ViewGroupRemovePatternViewGroup_ConfirmCaption").ToString();
            // Because of short-circuit evaluation, the prompt appears only after both casts
            // succeed, and declining it deletes nothing.
            if (viewGroupPatternViewModel != null && viewGroupViewModel != null && ViewModelService.ViewService.Confirm(confirmationMessage , confirmationCaption, contextView))
            {
                ViewModelService.DeleteViewModel(contextViewModel);
            }
        }
    }
}
