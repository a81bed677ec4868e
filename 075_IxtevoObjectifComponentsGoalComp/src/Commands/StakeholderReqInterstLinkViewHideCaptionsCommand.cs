using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Hides the label on a stakeholder requirement-interest link; available only while it is
    /// visible, so show and hide never both appear.
    /// </summary>
    [CommandPosition(2700)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class StakeholderReqInterstLinkViewHideCaptionsCommand : ViewModelCommand<StakeholderReqInterstLinkViewModel>
    {
        public override void Execute(StakeholderReqInterstLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = false;
            // Sends the view model back so the diagram picks up the change.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }

        public override bool CanExecute(StakeholderReqInterstLinkViewModel contextViewModel)
        {
            return contextViewModel != null && contextViewModel.IsEdgeLabelVisible;
        }
    }
}
