/*
 * Go-to-definition for functional scope entities. Execute does not take the base execute path; it
 * hands GotoDefinitionService the browser service's goto operation, the context entity id, the
 * view models to refresh and the async flag.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(300)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FunctionalScope")]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class FunctionalScopeCommandsGoToDefinitionCommand : GenericExecuteCmd
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
		protected override string OperationId => "QueryBrowserForGotoSemanticElement";

		protected override List<RiaFramework.RiaViewModel.ViewModel> GetViewModelsToRefresh(RiaFramework.RiaViewModel.ViewModel contextViewModel)
		{
			// Only the view model the command was invoked on is refreshed after navigation.
			return new List<RiaFramework.RiaViewModel.ViewModel>(){ contextViewModel };
		}

		protected override bool GetExecuteAsync(RiaFramework.RiaViewModel.ViewModel contextViewModel)
		{
			// Keeps the base decision on whether the operation runs asynchronously; Execute reads
			// it once per call.
			return base.GetExecuteAsync(contextViewModel);
		}
		
		public override void Execute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
				GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
		}
	}
}
