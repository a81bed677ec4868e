/*
 * Implements a delete command for a requirement refines link view, marked as a popup command at
 * position 2000. It reads its own localization keys, with English fallbacks, and names the
 * RefinesReqRship relationship in the question. Execution is forwarded to DeleteViewCmd. Without a
 * DeleteViewModel override, the base class decides what gets removed.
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
	/// Command to delete a <see cref="RequirementRefinesLinkViewModel"/>.
	/// </summary>
	[CommandPosition(2000)]
	[PopupCommand]
	public  class RequirementRefinesLinkViewDeleteSymbolCommand : DeleteViewCmd<RequirementRefinesLinkViewModel>
	{ 
#region Overrides

protected override string GetConfirmCaption(RequirementRefinesLinkViewModel contextViewModel, object contextView)
		{
			string caption = LocalizationService.Localize("RequirementRefinesLinkViewDeleteSymbolCommand_ConfirmCaption");
            // A result starting with "@" falls back to the fixed caption.
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
		}

		protected override string GetConfirmQuestion(RequirementRefinesLinkViewModel contextViewModel, object contextView)
		{
			string question = LocalizationService.Localize("RequirementRefinesLinkViewDeleteSymbolCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }
			// RefinesReqRship must be set on the link view model, because its Name fills {0}.
			return string.Format(question, contextViewModel.RefinesReqRship.Name);
		}

		public override bool CanExecute(RequirementRefinesLinkViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		public override void Execute(RequirementRefinesLinkViewModel contextViewModel, object contextView)
		{
			// Confirmation and deletion are both left to the base command.
			base.Execute(contextViewModel, contextView);
		}

#endregion
	}

}
