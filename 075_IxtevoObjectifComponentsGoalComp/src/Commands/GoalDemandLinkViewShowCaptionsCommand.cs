/*
 * Shows the edge caption of a goal demand link by setting IsEdgeLabelVisible, then passes the same
 * view model as both arguments of UpdateViewModelAndQueryResult.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(2500)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class GoalDemandLinkViewShowCaptionsCommand : ViewModelCommand<GoalDemandLinkViewModel>
    {
        public override void Execute(GoalDemandLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = true;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }

        public override bool CanExecute(GoalDemandLinkViewModel contextViewModel)
        {
            // Enabled only when the model is non-null and its caption is hidden, the exact
            // opposite of the hide command's condition.
            return contextViewModel != null && !contextViewModel.IsEdgeLabelVisible;
        }
    }
}
