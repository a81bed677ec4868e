/*
 * Opens a modal history dialog for a port or a port revision, using the model that the base class
 * provides. When DevianceContextEntityId is a RevisionEntityId, the newest history entry before
 * that revision is highlighted before the model is returned. When the dialog closes, its view
 * model instance is removed from the ViewModelFactory. The command requires both the base check
 * and the session's CreateRevisions flag.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Command to pop up the history of the port instance, if any.
    /// </summary>
    [CommandPosition(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortRevision")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class PortCommandsShowHistoryCommand : GenericProceedToNextViewCmd<PortHistoryDialogModel>
    {
        #region Execute

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override PortHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            PortHistoryDialogModel historyDialogViewModel = base.QueryViewModelToProceed(contextViewModel);

            // The model is left as it is when the base returned none, or when the deviance id is
            // not a RevisionEntityId; a null id also fails the pattern, so no entry is
            // highlighted.
            if (historyDialogViewModel == null || !(this.DevianceContextEntityId is RevisionEntityId revisionEntityId))
            {
                return historyDialogViewModel;
            }

            // Entries are projected to ElementHistoryEntryView for the service, and the highlight
            // is set on the model before the dialog opens with it.
            HistoryDialogService.HighlightNewestEntryBeforeRevision(historyDialogViewModel.HistoryEntries.Select(he => he.ElementHistoryEntryView), revisionEntityId);

            return historyDialogViewModel;
        }

        protected override void ShowView(PortHistoryDialogModel viewModelToShow)
        {
            // A null model means no history to show, so the method returns without opening a
            // dialog.
            if (viewModelToShow == null)
            {
                return;
            }

            // The dialog result is ignored, so every close releases the instance from the factory.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result =>
            {
                // inform the viewModelFactory that this particular VM instance
                // is no longer in use
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            });
        }

        #endregion Execute

        #region CanExecute

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The cast requires the session info to be an ObjectifSessionInfo.
            return base.CanExecute(contextViewModel)
                   && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        #endregion CanExecute
    }
}
