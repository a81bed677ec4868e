/*
 * Removes a budget row from its activity dialog. When the budget view model's parent is an
 * ActivityDialogModel, Execute hands the row to that dialog's RemoveItemFromBudgets. With any
 * other parent it does nothing.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Delete)]
    public class ActivityBudgetViewRemoveBudgetCommand : ViewModelCommand<ActivityBudgetViewModel>
    {
        #region ViewModelCommand

        public override void Execute(ActivityBudgetViewModel contextViewModel, object contextView)
        {
            if (contextViewModel.ParentViewModel is ActivityDialogModel dialog)
            {
                dialog.RemoveItemFromBudgets(contextViewModel);
            }
        }
        #endregion
    }
}
