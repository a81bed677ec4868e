/*
 * Shows a planned system history entry as a read-only PlannedSystemDialogModel dialog. The base
 * class first calls QueryViewModelToProceed to get the model and then calls ShowView to display
 * it. The query marks the model read-only before it is shown. The dialog's result callback removes
 * the model from the view model factory.
 */
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Shows the entry as dialog - readonly.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(200)]
    [IsSessionContextIndependent]
    public class PlannedSystemHistoryEntryViewShowCommand : ProceedToNextViewCmd<PlannedSystemHistoryEntryViewModel, PlannedSystemDialogModel>
    {
        /// <summary>
        /// Queries the view model to proceed.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        public override PlannedSystemDialogModel QueryViewModelToProceed(PlannedSystemHistoryEntryViewModel contextViewModel)
        {
            var historyDialog = ViewModelService.QueryViewModel<PlannedSystemDialogModel>(contextViewModel);
            // The flag is set before the model is returned, so the dialog already opens read-only
            // when ShowView displays it.
            historyDialog.IsReadOnly = true;
            return historyDialog;
        }

        /// <summary>
        /// Display the document in the content host.
        /// </summary>
        protected override void ShowView(PlannedSystemDialogModel viewModelToShow)
        {
            // No owner view is passed. The callback ignores the dialog result and removes the
            // shown instance from the factory whatever result comes back.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, (result) =>
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            });
        }
    }
}
