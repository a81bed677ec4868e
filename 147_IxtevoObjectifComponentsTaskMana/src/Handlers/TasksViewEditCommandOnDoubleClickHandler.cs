/*
 * Turns a double-click on a task configuration into its edit command and returns Unhandled for
 * every other double-click.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands;


namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Handlers
{
	/// <summary>
	/// A handler that overrides the PreviewDoubleClick event in order to execute the ObjectifTaskConfigurationViewEditCommand
	/// when a task configuration is double-clicked, provided the command can be executed.
	/// </summary>
	public class TasksViewEditCommandOnDoubleClickHandler : ExtendableSelectStateMachine
	{
		[SemanticEventHandler(SemanticEvents.PreviewMouseDoubleClick)]
		public override HandlerResponse PreviewDoubleClick(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
		{
			// Only preview double-click parameters are processed; any other parameter type returns
			// Unhandled.
			var eventParams = semanticEventParams as SelectStateMachine.PreviewDoubleClickEventParams;

			if (eventParams == null) return HandlerResponse.Unhandled;

			// The sender must be a task configuration view model; a double-click on anything else
			// is left unhandled.
			var senderViewModel = eventParams.SenderViewModel as ObjectifTaskConfigurationViewModel;
			if (senderViewModel == null)
			{
				return HandlerResponse.Unhandled;
			}

			// A new edit command is created on each double-click. Handled is returned only when
			// CanExecute allows it and Execute has run, with no view passed.
			var editCommand = new ObjectifTaskConfigurationViewEditCommand();
			if (editCommand.CanExecute(senderViewModel))
			{
				editCommand.Execute(senderViewModel, null);
				return HandlerResponse.Handled;
			}

			return HandlerResponse.Unhandled;

		}
	}
}
