/*
 * Creates a revision of a pattern through a RevisionInfoDialogModel dialog. The generic dialog
 * base runs the CreateRevision operation on the service named by ModelServiceId and afterwards
 * refreshes only the context view model. The dialog-level Execute writes a start line to the
 * output and completes it with a success or failure note, rethrowing any failure. The view-level
 * Execute catches every exception from base.Execute and shows a localized error box instead.
 * CanExecute adds a session flag to the base check.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System;


namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Create)]
    public class PatternCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        /// <summary>
        /// Service id that, together with OperationId, selects the server operation the base class
        /// invokes for this command.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService"; }
        }

        protected override string OperationId
        {
            get { return "CreateRevision"; }
        }

        /// <summary>
        /// Only the pattern the revision was created from is refreshed afterwards; no other view
        /// models are listed.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                // Any exception escaping base.Execute is caught below and turned into an error box
                // with a localized caption and message. The method then returns, so the command
                // does not throw to its caller.
                base.Execute(contextViewModel, contextView);
            }
            catch (Exception)
            {
                string errorCaption = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                string errorMessage = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                ViewModelService.ViewService.ShowErrorMessageBox(errorMessage, errorCaption, contextViewModel);
                return;
            }
        }

        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                // Writes a start line, then appends "Succeeded" or "Failed" to that same output
                // line; a failure is passed on to the caller.
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
                var result = base.Execute(contextViewModel, dialogModel, executeAsync);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                return result;
            }
            catch (Exception)
            {
                // The Failed note is appended before the rethrow, so the start line written above
                // is completed on the error path too.
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The base check runs first. The session info is cast directly to ObjectifSessionInfo,
            // which throws if it is another type. A false CreateRevisions flag disables the
            // command for the whole session even when the base check passes.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
