namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;    
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Defines jump to definition commands for a given internal block diagram.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(400)]
    [PopupCommand(1)]
    [IsSessionContextIndependent]
    public class InternalBlockDiagramCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        #region GenericExecuteCmd

        /// <summary>
        /// Returns the model service ID.
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                // Same browser service and operation as the block diagram goto-definition command;
                // the two must change together.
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
                // The operation name must match the browser service operation exactly.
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
            // Only the context diagram is refreshed after the jump.
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Specifies if the model service has to be invoked in a separate thread.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns><c>true</c> if service is invoked in a separate 'thread', <c>false</c> otherwise.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // The base class decides whether the query runs on a separate thread.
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
            // Serves both the internal block diagram and its revision type; the context ID is
            // passed through unchanged.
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
            // Exactly one input view model, derived from the context entity ID.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        /// <summary>
        /// Executes the command without notifications.
        /// </summary>
        /// <param name="contextViewModel">The conetxt view model.</param>
        /// <returns>The browserViewModel or null.</returns>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        { 
            // Returns the browser view model (or null) instead of navigating, without the
            // notifications of the other Execute.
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
