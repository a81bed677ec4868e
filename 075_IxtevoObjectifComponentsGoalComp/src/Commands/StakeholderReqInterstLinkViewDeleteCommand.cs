/*
 * Confirms with the user and then deletes the stakeholder requirement–interest relationship behind
 * a link view. The caption and question come from localization, with built-in English text as
 * fallbacks, and the question includes the relationship's name.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
	using System;
	using System.Linq;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
	using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

	[CommandPosition(2200)]

	/// <summary>
	/// Command to use for creating and executing a delete link command from a deletable View
	/// </summary>
	public class StakeholderReqInterstLinkViewDeleteCommand : DeleteViewCmd<StakeholderReqInterstLinkViewModel>
	{
		protected override bool GetExecuteAsync(StakeholderReqInterstLinkViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(StakeholderReqInterstLinkViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override String GetConfirmCaption(StakeholderReqInterstLinkViewModel contextViewModel, Object contextView)
		{
			// A localized value starting with "@" is discarded, and the built-in caption is used
			// instead.
			var value = LocalizationService.Localize("StakeholderReqInterstLinkViewDeleteCommand_ConfirmCaption");
			if (value.StartsWith("@"))
			{
				value = "Delete element";
			}

			return value;
		}

		protected override String GetConfirmQuestion(StakeholderReqInterstLinkViewModel contextViewModel, Object contextView)
		{
			var value = LocalizationService.Localize("StakeholderReqInterstLinkViewDeleteCommand_ConfirmQuestion");
			if (value.StartsWith("@"))
			{
				value = "Are you sure you want to delete {0}?";
			}

			// The relationship name fills {0}, so a relationship named "Budget" gives "Are you
			// sure you want to delete Budget?". A translation without {0} shows no name.
			return String.Format(value, contextViewModel.StakeholderReqInterestRelationship.Name);
		}

		public override void Execute(StakeholderReqInterstLinkViewModel contextViewModel, Object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		public override void DeleteViewModel(StakeholderReqInterstLinkViewModel contextViewModel, Boolean executeAsync)
		{
			// The link view model itself is not handed to the service. The service receives the
			// relationship that the view model holds, together with the caller's async flag, so
			// the relationship is the item deleted.
			ViewModelService.DeleteViewModel(contextViewModel.StakeholderReqInterestRelationship, executeAsync, null);
		}


		public StakeholderReqInterstLinkViewDeleteCommand()
		{
		}



	}
}
