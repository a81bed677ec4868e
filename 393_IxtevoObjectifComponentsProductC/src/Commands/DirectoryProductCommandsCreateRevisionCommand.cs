/*
 * Adds a create-revision command for directory products, offered only when the base check passes
 * and the session allows revisions. The base dialog flow collects a RevisionInfoDialogModel. The
 * overload that takes that model hands it to the base execution and writes a progress line to the
 * output provider that ends in success or failure. A failure escaping the outer Execute becomes a
 * localized error box, and only the context view model is listed for refresh afterwards.
 */
using System;
using System.Collections.Generic;

using LocalizationService = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService;

using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    /// <summary>
    /// Command for creating a revision of a directory.  
    /// </summary>
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class DirectoryProductCommandsCreateRevisionCommand : 
      GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {

        /// <summary>
        /// Constant service id. The file-product create-revision command returns the same string,
        /// so the two should change together.
        /// </summary>
        override protected string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
            }
        }

        /// <summary>
        /// Operation name paired with ModelServiceId above, also shared with the file-product
        /// command.
        /// </summary>
        override protected string OperationId
        {
            get
            {
                return "CreateRevision";
            }
        }

        /// <summary>
        /// Both conditions must hold, and &amp;&amp; skips the session lookup when the base check
        /// fails. The direct cast throws InvalidCastException if SessionInfo is not an
        /// ObjectifSessionInfo.
        /// </summary>
        override public bool CanExecute(ViewModel contextViewModel)
        {
            //Check needed privilege to create revision
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        /// <summary>
        /// Any exception from the base flow is caught and not rethrown, so the caller returns
        /// normally and the user sees a localized error box owned by the context view model
        /// instead.
        /// </summary>
        override public void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            catch (Exception)
            {
                string caption = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                string message = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                ViewModelService.ViewService.ShowErrorMessageBox(message, caption,contextViewModel);
            }
        }

        /// <summary>
        /// Second part of the execute command, after the dialog
        /// </summary>
        /// <param name="contextViewModel">The context view model</param>
        /// <param name="dialogModel">The dialog model</param>
        /// <returns>The created model </returns>
        override public ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                // The start message must be added first, because both outcome branches append to
                // whatever message is currently last in the output provider.
                OutputProvider.Instance.AddMessage(Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.BuildMessage("Revision_CreateRevision"));
                ViewModel resultViewModel = base.Execute(contextViewModel, dialogModel, executeAsync);
                OutputProvider.Instance.AddToLastMessage(Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                return resultViewModel;
            }
            catch (Exception)
            {
                OutputProvider.Instance.AddToLastMessage(Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.BuildMessage("OutputProvider_Failed"));
                // A bare throw rethrows the original exception with its stack trace after the
                // failure text is appended, so the outer Execute can still catch it.
                throw;
            }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            // Only the command's context view model is refreshed, and a new list is built on each
            // call.
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            // Defers unchanged to the base decision on asynchronous execution.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
    }
}
