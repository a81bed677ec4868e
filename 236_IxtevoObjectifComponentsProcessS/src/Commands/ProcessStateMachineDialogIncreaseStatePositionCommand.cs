/*
 * Increases the position number of the selected state in the state machine dialog by calling
 * MoveSelectedState with true. CanMoveSelectedState, called with the same flag, decides
 * availability.
 */
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>Command which add the selected STATES position number.</summary>
	[CommandPosition(1200)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ProcessStateMachineDialogIncreaseStatePositionCommand : ViewModelCommand<ProcessStateMachineDialogModel>
		{
		/// <see cref="ViewModelCommand{T}"/>
		public override void Execute(ProcessStateMachineDialogModel contextViewModel, object contextView)
			{
			// True selects the increasing direction. The decrease command passes false.
			contextViewModel.MoveSelectedState(true);
			}

		/// <see cref="ViewModelCommand{T}"/>
		public override bool CanExecute(ProcessStateMachineDialogModel contextViewModel)
			{
			// Uses the same flag as Execute, so the check matches the move.
			return contextViewModel.CanMoveSelectedState(true);
			}
		}
}
