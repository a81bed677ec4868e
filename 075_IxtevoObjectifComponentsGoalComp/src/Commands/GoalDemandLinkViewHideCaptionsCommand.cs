/*
 * Hides the edge caption of a goal demand link by clearing IsEdgeLabelVisible, then passes the
 * same view model as both arguments of UpdateViewModelAndQueryResult.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(2400)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class GoalDemandLinkViewHideCaptionsCommand : ViewModelCommand<GoalDemandLinkViewModel>
    {
        public override void Execute(GoalDemandLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = false;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }

        public override bool CanExecute(GoalDemandLinkViewModel contextViewModel)
        {
            // Enabled only when the model is non-null and its caption is visible, so for a given
            // link only one of the hide and show commands is offered.
            return contextViewModel != null && contextViewModel.IsEdgeLabelVisible;
        }
    }
}
