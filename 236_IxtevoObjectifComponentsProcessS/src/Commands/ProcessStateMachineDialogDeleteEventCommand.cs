/*
 * Removes the selected event from a state machine dialog's event list. The command needs write
 * access.
 */
#region Using Directives

using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

#endregion

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>
	/// Deletes the selected event from the process state machine dialog model
	/// </summary>
	[CommandPosition(900)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ProcessStateMachineDialogDeleteEventCommand : ViewModelCommand<ProcessStateMachineDialogModel>
	{
		#region Methods

		/// <inheritdoc />
		public override void Execute(ProcessStateMachineDialogModel contextViewModel, object contextView)
		{
			// When no event is selected, the command silently does nothing and shows no message.
			if (contextViewModel.SelectedEvent != null)
			{
				contextViewModel.RemoveItemFromEvents(contextViewModel.SelectedEvent);
			}
		}

		#endregion
	}
}
