/*
 * Opens the current extension's deployment working folder in Visual Studio Code. Execute asks the
 * extension service for the folder path using the parent view model. It warns when that folder
 * does not exist locally and otherwise launches the "code" command with the quoted path. A failed
 * path query records an error and yields null.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.IO;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ExtensionExecutionDebuggingViewOpenInVSCodeCommand : ViewModelCommand<ExtensionExecutionDebuggingViewModel>
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionService";
        private const string OperationId = "QueryDeploymentDirectoryWorkingFolderPath";

        public override void Execute(ExtensionExecutionDebuggingViewModel contextViewModel, object contextView)
        {
            string extensionDeploymentDirectoryPath = QueryDeploymentDirectoryPath(contextViewModel.ParentViewModel);
            // Directory.Exists returns false for null, so a failed query also ends here with the
            // warning after its error was recorded.
            if (!Directory.Exists(extensionDeploymentDirectoryPath))
            {
                OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.BuildMessage("ExtensionService_Exceptions_DeploymentPackageIsNotPresentOnClient"));
                return;
            }

            ShellExecuteOpenWithVSCode(CreatePathWithDoubleQuotes(extensionDeploymentDirectoryPath));
        }

        private string QueryDeploymentDirectoryPath(ViewModel contextViewModel)
        {
            // The operation must return a ResultViewModel whose StringResult holds the path; any
            // other result is treated as a failure.
            ResultViewModel resultViewModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>()) as ResultViewModel;
            if (resultViewModel == null)
            {
                ErrorProvider.Instance.AddError(new Exception("Deployment directory path could not be determined."));
                return null;
            }

            return resultViewModel.StringResult;
        }

        private string CreatePathWithDoubleQuotes(string path)
        {
            return $"\"{path}\"";
        }

        private void ShellExecuteOpenWithVSCode(string argument)
        {
            try
            {
                // -r -> This will reuse the current window
                WpfViewService.ApplicationService.ShellExecute("code", $"-r {argument}", false);
            }
            catch (Exception)
            {
                OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.BuildMessage("ShellExecute_VisualStudioCode_NotFound_Exception"));
            }
        }
    }
}
