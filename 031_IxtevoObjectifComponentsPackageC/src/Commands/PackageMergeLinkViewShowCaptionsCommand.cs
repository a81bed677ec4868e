/*
 * Menu command that shows the hidden edge label of a package merge link. It is offered only while
 * the label is hidden, so it and the hide command are never enabled together.
 */
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
    [CommandPosition(2300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PackageMergeLinkViewShowCaptionsCommand : ViewModelCommand<PackageMergeLinkViewModel> {
        /// <summary>
        /// A null context disables the command; otherwise the negated label flag is returned.
        /// </summary>
        public override bool CanExecute(PackageMergeLinkViewModel contextViewModel) {
            if (contextViewModel == null) {
                return false;
            }

            return (!contextViewModel.IsEdgeLabelVisible);
        }

        public override void Execute(PackageMergeLinkViewModel contextViewModel, object contextView) {
            // Execute relies on CanExecute for the null check before setting the flag and pushing
            // the update.
            contextViewModel.IsEdgeLabelVisible = true;

            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }
}
