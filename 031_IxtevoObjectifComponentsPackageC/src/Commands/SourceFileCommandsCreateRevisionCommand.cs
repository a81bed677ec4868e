/*
 * Creates a new revision of a SourceFile through a dialog backed by RevisionInfoDialogModel,
 * requiring write access. It is enabled only when the session's ObjectifSessionInfo allows
 * creating revisions. The dialog-based base class drives the flow. The dialog overload of Execute
 * wraps the base call in output-provider progress messages, appending success or failure to the
 * same entry, and rethrows on failure. The view-level Execute catches any exception escaping the
 * base flow and shows a localized error box instead, so the failure stops there rather than
 * propagating further.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using WorkspaceViewModels = Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
        /// <summary>
        /// Implementation of CreateRevision command for SourceFile.
        /// </summary>
        [CommandPosition(300)]
        [GenericeCommandForEntityType(typeof(SourceFile))]
        [CommandRequiredAccessRightAttribute(AccessKind.Write)]
        public class SourceFileCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
        {
            /// <summary>
            /// The server side ModelService to invoke CreateRevision on
            /// </summary>
            protected override string ModelServiceId
            {
                // Identifier of the revision model service on which the operation below is
                // invoked.
                get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService"; }
            }

            /// <summary>
            /// The operation to invoke on the server ModelService to create a new revision
            /// </summary>
            protected override string OperationId
            {
                // Operation name sent to RevisionService for creating the revision.
                get { return "CreateRevision"; }
            }

            /// <summary>
            /// Not needed. Just to avoid the default behavior of refreshing all views.
            /// </summary>
            /// <param name="contextViewModel"></param>
            /// <returns></returns>
            protected override System.Collections.Generic.List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
            {
                // Only the context view model is refreshed; a new one-element list is created per
                // call.
                return new System.Collections.Generic.List<ViewModel>() { contextViewModel };
            }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            // Passes the base decision through unchanged, including its use of the dialog model.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Any exception that escapes base.Execute is caught here and reported through a
            // message box, so callers of this overload never see it.
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            catch (Exception)
            {
                string caption = LocalizationService.Localize(
                    "CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                string message = LocalizationService.Localize(
                    "CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");

                // Only the localized caption and message are displayed; the caught exception's
                // details are discarded, and contextViewModel is passed as the box's context.
                ViewModelService.ViewService.ShowErrorMessageBox(message, caption, contextViewModel);
            }
        }

        public override ViewModel Execute(ViewModel contextViewModel,
            RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                // The message is added before the work starts so that the success or failure text
                // can be appended to this same entry through AddToLastMessage.
                OutputProvider.Instance.AddMessage(
                    LocalizationService.BuildMessage("Revision_CreateRevision"));

                var result = base.Execute(contextViewModel, dialogModel, executeAsync);

                OutputProvider.Instance.AddToLastMessage(
                    LocalizationService.BuildMessage("OutputProvider_Succeeded"));

                return result;
            }
            catch (Exception)
            {
                // Marks the pending output entry as failed; the bare throw then rethrows the
                // original exception with its stack trace intact.
                OutputProvider.Instance.AddToLastMessage(
                    LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The base check runs first and short-circuits; the cast throws InvalidCastException
            // if SessionInfo is not an ObjectifSessionInfo.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
