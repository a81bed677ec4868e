/*
 * Removes the selected Depending entry from a requirement dialog. It can execute only when a
 * dialog model is given and has a Depending entry selected.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(7600)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementDialogRemoveDependingRequirementCommand : ViewModelCommand<RequirementDialogModel>
    {
        public override void Execute(RequirementDialogModel contextViewModel, object contextView)
        {
            // Execute repeats the selection check from CanExecute, so calling it directly with
            // nothing selected does nothing.
            if (contextViewModel.SelectedDependingReq != null)
            {
                contextViewModel.RemoveItemFromDepending(contextViewModel.SelectedDependingReq);
            }
        }

        public override bool CanExecute(RequirementDialogModel contextViewModel)
        {
            return contextViewModel != null && contextViewModel.SelectedDependingReq != null;
        }
    }
}
