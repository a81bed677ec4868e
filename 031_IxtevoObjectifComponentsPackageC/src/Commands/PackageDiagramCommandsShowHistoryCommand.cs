/*
 * Shows the history dialog for a package diagram or a package diagram revision.
 * QueryViewModelToProceed takes the dialog model from the base command. When the context entity id
 * is a RevisionEntityId, it asks HistoryDialogService to highlight the newest history entry before
 * that revision. ShowView displays the dialog and removes its model from the factory in the result
 * callback. The command is offered only when the session grants CreateRevisions.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    [GenericeCommandForEntityType(typeof(Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram))]
    [GenericeCommandForEntityType(typeof(Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    [CommandPosition(500)]
    public class PackageDiagramCommandsShowHistoryCommand : GenericProceedToNextViewCmd<PackageDiagramHistoryDialogModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        public override PackageDiagramHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            var result = base.QueryViewModelToProceed(contextViewModel);
            var revisionEntityId = DevianceContextEntityId as RevisionEntityId;
            // A null result, or an id that is not a RevisionEntityId (a current diagram), returns
            // the model unchanged and without highlighting.
            if (result == null || revisionEntityId == null)
                return result;
            HistoryDialogService.HighlightNewestEntryBeforeRevision(result.HistoryEntries.Select(he => he.ElementHistoryEntryView),
                                                  revisionEntityId);
            return result;
        }

        protected override void ShowView(PackageDiagramHistoryDialogModel viewModelToShow)
        {
            if (viewModelToShow == null)
                return;

            // The model is removed from the factory only in the dialog's result callback, so it
            // stays registered while the dialog is open.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null,
                result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow));

        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The cast throws if SessionInfo is not an ObjectifSessionInfo.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
