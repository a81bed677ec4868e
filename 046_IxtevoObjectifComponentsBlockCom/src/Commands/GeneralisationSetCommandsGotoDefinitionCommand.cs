/*
 * Go-to-definition command for GeneralisationSet elements. Both Execute overloads delegate to
 * GotoDefinitionService with DevianceContextEntityId, the core browser service id, the
 * QueryBrowserForGotoSemanticElement operation and a refresh list containing only the context view
 * model. The void overload takes its asynchrony from GetExecuteAsync. The overload that returns a
 * ViewModel takes executeAsync from the caller and returns the browser query result.
 * GetInputViewModels yields one input view model for the same entity id.
 */
#region Using Directives
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
#endregion


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet")]
	[CommandPosition(400)]
	[PopupCommand(PopupCommandCategory.Goto)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	public class GeneralisationSetCommandsGotoDefinitionCommand : GenericExecuteCmd
	{		
		/// <summary>
		/// Core browser service id; combined with OperationId it identifies the model operation run
		/// by GotoDefinitionService.
		/// </summary>
		protected override string ModelServiceId { get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; } }

		/// <summary>
		/// Gets operation id which executes when context menu is used.
		/// </summary>
		protected override string OperationId { get { return "QueryBrowserForGotoSemanticElement"; } }

		/// <summary>
		/// Get view models to refresh after the goto definition operation has executed.
		/// </summary>
		protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
		{
			// The refresh set is just the context view model, built anew on every call.
			return new List<ViewModel>
			{
				contextViewModel
			};
		}

		/// <summary>
		/// Indicates if goto definition operation is executed asynchronously or not.
		/// </summary>
		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// This overload's asynchrony comes from GetExecuteAsync, which only forwards to the
			// base class.
			GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
		}

		protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
		{
			// Yields exactly one input view model; being an iterator, it calls GetInputViewModel
			// only when enumerated.
			yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
		}

		public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
		{
			// This overload honours the executeAsync argument rather than GetExecuteAsync and
			// returns the view model produced by QueryContextBrowser.
			return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
		}
	}
}
