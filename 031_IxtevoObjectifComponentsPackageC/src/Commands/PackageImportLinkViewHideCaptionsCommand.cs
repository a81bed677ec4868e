/*
 * Menu command that hides the edge label of a package import link. It is enabled only while the
 * label is visible, so it never shows alongside the matching show-captions command.
 */
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
    [CommandPosition(2400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PackageImportLinkViewHideCaptionsCommand : ViewModelCommand<PackageImportLinkViewModel> {
        /// <summary>
        /// A null context disables the command; otherwise the current label flag is returned.
        /// </summary>
        public override bool CanExecute(PackageImportLinkViewModel contextViewModel) {
            if (contextViewModel == null) {
                return false;
            }

            return (contextViewModel.IsEdgeLabelVisible);
        }

        public override void Execute(PackageImportLinkViewModel contextViewModel, object contextView) {
            // There is no null check here, because Execute relies on CanExecute; the view model is
            // passed as both context and update target.
            contextViewModel.IsEdgeLabelVisible = false;

            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }
}
