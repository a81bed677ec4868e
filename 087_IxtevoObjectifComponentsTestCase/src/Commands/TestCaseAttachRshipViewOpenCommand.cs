/*
 * Opens the file product linked from a TestCaseAttachRshipViewModel as a modal dialog, read-only
 * where the dialog supports it. Init loads the dialog model by a type resolved from its name and
 * sets IsReadOnly by reflection. Execute warns and stops if the model's window is already open.
 * Otherwise it shows the dialog and drops the model from the view model factory once the dialog
 * closes.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

#pragma warning disable CS0108

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(1200)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class TestCaseAttachRshipViewOpenCommand : ViewModelCommand<TestCaseAttachRshipViewModel>
	{
		public override void Execute(TestCaseAttachRshipViewModel contextViewModel, object contextView)
		{
			ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait, typeof(ViewModel));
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
				ViewModelService.ViewService.ShowDialog(dialogModel, null, null, delegate (DialogResult result)
				{
					// Runs on close whatever DialogResult the dialog returns.
					ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
				});
				#endregion
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		public ViewModel Init(TestCaseAttachRshipViewModel contextViewModel, object contextView)
		{
			// The type is resolved by its assembly-qualified name at run time, so this file names
			// no type from the product assembly. Type.GetType yields null when that name can't be
			// resolved.
			ViewModel dialogModel = ViewModelService.QueryViewModel(Type.GetType("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductDialogViewModel,ProductViewModels"), contextViewModel.ServerFileProductId, 0, null);

			//set readonly
			if (dialogModel.GetType().GetProperty("IsReadOnly") != null)
				dialogModel.GetType().GetProperty("IsReadOnly").SetValue(dialogModel, true, null);

			return dialogModel;
		}
	}
}
