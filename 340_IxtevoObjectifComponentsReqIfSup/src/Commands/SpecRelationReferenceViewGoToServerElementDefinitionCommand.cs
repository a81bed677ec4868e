namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// GotoDefinition command
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.List)]
    [CommandPosition(1000)]
    public class SpecRelationReferenceViewGoToServerElementDefinitionCommand : ExecuteCmd<SpecRelationReferenceViewModel>
    {
        /// <summary>
        /// Gets the model service id
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        
        /// <summary>
        /// Gets opertion id
        /// </summary>
        protected override string OperationId => "QueryBrowserForGotoDefinition";

        /// <summary>
        /// Return a list of all <see cref="ViewModel"/> instances that need be refreshed after execution the command.
        /// </summary>
        /// <param name="contextViewModel">The view model to use for the command invocation.</param>
        /// <returns>List of view models to refresh.</returns>
        protected override List<ViewModel> GetViewModelsToRefresh(SpecRelationReferenceViewModel contextViewModel)
        {
            // Only the reference view itself is refreshed after navigation, not its parent or any
            // other open view.
            return new List<ViewModel>() { contextViewModel };
        }

        /// <inheritdoc />
        protected override bool GetExecuteAsync(SpecRelationReferenceViewModel contextViewModel)
        {
            // Kept as an explicit override so the async choice can be changed for this command
            // alone; for now it defers to the base.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Execute - Uses <see cref="GotoDefinitionService"/> to execute the command
        /// </summary>
        /// <param name="contextViewModel">View Model to process by command</param>
        /// <param name="contextView">View on data to handle the command execution</param>
        public override void Execute(SpecRelationReferenceViewModel contextViewModel, object contextView)
        {
            // Navigates to the element named by ServerElementId; the client-side twin of this
            // command differs only in passing ClientElementId.
            GotoDefinitionService.GotoDefinition(
                    contextViewModel, 
                    contextViewModel.ServerElementId, 
                    ModelServiceId, 
                    OperationId, 
                    GetViewModelsToRefresh(contextViewModel), 
                    GetExecuteAsync(contextViewModel),
                    null,
                    true,
                    false);
        }
    }
}
