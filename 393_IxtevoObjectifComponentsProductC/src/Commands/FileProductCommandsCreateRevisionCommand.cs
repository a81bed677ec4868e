/*
 * Adds a create-revision command for file products, gated on the base check and the session's
 * revision right. The base flow gathers a RevisionInfoDialogModel. The overload taking that model
 * runs the base execution between a start message and a success or failure suffix in the output
 * provider. Errors reaching the outer Execute are shown as a localized error box, and the context
 * view model is the only one refreshed.
 */
using System;
using System.Collections.Generic;

using LocalizationService = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService;

using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaServiceInterface;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    /// <summary>
    /// Command for creating a revision of a file.  
    /// </summary>
    [CommandPosition(500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    
    public class FileProductCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        /// <summary>
        /// Service id string identical to the directory-product create-revision command's, so keep
        /// both in step.
        /// </summary>
        override protected string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
            }
        }

        /// <summary>
        /// Operation name used together with ModelServiceId, matching the directory-product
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
        /// The &amp;&amp; short-circuits, so the session is read only when the base allows
        /// execution. A SessionInfo of another type makes the cast throw.
        /// </summary>
        override public bool CanExecute(ViewModel contextViewModel)
        {
            //Check needed privilege to create revision
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        /// <summary>
        /// Exceptions are swallowed here after the error box is shown, so nothing propagates to
        /// whoever invoked the command.
        /// </summary>
        override public void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            catch (Exception)
            {
                // Caption and message come from two separate localization keys; the exception's
                // own text is not shown to the user.
                string caption = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                string message = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                ViewModelService.ViewService.ShowErrorMessageBox(message,caption,contextViewModel);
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
                // Ordering matters: AddToLastMessage in both branches extends this message, so it
                // must be written before the base call.
                OutputProvider.Instance.AddMessage(Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.BuildMessage("Revision_CreateRevision"));
                ViewModel resultViewModel = base.Execute(contextViewModel, dialogModel, executeAsync);
                OutputProvider.Instance.AddToLastMessage(Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                return resultViewModel;
            }
            catch (Exception)
            {
                OutputProvider.Instance.AddToLastMessage(Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.BuildMessage("OutputProvider_Failed"));
                // Rethrows with the original stack trace once 'failed' has been appended, letting
                // the outer Execute show its error box.
                throw;
            }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            // Returns a new one-element list holding just the context view model.
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            // Pass-through to the base asynchronous-execution choice.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
    }

}
