/*
 * Removes the selected file product attachment from a use case dialog's child relationships.
 * CanExecute adds a SelectedFileProduct check to the base rules. Execute checks the selection
 * again before removing, so a call made without a selection does nothing.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Removes the currently selected association between a File Product and a Use Case.
    /// </summary>
    [IsSessionContextIndependent]
    [CommandPosition(2800)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class UseCaseDialogRemoveUseCaseAttachRshipCommand : ViewModelCommand<UseCaseDialogModel>
    {
        /// <inheritdoc />
        public override void Execute(UseCaseDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedFileProduct != null)
            {
                // The selected relationship view model itself is passed, so the dialog's selection
                // decides which attachment is dropped.
                contextViewModel.RemoveItemFromChildUseCaseAttachRships(contextViewModel.SelectedFileProduct);
            }
        }

        /// <inheritdoc />
        public override bool CanExecute(UseCaseDialogModel contextViewModel)
        {
            // The base rules are checked first, and the command stays disabled until a file
            // product attachment is selected.
            return base.CanExecute(contextViewModel) && contextViewModel.SelectedFileProduct != null;
        }
    }
}
