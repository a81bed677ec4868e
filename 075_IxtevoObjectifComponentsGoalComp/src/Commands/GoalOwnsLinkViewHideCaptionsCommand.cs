using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Hides the label on a goal owns link; available only while the label is visible, opposite to
    /// the show command.
    /// </summary>
    [CommandPosition(2500)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class GoalOwnsLinkViewHideCaptionsCommand : ViewModelCommand<GoalOwnsLinkViewModel>
    {
        public override void Execute(GoalOwnsLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = false;
            // Sends the view model back so the diagram picks up the change.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }

        public override bool CanExecute(GoalOwnsLinkViewModel contextViewModel)
        {
            return contextViewModel != null && contextViewModel.IsEdgeLabelVisible;
        }
    }
}
