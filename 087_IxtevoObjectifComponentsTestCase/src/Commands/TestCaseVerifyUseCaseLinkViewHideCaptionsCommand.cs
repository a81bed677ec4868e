/*
 * Hides the captions of a use case link and needs write access. CanExecute is true only while
 * captions are visible, so this command and the show-captions command are never available together
 * for the same view model.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(2600)]
      [CommandRequiredAccessRight(AccessKind.Write)]
      public class TestCaseVerifyUseCaseLinkViewHideCaptionsCommand : ViewModelCommand<TestCaseVerifyUseCaseLinkViewModel>
    {
        public override void Execute(TestCaseVerifyUseCaseLinkViewModel contextViewModel, object contextView)
        {
            // Clearing the flag first means the asynchronous update below sends the hidden state.
            contextViewModel.IsEdgeLabelVisible = false;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true);
        }

        public override bool CanExecute(TestCaseVerifyUseCaseLinkViewModel contextViewModel)
        {
            // A null context makes the command unavailable.
            if (contextViewModel == null)
                return false;

            return contextViewModel.IsEdgeLabelVisible;
        }
    }
}
