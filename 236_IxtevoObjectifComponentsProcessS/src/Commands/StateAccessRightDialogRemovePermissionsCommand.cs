/*
 * Removes the selected right from the state access dialog. The command is available only when a
 * dialog model exists and has a selected view.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>Defines the StateAccessRightDialogRemovePermissionsCommand.</summary>
	[CommandPosition(400)]
	[CommandRequiredAccessRight(AccessKind.None)]
	public class StateAccessRightDialogRemovePermissionsCommand : ViewModelCommand<StateAccessRightDialogModel>
		{
		/// <see cref="ViewModelCommand{T}.Execute"/>
		public override void Execute(StateAccessRightDialogModel contextViewModel, object contextView)
			{
			// Execute checks availability again, so a call without a selection does nothing.
			if (!CanExecute(contextViewModel))
				{
				return;
				}

			// The model removes whichever right is currently selected.
			contextViewModel.RemoveSelectedRight();
			}

		/// <see cref="ViewModelCommand{T}.CanExecute"/>
		public override bool CanExecute(StateAccessRightDialogModel contextViewModel)
			{
			// A null model or no selected view disables the command.
			return contextViewModel != null
				&& contextViewModel.SelectedView != null;
			}
		}
}
