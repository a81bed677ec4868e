/*
 * Menu command that hides the edge label of a package merge link. It is offered only while the
 * label is visible, so exactly one of it and the show command applies.
 */
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
    [CommandPosition(2400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PackageMergeLinkViewHideCaptionsCommand : ViewModelCommand<PackageMergeLinkViewModel> {
        /// <summary>
        /// A null context disables the command; otherwise the current label flag is returned.
        /// </summary>
        public override bool CanExecute(PackageMergeLinkViewModel contextViewModel) {
            if (contextViewModel == null) {
                return false;
            }

            return (contextViewModel.IsEdgeLabelVisible);
        }

        public override void Execute(PackageMergeLinkViewModel contextViewModel, object contextView) {
            // Execute assumes a non-null context and passes the same view model twice to push the
            // change.
            contextViewModel.IsEdgeLabelVisible = false;

            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }
}
