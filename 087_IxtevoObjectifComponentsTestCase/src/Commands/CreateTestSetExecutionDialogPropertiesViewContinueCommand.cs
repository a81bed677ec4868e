/*
 * Handles Continue on the properties page of the create-test-set-execution dialog by moving the
 * parent dialog to its sources page. QueryViewModelToProceed takes the sources view from the
 * parent dialog and creates and initializes one only when none exists yet. Execute passes that
 * view to ShowSourcesView under a wait cursor.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;

#pragma warning disable CS0108

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(500)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class CreateTestSetExecutionDialogPropertiesViewContinueCommand : ProceedToNextViewCmd<CreateTestSetExecutionDialogPropertiesViewModel, CreateTestSetExecutionDialogSourcesViewModel>
	{
		public override void Execute(CreateTestSetExecutionDialogPropertiesViewModel contextViewModel, object contextView)
		{
			try
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(CreateTestSetExecutionDialogPropertiesViewModel));

				var targetView = QueryViewModelToProceed(contextViewModel);
				// ParentViewModel must be a CreateTestSetExecutionDialogModel, or the cast throws;
				// the finally block still resets the cursor.
				var dialogModel = (CreateTestSetExecutionDialogModel)contextViewModel.ParentViewModel;
				dialogModel.ShowSourcesView(targetView);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		public override CreateTestSetExecutionDialogSourcesViewModel QueryViewModelToProceed(CreateTestSetExecutionDialogPropertiesViewModel contextViewModel)
		{
			var dialog = (CreateTestSetExecutionDialogModel)contextViewModel.ParentViewModel;
			var result = dialog.SourcesView;
			// A second Continue reuses the sources view already held by the dialog rather than
			// building a new one.
			if (result == null)
			{
				result = new CreateTestSetExecutionDialogSourcesViewModel();
				result.InitNew(contextViewModel.OwnerEntityId, dialog);
			}
			return result;
		}
	}
}
