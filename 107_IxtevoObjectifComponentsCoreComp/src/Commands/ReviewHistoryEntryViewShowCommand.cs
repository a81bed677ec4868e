/*
 * Opens a review dialog, read-only, for a review history entry. The command is offered only when
 * the base check passes and the session allows creating revisions. The dialog is queried for the
 * entry, marked read-only, shown, and removed from the view model factory once it is closed.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class ReviewHistoryEntryViewShowCommand : ProceedToNextViewCmd<ReviewHistoryEntryViewModel, ReviewDialogModel>
    {

        public override bool CanExecute(ReviewHistoryEntryViewModel contextViewModel)
        {
            // The session info is cast to `ObjectifSessionInfo`. Any other session info type makes
            // this check throw instead of returning false.
            return base.CanExecute(contextViewModel)
                   && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        public override ReviewDialogModel QueryViewModelToProceed(ReviewHistoryEntryViewModel contextViewModel)
        {
            ReviewDialogModel dialogModel = ViewModelService.QueryViewModel<ReviewDialogModel>(contextViewModel);
            // The read-only flag is set before the dialog is shown, so the history view cannot be
            // edited.
            dialogModel.IsReadOnly = true;

            return dialogModel;
        }

        protected override void ShowView(ReviewDialogModel viewModelToShow)
        {
            // The close callback evicts the dialog instance whatever result the dialog returns, so
            // the next time it opens it is queried fresh.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, (result)=> ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true));
        }
    }
}
