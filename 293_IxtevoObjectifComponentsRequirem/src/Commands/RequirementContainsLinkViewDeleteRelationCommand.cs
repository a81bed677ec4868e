/*
 * Implements the delete-relation command for a requirement contains link, at position 2100. Its
 * caption and question come from the localization service, with English fallbacks, and the
 * question names the ContainsReqRship relationship. Execute hands control to DeleteViewCmd. The
 * DeleteViewModel override sends the deletion to the relationship instead of the link view model,
 * so whenever the base command calls DeleteViewModel, ContainsReqRship is what gets deleted.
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
	[CommandPosition(2100)]
	public  class RequirementContainsLinkViewDeleteRelationCommand : DeleteViewCmd<RequirementContainsLinkViewModel>
	{ 
#region Overrides

		protected override string GetConfirmCaption(RequirementContainsLinkViewModel contextViewModel, object contextView)
		{
			string caption = LocalizationService.Localize("RequirementContainsLinkViewDeleteRelationCommand_ConfirmCaption");
            // A localized result beginning with "@" is replaced by the English caption.
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
		}

		protected override string GetConfirmQuestion(RequirementContainsLinkViewModel contextViewModel, object contextView)
		{
			string question = LocalizationService.Localize("RequirementContainsLinkViewDeleteRelationCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }
			// Uses the relationship's Name property. For a relationship named C1, the fallback
			// gives "Are you sure you want to delete C1?".
			return string.Format(question, contextViewModel.ContainsReqRship.Name);
		}

		public override bool CanExecute(RequirementContainsLinkViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		public override void Execute(RequirementContainsLinkViewModel contextViewModel, object contextView)
		{
			// Confirmation and the later call to DeleteViewModel are left to the base command.
			base.Execute(contextViewModel, contextView);
		}

#endregion

#region Public methods

		/// <summary>
		/// Deletes the actual view model.
		/// </summary>
		/// <param name="contextViewModel">Current context view model</param>
		/// <param name="executeAsync">True to execute the command asynchronous</param>
		public  override void DeleteViewModel(RequirementContainsLinkViewModel contextViewModel, bool executeAsync)
		{
				// Deletes the relationship held by the link, and forwards the async choice it
				// receives unchanged.
				ViewModelService.DeleteViewModel(contextViewModel.ContainsReqRship,  executeAsync);
		}

#endregion
	}

}
