/*
 * Menu command that shows the hidden edge label of a package import link. It is enabled only while
 * the label is hidden, the inverse of the hide-captions command.
 */
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
    [CommandPosition(2300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PackageImportLinkViewShowCaptionsCommand : ViewModelCommand<PackageImportLinkViewModel> {
        /// <summary>
        /// A null context disables the command; otherwise the negated label flag is returned.
        /// </summary>
        public override bool CanExecute(PackageImportLinkViewModel contextViewModel) {
            if (contextViewModel == null) {
                return false;
            }

            return (!contextViewModel.IsEdgeLabelVisible);
        }

        public override void Execute(PackageImportLinkViewModel contextViewModel, object contextView) {
            // Execute assumes CanExecute has passed and then pushes the same view model as both
            // context and update target.
            contextViewModel.IsEdgeLabelVisible = true;

            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }
}
