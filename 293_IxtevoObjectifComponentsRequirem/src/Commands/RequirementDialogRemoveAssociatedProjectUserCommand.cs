/*
 * Removes the currently selected associated project user from the requirement dialog, and does
 * nothing when none is selected.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(7700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementDialogRemoveAssociatedProjectUserCommand : ViewModelCommand<RequirementDialogModel>
    {
        public override void Execute(RequirementDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedAssociatedProjectUser != null)
            {
                contextViewModel.RemoveItemFromAssociatedProjectUsers(contextViewModel.SelectedAssociatedProjectUser);
            }
        }
    }
}
