/*
 * Creates a revision of a use case diagram through a dialog command that calls the CreateRevision
 * operation of the revision service named by ModelServiceId. The overload that takes the dialog
 * model writes a start message to the output provider, runs the base operation, then appends
 * success or failure text to that same message and rethrows on failure. The outer Execute wraps
 * the base dialog flow and turns any exception into a localized error message box instead of
 * propagating it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Places the command at position 400, binds it to the UseCaseDiagram wrapper type and requires
    /// read access.
    /// </summary>
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class UseCaseDiagramCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        /// <summary>
        /// Only the context view model is refreshed after the operation.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel,
            RevisionInfoDialogModel inputViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Keeps the base decision on asynchronous execution.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService"; }
        }

        protected override string OperationId
        {
            get { return "CreateRevision"; }
        }

       /// <summary>
       /// Any exception from the base flow is caught and shown as a localized error box owned by
       /// the context view model.
       /// </summary>
       public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            catch (Exception)
            {
                string errorCaption = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                string errorMessage = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                ViewModelService.ViewService.ShowErrorMessageBox(errorMessage, errorCaption, contextViewModel);
            }
        }

        /// <summary>
        /// The start message and its outcome are written as one output entry, because the suffix is
        /// appended to the last message.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel,
            bool executeAsync)
        {
            try
            {
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
                var result = base.Execute(contextViewModel, dialogModel, executeAsync);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                return result;
            }
            catch (Exception)
            {
                // Marks the entry as failed, then rethrows the original exception unchanged.
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }
    }
}
