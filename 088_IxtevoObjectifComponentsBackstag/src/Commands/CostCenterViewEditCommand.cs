/*
 * Opens the edit dialog for a cost center. Execute fetches a CostCenterDialogModel for the
 * selected cost center, and SetupDialog links it to the parent list and sets its read-only state.
 * The dialog is then validated before it is shown.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(500)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	[DefaultCommand]
	public class CostCenterViewEditCommand : UpdateViewWithDialogCmd<CostCenterViewModel, CostCenterDialogModel>
	{
		protected override bool GetExecuteAsync(CostCenterViewModel contextViewModel,
			CostCenterDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override bool CanExecute(CostCenterViewModel contextViewModel)
		{
			return CostCenterHelper.IsAdministrativeMode(contextViewModel?.ParentViewModel);
		}

		public override void Execute(CostCenterViewModel contextViewModel, object contextView)
		{
			var dialogModel = ViewModelService.QueryViewModel<CostCenterDialogModel>(contextViewModel);
			SetupDialog(contextViewModel, dialogModel);
			// Validation runs after SetupDialog, so it sees the linked view and the read-only flag
			// already set.
			dialogModel.ValidateDialogOnInitialization();
			ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
		}

		protected override void SetupDialog(CostCenterViewModel contextViewModel, CostCenterDialogModel dialogModel)
		{
			// This is null when the parent is not a CostCentersViewModel, because of the as cast.
			dialogModel.CostCentersView = contextViewModel.ParentViewModel as CostCentersViewModel;

			// This is the same test as CanExecute; when it fails, the dialog is made read-only.
			if(!CostCenterHelper.IsAdministrativeMode(contextViewModel?.ParentViewModel))
			{
				dialogModel.IsReadOnly = true;
			}
		}
	}
}
