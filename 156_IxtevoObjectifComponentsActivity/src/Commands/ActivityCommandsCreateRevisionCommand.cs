/*
 * Creates a revision of an activity by running the "CreateRevision" operation of the revision
 * service through the dialog-driven base command. CanExecute enables the command only when the
 * base checks pass, the session allows revisions, a context view model exists, and the current
 * entity id is not already a revision id. The view-level Execute turns any exception from the base
 * flow into a localized error box. The dialog-level Execute writes a progress entry to the output
 * provider, appends a succeeded or failed suffix to it, and rethrows any failure. After the
 * operation only the context view model is refreshed.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Implements CreateRevisionCommand for ActivityViewModel.
    /// </summary>
    [CommandPosition(1100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [IsSessionContextIndependent]
    public class ActivityCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        /// <inheritdoc/>
        protected override String ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService"; }
        }

        /// <inheritdoc/>
        protected override String OperationId
        {
            get { return "CreateRevision"; }
        }

        /// <inheritdoc/>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The terms are checked left to right and stop at the first false one. The cast throws
            // if SessionInfo is not an ObjectifSessionInfo. The last term disables the command
            // when DevianceContextEntityId is a RevisionEntityId, even for a user who holds Create
            // rights.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions && contextViewModel != null && !(DevianceContextEntityId is Ixtevo.RiaFramework.RiaViewData.RevisionEntityId); // revision cannot '[...] revise another revision'
        }

        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, Object contextView)
        {
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            catch (Exception)
            {
                // Any exception thrown by the base flow ends here. The user sees only the
                // localized caption and message, not the exception details.
                String headline = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                String message = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                ViewModelService.ViewService.ShowErrorMessageBox(message, headline, contextViewModel);
            }
        }

        /// <inheritdoc/>
        public override Ixtevo.RiaFramework.RiaViewModel.ViewModel Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                // The start entry is written first so that the success or failure suffix below is
                // appended to this same entry.
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));

                // If this throws, the failure is appended and the exception rethrown.
                var result = base.Execute(contextViewModel, dialogModel, executeAsync);

                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                return result;
            }
            catch (Exception)
            {
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                // The entry is marked as failed before the exception is rethrown unchanged, so
                // callers still see the failure.
                throw;
            }
        }

        /// <inheritdoc/>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            // Only the view model the command was invoked on is refreshed.
            return new List<ViewModel>() { contextViewModel };
        }

        /// <inheritdoc/>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
    }
}
