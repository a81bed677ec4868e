/*
 * Opens the element group of a history entry as a read-only dialog and removes that dialog's view
 * model from the factory when it closes. The command is only offered in sessions that create
 * revisions.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

using CoreViewDatas = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ElementGroupHistoryEntryViewShowCommand : ProceedToNextViewCmd<ElementGroupHistoryEntryViewModel, ElementGroupDialogModel>
    {
        public override bool CanExecute(ElementGroupHistoryEntryViewModel contextViewModel)
        {
            // The session info is cast to the core session info type, and its CreateRevisions flag
            // must be set for the command to be enabled.
            return base.CanExecute(contextViewModel) && ((CoreViewDatas.ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        public override ElementGroupDialogModel QueryViewModelToProceed(ElementGroupHistoryEntryViewModel contextViewModel)
        {
            // Queried with the history entry as context at depth 0, then marked read-only so the
            // shown revision cannot be edited.
            var viewModelToShow = ViewModelService.QueryViewModel<ElementGroupDialogModel>(contextViewModel, 0, null);
            viewModelToShow.IsReadOnly = true;
            return viewModelToShow;
        }

        protected override void ShowView(ElementGroupDialogModel viewModelToShow)
        {
            // The close callback ignores the result, so cancelling and confirming both lead to the
            // same cleanup.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, (result) =>
            {
                // when dialog closes with any result, destroy it
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            });
        }
    }
}
