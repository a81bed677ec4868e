/*
 * Opens the earned-value tree-map chart as the default command for EarnedValueTreeMapChartInstance
 * entities. QueryViewModelToProceed runs the AgileEarnedValueService "CalculateTreeMapChart"
 * operation under a forced wait cursor and returns the resulting pane model. The base
 * proceed-to-next-view flow then passes that model to ShowView, which opens it in the document
 * host.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueTreeMapChartInstance")]
	[DefaultCommand]
	[CommandPosition(100)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class EarnedValueTreeMapChartInstanceCommandsOpenCommand : GenericProceedToNextViewCmd<EarnedValueTreeMapChartInstancePaneModel>
	{
		protected string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService";
		protected string OperationId => "CalculateTreeMapChart";

		public override EarnedValueTreeMapChartInstancePaneModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			// The wait cursor override is tied to AgileEarnedValuePaneModel. The finally block
			// below resets it even when the calculation throws.
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(AgileEarnedValuePaneModel));
			try
			{
				// The context view model is passed both as the operation target and as a further
				// argument, along with DevianceContextEntityId. A result of any other type casts
				// to null.
				return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId, contextViewModel, Enumerable.Empty<ViewModel>()) as EarnedValueTreeMapChartInstancePaneModel;
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		protected override void ShowView(EarnedValueTreeMapChartInstancePaneModel viewModelToShow)
		{
			// A null result, from failure or a different type, simply opens nothing.
			if (viewModelToShow == null)
			{
				return;
			}
			WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow, true);
		}
	}
}
