/*
 * Shows the history dialog for a package or a package revision. QueryViewModelToProceed takes the
 * dialog model from the base command. When the context entity id is a RevisionEntityId, it asks
 * HistoryDialogService to highlight the newest history entry before that revision. ShowView
 * displays the dialog and removes its model from the factory in the result callback. The command
 * is offered only when the session grants CreateRevisions.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    [GenericeCommandForEntityType(typeof(IPackage))]
    [GenericeCommandForEntityType(typeof(IPackageRevision))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    [CommandPosition(800)]
    public class PackageCommandsShowHistoryCommand : GenericProceedToNextViewCmd<PackageHistoryDialogModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel,contextView);
        }

        public override PackageHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            var result = base.QueryViewModelToProceed(contextViewModel);
            var revisionEntityId = DevianceContextEntityId as RevisionEntityId;
            // A null result, or an id that is not a RevisionEntityId (a plain package), returns
            // the model unchanged and without highlighting.
            if (result == null || revisionEntityId == null)
                return result;
            HistoryDialogService.HighlightNewestEntryBeforeRevision(result.HistoryEntries.Select(he => he.ElementHistoryEntryView),
                                                  revisionEntityId);
            return result;
        }

        protected override void ShowView(PackageHistoryDialogModel viewModelToShow)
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
