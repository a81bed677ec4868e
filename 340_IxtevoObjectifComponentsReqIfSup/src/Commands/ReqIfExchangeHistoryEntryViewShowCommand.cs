using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// Command which opens a ReqIfExchange dialog.
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ReqIfExchangeHistoryEntryViewShowCommand :
        ProceedToNextViewCmd<ReqIfExchangeHistoryEntryViewModel, ReqIfExchangeDialogModel>
    {
        /// <summary>
        /// Queries the target view model to proceed.
        /// </summary>
        /// <param name="contextViewModel">
        /// The contextViewModel view model to query another view model.
        /// </param>
        /// <returns>
        /// The view model to proceed.
        /// </returns>
        public override ReqIfExchangeDialogModel QueryViewModelToProceed(ReqIfExchangeHistoryEntryViewModel contextViewModel)
        {
            // Historic exchange records are displayed only, so the dialog is set read-only.
            var dialogModel = ViewModelService.QueryViewModel<ReqIfExchangeDialogModel>(contextViewModel);
            dialogModel.IsReadOnly = true;
            return dialogModel;
        }

        /// <summary>
        /// Determines whether the command can be executed at all.
        /// </summary>
        /// <returns>
        /// True if the user has the right to create revisions.
        /// </returns>
        /// <param name="contextViewModel">The model used to determine whether execution is possible.</param>
        public override bool CanExecute(ReqIfExchangeHistoryEntryViewModel contextViewModel)
        {
            // Also requires the session's revision permission on top of the base checks.
            return base.CanExecute(contextViewModel)
                && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        /// <summary>
        /// Shows the specified view model.
        /// </summary>
        /// <param name="viewModelToShow">
        /// The view model to show.
        /// </param>
        protected override void ShowView(ReqIfExchangeDialogModel viewModelToShow)
        {
            // The model is removed from the factory when the dialog closes so it is not reused.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, (result) => { ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow); });
        }
    }
}
