/*
 * Shows the history dialog for a use case or a use case revision. QueryViewModelToProceed loads
 * the dialog model through the base and, when the command context is a revision, highlights the
 * newest history entry before that revision. ShowView opens the model as a dialog and removes it
 * from the view model factory when the dialog closes. The command is available only when the
 * session allows creating revisions.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(1500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUseCaseRevision")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class UseCaseCommandsShowHistoryCommand : GenericProceedToNextViewCmd<UseCaseHistoryDialogModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override UseCaseHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            var result = base.QueryViewModelToProceed(contextViewModel);
            // The as-cast yields null for a context id that is not a RevisionEntityId, which skips
            // highlighting.
            var mergedRevisionEntityId = DevianceContextEntityId as RevisionEntityId;
            if (result != null && mergedRevisionEntityId != null)
            {
                // Only each entry's ElementHistoryEntryView is passed on for highlighting.
                HistoryDialogService.HighlightNewestEntryBeforeRevision(result.HistoryEntries.Select(he => he.ElementHistoryEntryView),
                    mergedRevisionEntityId);
            }

            return result;
        }

        protected override void ShowView(UseCaseHistoryDialogModel viewModelToShow)
        {
            // A null model opens no dialog.
            if (viewModelToShow == null)
                return;
            
            // The close callback ignores the dialog result and always removes this model instance
            // from the view model factory.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null,
                result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow));
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Both base availability and the session's CreateRevisions flag must hold. The cast
            // throws if the session info is not an ObjectifSessionInfo.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo) ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
