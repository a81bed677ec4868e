/*
 * Deletes a transition link from a process state machine diagram after confirmation, removing the
 * link's TransitionType rather than its semantic element or the view model. Caption and question
 * come from localization with English fallbacks.
 */
using System;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	[CommandPosition(2000)]
	public class ProcessStateMachineTransitionLinkViewDeleteCommand : DeleteViewCmd<ProcessStateMachineTransitionLinkViewModel>
	{
		public override bool CanExecute(ProcessStateMachineTransitionLinkViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(ProcessStateMachineTransitionLinkViewModel contextViewModel, object contextView)
		{
			// Text beginning with '@' is replaced by the English caption; the question below uses
			// the same rule.
			string caption = LocalizationService.Localize("ProcessStateMachineTransitionLinkViewDeleteCommand_ConfirmCaption");
			if (caption.StartsWith("@"))
			{
				caption = "Delete element?";
			}

			return caption;
		}

		protected override string GetConfirmQuestion(ProcessStateMachineTransitionLinkViewModel contextViewModel, object contextView)
		{
			string question = LocalizationService.Localize("ProcessStateMachineTransitionLinkViewDeleteCommand_ConfirmQuestion");
			if (question.StartsWith("@"))
			{
				question = "Do you really want to delete the transition {0}?";
			}

			// {0} is the transition type's name, so with the fallback a type named "Approve"
			// yields "Do you really want to delete the transition Approve?".
			question = String.Format(question, contextViewModel.TransitionType.TransitionTypeName);
			return question;
		}

		public override void Execute(ProcessStateMachineTransitionLinkViewModel contextViewModel, object contextView)
		{
			// Only a true result from the base Confirm leads to deletion, which runs with the flag
			// from GetExecuteAsync.
			if (Confirm(contextViewModel, contextView))
			{
				var execAsync = GetExecuteAsync(contextViewModel);
				ViewModelService.DeleteViewModel(contextViewModel.TransitionType, execAsync);
			}
		}

		protected override bool GetExecuteAsync(ProcessStateMachineTransitionLinkViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}
	}
}
