/*
 * Lets the user choose a local archive for the extension import. An open-file dialog is shown,
 * filtered to zip files or all files and opened at the current ImportFilePath. ImportFilePath is
 * updated only when the dialog is confirmed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
  [CommandPosition(800)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class ExtensionImportDialogSelectImportFileCommand : ViewModelCommand<ExtensionImportDialogModel>
  {
    public override void Execute(ExtensionImportDialogModel contextViewModel, object contextView)
    {
      var zipFileFormatString = $"{LocalizationService.Localize("FileFormat_ZIP")}";
      var allFileFormatString = $"{LocalizationService.Localize("FileFormat_AllFiles")}";
      // The filter is made of description|pattern pairs. Zip comes first and so is the default,
      // followed by all files.
      var openDialogFilter = $"{zipFileFormatString} (*.zip)|*.zip|{allFileFormatString} (*.*)|*.*";
      string fileToOpen = contextViewModel.ImportFilePath;

      // The current path is passed by ref as the starting file. On cancel the method returns and
      // ImportFilePath keeps its old value.
      if (!WpfViewService.ApplicationService.ShowOpenFileDialog(openDialogFilter, ref fileToOpen))
        return;

      contextViewModel.ImportFilePath = fileToOpen;
    }
  }
}
