/*
 * Deletes a state machine through the generic delete flow, with references checked first. The
 * overrides supply the confirmation caption and question, each with an English fallback. Both name
 * lookups use DevianceContextEntityId rather than the context view model's own entity.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

#endregion

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.Commands
{
	/// <summary>
	/// Deletes the state machine
	/// </summary>
	[CommandPosition(300)]
	[GenericeCommandForEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine))]
	public class StateMachineCommandsDeleteCommand : GenericDeleteViewCmd
	{
		#region Methods

		/// <inheritdoc />
		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <inheritdoc />
		public override bool CanExecute(ViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		/// <inheritdoc />
		protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
		{
			string caption = LocalizationService.Localize("StateMachineCommandsDeleteCommand_ConfirmCaption");
			// A localized result beginning with "@" is treated as unresolved and replaced by the
			// fixed English caption.
			if (caption.StartsWith("@"))
			{
				caption = "Delete State Machine";
			}
			return caption;
		}

		/// <inheritdoc />
		protected override string GetConfirmQuestion(
			ViewModel contextViewModel,
			object contextView)
		{
			string question =
				LocalizationService.Localize(
					"StateMachineCommandsDeleteCommand_ConfirmQuestion");
			// Follows the same fallback rule as the caption: a result beginning with "@" is
			// replaced by the English question.
			if (question.StartsWith("@"))
			{
				question = "Are you sure you want to delete the state machine?";
			}
			return question;
		}

		/// <inheritdoc />
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		/// <inheritdoc />
		public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
		{
			// Passes DevianceContextEntityId as the entity whose name is looked up.
			return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
		}

		/// <inheritdoc />
		public override bool DeleteWithReferencesCheck
		{
			// Always true, so every delete through this command asks for the references check.
			get { return true; }
		}

		/// <inheritdoc />
		public override bool TryGetElementNameAndReferences(
			ViewModel contextViewModel,
			out string elementName,
			out IList<ElementReferenceInfo> referenceNameWithStereoType)
		{
			return contextViewModel.TryGetElementNameAndReferences(
				DevianceContextEntityId,
				out elementName,
				out referenceNameWithStereoType);
		}

		#endregion
	}
}
