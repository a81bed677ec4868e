/*
 * Opens the history dialog for a requirements diagram or one of its revisions. The base class
 * builds the dialog model. When the deviance context id is a revision id, the newest history entry
 * before that revision is highlighted. The dialog's model is removed from the view model factory
 * once the dialog closes. The command is available only when the base allows it and the session
 * creates revisions.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using System.Linq;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(commandPosition: 700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
    [CommandRequiredAccessRight(commandRequiredAccessRight: AccessKind.Read)]
    [IsSessionContextIndependent]
    public class RequirementsDiagramCommandsShowHistoryCommand : GenericProceedToNextViewCmd<RequirementsDiagramHistoryDialogModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override RequirementsDiagramHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            var historyDialogModel = base.QueryViewModelToProceed(contextViewModel);
            // A null model is returned unchanged. A non-revision context also skips highlighting,
            // so plain diagrams show an unmarked history.
            if (historyDialogModel == null || !(DevianceContextEntityId is RevisionEntityId revisionEntityId))
            {
                return historyDialogModel;
            }

            // Only the ElementHistoryEntryView of each entry is passed, together with the revision
            // id, so that the service can pick the entry to highlight.
            HistoryDialogService.HighlightNewestEntryBeforeRevision(historyDialogModel.HistoryEntries.Select(he => he.ElementHistoryEntryView), revisionEntityId);
            return historyDialogModel;
        }

        protected override void ShowView(RequirementsDiagramHistoryDialogModel viewModelToShow)
        {
            // Guards against a null model, which QueryViewModelToProceed can return unchanged.
            if (viewModelToShow == null)
            {
                return;
            }
            // Whatever the dialog result, the close callback removes the dialog model from the
            // factory.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true));
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Casts SessionInfo to ObjectifSessionInfo, so another session type throws here.
            // CreateRevisions is read only when the base check passes, because && short-circuits.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
