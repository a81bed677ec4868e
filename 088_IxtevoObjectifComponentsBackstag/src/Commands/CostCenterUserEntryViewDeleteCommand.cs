/*
 * Deletes a single cost center member after a confirmation whose caption and question come from
 * localization, with English fallbacks when the localized text starts with "@".
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(300)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class CostCenterUserEntryViewDeleteCommand : DeleteViewCmd<CostCenterUserEntryViewModel>
	{
		protected override bool GetExecuteAsync(CostCenterUserEntryViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		protected override string GetConfirmCaption(CostCenterUserEntryViewModel contextViewModel, object contextView)
		{
			var msgboxTitle = LocalizationService.Localize("CostCentersView_MsgBoxCaption_DeleteCostCenterMember");

			// A result beginning with "@" is treated as unresolved and replaced by fixed text.
			if (msgboxTitle.StartsWith("@"))
			{
				msgboxTitle = "Delete group";
			}

			return msgboxTitle;
		}

		protected override string GetConfirmQuestion(CostCenterUserEntryViewModel contextViewModel, object contextView)
		{
			var msgboxText = LocalizationService.Localize("CostCentersView_MsgBoxQuestion_DeleteCostCenterMember");

			if (msgboxText.StartsWith("@"))
			{
				msgboxText = "Are you sure you want to delete the Member {0}?";
			}
			// The member's DatabaseUserFullName fills the {0} placeholder, whether the text is
			// localized or the fallback.
			return string.Format(msgboxText, contextViewModel.DatabaseUserFullName);
		}

		public override void Execute(CostCenterUserEntryViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		public override void DeleteViewModel(CostCenterUserEntryViewModel contextViewModel, bool executeAsync)
		{
			// The view model to delete is fetched again by EntityId rather than using the passed
			// instance. Deletion always runs with executeAsync false, whatever the caller passed.
			var costCenterUserEntryModel = ViewModelService.QueryViewModel<CostCenterUserEntryViewModel>(contextViewModel.EntityId);
			base.DeleteViewModel(costCenterUserEntryModel, false);
		}
	}
}
