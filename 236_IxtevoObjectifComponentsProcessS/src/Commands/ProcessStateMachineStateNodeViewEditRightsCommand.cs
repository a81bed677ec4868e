/*
 * Edits the access rights of a state node through a StateNodeAccessRightDialogModel, using the
 * framework's update-with-dialog flow unchanged. The command is marked as administrative.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>Defines the ProcessStateMachineStateNodeViewEditRightsCommand.</summary>
	[CommandPosition(1300)]
	public class ProcessStateMachineStateNodeViewEditRightsCommand : UpdateViewWithDialogCmd<ProcessStateMachineStateNodeViewModel, StateNodeAccessRightDialogModel>
		{
		/// <see cref="UpdateViewWithDialogCmd{T,T2}.GetExecuteAsync(T, T2)"/>
		protected override bool GetExecuteAsync(ProcessStateMachineStateNodeViewModel contextViewModel, StateNodeAccessRightDialogModel inputViewModel)
			{
			// Returns the base decision unchanged.
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
			}

		/// <see cref="ViewModelCommand{T}.Execute(T, Object)"/>
		public override void Execute(ProcessStateMachineStateNodeViewModel contextViewModel, object contextView)
			{
			// Runs the base update-with-dialog flow as it stands.
			base.Execute(contextViewModel, contextView);
			}

		/// <see cref="IViewModelCommand.IsAdministrativeCommand"/>
		public override bool IsAdministrativeCommand => true;
		}
}
