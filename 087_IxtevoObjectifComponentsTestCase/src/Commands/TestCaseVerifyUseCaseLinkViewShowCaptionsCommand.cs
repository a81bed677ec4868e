/*
 * Shows the captions of a use case link and needs write access. CanExecute is true only while
 * captions are hidden, which mirrors the hide-captions command.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(2500)]
      [CommandRequiredAccessRight(AccessKind.Write)]
      public class TestCaseVerifyUseCaseLinkViewShowCaptionsCommand : ViewModelCommand<TestCaseVerifyUseCaseLinkViewModel>
    {
        public override void Execute(TestCaseVerifyUseCaseLinkViewModel contextViewModel, object contextView)
        {
            // Setting the flag before the asynchronous update makes the refreshed view show the
            // labels.
            contextViewModel.IsEdgeLabelVisible = true;
       		ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true);
        }

        public override bool CanExecute(TestCaseVerifyUseCaseLinkViewModel contextViewModel)
        {
            // A null context makes the command unavailable.
            if (contextViewModel == null)
                return false;

            return !contextViewModel.IsEdgeLabelVisible;
        }
    }
}
