/*
 * Flips the dialog's IsFixed flag on each run; running it twice restores the original value.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(3500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class UseCaseDialogToggleIsFixedCommand : ViewModelCommand<UseCaseDialogModel>
    {
        public override void Execute(UseCaseDialogModel contextViewModel, object contextView)
        {
            contextViewModel.IsFixed = !contextViewModel.IsFixed;
        }
    }
}
