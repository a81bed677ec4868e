/*
 * Opens a dialog for choosing diagrams of the use case referenced by a relationship view.
 * OpenDiagramsService builds the dialog model from UseCaseId. When it returns null, nothing is
 * shown. When the dialog closes with OK and a diagram was opened, that diagram is copied to the
 * parent TestCaseDialogModel. The dialog model is always removed from the factory when the dialog
 * closes.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(800)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class TestCaseVerifyUseCaseRshpViewGotoDiagramsCommand : ViewModelCommand<TestCaseVerifyUseCaseRshpViewModel>
	{
		public override void Execute(TestCaseVerifyUseCaseRshpViewModel contextViewModel, object contextView)
		{
			SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
			ShowView(contextViewModel, viewModelToShow);
		}

		public SelectDiagramsDialogModel QueryViewModelToProceed(TestCaseVerifyUseCaseRshpViewModel contextViewModel)
		{
			return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.UseCaseId);
		}

		private void ShowView(TestCaseVerifyUseCaseRshpViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
		{
			if (viewModelToShow == null)
				return;

			// The callback captures both view models, so the close handling runs against the same
			// instances that opened the dialog.
			ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => OnDialogClosed(contextViewModel, viewModelToShow, result));
		}

		private void OnDialogClosed(TestCaseVerifyUseCaseRshpViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
		{
			// A canceled dialog, or an OK with no diagram opened, leaves the parent unchanged.
			if(dialogResult == DialogResult.OK && viewModelToShow.LastOpenedDiagram != null )
			{
				((TestCaseDialogModel)contextViewModel.ParentViewModel).LastOpenedDiagram = viewModelToShow.LastOpenedDiagram;
			}

			// This runs for every dialog result, so each shown dialog model leaves the factory
			// once it closes.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
		}
	}
}
