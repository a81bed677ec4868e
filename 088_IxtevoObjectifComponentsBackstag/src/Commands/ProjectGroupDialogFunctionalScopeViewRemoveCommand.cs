/*
 * Removes a single functional scope row from its parent project group dialog's assignments, acting
 * on the row's own view model.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectGroupDialogFunctionalScopeViewRemoveCommand : ViewModelCommand<ProjectGroupDialogFunctionalScopeViewModel>
    {
        public override void Execute(ProjectGroupDialogFunctionalScopeViewModel contextViewModel, object contextView)
        {
            // Does nothing when the row's parent is not a ProjectGroupDialogModel.
            var parentViewModel = contextViewModel.ParentViewModel as ProjectGroupDialogModel;
            if (parentViewModel == null)
            {
                return;
            }

            parentViewModel.RemoveItemFromFunctionalScopeAssignments(contextViewModel);
        }
    }
}
