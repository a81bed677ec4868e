/*
 * Wires the navigate-to-definition command for patterns and pattern revisions to a browser query.
 * The two ids below name the service and operation, and both Execute overloads pass them to
 * GotoDefinitionService along with the context entity id and the refresh list. The void overload
 * takes its async flag from GetExecuteAsync, while the ViewModel overload takes it from the caller
 * and returns what QueryContextBrowser yields.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
	/// <summary>
	/// The command to open the "Navigate to definition" tool.
	/// </summary>
	[CommandPosition(400)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")] 
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevision")] 
	[CommandRequiredAccessRight(AccessKind.Read)]	
	[IsSessionContextIndependent]
	public class PatternCommandsGotoDefinitionCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.GenericExecuteCmd
	{
		/// <summary>
		/// Service id passed with OperationId to GotoDefinitionService in both Execute overloads.
		/// </summary>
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
		/// Only the context view model is listed, so it is the sole view model handed over for
		/// refreshing.
		/// </summary>
		protected override List<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetViewModelsToRefresh(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
		{
			return new List<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel>{contextViewModel};
		}
		
		/// <summary>
		/// Gets the initial value of executeAsync parameter value.
		/// </summary>
		protected override bool GetExecuteAsync(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
		{
			// Base default unchanged; this is the async flag the void Execute overload passes on.
			return base.GetExecuteAsync(contextViewModel);
		}
		
		/// <summary>
		/// Executes the "Navigate to definition" tool.
		/// </summary>
		public override void Execute(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
		}
		
		protected override global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetInputViewModels(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
		{
			// Yields exactly one input view model, resolved from the context entity id rather than
			// from the passed view model.
			yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
		}
		
		/// <summary>
		/// Queries the goto definitions in the symbol search dialog.
		/// </summary>
		/// <returns>Gets the symbol search dialog</returns>
		public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
		{
			return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
		}
	}
}
