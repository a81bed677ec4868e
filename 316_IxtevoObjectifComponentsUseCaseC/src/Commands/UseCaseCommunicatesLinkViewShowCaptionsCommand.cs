/*
 * Shows the source, target and edge labels of a communicates link together, then passes the
 * updated model to ViewModelService.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(3200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UseCaseCommunicatesLinkViewShowCaptionsCommand : ViewModelCommand<UseCaseCommunicatesLinkViewModel>
    {
        public override bool CanExecute(UseCaseCommunicatesLinkViewModel contextViewModel)
        {
            if ((contextViewModel == null))
            {
                return false;
            }
            // Enabled while any label is hidden. With a mix, such as the edge label shown and the
            // source label hidden, both this command and the Hide command are enabled.
            return (!(contextViewModel.IsSourceLabelVisible) || !(contextViewModel.IsTargetLabelVisible) || !(contextViewModel.IsEdgeLabelVisible));
        }

        public override void Execute(UseCaseCommunicatesLinkViewModel contextViewModel, object contextView)
        {
            // All three flags are set before the update call, so that call receives them together.
            contextViewModel.IsSourceLabelVisible = true;
            contextViewModel.IsTargetLabelVisible = true;
            contextViewModel.IsEdgeLabelVisible = true;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true);
        }
    }
}
