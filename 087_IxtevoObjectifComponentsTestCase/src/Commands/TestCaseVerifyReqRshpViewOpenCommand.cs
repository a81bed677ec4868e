/*
 * Opens the requirement linked from a TestCaseVerifyReqRshpViewModel as a floating pane, read-only
 * where the dialog supports it. Init resolves the requirement dialog type by name, queries the
 * model for RequirementId and sets IsReadOnly by reflection. Execute opens the pane unless one is
 * already open for that model; in that case it shows the shared already-open warning instead.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

#pragma warning disable CS0108

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(1000)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class TestCaseVerifyReqRshpViewOpenCommand : ViewModelCommand<TestCaseVerifyReqRshpViewModel>
	{
		public override void Execute(TestCaseVerifyReqRshpViewModel contextViewModel, object contextView)
		{
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
			try
			{
				ViewModel dialogModel = this.Init(contextViewModel, contextView);

				// The open state is checked through the pane service here, not through
				// ViewService.IsWindowOpen as in the modal-dialog commands. A newly opened pane
				// returns early, and the finally block still resets the cursor.
				if (!WpfViewService.PaneService.IsPaneOpened(dialogModel, true))
				{
					WpfViewService.PaneService.OpenFloatingPane(dialogModel);
					return;
				}
				string warningMessage = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
				string warningCaption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
				ViewModelService.ViewService.ShowMessageBox(warningMessage, warningCaption, contextViewModel);
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		public ViewModel Init(TestCaseVerifyReqRshpViewModel contextViewModel, object contextView)
		{
			ViewModel dialogModel = ViewModelService.QueryViewModel(Type.GetType("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementDialogModel,RequirementViewModels"), contextViewModel.RequirementId, 0, null);

			//set readonly
			if (dialogModel.GetType().GetProperty("IsReadOnly") != null)
				dialogModel.GetType().GetProperty("IsReadOnly").SetValue(dialogModel, true, null);
			return dialogModel;
		}
	}
}
