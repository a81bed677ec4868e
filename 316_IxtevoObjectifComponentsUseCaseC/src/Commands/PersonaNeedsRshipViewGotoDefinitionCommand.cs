namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System.Collections.Generic;

    /// <summary>
    /// Provides a command to goto definition.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.List)]
    [CommandPosition(600)]
    public class PersonaNeedsRshipViewGotoDefinitionCommand :
        ExecuteCmd<PersonaNeedsRshipViewModel>
    {        
        /// <summary>
        /// Gets the model service Id
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        /// <summary>
        /// Gets the model service Operation Id.
        /// </summary>
        protected override string OperationId
        {
            get { return "QueryBrowserForGotoDefinition"; }
        }

        /// <summary>
        /// Gets the input view model.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(PersonaNeedsRshipViewModel contextViewModel)
        {
            // The definition query targets the linked requirement rather than the relationship
            // itself.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.RequirementId, null);
        }

        /// <summary>
        /// Gets the view models to refresh.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(PersonaNeedsRshipViewModel contextViewModel)
        {
            // Only the relationship view model is refreshed after the query.
            return new List<ViewModel>() { contextViewModel };
        }

        /// <summary>
        /// Gets the value of "Execute Async"
        /// </summary>
        protected override bool GetExecuteAsync(PersonaNeedsRshipViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context UI.</param>
        public override void Execute(PersonaNeedsRshipViewModel contextViewModel, object contextView)
        {
            // The UI path delegates to the shared goto-definition service with the requirement id
            // and the browser service operation declared above.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.RequirementId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="executeAsync">if set to <c>true</c> executes the operation asynchronously; otherwise synchronously</param>
        /// <returns>
        /// The returned root model.
        /// </returns>
        public override ViewModel Execute(PersonaNeedsRshipViewModel contextViewModel, bool executeAsync)
        {
            // The programmatic path queries the context browser and returns its root model instead
            // of navigating.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.RequirementId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
