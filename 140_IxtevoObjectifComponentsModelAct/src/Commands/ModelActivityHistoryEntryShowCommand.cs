/*
 * Shows an activity history entry as a read-only ActivityDialogModel dialog. The dialog model is
 * queried at depth 0 and marked read-only before the base class passes it to ShowView. ShowView
 * shows it as a dialog and then removes it from the factory.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
#nullable enable
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(0)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class ModelActivityHistoryEntryShowCommand : ProceedToNextViewCmd<ModelActivityHistoryEntryModel, ActivityDialogModel>
    {       
        public override ActivityDialogModel? QueryViewModelToProceed(ModelActivityHistoryEntryModel contextViewModel)
        {
            // Depth 0, unlike the depth 1 the diagram window queries use.
            var viewModelToShow = ViewModelService.QueryViewModel<ActivityDialogModel>(contextViewModel, 0);
            // Set before the dialog is shown, so a history entry can never be edited through this
            // dialog.
            viewModelToShow.IsReadOnly = true;
            return viewModelToShow;
        }

        protected override void ShowView(ActivityDialogModel viewModelToShow)
        {
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null);
            /**
            * We remove the model from the factory to get up-to-date data even for open dialogs.
            */
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
        }
    }
}
