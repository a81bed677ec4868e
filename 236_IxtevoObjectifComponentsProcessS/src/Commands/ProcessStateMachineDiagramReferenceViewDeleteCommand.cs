/*
 * Deletes a diagram reference from a process state machine view after a confirmation whose caption
 * and question come from localization, with English fallbacks. The async decision, the permission
 * check and the delete itself are all left to DeleteViewCmd, since every override here either
 * forwards to the base or only builds text.
 */
using System;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	[CommandPosition(600)]
	public class ProcessStateMachineDiagramReferenceViewDeleteCommand : DeleteViewCmd<ProcessStateMachineDiagramReferenceViewModel>
	{
		protected override bool GetExecuteAsync(ProcessStateMachineDiagramReferenceViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(ProcessStateMachineDiagramReferenceViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(ProcessStateMachineDiagramReferenceViewModel contextViewModel, object contextView)
		{
			// A localized text that begins with '@' is replaced by the built-in English caption.
			string caption = LocalizationService.Localize("ProcessStateMachineDiagramReferenceViewDeleteCommand_ConfirmCaption");
			if (caption.StartsWith("@"))
			{
				caption = "Delete element?";
			}

			return caption;
		}

		protected override string GetConfirmQuestion(ProcessStateMachineDiagramReferenceViewModel contextViewModel, object contextView)
		{
			string question =
				LocalizationService.Localize("ProcessStateMachineDiagramReferenceViewDeleteCommand_ConfirmQuestion");
			if (question.StartsWith("@"))
			{
				question = "Do you really want to delete {0}?";
			}

			// The view model's Name fills {0}; with the fallback text and a Name of "Orders" the
			// question reads "Do you really want to delete Orders?".
			question = String.Format(question, contextViewModel.Name);
			return question;
		}

		public override void Execute(ProcessStateMachineDiagramReferenceViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
