/*
 * Opens a dialog for choosing diagrams of the source test case from a use case's verifying test
 * case view. OpenDiagramsService builds the dialog model from SourceTestCaseId, and a null result
 * shows nothing. After an OK close with an opened diagram, the diagram is written to the parent's
 * LastOpenedDiagram property through reflection. The dialog model is always removed from the
 * factory when the dialog closes.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(900)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class UseCaseVerifyingTestCaseViewGotoDiagramsCommand : ViewModelCommand<UseCaseVerifyingTestCaseViewModel>
	{
		public override void Execute(UseCaseVerifyingTestCaseViewModel contextViewModel, object contextView)
		{
			SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
			ShowView(contextViewModel, viewModelToShow);
		}

		public SelectDiagramsDialogModel QueryViewModelToProceed(UseCaseVerifyingTestCaseViewModel contextViewModel)
		{
			return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.SourceTestCaseId);
		}

		private void ShowView(UseCaseVerifyingTestCaseViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
		{
			if (viewModelToShow == null)
				return;

			// The lambda keeps the context and dialog view models, so the close handler works on
			// the instances that were shown.
			ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => OnDialogClosed(contextViewModel, viewModelToShow, result));
		}

		private void OnDialogClosed(UseCaseVerifyingTestCaseViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
		{
			// Both conditions must hold. A canceled dialog or a missing diagram skips the update.
			if(dialogResult == DialogResult.OK && viewModelToShow.LastOpenedDiagram != null )
			{
				// Reflection on the parent's runtime type lets any parent with a settable
				// LastOpenedDiagram property receive the value. If no such property exists,
				// GetProperty returns null and the SetValue call throws.
				contextViewModel.ParentViewModel.GetType().GetProperty("LastOpenedDiagram").SetValue(contextViewModel.ParentViewModel, viewModelToShow.LastOpenedDiagram, null);
			}

			// This runs whatever the dialog result, so each dialog model is removed from the
			// factory exactly once after it closes.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
		}
	}
}
