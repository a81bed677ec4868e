using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// Command which opens a Specification dialog.
    /// </summary>
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class SpecificationHistoryEntryViewShowCommand :
        ProceedToNextViewCmd<SpecificationHistoryEntryViewModel, SpecificationDialogModel>
    {
        /// <summary>
        /// Gets the target view model to proceed.
        /// </summary>
        /// <param name="contextViewModel">
        /// The view model to query another view model.
        /// </param>
        /// <returns>
        /// The view model to proceed.
        /// </returns>
        public override SpecificationDialogModel QueryViewModelToProceed(SpecificationHistoryEntryViewModel contextViewModel)
        {
            // The dialog shows a past version, so it is forced read-only before being returned to
            // the caller.
            var dialogModel = ViewModelService.QueryViewModel<SpecificationDialogModel>(contextViewModel);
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
        public override bool CanExecute(SpecificationHistoryEntryViewModel contextViewModel)
        {
            // Even viewing a history entry is offered only when the session permits creating
            // revisions, not just on read access.
            return base.CanExecute(contextViewModel)
                && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        /// <summary>
        /// Shows the specified view model.
        /// </summary>
        /// <param name="viewModelToShow">
        /// The view model to show.
        /// </param>
        protected override void ShowView(SpecificationDialogModel viewModelToShow)
        {
            // When the dialog closes, the view model instance is removed from the factory so a
            // later query builds a fresh one instead of reusing this read-only instance.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, (result) => { ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow); });
        }
    }
}
