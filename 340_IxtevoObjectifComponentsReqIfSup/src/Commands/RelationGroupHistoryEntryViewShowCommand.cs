using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// Command which opens a RelationGroup dialog.
    /// </summary>
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RelationGroupHistoryEntryViewShowCommand :
        ProceedToNextViewCmd<RelationGroupHistoryEntryViewModel, RelationGroupDialogModel>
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
        public override RelationGroupDialogModel QueryViewModelToProceed(RelationGroupHistoryEntryViewModel contextViewModel)
        {
            // The queried dialog shows a historic relation group, so editing is disabled before it
            // is returned.
            var dialogModel = ViewModelService.QueryViewModel<RelationGroupDialogModel>(contextViewModel);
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
        public override bool CanExecute(RelationGroupHistoryEntryViewModel contextViewModel)
        {
            // Read access alone is not enough; the session must also allow creating revisions.
            return base.CanExecute(contextViewModel)
                && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        /// <summary>
        /// Shows the specified view model.
        /// </summary>
        /// <param name="viewModelToShow">
        /// The view model to show.
        /// </param>
        protected override void ShowView(RelationGroupDialogModel viewModelToShow)
        {
            // Removing the instance on close keeps the read-only model from being reused for a
            // later edit dialog.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, (result) => { ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow); });
        }
    }
}
