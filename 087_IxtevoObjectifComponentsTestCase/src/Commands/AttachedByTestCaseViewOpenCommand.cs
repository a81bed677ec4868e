/*
 * Opens the test case referred to by an AttachedByTestCaseViewModel as a read-only
 * TestCaseDialogModel. Execute shows a wait cursor and builds the dialog through Init. It then
 * either warns that the dialog's window is already open or shows the dialog in a floating pane.
 * The cursor override is reset in a finally block on every path. QueryViewModelToProceed builds
 * the same read-only dialog for the navigation base class, or yields null when the context has no
 * TestCaseId.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

#pragma warning disable CS0108

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(1100)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class AttachedByTestCaseViewOpenCommand : ProceedToNextViewCmd<AttachedByTestCaseViewModel, TestCaseDialogModel>
	{
		public override void Execute(AttachedByTestCaseViewModel contextViewModel, object contextView)
		{
			ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait, typeof(ViewModel));
			try
			{
				TestCaseDialogModel dialogModel = this.Init(contextViewModel, contextView);

				// No second window is opened for the same dialog model: the user gets a localized
				// warning and the method returns, with the finally block still restoring the
				// cursor.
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

		public TestCaseDialogModel Init(AttachedByTestCaseViewModel contextViewModel, object contextView)
		{
			TestCaseDialogModel dialogModel = ViewModelService.QueryViewModel<TestCaseDialogModel>(contextViewModel.TestCaseId, 0, null);

			// IsReadOnly is set before Execute checks or shows the model.
			dialogModel.IsReadOnly = true;
			return dialogModel;
		}

		public override TestCaseDialogModel QueryViewModelToProceed(AttachedByTestCaseViewModel contextViewModel)
		{
			TestCaseDialogModel result;
			// Without a TestCaseId there is nothing to load, so the result is null and no cursor
			// override is made.
			if (contextViewModel.TestCaseId != null)
			{
				ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait, typeof(ViewModel));
				try
				{
					TestCaseDialogModel dialogModel = ViewModelService.QueryViewModel<TestCaseDialogModel>(contextViewModel.TestCaseId, 0, null);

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
