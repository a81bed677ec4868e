/*
 * Implements a delete command for a satisfies-requirement link view, marked as a popup command at
 * position 1900. Its caption and question come from its own localization keys, with English
 * fallbacks, and the question is filled with the SatisfiesReqRship name. CanExecute and Execute
 * only forward to DeleteViewCmd. Because DeleteViewModel is not overridden here, the base class
 * decides what actually gets removed.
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
	/// Command to delete a <see cref="ClassDiagramSatisfiesReqLinkViewModel"/>.
	/// </summary>
	[CommandPosition(1900)]
	[PopupCommand]
	public  class ClassDiagramSatisfiesReqLinkViewDeleteSymbolCommand : DeleteViewCmd<ClassDiagramSatisfiesReqLinkViewModel>
	{ 
#region Overrides

		protected override string GetConfirmCaption(ClassDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
		{
			string caption = LocalizationService.Localize("ClassDiagramSatisfiesReqLinkViewDeleteSymbolCommand_ConfirmCaption");
            // A result starting with "@" is swapped for the built-in caption.
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
		}

		protected override string GetConfirmQuestion(ClassDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
		{
			string question = LocalizationService.Localize("ClassDiagramSatisfiesReqLinkViewDeleteSymbolCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }
			// The name is read through SatisfiesReqRship, so the link view model must already hold
			// its relationship when the dialog text is built.
			return string.Format(question, contextViewModel.SatisfiesReqRship.SatisfiesReqRshipName);
		}

		public override bool CanExecute(ClassDiagramSatisfiesReqLinkViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		public override void Execute(ClassDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
		{
			// Confirmation and deletion are both left entirely to the base command.
			base.Execute(contextViewModel, contextView);
		}

#endregion
	}

}
