/*
 * Navigates from a test-case/requirement relationship to the linked requirement's definition
 * through GotoDefinitionService, using the browser service and its QueryBrowserForGotoDefinition
 * operation. Both Execute overloads pass the relationship's RequirementId and list only the
 * relationship view model itself for refresh.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(400)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class TestCaseVerifyReqRshpViewGotoDefinitionCommand : ExecuteCmd<TestCaseVerifyReqRshpViewModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

		protected override string OperationId => "QueryBrowserForGotoDefinition";

		protected override List<ViewModel> GetViewModelsToRefresh(TestCaseVerifyReqRshpViewModel contextViewModel)
		{
			return new List<ViewModel> { (ViewModel)(object)contextViewModel };
		}

		protected override bool GetExecuteAsync(TestCaseVerifyReqRshpViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		protected override IEnumerable<ViewModel> GetInputViewModels(TestCaseVerifyReqRshpViewModel contextViewModel)
		{
			// Yields a single input view model, built from the requirement id alone.
			yield return GotoDefinitionService.GetInputViewModel(contextViewModel.RequirementId, null);
		}

		public override void Execute(TestCaseVerifyReqRshpViewModel contextViewModel, object contextView)
		{
			// Runs the navigation with the async setting taken from GetExecuteAsync.
			GotoDefinitionService.GotoDefinition((ViewModel)(object)contextViewModel, contextViewModel.RequirementId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null);
		}

		public override ViewModel Execute(TestCaseVerifyReqRshpViewModel contextViewModel, bool executeAsync)
		{
			// Returns the context browser model, and the caller decides whether the query runs
			// asynchronously.
			return GotoDefinitionService.QueryContextBrowser((ViewModel)(object)contextViewModel, contextViewModel.RequirementId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
		}
	}
}
