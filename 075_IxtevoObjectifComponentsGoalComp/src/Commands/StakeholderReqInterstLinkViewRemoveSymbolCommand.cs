/*
 * Confirms removal of a stakeholder requirement–interest link and is marked as a popup command. It
 * uses the same localization fallback pattern as the delete command, with its own keys and
 * wording. It does not override DeleteViewModel, so removal follows the base class behaviour
 * rather than deleting the relationship directly.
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

	[CommandPosition(2300)]
	[PopupCommand]
	/// <summary>
	/// Command to use for creating and executing a delete link command from a deletable View
	/// </summary>
	public class StakeholderReqInterstLinkViewRemoveSymbolCommand : DeleteViewCmd<StakeholderReqInterstLinkViewModel>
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
			// Any localized value starting with "@" is dropped, and the built-in caption is used
			// in its place.
			var value = LocalizationService.Localize("StakeholderReqInterstLinkViewRemoveSymbolCommand_ConfirmCaption");
			if (value.StartsWith("@"))
			{
				value = "Remove element";
			}

			return value;
		}

		protected override String GetConfirmQuestion(StakeholderReqInterstLinkViewModel contextViewModel, Object contextView)
		{
			var value = LocalizationService.Localize("StakeholderReqInterstLinkViewRemoveSymbolCommand_ConfirmQuestion");
			if (value.StartsWith("@"))
			{
				value = "Are you sure you want to remove {0}?";
			}

			// With a relationship named "Budget" and the fallback text, the question reads "Are
			// you sure you want to remove Budget?".
			return String.Format(value, contextViewModel.StakeholderReqInterestRelationship.Name);
		}

		public override void Execute(StakeholderReqInterstLinkViewModel contextViewModel, Object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}


		public StakeholderReqInterstLinkViewRemoveSymbolCommand()
		{
		}



	}
}
