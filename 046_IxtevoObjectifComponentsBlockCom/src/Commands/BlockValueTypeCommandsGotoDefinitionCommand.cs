/*
 * Go-to-definition command for BlockValueType elements. Both Execute overloads hand the work to
 * GotoDefinitionService with the entity id in DevianceContextEntityId, the core browser service
 * id, the QueryBrowserForGotoSemanticElement operation and a refresh list holding only the context
 * view model. The void overload takes its asynchrony from GetExecuteAsync. The overload that
 * returns a ViewModel uses the caller's executeAsync flag and returns the browser query result.
 * GetInputViewModels yields the single input view model built from the same entity id.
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
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")]
	[CommandPosition(400)]
	[PopupCommand(PopupCommandCategory.Goto)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	public class BlockValueTypeCommandsGotoDefinitionCommand : GenericExecuteCmd
	{		
		/// <summary>
		/// Core browser service id; together with OperationId it names the model operation that
		/// GotoDefinitionService runs.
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
			// A new one-element list is built on each call, so only the context view model is
			// refreshed after the operation.
			return new List<ViewModel>()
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
			// The void overload takes its asynchrony from GetExecuteAsync, which defers entirely
			// to the base class.
			GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
		}

		protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
		{
			// The iterator yields exactly one view model, and the service is only called once the
			// sequence is enumerated.
			yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
		}

		public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
		{
			// Unlike the void overload, this one honours the caller's executeAsync argument and
			// returns what QueryContextBrowser produces.
			return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
		}
	}
}
