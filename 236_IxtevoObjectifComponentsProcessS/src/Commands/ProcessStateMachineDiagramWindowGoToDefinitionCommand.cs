/*
 * Sends the state machine behind a diagram window to the browser's go-to-definition operation.
 * Both Execute overloads use the same service and operation ids and refresh only the window model.
 * The view-bound overload builds an input view model from the owner entity. The async overload
 * queries the context browser with the window's own entity id and returns the resulting view
 * model.
 */
#region Using Directives

using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

#endregion

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>
	/// Goes to the definition of the selected state machine diagram
	/// </summary>
	[CommandPosition(1400)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class ProcessStateMachineDiagramWindowGoToDefinitionCommand : ExecuteCmd<ProcessStateMachineDiagramWindowModel>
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
			get { return "QueryBrowserForGotoDefinition"; }
		}

		#endregion

		#region Methods

		/// <inheritdoc />
		protected override List<ViewModel> GetViewModelsToRefresh(ProcessStateMachineDiagramWindowModel contextViewModel)
		{
			return new List<ViewModel> {contextViewModel};
		}

		/// <inheritdoc />
		protected override bool GetExecuteAsync(ProcessStateMachineDiagramWindowModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <inheritdoc />
		public override void Execute(ProcessStateMachineDiagramWindowModel contextViewModel, object contextView)
		{
			// A new state machine view model is initialised with the owner entity id, so the
			// definition looked up is that of the state machine, not the diagram.
			ViewModel inputVm = new SystemProcessStateMachineViewModel();
			inputVm.Init(contextViewModel.OwnerEntityId);

			GotoDefinitionService.GotoDefinition(
				inputVm,
				ModelServiceId,
				OperationId,
				GetViewModelsToRefresh(contextViewModel),
				GetExecuteAsync(contextViewModel));
		}

		/// <inheritdoc />
		public override ViewModel Execute(ProcessStateMachineDiagramWindowModel contextViewModel, bool executeAsync)
		{
			// Unlike the view-bound overload, this one passes the window's EntityId rather than
			// its OwnerEntityId.
			return GotoDefinitionService.QueryContextBrowser(
				contextViewModel,
				contextViewModel.EntityId,
				ModelServiceId,
				OperationId,
				GetViewModelsToRefresh(contextViewModel),
				executeAsync);
		}

		#endregion
	}
}
