/*
 * Opens the history dialog for an element group or for one of its revisions, and is offered only
 * when the session permits creating revisions. When the command's context entity id is a revision
 * id, the history service is asked to highlight the newest entry before that revision. The dialog
 * model is released from the view model factory when the dialog closes.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(1000)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ElementGroupRevision")]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ElementGroupCommandsShowHistoryCommand : GenericProceedToNextViewCmd<ElementGroupHistoryDialogModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override ElementGroupHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            var result = base.QueryViewModelToProceed(contextViewModel);
            // The as-cast yields null for a plain entity id, so highlighting happens only when the
            // command was started from a revision.
            var entityRevisionId = DevianceContextEntityId as RevisionEntityId;
            
            if (result == null || entityRevisionId == null) return result;
            // Only the ElementHistoryEntryView of each history entry is passed, together with the
            // revision id.
            HistoryDialogService.HighlightNewestEntryBeforeRevision(result.HistoryEntries.Select(he => he.ElementHistoryEntryView), entityRevisionId);
            return result;
        }

        protected override void ShowView(ElementGroupHistoryDialogModel viewModelToShow)
        {
            if (viewModelToShow == null) return;

            // No owner view is given; the close callback removes the dialog model from the factory
            // whatever the dialog result.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null,
            result =>
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
                return;
            });
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The base check runs first; the session's CreateRevisions flag is read only when it
            // passes, and it requires the session info to be an ObjectifSessionInfo.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
