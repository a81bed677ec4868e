/*
 * Implements a delete command for a requirement contains link view, marked as a popup command at
 * position 2000. It uses its own localization keys, with English fallbacks, and names the
 * ContainsReqRship relationship in the question. Execution and the choice of what gets deleted are
 * left to DeleteViewCmd, because DeleteViewModel is not overridden here.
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
	/// Command to delete a <see cref="RequirementContainsLinkViewModel"/>.
	/// </summary>
	[CommandPosition(2000)]
	[PopupCommand]
	public  class RequirementContainsLinkViewDeleteSymbolCommand : DeleteViewCmd<RequirementContainsLinkViewModel>
	{ 
#region Overrides

		protected override string GetConfirmCaption(RequirementContainsLinkViewModel contextViewModel, object contextView)
		{
			string caption = LocalizationService.Localize("RequirementContainsLinkViewDeleteSymbolCommand_ConfirmCaption");
            // Any result starting with "@" falls back to the fixed caption text.
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
		}

		protected override string GetConfirmQuestion(RequirementContainsLinkViewModel contextViewModel, object contextView)
		{
			string question = LocalizationService.Localize("RequirementContainsLinkViewDeleteSymbolCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }
			// Needs ContainsReqRship to be set on the link view model, because its Name fills the
			// {0} placeholder.
			return string.Format(question, contextViewModel.ContainsReqRship.Name);
		}

		public override bool CanExecute(RequirementContainsLinkViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		public override void Execute(RequirementContainsLinkViewModel contextViewModel, object contextView)
		{
			// The base command handles confirmation and deletion.
			base.Execute(contextViewModel, contextView);
		}

#endregion
	}

}
