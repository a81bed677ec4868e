namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

    /// <summary>
    /// Implements the command 'Create Revision' for owning context 'Ixtevo.Objectif.Components.EntityComponent.Entities.IActor' and possibly derived contexts.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(500)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.IActor")]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class ActorCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        /// <summary>
        /// Get ModelServiceId.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";

        /// <summary>
        /// Get OperationId.
        /// </summary>
        protected override string OperationId => "CreateRevision";

        /// <summary>
        /// Gets the ViewModels which may potentially change as a result of executing this command.
        /// </summary>
        /// <param name="contextViewModel">The context view model for this command.</param>
        /// <returns>A list of ViewModels.</returns>
        /// <param name="inputViewModel">The input view model for this command.</param>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            // Only the context model is refreshed; other views showing the actor are not updated
            // here.
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Gets a value indicating whether or not this command should be executed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">The context view model for this command.</param>
        /// <returns>True if the command should be executed asynchronously.</returns>
        /// <param name="inputViewModel">The input view model for this command.</param>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Perform the command.
        /// </summary>
        /// <param name="contextViewModel">
        /// Data wrappers to use from the RiA Framework.
        /// </param>
        /// <param name="contextView">
        /// Data wrappers to use from the RiA Framework.
        /// </param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                // Any exception from the base flow becomes an error box here instead of being
                // passed on to the caller.
                base.Execute(contextViewModel, contextView);
            }
            catch (Exception)
            {
                string headerString = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                // The key is spelled "Connot", unlike the caption key; it has to match the
                // resource entry exactly.
                string messageString = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");

                ViewService.ShowErrorMessageBox(messageString, headerString, contextViewModel);
            }
        }

        /// <summary>
        /// Performs the command.
        /// </summary>
        /// <returns>Returns the returned ViewModel of the invocation.</returns>
        /// <param name="contextViewModel">The context view model for this command.</param>
        /// <param name="dialogModel">The dialog model for this command.</param>
        /// <param name="executeAsync">Flag to specify if the command should perform (semantic) graphical actions.</param>
        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                // The output line is started first so the result text can be appended to the same
                // line.
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));

                ViewModel result = base.Execute(contextViewModel, dialogModel, executeAsync);

                // Reached only when the base call returned without throwing.
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));

                return result;
            }
            catch (Exception)
            {
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }
        // no manual modifications beyond this point
    }
}
