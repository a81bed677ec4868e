/*
 * Navigates from a resource pool member, or one of its revisions, to its definition in a browser.
 * It runs the browser service operation QueryBrowserForGotoSemanticElement. The two Execute
 * overloads hand the entity id, service and operation ids, refresh list and async flag to
 * GotoDefinitionService. GetInputViewModels supplies the single input view model built from the
 * same entity id.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
	[CommandRequiredAccessRight((AccessKind)2)]
	[CommandPosition(100)] 
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePoolUser")]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourcePoolUserRevision")]
	[IsSessionContextIndependent]
	public class ResourcePoolUserCommandsGotoDefinitionCommand : GenericExecuteCmd
	{
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
		}

		protected override string OperationId
		{
			get { return "QueryBrowserForGotoSemanticElement"; }
		}

		/// <summary>
		/// Only the view model the command was invoked on is refreshed.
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
		/// Bypasses the base execute flow and lets GotoDefinitionService do the navigation, passing
		/// the refresh list and async setting computed by the overrides.
		/// </summary>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null, true);
		}

		protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
		{
			// Yields exactly one input view model, built from DevianceContextEntityId.
			yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId, null);
		}

		/// <summary>
		/// Returns the context browser view model found by GotoDefinitionService, using the
		/// caller's executeAsync flag rather than GetExecuteAsync.
		/// </summary>
		public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
		{
			return GotoDefinitionService
				.QueryContextBrowser(contextViewModel, DevianceContextEntityId, 
				ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
		}
	}
}
