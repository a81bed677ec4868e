/*
 * Menu command that shows the hidden edge label of a package containment link. It is enabled only
 * while the label is hidden, so it and the hide-captions command are never offered together.
 */
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
    [CommandPosition(2200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PackageContainmentLinkViewShowCaptionsCommand : ViewModelCommand<PackageContainmentLinkViewModel> {
        /// <summary>
        /// A null context disables the command; otherwise the result is the negated label flag.
        /// </summary>
        public override bool CanExecute(PackageContainmentLinkViewModel contextViewModel) {
            if (contextViewModel == null) {
                return false;
            }

            return (!contextViewModel.IsEdgeLabelVisible);
        }

        public override void Execute(PackageContainmentLinkViewModel contextViewModel, object contextView) {
            // Execute assumes a non-null context and sets the flag before pushing the same view
            // model as both context and update target.
            contextViewModel.IsEdgeLabelVisible = true;

            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }
}
