/*
 * Sends a state machine or state machine revision to the browser's go-to-semantic-element
 * operation, independent of the session context. Both Execute overloads and the input view models
 * are keyed on DevianceContextEntityId instead of the context view model's entity. Each refresh
 * list holds just the context view model. The view-bound overload returns nothing, while the async
 * overload returns the view model produced by the context browser query.
 */
#region Using Directives

using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

#endregion

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>
	/// Goes to definition of the state machine
	/// </summary>
	[CommandPosition(400)]
	[GenericeCommandForEntityType(typeof(IStateMachine))]
	[GenericeCommandForEntityType(typeof(IStateMachineRevision))]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	public class StateMachineCommandsGotoDefinitionCommand : GenericExecuteCmd
	{
		#region Properties

		/// <inheritdoc />
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
		}

		/// <inheritdoc />
		protected override string OperationId
		{
			get { return "QueryBrowserForGotoSemanticElement"; }
		}

		#endregion

		#region Methods

		/// <inheritdoc />
		protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
		{
			return new List<ViewModel> {contextViewModel};
		}

		/// <inheritdoc />
		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <inheritdoc />
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// The async flag comes from GetExecuteAsync, which keeps the base behaviour.
			GotoDefinitionService.GotoDefinition(
				contextViewModel,
				DevianceContextEntityId,
				ModelServiceId,
				OperationId,
				GetViewModelsToRefresh(contextViewModel),
				GetExecuteAsync(contextViewModel));
		}

		/// <inheritdoc />
		protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
		{
			// As an iterator, this yields a single input view model and builds it only when the
			// sequence is enumerated.
			yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
		}

		/// <inheritdoc />
		public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
		{
			return GotoDefinitionService.QueryContextBrowser(
				contextViewModel,
				DevianceContextEntityId,
				ModelServiceId,
				OperationId,
				GetViewModelsToRefresh(contextViewModel),
				executeAsync);
		}

		#endregion
	}
}
