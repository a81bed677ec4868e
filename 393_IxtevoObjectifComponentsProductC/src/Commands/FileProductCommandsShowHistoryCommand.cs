/*
 * Shows the history dialog for a file product or file-product revision, enabled only when the
 * session also allows creating revisions. The model comes from QueryViewModelToProceed. When the
 * command runs on a revision, that method highlights the newest entry older than the revision.
 * Both Execute and ShowView remove the model from the view model factory in the dialog's close
 * callback.
 */
using System;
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
    /// Command for showing the FileProductHistoryDialog for a FileProduct entity.
    /// </summary>
    [CommandPosition(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductRevision")]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [IsSessionContextIndependent]
    public class FileProductCommandsShowHistoryCommand : GenericProceedToNextViewCmd<FileProductHistoryDialogModel>
    {
        override public void Execute(ViewModel contextViewModel, object contextView)
        {
            // Uses this class's QueryViewModelToProceed, so the revision highlight applies. A null
            // result is not checked before ShowDialog here.
            FileProductHistoryDialogModel dialogModel = QueryViewModelToProceed(contextViewModel);

            //Show the modal dialog
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView, null, delegate(DialogResult result)
            {
                // Runs for any dialog result, so the factory instance is dropped however the
                // dialog closes.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            });
        }

        public override FileProductHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            FileProductHistoryDialogModel dialogModel = base.QueryViewModelToProceed(contextViewModel);

            // Null for an id that is not a RevisionEntityId. In that case, as with a null model,
            // the result is returned untouched.
            RevisionEntityId revId = DevianceContextEntityId as RevisionEntityId;
            if (dialogModel == null || revId == null)
                return dialogModel;

            // Highlight the closest entry that is older than the specified revision
            HistoryDialogService.HighlightNewestEntryBeforeRevision
                (dialogModel.HistoryEntries.Select(he => he.ElementHistoryEntryView), revId);

            return dialogModel;
        }

        protected override void ShowView(FileProductHistoryDialogModel viewModelToShow)
        {
            // A null model from the query is ignored and nothing is shown.
            if (viewModelToShow == null) return;

            // Unlike Execute, no owner view is passed.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, delegate(DialogResult result)
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            });
        }

        public override Boolean CanExecute(ViewModel contextViewModel)
        {
            // The revision-creation right gates viewing history as well. The && skips the session
            // cast when the base check already fails.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
