/*
 * Hides the edge label of a represents link. Execute clears IsEdgeLabelVisible before handing the
 * view model to UpdateViewModelAndQueryResult, so the update carries the new value. CanExecute is
 * false for a null view model or for a label that is already hidden. Because of this, this command
 * and the show command are never enabled together.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Hides the captions of the representing attach relationship.
    /// </summary>
    [CommandPosition(1700)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class RepresentsLinkViewHideCaptionsCommand : ViewModelCommand<RepresentsLinkViewModel>
    {
        public override void Execute(RepresentsLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = false;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true);
        }

        public override bool CanExecute(RepresentsLinkViewModel contextViewModel)
        {
            if (contextViewModel == null)
                return false;

            return contextViewModel.IsEdgeLabelVisible;
        }
    }
}
