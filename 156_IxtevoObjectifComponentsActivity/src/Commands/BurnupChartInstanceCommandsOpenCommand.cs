/*
 * Default command for a BurnupChartInstance, at position 300 with a Write access right. It asks a
 * model service operation to compute a BurnupChartInstancePaneModel and opens that pane in the
 * document content host. The class fills two hooks of GenericProceedToNextViewCmd.
 * QueryViewModelToProceed runs the operation named by ModelServiceId and OperationId while a wait
 * cursor is forced. ShowView opens whatever non-null pane came back. Execute only forwards to the
 * base.
 */
#pragma warning disable 0105

using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
#pragma warning restore 0105

	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance")]     [CommandRequiredAccessRight(AccessKind.Write)]     [CommandPosition(300)]    [DefaultCommand]    public partial class BurnupChartInstanceCommandsOpenCommand : GenericProceedToNextViewCmd<BurnupChartInstancePaneModel>
	{
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
		protected string ModelServiceId
		{
			get
			{
				// This service id is the first argument to ExecuteOperation. The earned value open
				// command names the same service and differs only in its OperationId.
				return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService";
			}
		}
		protected string OperationId
		{
			get
			{
				// The operation name is the second argument to ExecuteOperation and selects the
				// burnup chart calculation on the service above.
				return "CalculateBurnupChartPane";
			}
		}
		protected override void ShowView(BurnupChartInstancePaneModel viewModelToShow)
		{
			// The as-cast in QueryViewModelToProceed gives null when the operation returns nothing
			// or another type. In that case no pane is opened and nothing is reported.
			if (viewModelToShow != null)
			{
				WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow, true);
			}
		}
		public override BurnupChartInstancePaneModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			// The cursor is forced to Wait before the possibly slow operation. The reset in
			// finally keeps it from staying busy if ExecuteOperation throws.
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
			try
			{
				// No other view models are sent. contextViewModel fills two separate parameter
				// slots of ExecuteOperation.
				IEnumerable<ViewModel> otherViewModels = Enumerable.Empty<ViewModel>();
				return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, this.DevianceContextEntityId, contextViewModel, otherViewModels) as BurnupChartInstancePaneModel;
			}
			finally
			{
				// This runs on both the return path and the exception path, so every
				// StronglyOverrideCursor here is matched by one reset.
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
	}
}
