/*
 * Adds a read-access command to the overwrite prompt shown during file generation. It asks
 * SourceFileService to compare, passing the dialog model together with the language already
 * assigned to it.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Services;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
   [CommandPositionAttribute(500)]
   [CommandRequiredAccessRightAttribute(AccessKind.Read)]
   public class FileGenerationAskOverwriteDialogCompareCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.FileGenerationAskOverwriteDialogModel> {
      public override void Execute(FileGenerationAskOverwriteDialogModel contextViewModel, object contextView) {
         // The language is read from the dialog model itself, so the comparison uses whatever
         // language the dialog holds when the command runs.
         SourceFileService.Compare(contextViewModel, contextViewModel.AssignedLanguage);
      }
   }
}
