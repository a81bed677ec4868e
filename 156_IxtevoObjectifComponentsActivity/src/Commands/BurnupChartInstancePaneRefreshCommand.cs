/*
 * Recalculates the burnup chart shown in an open chart pane. The context pane model is handed to
 * the named agile earned value operation. A busy cursor stays on while the call runs.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary>
	/// Front-End Command that will calculate / refresh the BurnupChart<br/>
	/// Calls the operation "RefreshBurnupChartInstance" from the model service <see cref="AgileEarnedValueService"/>
	/// </summary>
	[CommandPosition(300)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class BurnupChartInstancePaneRefreshCommand : ExecuteCmd<BurnupChartInstancePaneModel>
	{

		/// <inheritdoc />
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService";

		/// <inheritdoc />
		protected override string OperationId => "RefreshBurnupChartInstance";

		/// <inheritdoc />
		protected override List<ViewModel> GetViewModelsToRefresh(BurnupChartInstancePaneModel contextViewModel)
		{
			return new List<ViewModel> { contextViewModel };
		}

		protected override bool GetExecuteAsync(BurnupChartInstancePaneModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <inheritdoc />
		public override void Execute(BurnupChartInstancePaneModel contextViewModel, object contextView)
		{
			// The busy cursor is tied to the pane model type and is reset in finally, so it is
			// cleared even if the operation throws.
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(BurnupChartInstancePaneModel));
			try
			{
				// No extra inputs are sent; the pane model itself is passed as both context and
				// second argument of the operation.
				var inputViewModels = Enumerable.Empty<ViewModel>();
				// Execute the calculation again.
				ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, inputViewModels);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
	}
}
