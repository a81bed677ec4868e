/*
 * Shows the history dialog for a directory product or one of its revisions, enabled only when the
 * session also allows creating revisions. The dialog model comes from the base query. When the
 * context id is a revision, the newest history entry older than that revision is highlighted. Both
 * Execute and ShowView remove the model instance from the view model factory once the dialog is
 * done with.
 */
using System.Linq;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    /// <summary>
    /// Command for showing the DirectoryProductHistoryDialog for a DirectoryProduct entity.
    /// </summary>
    [CommandPosition(500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DirectoryProductRevision")]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [IsSessionContextIndependent]
    public class DirectoryProductCommandsShowHistoryCommand : GenericProceedToNextViewCmd<DirectoryProductHistoryDialogModel>
    {
        override public bool CanExecute(ViewModel contextViewModel)
        {
            // The revision-creation right gates this read-only history view too. A session info
            // that is not an ObjectifSessionInfo makes the cast throw.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        public override DirectoryProductHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            DirectoryProductHistoryDialogModel dialogModel = base.QueryViewModelToProceed(contextViewModel);
            // The 'as' cast gives null for an id that is not a RevisionEntityId, which skips the
            // highlight.
            RevisionEntityId revId = DevianceContextEntityId as RevisionEntityId;
            // A null model is passed back as is, so callers such as ShowView have to handle null
            // themselves.
            if (dialogModel == null || revId == null)
                return dialogModel;

            // Highlight the closest entry that is older than the specified revision
            HistoryDialogService.HighlightNewestEntryBeforeRevision(
                dialogModel.HistoryEntries.Select(entryViewModel => entryViewModel.ElementHistoryEntryView),
                revId
            );
            return dialogModel;
        }

        protected override void ShowView(DirectoryProductHistoryDialogModel viewModelToShow)
        {
            if (viewModelToShow == null)
                return;

            // Shown with no owner view. The callback removes the model from the factory whatever
            // the dialog result is.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, delegate(DialogResult result)
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            });
        }

        override public void Execute(ViewModel contextViewModel, object contextView)
        {
            // Execute builds the model through the override above and shows it with contextView as
            // owner, not through ShowView.
            DirectoryProductHistoryDialogModel dialogModel = QueryViewModelToProceed(contextViewModel);

            //Show the modal dialog
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView, null);
            // Removal follows the ShowDialog call directly, with no close callback as ShowView
            // uses.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }
    }
}
