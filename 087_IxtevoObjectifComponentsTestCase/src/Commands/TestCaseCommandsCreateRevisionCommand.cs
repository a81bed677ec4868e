/*
 * Creates a revision of a test case by running the revision service's CreateRevision operation
 * with the input from a revision-info dialog. The dialog-level Execute writes a progress line to
 * the shared output and then appends a success or failure marker to that same line. The view-level
 * Execute catches any exception that escapes the base run and shows a localized error box instead.
 * The command is offered only when the session info allows creating revisions.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands {
    [CommandPosition(1500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class TestCaseCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel> {
        protected override string ModelServiceId { get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService"; } }
        protected override string OperationId { get { return "CreateRevision"; } }
        public override void Execute(ViewModel contextViewModel, object contextView) {
            // Any exception from the base run stops here and is shown to the user as an error
            // message box, so it does not reach the caller.
            try { base.Execute(contextViewModel, contextView); } catch (Exception) {
                string caption = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                string message = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                ViewModelService.ViewService.ShowErrorMessageBox(message, caption, contextViewModel);
            }
        }
        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync) {
            try {
                // The message is added before the run so that both AddToLastMessage calls below
                // append their outcome to this line.
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
                var executedViewModel = base.Execute(contextViewModel, dialogModel, executeAsync);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                return executedViewModel;
            } catch (Exception) {
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                // The output line is marked as failed first, and then the exception is rethrown
                // unchanged so the caller still sees it.
                throw;
            }
        }
        /// <summary>
        /// Only the test case the command was run on is refreshed after the revision is created.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel) { return new List<ViewModel> { contextViewModel }; }
        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel) { return base.GetExecuteAsync(contextViewModel, inputViewModel); }
        /// <summary>
        /// The session info is cast to ObjectifSessionInfo, and the command is available only when
        /// its CreateRevisions flag is set.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel) { return base.CanExecute(contextViewModel) && ((Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions; }
    }
}
