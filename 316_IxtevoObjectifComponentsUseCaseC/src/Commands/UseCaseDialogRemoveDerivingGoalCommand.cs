/*
 * Removes the goal selected in a use case dialog from its goal-derived use case relationships.
 * CanExecute also requires a selection, and Execute does nothing without one.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class UseCaseDialogRemoveDerivingGoalCommand : ViewModelCommand<UseCaseDialogModel>
    {
        public override void Execute(UseCaseDialogModel contextViewModel, object contextView)
        {
            // get selected deriving goal and remove it
            if (contextViewModel.SelectedGoal != null)
            {
                // The selected relationship is removed from the view model factory first, then
                // from the dialog's collection.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel.SelectedGoal, true);
                contextViewModel.RemoveItemFromChildGoalDerivedUseCaseRshps(contextViewModel.SelectedGoal);
            }
        }

        public override bool CanExecute(UseCaseDialogModel contextViewModel)
        {
            return base.CanExecute(contextViewModel) && contextViewModel.SelectedGoal != null;
        }
    }
}
