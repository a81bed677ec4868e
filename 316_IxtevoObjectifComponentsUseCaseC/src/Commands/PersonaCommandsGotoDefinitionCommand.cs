namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using System.Linq;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

    /// <summary>
    /// Implements the command 'Goto Definition' for owning context 'Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona' and possibly derived contexts.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(400)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaRevision")]
    [Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes.PopupCommandAttribute(priority: 1)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.IsSessionContextIndependentAttribute()]
    public class PersonaCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        /// <summary>
        /// Get ModelServiceId.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <summary>
        /// Get OperationId.
        /// </summary>
        protected override string OperationId => "QueryBrowserForGotoSemanticElement";

        /// <summary>
        /// Gets the ViewModels which may potentially change as a result of executing this command.
        /// </summary>
        /// <param name="contextViewModel">The context view model for this command.</param>
        /// <returns>A list of ViewModels.</returns>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // Only the context view model is refreshed after the jump; other open views are left
            // as they are.
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Gets a value indicating whether or not this command should be executed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">The context view model for this command.</param>
        /// <returns>True if the command should be executed asynchronously.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // Kept as an override so that the async choice can be changed for this command alone.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Perform the command.
        /// </summary>
        /// <param name="contextViewModel">
        /// Dialog model to use from the RiA Framework.
        /// </param>
        /// <param name="contextView">
        /// Dialog to use from the RiA Framework.
        /// </param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // This is the interactive path: the browser service operation named by ModelServiceId
            // and OperationId is invoked for the element under the context, and the async flag
            // comes from GetExecuteAsync.
            GotoDefinitionService.GotoDefinition(contextViewModel: contextViewModel,
                                                contextEntityId: this.DevianceContextEntityId,
                                                modelService: ModelServiceId,
                                                operation: OperationId,
                                                viewModelsToRefresh: GetViewModelsToRefresh(contextViewModel),
                                                executeAsync: GetExecuteAsync(contextViewModel));
        }

        /// <inheritdoc/>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // The input model is built from the entity id alone, so the same input results whether
            // the context is a Persona or a PersonaRevision.
            yield return GotoDefinitionService.GetInputViewModel(contextEntityId: this.DevianceContextEntityId);
        }

        /// <summary>
        /// Performs the command.
        /// </summary>
        /// <returns>Returns the returned ViewModel of the invocation.</returns>
        /// <param name="contextViewModel">The context view model for this command.</param>
        /// <param name="executeAsync">Flag to specify if the command should perform (semantic) graphical actions.</param>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // Same service and operation as the interactive path, but the caller chooses
            // executeAsync here and the resulting browser view model is returned.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel: contextViewModel,
                                                          contextEntityId: this.DevianceContextEntityId,
                                                          modelService: ModelServiceId,
                                                          operation: OperationId,
                                                          viewModelsToRefresh: GetViewModelsToRefresh(contextViewModel),
                                                          executeAsync: executeAsync);
        }
        // no manual modifications beyond this point
    }
}
