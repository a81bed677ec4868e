/*
 * Re-runs the AgileEarnedValueService "RefreshTreeMapChart" operation for an open tree-map chart
 * pane and refreshes that same pane. The base execution is wrapped in a wait cursor that is always
 * reset afterwards.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	[CommandPosition(400)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class EarnedValueTreeMapChartInstancePaneRefreshCommand : ExecuteCmd<EarnedValueTreeMapChartInstancePaneModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService";

		protected override string OperationId => "RefreshTreeMapChart";

		/// <summary>
		/// Only the chart pane itself is refreshed, because the operation targets the pane model.
		/// </summary>
		protected override List<ViewModel> GetViewModelsToRefresh(EarnedValueTreeMapChartInstancePaneModel contextViewModel)
		{
			return new List<ViewModel> { contextViewModel };
		}

		protected override bool GetExecuteAsync(EarnedValueTreeMapChartInstancePaneModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(EarnedValueTreeMapChartInstancePaneModel contextViewModel, object contextView)
		{
			// This uses the same cursor override as the open command. The finally block resets it
			// even if the refresh throws.
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(AgileEarnedValuePaneModel));
			try { base.Execute(contextViewModel, contextView); }
			finally { ViewModelService.CursorService.ResetOverrideCursor(); }
			
		}
	}
}
