/*
 * Implements a delete command for a requirement derived link view, marked as a popup command at
 * position 2000. It reads its own localization keys, with English fallbacks, and puts the
 * DerivedReqRship name into the question. Execution is forwarded to DeleteViewCmd. With no
 * DeleteViewModel override here, the base class decides what gets removed.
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
	/// Command to delete a <see cref="RequirementDerivedLinkViewModel"/>.
	/// </summary>
	[CommandPosition(2000)]
	[PopupCommand]
	public  class RequirementDerivedLinkViewDeleteSymbolCommand : DeleteViewCmd<RequirementDerivedLinkViewModel>
	{ 
#region Overrides

protected override string GetConfirmCaption(RequirementDerivedLinkViewModel contextViewModel, object contextView)
		{
			string caption = LocalizationService.Localize("RequirementDerivedLinkViewDeleteSymbolCommand_ConfirmCaption");
            // Any result starting with "@" is replaced by the fixed caption.
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
		}

		protected override string GetConfirmQuestion(RequirementDerivedLinkViewModel contextViewModel, object contextView)
		{
			string question = LocalizationService.Localize("RequirementDerivedLinkViewDeleteSymbolCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }
			// DerivedReqRship must be set on the link view model, because its Name is formatted
			// into {0}.
			return string.Format(question, contextViewModel.DerivedReqRship.Name);
		}

		public override bool CanExecute(RequirementDerivedLinkViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		public override void Execute(RequirementDerivedLinkViewModel contextViewModel, object contextView)
		{
			// The base command runs both the confirmation and the deletion.
			base.Execute(contextViewModel, contextView);
		}

#endregion
	}

}
