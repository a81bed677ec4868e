/*
 * Opens the definition of a port by asking the browser service for the semantic element to go to.
 * Both Execute overloads hand the work to GotoDefinitionService with the same service and
 * operation ids, DevianceContextEntityId, and the list of view models to refresh. The first
 * overload acts on the view; the second returns the queried browser view model.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// The go to definition command to open the model document of a Port.
	/// </summary>
	[CommandPosition(300)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")]
	[CommandRequiredAccessRight(AccessKind.List)]
	[IsSessionContextIndependent]
	public class PortCommandsGotoDefinitionCommand : GenericExecuteCmd
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
		protected override string OperationId => "QueryBrowserForGotoSemanticElement";

		/// <summary>
		/// Only the context view model itself is refreshed after the go-to.
		/// </summary>
		protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
		{
			return new List<ViewModel> { contextViewModel };
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
				GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
		}

		/// <summary>
		/// Iterator that yields a single input view model built from DevianceContextEntityId;
		/// nothing is built until the sequence is enumerated.
		/// </summary>
		protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
		{
			yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
		}

		public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
		{
			return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId,
				GetViewModelsToRefresh(contextViewModel), executeAsync);
		}
	}
}
