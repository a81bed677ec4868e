/*
 * Adds a read-access command to the binary file view that calls BinaryFileService.Generate for the
 * selected view model. It is enabled only when the base check passes and
 * BinaryFileService.IsInValidPsmPackage returns true.
 */
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
   [CommandPositionAttribute(800)]
   [CommandRequiredAccessRightAttribute(AccessKind.Read)]
   public class BinaryFileViewGenerateCommand : ViewModelCommand<BinaryFileViewModel> {
      public override void Execute(BinaryFileViewModel contextViewModel, object contextView) {
         // The two flags are passed as false and true, and BinaryFileService decides what they
         // mean.
         BinaryFileService.Generate(contextViewModel, false, true);
      }

      public override bool CanExecute(BinaryFileViewModel contextViewModel) {
         // The base check runs first, so any condition the base class imposes can disable the
         // command before the package check runs.
         if(!base.CanExecute(contextViewModel)) {
            return false;
         }
         return BinaryFileService.IsInValidPsmPackage(contextViewModel);
      }
   }
}
