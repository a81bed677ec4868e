/*
 * Removes the stakeholder dialog's selected requirement from its child stakeholder
 * requirement-interest relationships, requiring delete access and enabled only while a requirement
 * is selected.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    public class StakeholderDialogRemoveRequirementCommand : ViewModelCommand<StakeholderDialogModel>
    {
        #region public methods
        public override void Execute(StakeholderDialogModel contextViewModel, object contextView)
        {
            // This repeats CanExecute's guard, so calling Execute directly without a selected
            // requirement does nothing.
            if(contextViewModel.SelectedRequirement != null)
            {
                // The view model is released from the factory first and only then taken out of the
                // relationship collection.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel.SelectedRequirement);
                contextViewModel.RemoveItemFromChildStakeholderReqInterestRelationships(contextViewModel.SelectedRequirement);
            }
        }

        public override bool CanExecute(StakeholderDialogModel contextViewModel)
        {
            return base.CanExecute(contextViewModel) && contextViewModel.SelectedRequirement != null;
        }
        #endregion
    }
}
