/*
 * Shows the edge label of an includes link. It is enabled only while that label is hidden, so
 * together with the Hide command exactly one of the two is enabled for a given model.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(2600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UseCaseIncludesLinkViewShowCaptionsCommand : ViewModelCommand<UseCaseIncludesLinkViewModel>
    {
        public override bool CanExecute(UseCaseIncludesLinkViewModel contextViewModel)
        {
            if ((contextViewModel == null))
            {
                return false;
            }
            return !(contextViewModel.IsEdgeLabelVisible);
        }

        public override void Execute(UseCaseIncludesLinkViewModel contextViewModel, object contextView)
        {
            // The flag is set before the update call, so that call receives the new value.
            contextViewModel.IsEdgeLabelVisible = true;

            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true);
        }
    }
}
