/*
 * Removes an additional cost row from its activity dialog. Execute passes the cost view model to
 * its parent's RemoveItemFromActivityCosts when that parent is an ActivityDialogModel, and with
 * any other parent it does nothing.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(900)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Delete)]
    public class ActivityCostViewRemoveAdditionalCostCommand : ViewModelCommand<ActivityCostViewModel>
    {
        #region ViewModelCommand

        public override void Execute(ActivityCostViewModel contextViewModel, object contextView)
        {
            if (contextViewModel.ParentViewModel is ActivityDialogModel dialog)
            {
                dialog.RemoveItemFromActivityCosts(contextViewModel);
            }
        }
        #endregion
    }
}
