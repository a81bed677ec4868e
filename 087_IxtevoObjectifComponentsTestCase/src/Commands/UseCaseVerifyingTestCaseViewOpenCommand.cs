/*
 * Opens the source test case of a UseCaseVerifyingTestCaseViewModel as a read-only
 * TestCaseDialogModel in a floating pane. Execute takes the model from Init and warns instead of
 * opening when its window is already open. QueryViewModelToProceed builds the same read-only model
 * for the navigation base class. Both paths that query the model hold a wait cursor and reset it
 * in a finally block.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

#pragma warning disable CS0108

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(1000)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class UseCaseVerifyingTestCaseViewOpenCommand : ProceedToNextViewCmd<UseCaseVerifyingTestCaseViewModel, TestCaseDialogModel>
	{
		public override void Execute(UseCaseVerifyingTestCaseViewModel contextViewModel, object contextView)
		{
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
			try
			{
				TestCaseDialogModel dialogModel = this.Init(contextViewModel, contextView);

				// Returning here keeps one window per dialog model, and the finally block still
				// restores the cursor.
				if (ViewModelService.ViewService.IsWindowOpen(dialogModel))
				{
					string warningMessage = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
					string warningCaption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
					ViewModelService.ViewService.ShowMessageBox(warningMessage, warningCaption, contextViewModel);
					return;
				}

				#region WPF specific
				WpfViewService.PaneService.OpenFloatingPane(dialogModel);
				#endregion
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		public TestCaseDialogModel Init(UseCaseVerifyingTestCaseViewModel contextViewModel, object contextView)
		{
			TestCaseDialogModel dialogModel = ViewModelService.QueryViewModel<TestCaseDialogModel>(contextViewModel.SourceTestCaseId, 0, null);

			// IsReadOnly is set before Execute checks or shows the model.
			dialogModel.IsReadOnly = true;
			return dialogModel;
		}

		public override TestCaseDialogModel QueryViewModelToProceed(UseCaseVerifyingTestCaseViewModel contextViewModel)
		{
			TestCaseDialogModel result;
			// A null SourceTestCaseId yields a null result without any query or cursor change.
			if (contextViewModel.SourceTestCaseId != null)
			{
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
				try
				{
					TestCaseDialogModel dialogModel = ViewModelService.QueryViewModel<TestCaseDialogModel>(contextViewModel.SourceTestCaseId, 0, null);

					dialogModel.IsReadOnly = true;
					result = dialogModel;
				}
				finally
				{
					ViewModelService.CursorService.ResetOverrideCursor();
				}
			}
			else
			{
				result = null;
			}
			return result;
		}
	}
}
