/*
 * Deletes a state node from a process state machine diagram once the user confirms. The caption
 * and question are looked up through localisation, and a built-in English text is used when the
 * lookup comes back with a leading '@'. The question is filled with the node's stereotype name. On
 * confirmation the node's semantic element is deleted through the view model service.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>Defines the ProcessStateMachineAnyStateNodeViewDeleteCommand.</summary>
	[CommandPosition(700)]
	public class ProcessStateMachineAnyStateNodeViewDeleteCommand : DeleteViewCmd<ProcessStateMachineAnyStateNodeViewModel>
		{
		/// <see cref="DeleteViewCmd{T}.GetExecuteAsync"/>
		protected override bool GetExecuteAsync(ProcessStateMachineAnyStateNodeViewModel contextViewModel)
			{
			// The execution mode is left to the base class.
			return base.GetExecuteAsync(contextViewModel);
			}

		/// <see cref="DeleteViewCmd{T}.CanExecute"/>
		public override bool CanExecute(ProcessStateMachineAnyStateNodeViewModel contextViewModel)
			{
			// Adds no availability rules beyond the base class.
			return base.CanExecute(contextViewModel);
			}

		/// <see cref="DeleteViewCmd{T}.GetConfirmCaption"/>
		protected override string GetConfirmCaption(ProcessStateMachineAnyStateNodeViewModel contextViewModel, object contextView)
			{
			var caption = LocalizationService.Localize("ProcessStateMachineAnyStateNodeViewDeleteCommand_ConfirmCaption");
			// A leading '@' is taken as a key that did not resolve, so the English caption below
			// replaces it.
			if (caption.StartsWith("@"))
				{
				caption = $"Delete element?";
				}
			return caption;
			}

		/// <see cref="DeleteViewCmd{T}.GetConfirmQuestion"/>
		protected override string GetConfirmQuestion(ProcessStateMachineAnyStateNodeViewModel contextViewModel, object contextView)
			{
			// This key has the same '@' fallback as the caption.
			var question = LocalizationService.Localize("ProcessStateMachineAnyStateNodeViewDeleteCommand_ConfirmQuestion");
			if (question.StartsWith("@"))
				{
				// The fallback holds one placeholder. For a StereoTypeName of 'Start' it yields
				// 'Do you really want to delete Start?'.
				question = "Do you really want to delete {0}?";
				}

			// Any localised text must use only {0}, because string.Format throws on a placeholder
			// index beyond the single argument.
			question = string.Format(question, contextViewModel.StereoTypeName);
			return question;
			}

		/// <see cref="ViewModelCommand{T}.Execute(T, Object)"/>
		public override void Execute(ProcessStateMachineAnyStateNodeViewModel contextViewModel, object contextView)
			{
			// If the user declines, nothing is deleted.
			if (Confirm(contextViewModel, contextView))
				{
				var executeAsync = GetExecuteAsync(contextViewModel);
				// The semantic element behind the node is passed for deletion, not the node view
				// model itself.
				ViewModelService.DeleteViewModel(contextViewModel.SemanticElement, executeAsync);
				}
			}
		}
}
