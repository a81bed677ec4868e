/*
 * Hides the edge label of a needs link: the command is offered only while the label is shown, and
 * running it clears the visibility flag and passes the model to ViewModelService.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(1700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class NeedsLinkViewHideCaptionsCommand : ViewModelCommand<NeedsLinkViewModel>
    {
        public override bool CanExecute(NeedsLinkViewModel contextViewModel)
        {
            if ((contextViewModel == null))
            {
                return false;
            }
            // For a non-null model this test is the exact opposite of the Show command's, so only
            // one of the pair is enabled at a time.
            return (contextViewModel.IsEdgeLabelVisible);
        }

        public override void Execute(NeedsLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = false;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true);
        }
    }
}
