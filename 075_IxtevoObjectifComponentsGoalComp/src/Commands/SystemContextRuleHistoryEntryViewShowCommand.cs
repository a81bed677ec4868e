/*
 * Shows a system context rule history entry as a read-only SystemContextRuleDialogModel dialog.
 * The base class first calls QueryViewModelToProceed to get the model and then calls ShowView to
 * display it. The query locks the model read-only before it is shown. The dialog's result callback
 * removes the model from the view model factory.
 */
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Shows the entry as read-only dialog.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(100)]
    [IsSessionContextIndependent]
    public class SystemContextRuleHistoryEntryViewShowCommand : ProceedToNextViewCmd<SystemContextRuleHistoryEntryViewModel, SystemContextRuleDialogModel>
    {
        /// <summary>
        /// Queries the view model to proceed.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        public override SystemContextRuleDialogModel QueryViewModelToProceed(SystemContextRuleHistoryEntryViewModel contextViewModel)
        {
            var historyDialog = ViewModelService.QueryViewModel<SystemContextRuleDialogModel>(contextViewModel);
            // The flag is set before the model is returned, so the dialog already opens read-only.
            historyDialog.IsReadOnly = true;
            return historyDialog;
        }

        /// <summary>
        /// Display the document in the content host.
        /// </summary>
        protected override void ShowView(SystemContextRuleDialogModel viewModelToShow)
        {
            // No owner view is given. The callback ignores the result and removes the shown
            // instance from the factory whatever result comes back.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, (result) =>
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            });
        }
    }
}
