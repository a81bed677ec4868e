/*
 * Opens the current user's working folder for a DirectoryProduct in VS Code, first creating the
 * folder if needed and calling DirectoryProductService.GetDirectory. It is marked independent of
 * the session context.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.IO;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandPosition(1900)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class DirectoryProductCommandsOpenDirectoryProductInVSCodeCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var getDirViewModel = ViewModelService.QueryViewModel<GetDirectoryProductViewModel>(DevianceContextEntityId, 0);

            // Environment variables in the stored path are expanded first, so a value such as
            // %USERPROFILE%\work becomes an absolute folder path.
            string asbolutePath = Environment.ExpandEnvironmentVariables(getDirViewModel.CurrentUserWorkingFolderPath);

            // The folder is created when it is missing, including any missing parent folders, so
            // GetDirectory and VS Code both get a path that exists.
            if (!Directory.Exists(asbolutePath))
            {
                Directory.CreateDirectory(asbolutePath);
            }

            Services.DirectoryProductService.GetDirectory(DevianceContextEntityId, contextViewModel, contextView, false, false);
            // The path is wrapped in double quotes so a folder name with spaces reaches VS Code as
            // a single argument.
            ShellExecuteService.ShellExecuteOpenWithVSCode(ShellExecuteService.CreatePathWithDoubleQuotes(asbolutePath));
        }
    }
}
