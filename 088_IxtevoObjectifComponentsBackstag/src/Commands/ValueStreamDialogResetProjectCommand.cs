/*
 * Clears the project assignment of a value stream dialog by resetting the project reference and
 * both the created and the newly-assigned flags, so a later save takes the plain update path. It
 * is disabled for a missing or read-only dialog.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ValueStreamDialogResetProjectCommand : ViewModelCommand<ValueStreamDialogModel>
    {
        public override void Execute(ValueStreamDialogModel contextViewModel, object contextView)
        {
            contextViewModel.ValueStreamProject = null;
            contextViewModel.IsProjectCreated = false;
            contextViewModel.IsProjectNewAssignedCreated = false;
        }

        public override bool CanExecute(ValueStreamDialogModel contextViewModel)
        {
            return contextViewModel != null && !contextViewModel.IsReadOnly;
        }
    }
}
