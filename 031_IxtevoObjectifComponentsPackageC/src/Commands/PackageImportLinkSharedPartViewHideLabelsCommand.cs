/*
 * Hides the labels of a multi-edge when invoked on one of its shared parts. The command walks from
 * the part to its topmost shared part and then to that part's parent edge, and it changes the flag
 * on the edge rather than on the part. CanExecute and Execute run the same guard chain, so Execute
 * returns quietly on a part that doesn't qualify.
 */
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PackageImportLinkSharedPartViewHideLabelsCommand : ViewModelCommand<PackageImportLinkSharedPartViewModel> {
        public override bool CanExecute(PackageImportLinkSharedPartViewModel contextViewModel) {
            if (contextViewModel == null) {
                return false;
            }

            // Only the topmost shared part's parent is inspected, so deeper parts of the same edge
            // resolve to the same edge.
            var mergedShared = contextViewModel.TopmostSharedPart;

            if (mergedShared == null) {
                return false;
            }

            // The parent must be a GraphEdgeViewModel flagged as a multi-edge; any other parent,
            // or a single edge, disables the command.
            if (!(mergedShared.ParentViewModel is GraphEdgeViewModel edgeViewModel) || !edgeViewModel.IsMultiEdge) {
                return false;
            }

            // Enabled only while the edge label is visible.
            return (edgeViewModel.IsEdgeLabelVisible);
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

            // The label flag is changed on the parent edge; the shared part itself is left
            // untouched.
            edgeViewModel.IsEdgeLabelVisible = false;

            // The shared part is passed first and the changed edge second, unlike the single-link
            // caption commands, which pass one object twice.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, edgeViewModel);
        }
    }
}
