using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// Specification command to create a revision.
    /// </summary>
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SpecificationCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        /// <summary>
        /// Gets the id of the model service.
        /// </summary>
        protected override string ModelServiceId
        {
            // Must match the service id the framework resolves; a mismatch fails only at execution
            // time.
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
            }
        }

        /// <summary>
        /// Gets the name of the method of the model service that should be executed.
        /// </summary>
        protected override string OperationId
        {
            get
            {
                // Method name on the revision service, looked up by string, so renaming the
                // service method breaks this silently.
                return "CreateRevision";
            }
        }

        /// <summary>
        /// Gets the list of view models that should be refreshed after the execution.
        /// </summary>
        /// <param name="contextViewModel">
        /// The context view model.
        /// </param>
        /// <param name="inputViewModel">
        /// The input view model.
        /// </param>
        /// <returns>
        /// The list of view models.
        /// </returns>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            // Only the context view model is refreshed so it shows the new revision.
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Gets a value indicating whether execute should be performed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">
        /// The context view model.
        /// </param>
        /// <param name="inputViewModel">
        /// The input view model.
        /// </param>
        /// <returns>
        /// <c>true</c> if asynchronous otherwise <c>false</c>.
        /// </returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes this command for the specified model.
        /// </summary>
        /// <param name="contextViewModel">
        /// model context
        /// </param>
        /// <param name="dialogModel">
        /// Context model for the command dialog.
        /// </param>
        /// <param name="executeAsync">
        /// If true the model service is executed asynchronously.
        /// </param>
        /// <returns>
        /// The result model of the executed model service.
        /// </returns>
        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                // The start message is added before the call so that the success or failure text
                // can be appended to it as the same output line.
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
                // Runs the RevisionService "CreateRevision" operation named by ModelServiceId and
                // OperationId, with the dialog model as input.
                var result = base.Execute(contextViewModel, dialogModel, executeAsync);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));

                return result;
            }
            catch (Exception)
            {
                // Any exception is swallowed after marking the output line as failed, so callers
                // get null instead of an exception.
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
            }

            // Reached only on failure; a null result means no revision was created.
            return null;
        }

        /// <summary>
        /// Determines whether the command can be executed at all.
        /// </summary>
        /// <param name="contextViewModel">
        /// The model used to determine whether execution is possible.
        /// </param>
        /// <returns>
        /// True if the model-specific CanExecute is ok and the user has the right to create revisions.
        /// </returns>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The cast assumes the session info is always an ObjectifSessionInfo; any other type
            // throws InvalidCastException.
            return base.CanExecute(contextViewModel)
                && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
