using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Shows the label on a stakeholder requirement-interest link; available only while it is
    /// hidden, so show and hide never both appear.
    /// </summary>
    [CommandPosition(2600)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class StakeholderReqInterstLinkViewShowCaptionsCommand : ViewModelCommand<StakeholderReqInterstLinkViewModel>
    {
        public override void Execute(StakeholderReqInterstLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = true;
            // Sends the view model back so the diagram picks up the change.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }

        public override bool CanExecute(StakeholderReqInterstLinkViewModel contextViewModel)
        {
            return contextViewModel != null && !contextViewModel.IsEdgeLabelVisible;
        }
    }
}
