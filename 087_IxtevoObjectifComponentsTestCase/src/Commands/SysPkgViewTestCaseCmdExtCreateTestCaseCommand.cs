/*
 * Creates a test case from a package context through a dialog. Execute shows a busy cursor, builds
 * the dialog through InitDialog, attaches the caller's result callback and opens the dialog as a
 * floating pane. A multi-user conflict raised on the way is reported to the error provider, and
 * the cursor override is reset in the finally block on every exit from the try. CanExecute needs
 * the base check, a non-null context whose entity id grants create access, and workspace-menu
 * rights to create the test case type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	/// <summary>
	/// Command to create a TesCase.
	/// </summary>
	[CommandPosition(100)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
	[CommandCreatingTypes("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
	public class SysPkgViewTestCaseCmdExtCreateTestCaseCommand : GenericCreateViewWithDialogCmd<TestCaseDialogModel>, IGenericConfigurableCommand
	{
		/// <summary>
		/// Hands the decision to the context view model's create-redirection check for "TestCase",
		/// using the deviance context entity id; when it returns true, redirectionCommand holds the
		/// command to run instead.
		/// </summary>
		public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
			return contextViewModel.IsCreateViewModelCommandRedirected(this.DevianceContextEntityId, "TestCase", areModifierKeysPressed, out redirectionCommand);
		}

		#region ViewCommand

		protected override bool GetExecuteAsync(ViewModel contextViewModel, TestCaseDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override TestCaseDialogModel InitDialog(ViewModel contextViewModel)
		{
			TestCaseDialogModel dialogModel = base.InitDialog(contextViewModel);
			// The dialog is forced editable, whatever the base initialisation set.
			dialogModel.IsReadOnly = false;
			return dialogModel;
		}

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
		    // Runs the three-argument overload with no result callback.
		    this.Execute(contextViewModel, contextView, null);
	    }

		public override void Execute(ViewModel contextViewModel, object contextView, Action<ViewModel> processResultAction)
		{
			// The busy cursor is set just before the try, so the finally resets it whether
			// InitDialog, the callback assignment or opening the pane succeeds or throws.
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
			try
			{
				TestCaseDialogModel dialog = InitDialog(contextViewModel);
				// The callback is null when this is reached through the two-argument Execute.
				dialog.ProcessResultAction = processResultAction;
				WpfViewService.PaneService.OpenFloatingPane(dialog);
			}
			catch (MultiUserException mue)
			{
				// Only MultiUserException is caught and turned into an error entry; other
				// exceptions propagate after the cursor is reset.
				ErrorProvider.Instance.AddError(new MultiUserError(mue));
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
		public override bool CanExecute(ViewModel contextViewModel)
        {
			// Short-circuit order matters: the null check on contextViewModel runs before EntityId
			// is read.
			return base.CanExecute(contextViewModel)
			   && (contextViewModel != null && contextViewModel.EntityId.HasCreateAccessKind())
			   && ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase", null);
        }

		/// <summary>
		/// Also offers this command on the references control.
		/// </summary>
		public override bool IsAvailableOnReferencesControl { get { return true; } }
		#endregion

	}
}
