/*
 * Implements the delete-relation command for a requirement refines link, at position 2100. Its
 * caption and question come from the localization service, with English fallbacks, and the
 * question names the RefinesReqRship relationship. Execute defers to DeleteViewCmd. The
 * DeleteViewModel override sends the deletion to the relationship, so any base call to
 * DeleteViewModel removes RefinesReqRship rather than only the link view model.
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
	[CommandPosition(2100)]
	public  class RequirementRefinesLinkViewDeleteRelationCommand : DeleteViewCmd<RequirementRefinesLinkViewModel>
	{ 
#region Overrides

		protected override string GetConfirmCaption(RequirementRefinesLinkViewModel contextViewModel, object contextView)
		{
			string caption = LocalizationService.Localize("RequirementRefinesLinkViewDeleteRelationCommand_ConfirmCaption");
            // A localized result beginning with "@" is replaced by the English caption.
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
		}

		protected override string GetConfirmQuestion(RequirementRefinesLinkViewModel contextViewModel, object contextView)
		{
			string question = LocalizationService.Localize("RequirementRefinesLinkViewDeleteRelationCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete {0}?";
            }
			// Formats the relationship's Name into {0}. For a relationship named F1, the fallback
			// gives "Are you sure you want to delete F1?".
			return string.Format(question, contextViewModel.RefinesReqRship.Name);
		}

		public override bool CanExecute(RequirementRefinesLinkViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		public override void Execute(RequirementRefinesLinkViewModel contextViewModel, object contextView)
		{
			// The base command runs the confirmation and calls DeleteViewModel.
			base.Execute(contextViewModel, contextView);
		}

#endregion

#region Public methods

		/// <summary>
		/// Deletes the actual view model.
		/// </summary>
		/// <param name="contextViewModel">Current context view model</param>
		/// <param name="executeAsync">True to execute the command asynchronous</param>
		public  override void DeleteViewModel(RequirementRefinesLinkViewModel contextViewModel, bool executeAsync)
		{
				// Deletes the relationship held by the link, and passes the async flag through
				// unchanged.
				ViewModelService.DeleteViewModel(contextViewModel.RefinesReqRship,  executeAsync);
		}

#endregion
	}

}
