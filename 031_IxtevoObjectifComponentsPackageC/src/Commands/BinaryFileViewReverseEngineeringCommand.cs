/*
 * Adds a write-access command to the binary file view that runs BinaryFileService.Reverse on the
 * selected view model. It is enabled by the same rule as the generate command: the base check
 * first, then BinaryFileService.IsInValidPsmPackage.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
   [CommandPositionAttribute(900)]
   [CommandRequiredAccessRightAttribute(AccessKind.Write)]
   public class BinaryFileViewReverseEngineeringCommand : ViewModelCommand<BinaryFileViewModel> {
      public override void Execute(BinaryFileViewModel contextViewModel, object contextView) {
         // A new empty list is passed on every run, so no view models carry over between runs, and
         // the calling view is handed on to the service.
         BinaryFileService.Reverse(contextViewModel, new List<ViewModel>(), false, contextView);
      }

      public override bool CanExecute(BinaryFileViewModel contextViewModel) {
         if(!base.CanExecute(contextViewModel)) {
            return false;
         }
         return BinaryFileService.IsInValidPsmPackage(contextViewModel);
      }
   }
}
