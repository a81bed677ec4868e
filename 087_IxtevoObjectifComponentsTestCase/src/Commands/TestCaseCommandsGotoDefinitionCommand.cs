/*
 * Navigates from a test case or test case revision to its definition. It does this by passing the
 * browser service's QueryBrowserForGotoSemanticElement operation to GotoDefinitionService. Both
 * Execute overloads send the same service id, operation id, deviance context and refresh list. The
 * view-level overload performs the navigation, while the other only queries the context browser
 * and returns its model. The command needs only read access and is marked as independent of the
 * session context.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands {
    [PopupCommand(1)]
    [CommandPosition(1100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class TestCaseCommandsGotoDefinitionCommand : GenericExecuteCmd {
        protected override string ModelServiceId { get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; } }
        protected override string OperationId { get { return "QueryBrowserForGotoSemanticElement"; } }
        /// <summary>
        /// Only the view model the command runs on is refreshed.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel) { return new List<ViewModel> { contextViewModel }; }
        protected override bool GetExecuteAsync(ViewModel contextViewModel) { return base.GetExecuteAsync(contextViewModel); }
        public override void Execute(ViewModel contextViewModel, object contextView) { GotoDefinitionService.GotoDefinition(contextViewModel, this.DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel)); }
        /// <summary>
        /// Yields exactly one input model, which GotoDefinitionService builds from the deviance
        /// context entity id.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel) { yield return GotoDefinitionService.GetInputViewModel(this.DevianceContextEntityId); }
        /// <summary>
        /// The async flag comes from the caller here, not from GetExecuteAsync as it does in the
        /// view-level Execute.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync) { return GotoDefinitionService.QueryContextBrowser(contextViewModel, this.DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync); }
    }
}
