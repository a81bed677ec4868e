/*
 * Opens the current user's working folder for a directory product in the shell, available with
 * read access. It reads the path from the directory's view model and expands environment
 * variables. It creates the folder when it is missing and then hands the path to the application
 * service.
 */
using System;
using System.IO;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;

using ILog = log4net.ILog;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [IsSessionContextIndependent]
    public class DirectoryProductCommandsOpenWorkingFolderCommand : GenericViewModelCommand
    {
        override public void Execute(ViewModel contextViewModel, object contextView)
        {
            GetDirectoryProductViewModel directoryModel = ViewModelService.QueryViewModel<GetDirectoryProductViewModel>(DevianceContextEntityId, OperationFlags.None);
            // Expands %VAR% references, so '%TEMP%\Dirs' becomes the temp path followed by
            // '\Dirs'; variables that are not defined are left as written.
            string workingFolderPath = Environment.ExpandEnvironmentVariables(directoryModel.CurrentUserWorkingFolderPath);

            if (!Directory.Exists(workingFolderPath))
            {
                // CreateDirectory also creates any missing parent folders, so the shell is not
                // handed a path that does not exist.
                Directory.CreateDirectory(workingFolderPath);
            }
            WpfViewService.ApplicationService.ShellExecute(workingFolderPath, string.Empty, true);
        }
    }

}
