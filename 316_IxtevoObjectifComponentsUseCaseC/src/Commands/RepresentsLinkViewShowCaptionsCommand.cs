/*
 * Shows the edge label of a represents link. It mirrors the hide command: Execute sets
 * IsEdgeLabelVisible to true and then updates and requeries the view model. CanExecute is true
 * only for a non-null view model whose label is currently hidden.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Shows the captions of the representing attach relationship.
    /// </summary>
    [CommandPosition(1800)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class RepresentsLinkViewShowCaptionsCommand : ViewModelCommand<RepresentsLinkViewModel>
    {
        public override void Execute(RepresentsLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = true;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true);
        }

        public override bool CanExecute(RepresentsLinkViewModel contextViewModel)
        {
            if (contextViewModel == null)
                return false;

            return !contextViewModel.IsEdgeLabelVisible;
        }
    }
}
