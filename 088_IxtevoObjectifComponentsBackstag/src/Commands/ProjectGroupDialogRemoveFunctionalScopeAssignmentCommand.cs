/*
 * Removes the currently selected functional scope assignment from a project group dialog.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectGroupDialogRemoveFunctionalScopeAssignmentCommand : ViewModelCommand<ProjectGroupDialogModel>
    {
        public override void Execute(ProjectGroupDialogModel contextViewModel, object contextView)
        {
            // Execute repeats the CanExecute check, so a call with no selected scope does nothing.
            if (!this.CanExecute(contextViewModel))
            {
                return;
            }

            // Takes the selected view model out of the view model factory, passing true as given,
            // and then removes it from the assignment collection.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel.SelectedFunctionalScope, true);
            contextViewModel.RemoveItemFromFunctionalScopeAssignments(contextViewModel.SelectedFunctionalScope);
        }

        public override bool CanExecute(ProjectGroupDialogModel contextViewModel)
        {
            return contextViewModel.SelectedFunctionalScope != null;
        }
    }
}
