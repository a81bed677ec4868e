/*
 * Removes the stakeholder dialog's selected goal from its owns relationships, requiring delete
 * access and enabled only while a goal is selected.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    public class StakeholderDialogRemoveGoalCommand : ViewModelCommand<StakeholderDialogModel>
    {
        #region public methods
        public override void Execute(StakeholderDialogModel contextViewModel, object contextView)
        {
            // This repeats CanExecute's guard, so calling Execute directly with no selection does
            // nothing.
            if(contextViewModel.SelectedGoal != null)
            {
                // The view model is released from the factory first and only then taken out of the
                // relationship collection.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel.SelectedGoal);
                contextViewModel.RemoveItemFromOwnsRelationships(contextViewModel.SelectedGoal);
            }
        }

        public override bool CanExecute(StakeholderDialogModel contextViewModel)
        {
            return base.CanExecute(contextViewModel) && contextViewModel.SelectedGoal != null;
        }
        #endregion
    }
}
