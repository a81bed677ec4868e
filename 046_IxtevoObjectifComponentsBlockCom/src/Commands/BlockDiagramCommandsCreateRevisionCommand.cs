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
    /// Defines create revision commands for a given block diagram.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(600)]
    public class BlockDiagramCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        #region GenericExecuteWithDialogCmd

        /// <summary>
        /// Returns the model service ID.
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                // Revision creation is delegated to the core revision service; the ID must match
                // its registration exactly.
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
            // Only the context diagram is refreshed after the revision is created.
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
            // Any exception from the dialog-driven flow is turned into a localized error box, so a
            // failure never propagates out of the menu command.
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            catch (System.Exception)
            {
                string caption = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                // The message key is spelled "Connot", unlike the caption key; it must match the
                // resource key as written.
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
                // The progress line is written before the service call so that success or failure
                // can be appended to the same output line.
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
            // The command is offered only when the session allows revisions, in addition to the
            // base access check; the cast assumes the session info is an ObjectifSessionInfo.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
        #endregion
    }
}
