using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Defines create revision commands for a given internal block diagram.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(600)]
    public class InternalBlockDiagramCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        #region GenericExecuteWithDialogCmd

        /// <summary>
        /// Returns the model service ID.
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                // Creation goes through the core revision service; the ID string must match its
                // registration.
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
            }
        }

        /// <summary>
        /// Returns the model service operation ID.
        /// </summary>
        protected override string OperationId
        {
            get
            {
                // The operation name must match the revision service exactly; both create-revision
                // commands share it.
                return "CreateRevision";
            }
        }

        /// <summary>
        /// Returns the list of view models to refresh.
        /// </summary>
        /// <param name="contextViewModel">The related context view model.</param>
        /// <param name="inputViewModel">The input view model.</param>
        /// <returns>The list of view models to refresh.</returns>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            // Only the context diagram is refreshed after creating the revision.
            return new List<ViewModel>() { contextViewModel };
        }


        /// <summary>
        /// Specifies if the model service has to be invoked in a separate thread.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="inputViewModel">The input view model.</param>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            // The async choice is left to the base class.
            bool executeAsync = base.GetExecuteAsync(contextViewModel, inputViewModel);

            return executeAsync;
        }

        /// <summary>
        /// Executes command.
        /// </summary>
        /// <param name="contextViewModel">Related context view model</param>
        /// <param name="contextView">Related context view</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Exceptions from the dialog flow become a localized error box instead of escaping the
            // menu command.
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            catch (System.Exception)
            {
                string caption = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                // The message key is spelled "Connot", unlike the caption key, and must match the
                // resource as written.
                string message = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                ViewModelService.ViewService.ShowErrorMessageBox(message, caption, contextViewModel);
            }
        }

        /// <summary>
        /// Executes command with dialog model.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="dialogModel">The dialog model.</param>
        /// <param name="executeAsync">If set to 'true' the command will be executed asynchronously.</param>
        /// <returns>Command result.</returns>
        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                // The progress line is written first so the outcome can be appended to the same
                // output line.
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
                ViewModel result = base.Execute(contextViewModel, dialogModel, executeAsync);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                return result;
            }
            catch (System.Exception)
            {
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }

        /// <summary>
        /// Determines whether the specified context view model can execute.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>
        ///   <c>true</c> if this instance can execute the specified context view model; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Requires the session's revision permission as well as the base check; the cast
            // assumes an ObjectifSessionInfo.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        #endregion
    }
}
