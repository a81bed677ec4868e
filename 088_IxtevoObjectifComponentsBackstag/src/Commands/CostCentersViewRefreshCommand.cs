/*
 * Refreshes the cost centers view through CostCenterHelper while a wait cursor is forced for that
 * view type.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandRequiredAccessRight(AccessKind.None)]
	[CommandPosition(200)]
	public class CostCentersViewRefreshCommand : ExecuteCmd<CostCentersViewModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CostCenterService";
		protected override string OperationId => "RefreshCostCenters";

		public override void Execute(CostCentersViewModel contextViewModel, object contextView)
		{
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(CostCentersViewModel));

			// The cursor override is undone in finally, so a refresh that throws does not leave
			// the wait cursor showing.
			try
			{
				CostCenterHelper.RefreshCostCentersView(contextViewModel);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
	}
}
