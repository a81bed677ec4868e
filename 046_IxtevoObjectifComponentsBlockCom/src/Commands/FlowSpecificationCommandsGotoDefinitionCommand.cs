/*
 * Go-to-definition command for FlowSpecification elements. Each Execute overload delegates to
 * GotoDefinitionService, passing DevianceContextEntityId, the core browser service id, the
 * QueryBrowserForGotoSemanticElement operation and a refresh list holding only the context view
 * model. The void overload gets its asynchrony from GetExecuteAsync. The ViewModel-returning
 * overload uses the executeAsync argument and returns the query result. GetInputViewModels
 * supplies one input view model built from the same entity id.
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
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification")]
	[CommandPosition(400)]
	[PopupCommand(PopupCommandCategory.Goto)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	public class FlowSpecificationCommandsGotoDefinitionCommand : GenericExecuteCmd
	{		
		/// <summary>
		/// Service id of the core browser; paired with OperationId it selects what
		/// GotoDefinitionService invokes on the model side.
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
			// Only the context view model is listed for refresh; each call returns a fresh list.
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
			// The asynchrony for this overload comes from GetExecuteAsync, which adds nothing to
			// the base behaviour.
			GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
		}

		protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
		{
			// A lazy iterator yielding exactly one element; GetInputViewModel runs only on
			// enumeration.
			yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
		}

		public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
		{
			// This overload uses the caller's executeAsync instead of GetExecuteAsync and returns
			// the view model from QueryContextBrowser.
			return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
		}
	}
}
