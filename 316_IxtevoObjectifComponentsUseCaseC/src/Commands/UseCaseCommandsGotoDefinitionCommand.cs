/*
 * Jumps from a use case or use case revision to its definition by handing the work to
 * GotoDefinitionService, together with DevianceContextEntityId, the browser service id and the
 * QueryBrowserForGotoSemanticElement operation. Both Execute overloads and GetInputViewModels
 * route through that service instead of the base command logic. The refresh list and the async
 * flag they pass come from the overrides here.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Offered for both the entity type and its revision type, shown in popups, requires read
    /// access and is marked session-context independent.
    /// </summary>
    [CommandPosition(1300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUseCaseRevision")]
    [PopupCommand(1)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class UseCaseCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForGotoSemanticElement";

        /// <summary>
        /// Only the context view model is refreshed.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Delegates the whole goto flow. The async flag comes from GetExecuteAsync, which keeps
        /// the base value.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(contextViewModel,
                DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel),
                GetExecuteAsync(contextViewModel));
        }

        /// <summary>
        /// The iterator yields exactly one input view model, built from DevianceContextEntityId
        /// only when the sequence is enumerated.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        /// <summary>
        /// Unlike the other Execute, the caller supplies the async flag and the result of the
        /// browser query is returned.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId,
                OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
