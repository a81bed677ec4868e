/*
 * Provides a list-access go-to-definition command for ElementGroup and ElementGroupRevision. It
 * routes every call through GotoDefinitionService, passing the browser service id and the
 * operation id declared here. The void Execute hands off to GotoDefinition, while the overload
 * taking executeAsync returns the view model from QueryContextBrowser. Both refresh only the
 * context view model, and GetInputViewModels yields the single input view model that the service
 * builds from DevianceContextEntityId.
 */
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands {
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// GoTo Definition command for an ElementGroup
    /// </summary>
    [CommandPosition(1300)]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ElementGroupRevision")]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRightAttribute(AccessKind.List)]
    public class ElementGroupCommandsGotoDefinitionCommand : GenericExecuteCmd {
        /// <inheritdoc cref="GenericExecuteCmd.ModelServiceId"/>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <inheritdoc cref="GenericExecuteCmd.OperationId"/>
        protected override string OperationId => "QueryBrowserForGotoSemanticElement";

        /// <inheritdoc cref="GenericExecuteCmd.GetViewModelsToRefresh"/>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel) {
            // Only the calling view model is refreshed after the operation, and a new list is
            // built on each call.
            return new List<ViewModel> {
                contextViewModel
            };
        }

        /// <inheritdoc />
        protected override bool GetExecuteAsync(ViewModel contextViewModel) {
            // Returns the base class value unchanged, so the async mode is whatever
            // GenericExecuteCmd decides for this view model.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView) {
            // The last two arguments are null and true. Unlike the overload below, the async flag
            // here comes from GetExecuteAsync rather than from the caller.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null, true);
        }

        /// <inheritdoc />
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel) {
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        /// <inheritdoc />
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync) {
            // The caller's executeAsync is passed straight through, and the browser result is
            // returned instead of being shown here.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
