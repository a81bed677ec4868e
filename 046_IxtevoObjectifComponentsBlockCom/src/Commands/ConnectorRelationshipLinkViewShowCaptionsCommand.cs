/*
 * Makes the source, target and edge labels of a connector relationship link visible and sends the
 * updated view model through ViewModelService.UpdateViewModelAndQueryResult. Availability depends
 * only on the edge label being hidden. With the edge label shown but another label hidden, this
 * command stays disabled.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {
    [CommandPosition(2500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ConnectorRelationshipLinkViewShowCaptionsCommand : ViewModelCommand<ConnectorRelationshipLinkViewModel> {
        public override void Execute(ConnectorRelationshipLinkViewModel contextViewModel, object contextView) {
            contextViewModel.IsSourceLabelVisible = true;
            contextViewModel.IsTargetLabelVisible = true;
            contextViewModel.IsEdgeLabelVisible = true;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true, null);
        }

        public override bool CanExecute(ConnectorRelationshipLinkViewModel contextViewModel) {
            // A null context view model disables the command.
            if (contextViewModel == null)
                return false;
            return !contextViewModel.IsEdgeLabelVisible;
        }
    }
}
