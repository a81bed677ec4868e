/*
 * Hides the edge caption of a context element rule application link by clearing
 * IsEdgeLabelVisible, then passes the same view model as both arguments of
 * UpdateViewModelAndQueryResult.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(2500)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class ContextElementRuleApplicationLinkViewHideCaptionsCommand : ViewModelCommand<ContextElementRuleApplicationLinkViewModel>
    {
        public override void Execute(ContextElementRuleApplicationLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = false;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }

        public override bool CanExecute(ContextElementRuleApplicationLinkViewModel contextViewModel)
        {
            // Enabled only when the model is non-null and its caption is visible, so for a given
            // link only one of the hide and show commands is offered.
            return contextViewModel != null && contextViewModel.IsEdgeLabelVisible;
        }
    }
}
