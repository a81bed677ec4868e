/*
 * Removes the selected DependsOn entry from a requirement dialog. CanExecute enables the command
 * only when a dialog model and a selection exist, and Execute checks the selection again before
 * removing.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// Requires write access, is placed at 7400, right after the add command at 7300, and is marked
    /// as independent of session context.
    /// </summary>
    [CommandPosition(7400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementDialogRemoveDependsOnRequirementCommand : ViewModelCommand<RequirementDialogModel>
    {
        public override void Execute(RequirementDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedDependsOnReq != null)
            {
                contextViewModel.RemoveItemFromDependsOn(contextViewModel.SelectedDependsOnReq);
            }
        }

        public override bool CanExecute(RequirementDialogModel contextViewModel)
        {
            return contextViewModel != null && contextViewModel.SelectedDependsOnReq != null;
        }
    }
}
