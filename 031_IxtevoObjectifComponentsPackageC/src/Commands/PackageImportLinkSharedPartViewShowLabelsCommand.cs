/*
 * Shows the labels of a multi-edge when invoked on one of its shared parts. The command resolves
 * the part to its topmost shared part and that part's parent edge, and it sets the flag on the
 * edge. The guard chain in CanExecute is repeated in Execute, so an unqualified part makes Execute
 * return without change.
 */
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PackageImportLinkSharedPartViewShowLabelsCommand : ViewModelCommand<PackageImportLinkSharedPartViewModel> {
        public override bool CanExecute(PackageImportLinkSharedPartViewModel contextViewModel) {
            if (contextViewModel == null) {
                return false;
            }

            // The topmost shared part is the one whose parent holds the label flag; a missing one
            // disables the command.
            var mergedShared = contextViewModel.TopmostSharedPart;

            if (mergedShared == null) {
                return false;
            }

            // Only a GraphEdgeViewModel parent that is a multi-edge qualifies; plain edges and
            // other parents are rejected.
            if (!(mergedShared.ParentViewModel is GraphEdgeViewModel edgeViewModel) || !edgeViewModel.IsMultiEdge) {
                return false;
            }

            // Enabled only while the edge label is hidden, the inverse of the hide-labels command.
            return (!edgeViewModel.IsEdgeLabelVisible);
        }

        public override void Execute(PackageImportLinkSharedPartViewModel contextViewModel, object contextView) {
            if (contextViewModel == null) {
                return;
            }

            var mergedShared = contextViewModel.TopmostSharedPart;

            if (mergedShared == null) {
                return;
            }

            if (!(mergedShared.ParentViewModel is GraphEdgeViewModel edgeViewModel) || !edgeViewModel.IsMultiEdge) {
                return;
            }

            // The flag is set on the edge, not on the shared part.
            edgeViewModel.IsEdgeLabelVisible = true;

            // The shared part goes first and the edge whose flag changed goes second.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, edgeViewModel);
        }
    }
}
