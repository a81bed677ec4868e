/*
 * Opens the state machine dialog for the state machine that owns the diagram in the window, and
 * writes the dialog's changes back only when the user confirms. Execute queries the dialog model,
 * prepares it through SetupDialog and shows it. It applies the update only on confirmation, then
 * removes the dialog model from the factory whether the dialog was confirmed or cancelled.
 */
#region Using Directives

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

#endregion

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>
	/// Opens the state machine dialog for the state machine that belongs to the selected state machine diagram.
	/// </summary>
	[CommandPosition(1500)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class ProcessStateMachineDiagramWindowEditStateMachineCommand : UpdateViewWithDialogCmd<ProcessStateMachineDiagramWindowModel, ProcessStateMachineDialogModel>
	{
		#region Methods

		/// <inheritdoc />
		protected override bool GetExecuteAsync(
			ProcessStateMachineDiagramWindowModel contextViewModel,
			ProcessStateMachineDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		/// <inheritdoc />
		public override void Execute(ProcessStateMachineDiagramWindowModel contextViewModel, object contextView)
		{
			// The dialog is looked up by the window's OwnerEntityId, not by the diagram's own id,
			// so it edits the owning state machine.
			ProcessStateMachineDialogModel stateMachineDialogModel =
				ViewModelService.QueryViewModel<ProcessStateMachineDialogModel>(contextViewModel.OwnerEntityId, DialogModelQueryDepth);
			SetupDialog(contextViewModel, stateMachineDialogModel);
			if (ViewModelService.ViewService.ShowDialog(stateMachineDialogModel, contextView))
			{
				bool executeAsync = GetExecuteAsync(contextViewModel, stateMachineDialogModel);
				ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, stateMachineDialogModel, executeAsync);
			}
			// Runs on both the confirmed and the cancelled path, so the dialog model does not stay
			// in the factory.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(stateMachineDialogModel);
		}

		/// <inheritdoc />
		protected override void SetupDialog(
			ProcessStateMachineDiagramWindowModel contextViewModel,
			ProcessStateMachineDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);
			// Without write access the dialog still opens, but it is read-only.
			if (!dialogModel.HasWriteAccessKind)
			{
				dialogModel.IsReadOnly = true;
			}
		}

		#endregion
	}
}
