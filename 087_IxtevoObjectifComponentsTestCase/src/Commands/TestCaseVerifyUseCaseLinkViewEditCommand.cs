/*
 * Edits a test-case-verifies-use-case link through a TestCaseVerifyUseCaseLinkDialogModel dialog
 * and needs only read access to open it. Redirection to another command is decided by the view
 * model, keyed on the semantic element's entity id. SetupDialog makes the dialog's semantic
 * element read-only when the user lacks write access, so read-only users can view it but not
 * change it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(2400)]
      [CommandRequiredAccessRight(AccessKind.Read)]
      public class TestCaseVerifyUseCaseLinkViewEditCommand : UpdateViewWithDialogCmd<TestCaseVerifyUseCaseLinkViewModel, TestCaseVerifyUseCaseLinkDialogModel>
    {
		public override bool IsViewModelCommandRedirected(TestCaseVerifyUseCaseLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			// The view model decides, from the semantic element's EntityId and the modifier-key
			// state, whether another command runs instead. That command is returned through
			// redirectionCommand.
			return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
		}

		protected override bool GetExecuteAsync(TestCaseVerifyUseCaseLinkViewModel contextViewModel, TestCaseVerifyUseCaseLinkDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

        public override void Execute(TestCaseVerifyUseCaseLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(TestCaseVerifyUseCaseLinkViewModel contextViewModel, TestCaseVerifyUseCaseLinkDialogModel dialogModel)
        {
            // The base setup runs first, so the read-only flag set below is the one that remains.
            base.SetupDialog(contextViewModel, dialogModel);
            // The null check lets a dialog without a semantic element open unchanged.
            if (dialogModel.SemanticElement != null)
                dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
        }
    }
}
