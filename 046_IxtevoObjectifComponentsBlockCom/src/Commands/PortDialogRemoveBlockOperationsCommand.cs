/*
 * Removes the port dialog's selected Block operation link and is offered only while one is
 * selected.
 */
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Removes the selected Block operation
    /// </summary>
    [CommandPosition(2400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PortDialogRemoveBlockOperationsCommand : ViewModelCommand<PortDialogModel>
    {
        public override void Execute(PortDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedBlockOperation != null)
            {
                // Besides leaving the port's relationship collection, the link is also dropped
                // from the view model factory, as the save commands do with their dialog models.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel.SelectedBlockOperation, true);
                contextViewModel.RemoveItemFromChildPortBlockOperationRships(contextViewModel.SelectedBlockOperation);
            }
        }

        public override bool CanExecute(PortDialogModel contextViewModel)
        {
            // Requires both the base check and a selection, matching the null guard in Execute.
            return base.CanExecute(contextViewModel) && contextViewModel.SelectedBlockOperation != null;
        }
    }
}
