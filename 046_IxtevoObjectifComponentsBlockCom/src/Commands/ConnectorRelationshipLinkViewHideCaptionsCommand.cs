/*
 * Hides all three labels of a connector relationship link (source, target and edge) and pushes the
 * change through ViewModelService. It is offered only while the edge label is visible, which makes
 * it the counterpart of the show-captions command.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {
    [CommandPosition(2600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ConnectorRelationshipLinkViewHideCaptionsCommand : ViewModelCommand<ConnectorRelationshipLinkViewModel> {
        public override void Execute(ConnectorRelationshipLinkViewModel contextViewModel, object contextView) {
            contextViewModel.IsSourceLabelVisible = false;
            contextViewModel.IsTargetLabelVisible = false;
            contextViewModel.IsEdgeLabelVisible = false;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true, null);
        }

        public override bool CanExecute(ConnectorRelationshipLinkViewModel contextViewModel) {
            if (contextViewModel == null)
                return false;
            // Only the edge label is checked; the source and target label states do not affect
            // availability.
            return contextViewModel.IsEdgeLabelVisible;
        }
    }
}
