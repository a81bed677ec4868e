/*
 * Shows the edge caption of a context rule application link by setting IsEdgeLabelVisible, then
 * passes the same view model as both arguments of UpdateViewModelAndQueryResult.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(2400)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class ContextRuleApplicationLinkViewShowCaptionsCommand : ViewModelCommand<ContextRuleApplicationLinkViewModel>
    {
        public override void Execute(ContextRuleApplicationLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = true;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }

        public override bool CanExecute(ContextRuleApplicationLinkViewModel contextViewModel)
        {
            // Enabled only when the model is non-null and its caption is hidden, the exact
            // opposite of the hide command's condition.
            return contextViewModel != null && !contextViewModel.IsEdgeLabelVisible;
        }
    }
}
