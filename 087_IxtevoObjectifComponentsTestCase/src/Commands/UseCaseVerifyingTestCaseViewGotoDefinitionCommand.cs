/*
 * Jumps to the definition of the source test case from a use case's verifying test case view. It
 * needs no access right and does not depend on the session context. Both Execute overloads pass
 * SourceTestCaseId, the BrowserService operation name and a refresh list holding only the context
 * view model. The view-based overload runs GotoDefinition, while the other returns a ViewModel
 * from QueryContextBrowser.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(800)]
	[CommandRequiredAccessRight(AccessKind.None)]
	[IsSessionContextIndependent]
	public class UseCaseVerifyingTestCaseViewGotoDefinitionCommand : ExecuteCmd<UseCaseVerifyingTestCaseViewModel>
	{
        /// <summary>
        /// Names the browser service that handles the goto-definition query. Both Execute overloads
        /// pass it on.
        /// </summary>
        protected override string ModelServiceId { get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; } }

        protected override string OperationId { get { return "QueryBrowserForGotoDefinition"; } }

        protected override List<ViewModel> GetViewModelsToRefresh(UseCaseVerifyingTestCaseViewModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(UseCaseVerifyingTestCaseViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(UseCaseVerifyingTestCaseViewModel contextViewModel, object contextView)
        {
            // Asynchrony is taken from GetExecuteAsync, which defers to the base class.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.SourceTestCaseId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        /// <summary>
        /// Here the caller chooses executeAsync, and the queried browser view model is returned
        /// rather than navigated to.
        /// </summary>
        public override ViewModel Execute(UseCaseVerifyingTestCaseViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.SourceTestCaseId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
