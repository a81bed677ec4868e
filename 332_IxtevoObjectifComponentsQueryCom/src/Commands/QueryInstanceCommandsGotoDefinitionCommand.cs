#region Using

using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// QueryInstanceCommandsGotoDefinitionCommand
    /// </summary>
    [CommandPosition(500), GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.QueryInstanceRevision")]
    [CommandRequiredAccessRight(AccessKind.List), IsSessionContextIndependent]
    public class QueryInstanceCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        #region EditViewCmd

        /// <summary>
        /// Gets the model service id.
        /// </summary>
        protected override string ModelServiceId
        {
            // Looked up by name, so it must match the service implementation exactly.
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        /// <summary>
        /// Gets the operation id.
        /// </summary>
        protected override string OperationId
        {
            // Must name an operation that this browser service provides.
            get { return "QueryBrowserForGotoSemanticElement"; }
        }

        /// <summary>
        /// Gets a list of ViewModels that have to be refreshed before executing the command
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <returns>List of View Models to be refreshed</returns>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // Only the context model is refreshed before navigation, so the jump uses current
            // data.
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Gets executeAsync
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <returns>True to execute asynchronously</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // The base class decides asynchronous execution.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <param name="contextView">The context View.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The whole navigation goes through GotoDefinitionService, using the same service,
            // operation and refresh list as the other overloads.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        /// <summary>
        /// Gets the input View Models.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <returns>The inputViewModels.</returns>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // A single input, built from DevianceContextEntityId, is passed to the operation.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        /// <summary>
        /// Executes the command with the ModelService qith the given operation Id.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <param name="executeAsync">Whether to load the elements asynchronous.</param>
        /// <returns>The view model result for further processing</returns>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // This overload returns the browser model instead of navigating, using the same
            // operation as Execute.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }

        #endregion
    }
}
