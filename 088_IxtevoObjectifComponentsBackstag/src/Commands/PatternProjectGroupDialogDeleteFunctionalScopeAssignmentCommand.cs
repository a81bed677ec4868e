/*
 * Removes the selected functional-scope assignment from a pattern project group dialog. The view
 * model instance is first removed from the factory and then from the dialog's assignment
 * collection.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class PatternProjectGroupDialogDeleteFunctionalScopeAssignmentCommand : ViewModelCommand<PatternProjectGroupDialogModel>
    {
        public override void Execute(PatternProjectGroupDialogModel contextViewModel, object contextView)
        {
            // Execute checks CanExecute again itself, so a direct call without a selection does
            // nothing.
            if (!CanExecute(contextViewModel))
            {
                return;
            }

            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel.SelectedFunctionalScope, true);
            contextViewModel.RemoveItemFromFunctionalScopeAssignments(contextViewModel.SelectedFunctionalScope);
        }

        public override bool CanExecute(PatternProjectGroupDialogModel contextViewModel)
        {
            return contextViewModel.SelectedFunctionalScope != null;
        }
    }
}
