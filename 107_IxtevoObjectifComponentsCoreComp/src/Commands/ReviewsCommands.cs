/*
 * Provides two commands on reviews, and both are offered only when the session allows creating
 * revisions. The first creates a revision through the revision service operation with an input
 * dialog model. It brackets the operation with output messages and shows an error message box when
 * it fails. The second shows the review history dialog. When the deviance context is a revision
 * id, it highlights the newest entry before that revision, and it evicts the dialog from the
 * factory when the dialog closes.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]
    public class ReviewCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService"; }
        }

        protected override string OperationId
        {
            get { return "CreateRevision"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return new List<ViewModel>
                        {
							contextViewModel
						};
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Any exception from the base pipeline ends here, including the one rethrown by the inner
        /// `Execute` below. The user sees only a localized caption and message, not the exception's
        /// own text.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            catch (System.Exception)
            {
                string title = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                string message = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                ViewModelService.ViewService.ShowErrorMessageBox(message, title, contextViewModel);
            }
        }

        /// <summary>
        /// A start message is written first. The success or failure text is then appended to that
        /// same last message. On failure the exception is rethrown with `throw;`, so the outer
        /// `Execute` still sees it and shows the message box.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
                ViewModel output = base.Execute(contextViewModel, dialogModel, executeAsync);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));

                return output;
            }
            catch (System.Exception)
            {
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel)
                && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }

    /// <summary>
    /// Attached to both live reviews and review revisions, so history can be opened from either
    /// one.
    /// </summary>
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ReviewRevision")]
    public class ReviewCommandsShowHistoryCommand : GenericProceedToNextViewCmd<ReviewHistoryDialogModel>
    {
        public override ReviewHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // Highlighting applies only when a dialog came back and the deviance context entity id
            // is a `RevisionEntityId`. In every other case the dialog is returned unchanged.
            ReviewHistoryDialogModel dialogModel = base.QueryViewModelToProceed(contextViewModel);

            // highlight newest history entry previous to a RevisionEntityId
            RevisionEntityId revId = DevianceContextEntityId as RevisionEntityId;
            if (dialogModel == null || revId == null) return dialogModel;

            // Each history entry is projected to its element history entry view, which is what the
            // highlighting service works on.
            HistoryDialogService.HighlightNewestEntryBeforeRevision(
                     dialogModel.HistoryEntries.Select(he => he.ElementHistoryEntryView), revId);

            return dialogModel;
        }

        protected override void ShowView(ReviewHistoryDialogModel viewModelToShow)
        {
            // A null dialog is ignored. Otherwise the dialog is shown, and the close callback
            // evicts it from the factory whatever its result.
            if (viewModelToShow == null) return;
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, (result) => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true));
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel)
                && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
