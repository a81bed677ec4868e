namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;    
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Defines jump to definition commands for a given block diagram.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(400)]
    [PopupCommand(1)]
    [IsSessionContextIndependent]

    public class BlockDiagramCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        #region GenericExecuteCmd
        /// <summary>
        /// Returns the model service ID.
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                // The service and operation IDs are plain strings resolved at run time, so a typo
                // here fails only when the command executes, not at compile time.
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }

        /// <summary>
        /// Returns the model service operation ID.
        /// </summary>
        protected override string OperationId
        {
            get
            {
                // This operation name must match the browser service operation exactly; both
                // goto-definition commands share it.
                return "QueryBrowserForGotoSemanticElement";
            }
        }

        /// <summary>
        /// Returns the list of view models to refresh.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>The list of view models to refresh.</returns>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // Only the diagram the command was invoked on is refreshed after the jump; other open
            // views keep their current state.
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Specifies if the model service has to be invoked in a separate thread.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns><c>true</c> if service is invoked in a separate thread, <c>false</c> otherwise.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // No override of the base decision is made; the local only keeps the value visible for
            // stepping through.
            bool executeAsync = base.GetExecuteAsync(contextViewModel);
            return executeAsync;
        }

        /// <summary>
        /// Executes command.
        /// </summary>
        /// <param name="contextViewModel">Related context view model</param>
        /// <param name="contextView">Related context view</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Both the block diagram and its revision type route here, so DevianceContextEntityId
            // may be a revision ID; the service receives it unchanged.
            GotoDefinitionService.GotoDefinition(
                    contextViewModel,
                   DevianceContextEntityId,
                    ModelServiceId,
                    OperationId,
                    GetViewModelsToRefresh(contextViewModel),
                    GetExecuteAsync(contextViewModel));
        }

        /// <summary>
        /// Returns the input view models.
        /// </summary>
        /// <param name="contextViewModel">The related context view model.</param>
        /// <returns>The input view models.</returns>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // Exactly one input view model is produced, built from the context entity ID rather
            // than from the view model passed in.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        /// <summary>
        /// Executes the command without notifications.
        /// </summary>
        /// <param name="contextViewModel">The conetxt view model.</param>
        /// <returns>The browserViewModel or null.</returns>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        { 
            // This overload returns the queried browser view model (or null) instead of
            // navigating, so callers can inspect the result without the notifications of the other
            // Execute.
            return GotoDefinitionService.QueryContextBrowser(
                    contextViewModel,
                    DevianceContextEntityId,
                    ModelServiceId,
                    OperationId,
                    GetViewModelsToRefresh(contextViewModel),
                    executeAsync);
        }
        #endregion    
    }
}
