/*
 * Implements a delete command for a requirement node in a diagram, marked as a popup command at
 * position 1100. The confirmation caption and question come from the localization service, with
 * English fallbacks, and the question names the requirement shown by the node. CanExecute and
 * Execute forward to DeleteViewCmd, which also decides what gets deleted.
 */
using System;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	/// <summary>
	/// Command to delete a <see cref="RequirementNodeViewModel"/>.
	/// </summary>
	[CommandPosition(1100)]
	[PopupCommand]
	public  class RequirementNodeViewDeleteSymbolCommand : DeleteViewCmd<RequirementNodeViewModel>
	{ 
#region Overrides

		protected override string GetConfirmCaption(RequirementNodeViewModel contextViewModel, object contextView)
		{
			string caption = LocalizationService.Localize("RequirementNodeViewDeleteSymbolCommand_ConfirmCaption");
            // A localized result beginning with "@" falls back to the English caption.
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
		}

		protected override string GetConfirmQuestion(RequirementNodeViewModel contextViewModel, object contextView)
		{
			string question = LocalizationService.Localize("RequirementNodeViewDeleteSymbolCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }
			// Reads RequirementName through the node's Requirement. For a requirement named REQ-1,
			// the fallback gives "Are you sure you want to delete REQ-1?".
			return string.Format(question, contextViewModel.Requirement.RequirementName);
		}

		public override bool CanExecute(RequirementNodeViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		public override void Execute(RequirementNodeViewModel contextViewModel, object contextView)
		{
			// Confirmation and deletion are both handled by the base command.
			base.Execute(contextViewModel, contextView);
		}

#endregion
	}

}
