/*
 * Deletes a cost center after a localized confirmation, and is offered only while the parent view
 * is in administrative mode. Deletion itself reloads the model by EntityId and runs synchronously.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(400)]
	[CommandRequiredAccessRight(AccessKind.Delete)]
	public class CostCenterViewDeleteCommand : DeleteViewCmd<CostCenterViewModel>
	{
		protected override bool GetExecuteAsync(CostCenterViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(CostCenterViewModel contextViewModel)
		{
			// A null context passes null to IsAdministrativeMode, so the helper decides the result
			// for that case too.
			return CostCenterHelper.IsAdministrativeMode(contextViewModel?.ParentViewModel);
		}

		protected override string GetConfirmCaption(CostCenterViewModel contextViewModel, object contextView)
		{
			var msgboxTitle = LocalizationService.Localize("CostCentersView_MsgBoxCaption_DeleteCostCenter");

			// Localized text starting with "@" is replaced by a fixed English caption; the
			// question below follows the same rule.
			if (msgboxTitle.StartsWith("@"))
			{
				msgboxTitle = "Delete element";
			}

			return msgboxTitle;
		}

		protected override string GetConfirmQuestion(CostCenterViewModel contextViewModel, object contextView)
		{
			var msgboxText = LocalizationService.Localize("CostCentersView_MsgBoxQuestion_DeleteCostCenter");

			if (msgboxText.StartsWith("@"))
			{
				msgboxText = "Are you sure you want to delete the cost center {0}?";
			}
			// The cost center's Name fills the {0} placeholder.
			return string.Format(msgboxText, contextViewModel.Name);
		}

		public override void Execute(CostCenterViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		public override void DeleteViewModel(CostCenterViewModel contextViewModel, bool executeAsync)
		{
			// The instance passed in is not deleted directly. The one returned by QueryViewModel
			// for its EntityId is deleted instead, with executeAsync forced to false.
			var costCenterModel = ViewModelService.QueryViewModel<CostCenterViewModel>(contextViewModel.EntityId);
			base.DeleteViewModel(costCenterModel, false);
		}
	}
}
