/*
 * Deletes a whole state machine from its diagram window after a confirmation dialog. The caption
 * and question are localised, and English texts are used when the lookup returns a string starting
 * with '@'. Unlike node deletion, the DeleteViewModel override removes the entity that owns the
 * window rather than the window's view model. It does nothing when the window has no owner.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>Defines the ProcessStateMachineDiagramWindowDeleteCommand.</summary>
	[CommandPosition(1800)]
	public class ProcessStateMachineDiagramWindowDeleteCommand : DeleteViewCmd<ProcessStateMachineDiagramWindowModel>
		{
		/// <see cref="DeleteViewCmd{T}.GetExecuteAsync"/>
		protected override bool GetExecuteAsync(ProcessStateMachineDiagramWindowModel contextViewModel)
			{
			// The execution mode comes from the base class.
			return base.GetExecuteAsync(contextViewModel);
			}

        /// <summary>
        /// Checks execution rules.
        /// </summary>
		public override bool CanExecute(ProcessStateMachineDiagramWindowModel contextViewModel)
			{
			// Applies no rules beyond those of the base class.
			return base.CanExecute(contextViewModel);
			}

		/// <see cref="DeleteViewCmd{T}.GetConfirmCaption"/>
        protected override string GetConfirmCaption(ProcessStateMachineDiagramWindowModel contextViewModel, object contextView)
			{
			// The keys are named after StateMachineCommandsDeleteCommand rather than after this
			// class.
			var valueBaseString = LocalizationService.Localize("StateMachineCommandsDeleteCommand_ConfirmCaption");
			// An '@' prefix is taken as an unresolved lookup.
			if (valueBaseString.StartsWith("@"))
				{
				valueBaseString = $"Delete State Machine";
				}
			return valueBaseString;
			}

		/// <see cref="DeleteViewCmd{T}.GetConfirmQuestion"/>
		protected override string GetConfirmQuestion(ProcessStateMachineDiagramWindowModel contextViewModel, object contextView)
			{
			// Unlike the node question, this text has no placeholder and names no element.
			var valueBaseString = LocalizationService.Localize("StateMachineCommandsDeleteCommand_ConfirmQuestion");
			// Same fallback rule as the caption.
			if (valueBaseString.StartsWith("@"))
				{
				valueBaseString = "Are you sure you want to delete the state machine?";
				}
			return valueBaseString;
			}

		/// <summary>
		/// Deletes the entity that owns the diagram window, if there is one.
		/// </summary>
		/// <param name="contextViewModel">The diagram window whose owner entity is deleted.</param>
		/// <param name="executeAsync">Whether the deletion runs asynchronously.</param>
		public override void DeleteViewModel(ProcessStateMachineDiagramWindowModel contextViewModel, bool executeAsync)
			{
			// A window without an owner entity has nothing to delete, so the call is skipped
			// without notice.
			if (contextViewModel.OwnerEntityId != null)
				{
                // Deletion goes by entity id, which removes the state machine itself and not just
                // its view.
                ViewModelService.DeleteEntity(contextViewModel.OwnerEntityId, executeAsync);
				}
			}
		}

}
