/*
 * Adds a new event to a process state machine dialog and gives it a localized default name.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{

	[CommandPosition(300)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ProcessStateMachineDialogCreateEventCommand : ViewModelCommand<ProcessStateMachineDialogModel>
	{
		public override void Execute(ProcessStateMachineDialogModel contextViewModel, object contextView)
		{
			ProcessEventViewModel eventViewModel = contextViewModel.CreateItemInEvents();
			// The localized value is taken through ToString as it is, with no '@' fallback text
			// like the one the delete commands use.
			eventViewModel.Name = (LocalizationManager.Instance.Localize("StateMachineDialog_Tab_Events_NewEvent")).ToString();
		}
	}
}
