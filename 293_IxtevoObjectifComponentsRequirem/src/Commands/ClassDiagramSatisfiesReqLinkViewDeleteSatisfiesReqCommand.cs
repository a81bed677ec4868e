/*
 * Implements a delete command for a satisfies-requirement link in a class diagram that removes the
 * link's SatisfiesReqRship relationship rather than the link view model. The caption and question
 * of the confirmation dialog come from the localization service, with English fallbacks, and the
 * question names the relationship. Execute asks for confirmation first. Only if the user agrees
 * does it read the async flag and pass the relationship to the view model service.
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
	[CommandPosition(1800)]
	public  class ClassDiagramSatisfiesReqLinkViewDeleteSatisfiesReqCommand : DeleteViewCmd<ClassDiagramSatisfiesReqLinkViewModel>
	{ 
#region Overrides

		protected override string GetConfirmCaption(ClassDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
		{
			string caption = LocalizationService.Localize("ClassDiagramSatisfiesReqLinkViewDeleteSatisfiesReqCommand_ConfirmCaption");
            // Any localized result that starts with "@" is replaced by the fixed English caption,
            // so the dialog never shows that result as it is.
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
		}

		protected override string GetConfirmQuestion(ClassDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
		{
			string question = LocalizationService.Localize("ClassDiagramSatisfiesReqLinkViewDeleteSatisfiesReqCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }
			// The relationship name fills the {0} slot. For a relationship named R1, the fallback
			// text gives "Are you sure you want to delete R1?".
			return string.Format(question, contextViewModel.SatisfiesReqRship.SatisfiesReqRshipName);
		}

		public override bool CanExecute(ClassDiagramSatisfiesReqLinkViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		public override void Execute(ClassDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
		{
			// This override does not call base.Execute. A declined confirmation returns without
			// changing anything.
			if (Confirm(contextViewModel, contextView))
			{
				bool executeAsync = GetExecuteAsync(contextViewModel);
				ViewModelService.DeleteViewModel(contextViewModel.SatisfiesReqRship, executeAsync);
			}
		}

#endregion

#region Public methods

		/// <summary>
		/// Deletes the actual view model.
		/// </summary>
		/// <param name="contextViewModel">Current context view model</param>
		/// <param name="executeAsync">True to execute the command asynchronous</param>
		public  override void DeleteViewModel(ClassDiagramSatisfiesReqLinkViewModel contextViewModel, bool executeAsync)
		{
				// Passes SatisfiesReqRship, not the link view model itself, so the delete goes to
				// the relationship. This is the same call that Execute makes.
				ViewModelService.DeleteViewModel(contextViewModel.SatisfiesReqRship,  executeAsync);
		}

#endregion
	}

}
