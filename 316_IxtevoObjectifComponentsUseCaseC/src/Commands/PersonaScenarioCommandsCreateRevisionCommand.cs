/*
 * Lets a user with write access create a revision of a persona scenario through a revision info
 * dialog. The base class calls the "CreateRevision" operation of the core revision service and
 * refreshes the context view model. Two Execute overloads add handling around it. The view-level
 * one catches any exception and shows a localised error box instead of letting it escape. The
 * three-argument one logs a start line to the output provider and completes that line with a
 * succeeded or failed note.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Create/Propose a revison of an element
    /// </summary>
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PersonaScenarioCommandsCreateRevisionCommand
        : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        /// <summary>
        /// Identifier of the model service (<see cref="IModelServiceInquirer.QueryModelService"/>).
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";

        /// <summary>
        /// Identifier of the model service's query operation.
        /// </summary>
        protected override string OperationId => "CreateRevision";

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            // Only the context view model is refreshed after the service call. A new
            // single-element list is built on each call.
            return new List<ViewModel>
            {
                contextViewModel
            };
        }

        /// <summary>
        /// Decides whether the command shall be executed asynchronously 
        /// (<see cref="ContextExecutionInfo"/>) or synchronously (default). 
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        #region Execute

        /// <summary>
        /// Hold the model service call (<see cref="ExecuteInternal"/>) within a 
        /// <see cref="ExceptionHandler"/> construct.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                // Every exception from the base run is swallowed here. It is reported to the user
                // as an error box with a localised caption and message, so the caller never sees
                // it.
                base.Execute(contextViewModel, contextView);
            }
            catch (Exception)
            {
                var capMessage = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                var errorMessage = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                // The context view model is passed along with the message and caption when the
                // error box is shown.
                ViewModelService.ViewService.ShowErrorMessageBox(errorMessage, capMessage, contextViewModel);
            }
        }

        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                // The start message is written before the base call, so both outcomes have a line
                // to complete. AddToLastMessage appends "succeeded" or "failed" to that same line.
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
                var result = base.Execute(contextViewModel, dialogModel, executeAsync);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                return result;
            }
            catch (Exception)
            {
                // The started line is marked as failed, then the original exception is rethrown
                // unchanged so outer handlers still receive it.
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }

        #endregion
    }
}
