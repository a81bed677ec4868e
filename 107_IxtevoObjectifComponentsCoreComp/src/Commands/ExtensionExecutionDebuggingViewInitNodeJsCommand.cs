/*
 * Holds two debugging commands for the extension service that runs under Node.js. The init command
 * checks whether Node.js is installed; if not, it starts the installation. If it is installed, it
 * asks the user and, on Yes, reinitializes the service in its target path. The start command
 * launches node on the service's dist/index.js with an inspector port and a PORT environment
 * variable taken from the debugging view model. It watches the process and reports a positive exit
 * code together with the process's standard error.
 */
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Threading.Tasks;
using IoPath = System.IO.Path;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ExtensionExecutionDebuggingViewInitNodeJsCommand : ViewModelCommand<ExtensionExecutionDebuggingViewModel>, IAsyncViewModelCommand
    {
        public override void Execute(ExtensionExecutionDebuggingViewModel contextViewModel, object contextView)
        {
            InitNodeJs(contextViewModel, contextView);
        }

        private void InitNodeJs(ExtensionExecutionDebuggingViewModel contextViewModel, object contextView)
        {
            string nodeJsLocation;
            // A missing Node.js triggers the installation, and the method returns without
            // initializing the service in this call.
            if (!ObjectifNodeService.IsNodeJsInstalled(out nodeJsLocation))
            {
                ObjectifNodeService.InstallNodeJs();
                return;
            }

            // Only DialogResult.Yes proceeds; any other answer counts as declining.
            bool proceed = RiaFramework.RiaViewModel.ViewModelService.ViewService.ConfirmOrCancel(LocalizationService.Localize("ExtensionExecutionDialog_DebuggingView_ReinitializeExtensionService_Question"), LocalizationService.Localize("ExtensionExecutionDialog_DebuggingView_ReinitializeExtensionService_Caption")) == DialogResult.Yes;
            if (proceed)
            {
                ObjectifNodeService.InitService("ObjectifExtensionService", ObjectifNodeService.ExtensionTargetPath);
                return;
            }

            // Declining clears IsWorking right away, and BeginExecute's continuation clears it
            // again when the task ends.
            this.IsWorking = false;
        }

        /// <summary>
        /// Runs Execute on a thread pool task; the continuation reports exceptions of a faulted
        /// task and resets IsWorking.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            var task = Task.Factory.StartNew(() =>
            {
                Execute((ExtensionExecutionDebuggingViewModel)contextViewModel, contextView);
            });
            task.ContinueWith((x) =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var ex in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                IsWorking = false;
            });
        }
    }

    /// <summary>
    /// Starts the extension service in node with the inspector enabled, using the ports held by the
    /// debugging view model.
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ExtensionExecutionDebuggingViewStartNodeJsCommand : ViewModelCommand<ExtensionExecutionDebuggingViewModel>
    {
        public override void Execute(ExtensionExecutionDebuggingViewModel contextViewModel, object contextView)
        {
            // The path is wrapped in double quotes so that spaces in it stay part of a single
            // command line argument.
            string extensionServiceIndexFilePath = CreatePathWithDoubleQuotes(GetObjectifExtensionServiceIndexFilePath());

            ShellExecuteStartNodeJs(extensionServiceIndexFilePath, contextViewModel.ExtensionServicePort, contextViewModel.ExtensionServiceDebugPort);
        }

        private string GetObjectifExtensionServiceIndexFilePath()
        {
            // For a service target path T this gives T\dist\index.js.
            return IoPath.Combine(ObjectifServiceHelper.GetServiceTargetPath("ObjectifExtensionService"), "dist", "index.js");
        }

        private string CreatePathWithDoubleQuotes(string path)
        {
            return $"\"{path}\"";
        }

        private void ShellExecuteStartNodeJs(string indexFilePath, object port, object debuggerPort)
        {
            // With debug port 9229 and the quoted path "C:\x\dist\index.js", the arguments become
            // --inspect=9229 "C:\x\dist\index.js". The service port travels separately as the PORT
            // environment variable.
            string processArguments = $"--inspect={debuggerPort} {indexFilePath}";
            // The dictionary is built before the try, so a null port throws here and is not caught
            // by this method.
            var environmentVariables = new System.Collections.Generic.Dictionary<string, string>()
            {
                { "PORT", port.ToString() }
            };
            try
            {
                System.Diagnostics.Process nodeProcess = Objectif.Components.CoreComponent.CoreViewServices.WpfViewService.ApplicationService.StartProcess("node", processArguments, true, environmentVariables);
                // Without EnableRaisingEvents a .NET Process does not raise Exited, and the
                // handler below would never run.
                nodeProcess.EnableRaisingEvents = true;
                nodeProcess.Exited += (sender, args) =>
                {
                    // An exit code of zero or below produces no message; a positive code is shown
                    // in an error box and logged as a warning, with standard error appended.
                    if (nodeProcess.ExitCode > 0)
                    {
                        string nodeProcessExitCodeMessage = $"{string.Format(LocalizationService.Localize("ShellExecute_NodeJs_ErrorInProcess_Content"), nodeProcess.ExitCode)}\r\n\r\n{nodeProcess.StandardError.ReadToEnd()}";
                        RiaFramework.RiaViewModel.ViewModelService.ViewService.ShowErrorMessageBox(nodeProcessExitCodeMessage, LocalizationService.Localize("ShellExecute_NodeJs_ErrorInProcess_Caption"));
                        OutputProvider.Instance.AddMessage(MessageType.Warning, nodeProcessExitCodeMessage);
                    }
                };
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // Starting a process whose executable cannot be found raises Win32Exception, which
                // is reported here as node not being found.
                OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.BuildMessage("ShellExecute_NodeJs_NotFound_Exception"));
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }
    }
}
