/*
 * Hides all three labels of a communicates link (source, target and edge) in one step, then passes
 * the updated model to ViewModelService.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(3300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UseCaseCommunicatesLinkViewHideCaptionsCommand : ViewModelCommand<UseCaseCommunicatesLinkViewModel>
    {
        public override bool CanExecute(UseCaseCommunicatesLinkViewModel contextViewModel)
        {
            if ((contextViewModel == null))
            {
                return false;
            }
            // Enabled while any label is visible. With only the source label shown it returns
            // true; after Execute all three are false, so it returns false.
            return (contextViewModel.IsTargetLabelVisible || contextViewModel.IsSourceLabelVisible || contextViewModel.IsEdgeLabelVisible);
        }

        public override void Execute(UseCaseCommunicatesLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = false;
            contextViewModel.IsSourceLabelVisible = false;
            contextViewModel.IsTargetLabelVisible = false;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true);
        }
    }
}
