/*
 * Removes the users selected in a cost center dialog from that dialog's cost center resources, and
 * supplies the caption and question for the delete confirmation. CanExecute checks the
 * administrative mode of the cost centers view that owns the dialog. The confirmation texts use
 * singular or plural localized keys depending on how many users are selected, and fixed English
 * text replaces any result that begins with "@". DeleteViewModel then passes each selected user to
 * the dialog model's removal method.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{

	[CommandRequiredAccessRight(AccessKind.None)]
	[CommandPosition(600)]
	public class CostCenterDialogRemoveUsersFromCostCenterCommand : DeleteViewCmd<CostCenterDialogModel>
	{
		protected override bool GetExecuteAsync(CostCenterDialogModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}
		public override bool CanExecute(CostCenterDialogModel contextViewModel)
		{
			return CostCenterHelper.IsAdministrativeMode(contextViewModel?.CostCentersView);
		}
		protected override string GetConfirmCaption(CostCenterDialogModel contextViewModel, object contextView)
		{
			string costCenterMemberMessage = string.Empty;

			// Zero or one selected user picks the singular key. Two or more, for example three,
			// pick the plural key.
			if (contextViewModel.SelectedUsers.Count() <= 1)
			{
				costCenterMemberMessage = LocalizationService.Localize("CostCentersView_MsgBoxCaption_DeleteCostCenterMember");
			}
			else
			{
				costCenterMemberMessage = LocalizationService.Localize("CostCentersView_MsgBoxCaption_DeleteCostCenterMembers");
			}

			// A localized result beginning with "@" is replaced by the fixed caption below.
			if (costCenterMemberMessage.StartsWith("@"))
			{
				costCenterMemberMessage = "Delete member";
			}

			return costCenterMemberMessage;
		}

		protected override string GetConfirmQuestion(CostCenterDialogModel contextViewModel, object contextView)
		{
			string costCenterMemberMessage = string.Empty;

			if (contextViewModel.SelectedUsers.Count() <= 1)
			{
				costCenterMemberMessage = LocalizationService.Localize("CostCentersView_MsgBoxQuestion_DeleteCostCenterMember");
			}
			else
			{
				costCenterMemberMessage = LocalizationService.Localize("CostCentersView_MsgBoxQuestion_DeleteCostCenterMembers");
			}

			if (costCenterMemberMessage.StartsWith("@"))
			{
				costCenterMemberMessage = "Are you sure you want to remove the cost center members {0}?";
			}

			// The selected users' full names, joined with ", ", fill the {0} placeholder. For
			// example, two users give "A, B", and no selection gives an empty list.
			return string.Format(costCenterMemberMessage, string.Join(", ", contextViewModel.SelectedUsers.Select(u => u.DatabaseUserFullName)));
		}

		public override void DeleteViewModel(CostCenterDialogModel contextViewModel, bool executeAsync)
		{
			// A null dialog model throws before any user is removed.
			if (contextViewModel == null)
				throw new ArgumentException(nameof(CostCenterUserEntryViewModel) + " is null");

			foreach (CostCenterUserEntryViewModel user in contextViewModel.SelectedUsers)
				contextViewModel.RemoveItemFromCostCenterResources(user);
		}

	}
}
