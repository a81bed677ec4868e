/*
 * Decreases the position number of the selected state in the state machine dialog by calling
 * MoveSelectedState with false. CanMoveSelectedState, called with the same flag, decides whether
 * the command is available.
 */
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>Command which subtracts the selected State position number.</summary>
	[CommandPosition(1300)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ProcessStateMachineDialogDecreaseStatePositionCommand : ViewModelCommand<ProcessStateMachineDialogModel>
		{
		/// <see cref="ViewModelCommand{T}"/>
		public override void Execute(ProcessStateMachineDialogModel contextViewModel, object contextView)
			{
			// False selects the decreasing direction. The increase command passes true.
			contextViewModel.MoveSelectedState(false);
			}

		/// <see cref="ViewModelCommand{T}"/>
		public override bool CanExecute(ProcessStateMachineDialogModel contextViewModel)
			{
			// The check uses the same flag, so availability and the move agree on direction.
			return contextViewModel.CanMoveSelectedState(false);
			}
		}
}
