/*
 * Shows the edge label of a needs link: the command is offered only while the label is hidden, and
 * running it sets the visibility flag and passes the updated model to ViewModelService.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class NeedsLinkViewShowCaptionsCommand : ViewModelCommand<NeedsLinkViewModel>
    {
        public override bool CanExecute(NeedsLinkViewModel contextViewModel)
        {
            if ((contextViewModel == null))
            {
                return false;
            }
            return !(contextViewModel.IsEdgeLabelVisible);
        }

        /// <summary>
        /// Execute has no null check of its own; only CanExecute turns a null model away.
        /// </summary>
        public override void Execute(NeedsLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = true;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true);
        }
    }
}
