/*
 * Creates a cost center through a dialog opened from the cost centers view, passing "CostCenters"
 * to the base constructor. The command is offered only when the view is in administrative mode.
 * InitDialog supplies the dialog model that CostCenterHelper builds for the view.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandRequiredAccessRight(AccessKind.Create)]
	[CommandPosition(100)]
	public class CostCentersViewCreateCostCenterCommand : CreateViewWithDialogCmd<CostCentersViewModel, CostCenterDialogModel, CostCenterViewModel>
	{
		/// <summary>
		/// Default ctor
		/// </summary>
		public CostCentersViewCreateCostCenterCommand() : base("CostCenters") { }

		protected override bool GetExecuteAsync(CostCentersViewModel contextViewModel, CostCenterDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override bool CanExecute(CostCentersViewModel contextViewModel)
		{
			// Availability follows the view's administrative mode, through the same helper check
			// the member removal command uses.
			return CostCenterHelper.IsAdministrativeMode(contextViewModel);
		}

		public override CostCenterDialogModel InitDialog(CostCentersViewModel contextViewModel)
		{
			return CostCenterHelper.InitializeCostCenterDialog(contextViewModel);
		}
	}
}
