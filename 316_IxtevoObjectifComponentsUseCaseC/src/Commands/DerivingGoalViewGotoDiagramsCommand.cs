/*
 * Opens the diagram selection dialog for the goal of a deriving goal row. Execute first asks
 * OpenDiagramsService for the dialog model using GoalId, then shows it. When the dialog closes
 * with OK and a chosen diagram, that diagram is copied to the parent use case dialog. The dialog
 * model is removed from the view model factory whatever the result.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands {
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
    
    /// <summary>
    /// Implementation of DerivingGoalView.GotoDiagrams command
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(AccessKind.Read)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(500)]
    public class DerivingGoalViewGotoDiagramsCommand : ViewModelCommand<DerivingGoalViewModel> {
		public override void Execute(DerivingGoalViewModel contextViewModel, object contextView) {
			SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
			ShowView(contextViewModel, viewModelToShow);
		}

		public SelectDiagramsDialogModel QueryViewModelToProceed(DerivingGoalViewModel contextViewModel) {
			return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.GoalId);
		}

		private void ShowView(DerivingGoalViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow) {
			// A null dialog model means there is nothing to show, so no dialog opens and
			// OnDialogClosed never runs.
			if (viewModelToShow == null) {
				return;
			}

			// The lambda captures both view models so the close handler can reach them when the
			// dialog reports its result.
			ViewService.ShowDialog(viewModelToShow, null, null, result => OnDialogClosed(contextViewModel, viewModelToShow, result));
		}

		private void OnDialogClosed(DerivingGoalViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult) {
			if (dialogResult == DialogResult.OK && viewModelToShow.LastOpenedDiagram != null) {
				// store diagram in goalevel, so that option diagram is preselected next time
				(contextViewModel.ParentViewModel as UseCaseDialogModel).LastOpenedDiagram = viewModelToShow.LastOpenedDiagram;
			}
            // Runs on every close, OK or not, so the dialog model does not stay registered in the
            // factory.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
		}
	}
}
