/*
 * After the user confirms, renames the machine by starting the system utilities assembly elevated
 * with rename, reboot and autostart arguments, then records the current computer settings. The
 * autostart path points back to the running assembly.
 */
using log4net;
using Ixtevo.Objectif.Components.ServiceComponent.SystemUtils;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceInitializer.ViewModels.Commands
{
    public class ServiceInitializerWindowModelRenameMachineCommand
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ServiceInitializerWindowModelRenameMachineCommand));

        public bool Execute(ServiceInitializerWindowModel contextViewModel)
        {
            // Answering No returns false and changes nothing.
            if (MessageBox.Show(LocalizationManager.Instance.LocalizeString("ServiceInitializer_RenameMachineQuestion"),
                LocalizationManager.Instance.LocalizeString("ServiceInitializer_RenameMachineCaption"), MessageBoxButton.YesNo) == MessageBoxResult.No)
                return false;

            RenameMachine(contextViewModel.MachineName);
            // This runs right after the rename process is launched, without waiting for that
            // process to finish.
            SystemInitializingService.UpdateComputerSystemSettings(true);
            return true;
        }

        internal static void RenameMachine(string newMachineName)
        {
            _logger.InfoFormat("Renaming machine to '{0}'", newMachineName);
            // Double quotes and backslashes are removed so the name stays inside its quoted
            // argument, e.g. my"pc becomes mypc; a null name stays null and gives an empty quoted
            // name.
            var safeMachineName = newMachineName?.Replace("\"", string.Empty).Replace("\\", string.Empty);
            Process.Start(new ProcessStartInfo(typeof(global::Ixtevo.Objectif.Components.ServiceComponent.SystemUtils.SystemUtilsService).Assembly.Location)
                {
                    Arguments = $@"/rename ""{safeMachineName}"" /reboot /autostart ""{Assembly.GetExecutingAssembly().Location}""",
                    UseShellExecute = true,
                    Verb = "runas"
                }
            );
        }
    }
}
