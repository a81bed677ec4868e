/*
 * Lets the user pick the zip file to import and stores it in the dialog model's ImportFilePath,
 * which the import command later opens. The open dialog starts from the current path and offers
 * zip files first, then all files.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(3200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ExtensionDialogSelectImportFileCommand : ViewModelCommand<ExtensionDialogModel>
    {
        public override void Execute(ExtensionDialogModel contextViewModel, object contextView)
        {
            string zipFileFormat = LocalizationService.Localize("FileFormat_ZIP");
            string zipFileFormatAllFiles = LocalizationService.Localize("FileFormat_AllFiles");
            string filter = $"{zipFileFormat} (*.zip)|*.zip|{zipFileFormatAllFiles} (*.*)|*.*";
            var selectedFilePath = contextViewModel.ImportFilePath;
            // On cancel the method returns early and the previously selected path is kept.
            if (!WpfViewService.ApplicationService.ShowOpenFileDialog(filter, ref selectedFilePath))
            {
                return;
            }

            contextViewModel.ImportFilePath = selectedFilePath;
        }
    }
}
