/*
 * Shows the history dialog of a persona scenario or of one of its revisions, and is enabled only
 * when the session's CreateRevisions flag is set. The base class builds the dialog model. When the
 * command runs on a revision id, the newest entry before that revision is highlighted first. The
 * dialog is shown through the view service and removed from the view model factory once it closes.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioRevision")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class PersonaScenarioCommandsShowHistoryCommand
        : GenericProceedToNextViewCmd<PersonaScenarioHistoryDialogModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        #region QueryViewModelToProceed

        public override PersonaScenarioHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            var result = base.QueryViewModelToProceed(contextViewModel);

            // The as-cast gives null for an id that is not a RevisionEntityId, so a plain entity
            // id or a null result skips highlighting. For example, on a live PersonaScenario the
            // history is shown unmarked; on a PersonaScenarioRevision an entry is highlighted.
            var csri = DevianceContextEntityId as RevisionEntityId;
            if (result == null || csri == null)
            {
                //view was opened from workspace and not from a revision.
                return result;
            }

            // The highlight service receives each entry's ElementHistoryEntryView through a lazy
            // Select, together with the revision id.
            HistoryDialogService.HighlightNewestEntryBeforeRevision(result.HistoryEntries.Select(he => he.ElementHistoryEntryView), csri);

            return result;
        }

        protected override void ShowView(PersonaScenarioHistoryDialogModel viewModelToShow)
        {
            // A null dialog model ends the command without showing anything.
            if (viewModelToShow == null)
            {
                return;
            }

            #region the lines below are manually added

            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true));
            #endregion
        }

        #endregion
    
        #region CanExecute

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Both the base check and the session's CreateRevisions flag must hold. The explicit
            // cast requires SessionInfo to be an ObjectifSessionInfo and throws
            // InvalidCastException otherwise.
            var  result = base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
            return result;
        }

        #endregion
    }
}
