/*
 * Deletes an initial node from a process state machine diagram once the user confirms. Caption and
 * question come from localization with English fallbacks, and Execute removes the node's semantic
 * element, not the view model itself.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	[CommandPosition(1100)]
	public class ProcessStateMachineInitialNodeViewDeleteCommand : DeleteViewCmd<ProcessStateMachineInitialNodeViewModel>
	{
		public override bool CanExecute(ProcessStateMachineInitialNodeViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(ProcessStateMachineInitialNodeViewModel contextViewModel, object contextView)
		{
			// Localized text that starts with '@' is swapped for the English caption;
			// GetConfirmQuestion does the same with its question.
			string caption = LocalizationService.Localize("ProcessStateMachineInitialNodeViewDeleteCommand_ConfirmCaption");
			if (caption.StartsWith("@"))
			{
				caption = "Delete element?";
			}

			return caption;
		}

		protected override string GetConfirmQuestion(ProcessStateMachineInitialNodeViewModel contextViewModel, object contextView)
		{
			string question = LocalizationService.Localize("ProcessStateMachineInitialNodeViewDeleteCommand_ConfirmQuestion");
			if (question.StartsWith("@"))
			{
				question = "Do you really want to delete {0}?";
			}

			// {0} takes the node's StereoTypeName; for a StereoTypeName of "Start" the fallback
			// reads "Do you really want to delete Start?".
			question = string.Format(question, contextViewModel.StereoTypeName);
			return question;
		}



		public override void Execute(ProcessStateMachineInitialNodeViewModel contextViewModel, object contextView)
		{
			// Deletion happens only when the base Confirm returns true, and it runs with the async
			// flag taken from GetExecuteAsync.
			if (Confirm(contextViewModel, contextView))
			{
				var execAsync = GetExecuteAsync(contextViewModel);
				ViewModelService.DeleteViewModel(contextViewModel.SemanticElement, execAsync);
			}
		}

		protected override bool GetExecuteAsync(ProcessStateMachineInitialNodeViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}
	}
}
