/*
 * Navigates from a verifying test case entry to the definition of its source test case.
 * BrowserService and the QueryBrowserForGotoDefinition operation are exposed as ModelServiceId and
 * OperationId, and both Execute overloads pass them to GotoDefinitionService along with
 * SourceTestCaseId and the refresh list. The void overload takes its async choice from
 * GetExecuteAsync. The other overload takes the caller's executeAsync flag and returns the context
 * browser model that is queried.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    /// <summary>
    /// Shows the node that is marked as the definition of the node represented by the DiagramNodeView.
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class VerifyingTestCaseViewGotoDefinitionCommand : ExecuteCmd<VerifyingTestCaseViewModel>
    {
        /// <inheritdoc />
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        /// <inheritdoc />
        protected override string OperationId
        {
            get { return "QueryBrowserForGotoDefinition"; }
        }

        /// <inheritdoc />
        protected override IEnumerable<ViewModel> GetInputViewModels(VerifyingTestCaseViewModel contextViewModel)
        {
            // An iterator, so GetInputViewModel is not called until the sequence is enumerated.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.SourceTestCaseId);
        }

        /// <inheritdoc />
        protected override List<ViewModel> GetViewModelsToRefresh(VerifyingTestCaseViewModel contextViewModel)
        {
            // Only the context view model is refreshed after the operation.
            return new List<ViewModel>() { contextViewModel };
        }

        /// <inheritdoc />
        protected override bool GetExecuteAsync(VerifyingTestCaseViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc />
        public override void Execute(VerifyingTestCaseViewModel contextViewModel, object contextView)
        {
            // Shows the definition directly, without returning a view model.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.SourceTestCaseId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        /// <inheritdoc />
        public override ViewModel Execute(VerifyingTestCaseViewModel contextViewModel, bool executeAsync)
        {
            // Returns the browser model from QueryContextBrowser instead of navigating.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.SourceTestCaseId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
