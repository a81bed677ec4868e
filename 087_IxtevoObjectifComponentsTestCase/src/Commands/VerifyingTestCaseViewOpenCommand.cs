/*
 * Opens the source test case of a VerifyingTestCaseViewModel as a read-only TestCaseDialogModel in
 * a floating pane. Init queries the model by SourceTestCaseId and marks it read-only. Execute uses
 * that model under a wait cursor and, if a window for it is already open, shows the localized
 * warning instead of opening another. QueryViewModelToProceed gives the base class the same
 * read-only model, or null when there is no source id.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

#pragma warning disable CS0108

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(1200)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class VerifyingTestCaseViewOpenCommand : ProceedToNextViewCmd<VerifyingTestCaseViewModel, TestCaseDialogModel>
	{
		public override void Execute(VerifyingTestCaseViewModel contextViewModel, object contextView)
		{
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
			try
			{
				TestCaseDialogModel dialogModel = this.Init(contextViewModel, contextView);

				// The warning path returns early. The cursor is still reset by the finally block,
				// just as it is when Init or OpenFloatingPane throws.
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

		public TestCaseDialogModel Init(VerifyingTestCaseViewModel contextViewModel, object contextView)
		{
			TestCaseDialogModel dialogModel = ViewModelService.QueryViewModel<TestCaseDialogModel>(contextViewModel.SourceTestCaseId, 0, null);

			dialogModel.IsReadOnly = true;
			return dialogModel;
		}

		public override TestCaseDialogModel QueryViewModelToProceed(VerifyingTestCaseViewModel contextViewModel)
		{
			TestCaseDialogModel result;
			if (contextViewModel.SourceTestCaseId != null)
			{
				// The wait cursor covers only the query, and the finally block resets it even if
				// QueryViewModel throws.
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
