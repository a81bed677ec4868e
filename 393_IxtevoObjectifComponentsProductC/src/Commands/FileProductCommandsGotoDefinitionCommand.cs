/*
 * Go-to-definition command for file product entities and their revisions, listed at position 1500
 * and requiring List access. Both Execute overloads delegate to GotoDefinitionService with the
 * core browser service's goto-semantic-element operation and DevianceContextEntityId, refreshing
 * only the context view model. The view-based overload always passes its own refresh list and the
 * inherited async choice. The other overload takes executeAsync from its caller and returns the
 * view model produced by QueryContextBrowser. GetInputViewModels yields exactly one input, built
 * by the service from DevianceContextEntityId.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
	using RiaFramework.RiaAccessScopes;
	using RiaFramework.RiaViewModel;
	using RiaFramework.RiaViewModel.Commands;
	using System.Collections.Generic;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductRevision")]
	[CommandPosition(1500)]
	[CommandRequiredAccessRight(AccessKind.List)]
	[IsSessionContextIndependent]
	public class FileProductCommandsGotoDefinitionCommand: GenericExecuteCmd
	{
	
		protected override string ModelServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
			}
		}

		protected override string OperationId
		{
			get
			{
				return "QueryBrowserForGotoSemanticElement";
			}
		}

		/// <summary>
		/// Only the context view model itself is refreshed after the operation.
		/// </summary>
		protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
		{
			return new List<ViewModel> { contextViewModel };
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			// Returns the inherited choice unchanged.
			return base.GetExecuteAsync(contextViewModel);
		}
		
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, this.ModelServiceId,
				this.OperationId, this.GetViewModelsToRefresh(contextViewModel), this.GetExecuteAsync(contextViewModel), null, true, false);
		}
		/// <summary>
		/// Lazy iterator: the input view model is built each time the sequence is enumerated.
		/// </summary>
		protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
		{
			yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId, null);
		}
		public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
		{
			return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync, null);
		}
	}
}
