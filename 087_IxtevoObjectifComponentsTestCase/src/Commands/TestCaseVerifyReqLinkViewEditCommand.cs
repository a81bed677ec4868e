using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(2500)]
    [CommandRequiredAccessRight(AccessKind.Read)]    
    public class TestCaseVerifyReqLinkViewEditCommand : UpdateViewWithDialogCmd<TestCaseVerifyReqLinkViewModel, TestCaseVerifyReqLinkDialogModel>
    {
        /// <summary>
        /// Determines whether the "guy opens the manager and double clicks the element" use case applies 
        /// and if so - initializes the parameters for it.
        /// </summary>
        /// <param name="contextViewModel">The view model to check.</param>
        public override bool IsViewModelCommandRedirected(TestCaseVerifyReqLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // The redirect check uses the linked element's entity id, so SemanticElement must not
            // be null here.
            return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }

        /// <inheritdoc />
        protected override bool GetExecuteAsync(TestCaseVerifyReqLinkViewModel contextViewModel, TestCaseVerifyReqLinkDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(TestCaseVerifyReqLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(TestCaseVerifyReqLinkViewModel contextViewModel, TestCaseVerifyReqLinkDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // The assignment only applies when a SemanticElement is linked; read-only follows
            // missing write access.
            if (dialogModel.SemanticElement != null)
                dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
        }
    }
}
