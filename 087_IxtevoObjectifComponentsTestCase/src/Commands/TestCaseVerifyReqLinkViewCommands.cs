/*
 * Two write-access commands switch edge labels on a TestCaseVerifyReqLinkViewModel. Show sets
 * IsEdgeLabelVisible to true and Hide sets it to false. Each then passes the model to
 * ViewModelService.UpdateViewModelAndQueryResult. Their CanExecute checks are complementary, so
 * for a non-null model only one is enabled: Show while labels are hidden, Hide while they are
 * shown. Both are disabled for a null model.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands 
{
    [CommandPosition(2600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class TestCaseVerifyReqLinkViewShowCaptionsCommand : ViewModelCommand<TestCaseVerifyReqLinkViewModel> 
    {
        public override void Execute(TestCaseVerifyReqLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = true;
            // The flag is changed before this call so that the update sees the new value; the
            // model is passed both as target and as context.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true, null);
        }

        public override bool CanExecute(TestCaseVerifyReqLinkViewModel contextViewModel) 
        {
            if (contextViewModel == null) 
            {
                return false;
            }

            return !contextViewModel.IsEdgeLabelVisible;
        }
    }

    [CommandPosition(2700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class TestCaseVerifyReqLinkViewHideCaptionsCommand : ViewModelCommand<TestCaseVerifyReqLinkViewModel> 
    {
        public override void Execute(TestCaseVerifyReqLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = false;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true, null);
        }

        public override bool CanExecute(TestCaseVerifyReqLinkViewModel contextViewModel) 
        {
            if (contextViewModel == null) 
            {
                return false;
            }

            return contextViewModel.IsEdgeLabelVisible; 
        }
    }
}
