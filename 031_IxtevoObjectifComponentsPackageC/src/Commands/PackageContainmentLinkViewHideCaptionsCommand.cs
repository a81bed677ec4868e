/*
 * Menu command that hides the edge label of a package containment link. It is enabled only while
 * the label is visible, which is the exact opposite of the matching show-captions command, so at
 * most one of the pair is offered at a time.
 */
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
    [CommandPosition(2100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PackageContainmentLinkViewHideCaptionsCommand : ViewModelCommand<PackageContainmentLinkViewModel> {
        /// <summary>
        /// A null context disables the command; otherwise the result is the current label flag.
        /// </summary>
        public override bool CanExecute(PackageContainmentLinkViewModel contextViewModel) {
            if (contextViewModel == null) {
                return false;
            }

            return (contextViewModel.IsEdgeLabelVisible);
        }

        public override void Execute(PackageContainmentLinkViewModel contextViewModel, object contextView) {
            // Execute does not check for null itself and relies on CanExecute having passed; the
            // same view model is passed twice, as context and as the model to update.
            contextViewModel.IsEdgeLabelVisible = false;

            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }
}
