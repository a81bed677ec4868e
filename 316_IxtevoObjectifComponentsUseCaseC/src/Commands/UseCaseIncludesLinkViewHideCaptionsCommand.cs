/*
 * Hides the edge label of an includes link. It is enabled only while that label is shown, and
 * running it clears the flag and passes the model to ViewModelService.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(2700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UseCaseIncludesLinkViewHideCaptionsCommand : ViewModelCommand<UseCaseIncludesLinkViewModel>
    {
        public override bool CanExecute(UseCaseIncludesLinkViewModel contextViewModel)
        {
            if ((contextViewModel == null))
            {
                return false;
            }
            return (contextViewModel.IsEdgeLabelVisible);
        }

        /// <summary>
        /// Execute has no null check; only CanExecute turns a null model away.
        /// </summary>
        public override void Execute(UseCaseIncludesLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = false;

            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true);
        }
    }
}
