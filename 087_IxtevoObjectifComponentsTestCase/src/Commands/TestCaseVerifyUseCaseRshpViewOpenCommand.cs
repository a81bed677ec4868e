/*
 * Opens the use case linked from a TestCaseVerifyUseCaseRshpViewModel as a modal dialog, read-only
 * where the dialog exposes an IsReadOnly property. Init queries the use case dialog model through
 * a type resolved from its name. Execute warns instead if that model's window is already open;
 * otherwise it shows the dialog and removes the model from the view model factory when the dialog
 * closes. The wait cursor is reset on every path.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

#pragma warning disable CS0108

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(900)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class TestCaseVerifyUseCaseRshpViewOpenCommand : ViewModelCommand<TestCaseVerifyUseCaseRshpViewModel>
	{
		public override void Execute(TestCaseVerifyUseCaseRshpViewModel contextViewModel, object contextView)
		{
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
			try
			{
				ViewModel dialogModel = this.Init(contextViewModel, contextView);

				if (ViewModelService.ViewService.IsWindowOpen(dialogModel))
				{
					string warningMessage = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
					string warningCaption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
					ViewModelService.ViewService.ShowMessageBox(warningMessage, warningCaption, contextViewModel);
					return;
				}

				#region WPF specific
				// The close callback ignores the DialogResult, so the factory entry is dropped on
				// any outcome.
				ViewModelService.ViewService.ShowDialog(dialogModel, null, null, delegate (DialogResult result)
				{
					ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
				});
				#endregion
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		public ViewModel Init(TestCaseVerifyUseCaseRshpViewModel contextViewModel, object contextView)
		{
			// Type.GetType yields null when the named type can't be resolved at run time.
			ViewModel dialogModel = ViewModelService.QueryViewModel(Type.GetType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDialogModel,UseCaseViewModels"), contextViewModel.UseCaseId, 0, null);

			//set readonly
			if (dialogModel.GetType().GetProperty("IsReadOnly") != null)
				dialogModel.GetType().GetProperty("IsReadOnly").SetValue(dialogModel, true, null);
			return dialogModel;
		}
	}
}
