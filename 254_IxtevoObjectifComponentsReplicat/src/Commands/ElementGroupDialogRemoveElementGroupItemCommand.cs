/*
 * Removes the dialog's selected group item from the element group being edited, and needs write
 * access.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ElementGroupDialogRemoveElementGroupItemCommand : ViewModelCommand<ElementGroupDialogModel>
    {
        public override void Execute(ElementGroupDialogModel contextViewModel, object contextView)
        {
            // Checks the selection again, so a call made with nothing selected does nothing.
            if (contextViewModel.SelectedGroupItem != null)
            {
                contextViewModel.RemoveItemFromGroupItems(contextViewModel.SelectedGroupItem);
            }
        }

        public override bool CanExecute(ElementGroupDialogModel contextViewModel)
        {
            // The command is disabled until a group item is selected, on top of the base checks.
            return base.CanExecute(contextViewModel) && contextViewModel.SelectedGroupItem != null;
        }
    }
}
