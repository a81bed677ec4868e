/*
 * Deletes a command item that belongs to a pattern view group after a localized confirmation
 * prompt. It deletes through ViewModelService.DeleteViewModel rather than through the parent
 * group. The class does not override CanExecute, so availability rests on the base class and on
 * the context, position-400 and delete-access attributes.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupCommandItemViewModel")]
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    public class ViewGroupCommandItemViewCommandsExtensionRemovePatternViewGroupCommand : ViewModelCommand<ViewModel>
    {
        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var itemViewModel = contextViewModel as ViewGroupCommandItemViewModel;
            var viewGroupViewModel = contextViewModel.ParentViewModel as PatternViewGroupViewModel;

            // The localized question is used as a format string, with the item's name as its first
            // argument.
            var question = string.Format(LocalizationService.Localize("ViewGroupRemovePatternViewGroup_ConfirmQuestion").ToString(), itemViewModel.Name);
            var caption = LocalizationService.Localize("ViewGroupRemovePatternViewGroup_ConfirmCaption").ToString();
            // Deletion needs the right item type, a PatternViewGroupViewModel parent and a
            // confirmed prompt; a declined prompt leaves the item in place.
            if (itemViewModel != null && viewGroupViewModel != null && ViewModelService.ViewService.Confirm(question, caption, contextView))
            {
                ViewModelService.DeleteViewModel(contextViewModel);
            }
        }
    }
}
