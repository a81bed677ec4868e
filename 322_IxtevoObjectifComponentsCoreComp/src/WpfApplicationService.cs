/*
 * Wraps desktop WPF and Windows facilities (a warning message box, file open and save dialogs,
 * process launching and application shutdown) behind IWpfApplicationService, and forwards grid
 * export requests to DataGridExportService. The public ShellExecute and StartProcess overloads
 * build a ProcessStartInfo through CreateDefaultStartInfo, then start it through the private
 * ShellExecute(ProcessStartInfo). The dialog methods return whether the user confirmed and pass
 * the chosen path back through the ref parameter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Export;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml
{
    public class WpfApplicationService : IWpfApplicationService
    {
        /// <summary>
        /// Get current exported grid as serialized list.
        /// The serialized grid could be used to get the number of exported lines or for printing
        /// </summary>
        /// <param name="viewModel"></param>
        /// <returns>serialized grid</returns>
        public string GetExportGridInfo(ViewModel viewModel)
        {
            return DataGridExportService.GetExportGridInfo(viewModel);
        }

        public bool ShowWarningMessageBoxOkCancel(string question, string caption)
        {
            // Null texts become empty strings and Cancel is the default button, so the method
            // returns true only for an explicit OK; any other result gives false.
            return MessageBox.Show(question ?? "", caption ?? "", MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel) == MessageBoxResult.OK;
        }

        public bool ShowOpenFileDialog(ref string fileName)
        {
            return ShowOpenFileDialog(null, ref fileName);
        }

        public bool ShowOpenFileDialog(string filter, ref string fileName)
        {
            var openFileDialog = new OpenFileDialog
            {
                Filter = filter
            };
            // The incoming name is preselected only when it names an existing file; otherwise the
            // dialog opens without a preset name.
            if (File.Exists(fileName))
            {
                openFileDialog.FileName = fileName;
            }
            // ShowDialog returns a nullable bool, so both false and null count as cancellation and
            // leave fileName unchanged.
            if (openFileDialog.ShowDialog() == true)
            {
                fileName = openFileDialog.FileName;
                return true;
            }
            return false;
        }

		public bool ShowSaveFileDialog(string filter, ref string fileName)
		{
			// Unlike the open dialog, the incoming name is preset whether or not the file exists.
			var saveFileDialog = new SaveFileDialog
			{
				RestoreDirectory = true,
				Filter = filter,
				FileName = fileName
			};
			if (saveFileDialog.ShowDialog() == true)
			{
				fileName = saveFileDialog.FileName;
				return true;
			}
			return false;
		}

		public void ShellExecute(string statement)
        {
            ShellExecute(statement, string.Empty);
        }

        public void ShellExecute(String statement, string arguments)
        {
            // A null or empty statement is ignored and starts no process.
            if (string.IsNullOrEmpty(statement))
            {
                return;
            }
            var startInfo = CreateDefaultStartInfo(statement, arguments);
            ShellExecute(startInfo);
        }

        public void ShellExecute(string statement, string arguments, bool showWindow)
        {
            if (string.IsNullOrEmpty(statement))
            {
                return;
            }
            var startInfo = CreateDefaultStartInfo(statement, arguments, showWindow);
            ShellExecute(startInfo);
        }

        /// <inheritdoc />
        public Process StartProcess(string statement, string arguments, bool showWindow, Dictionary<string, string> environmentVariables = null)
        {
            // Returns null when there is nothing to run, so callers must check the result.
            if (string.IsNullOrEmpty(statement))
            {
                return null;
            }
            var startInfo = CreateDefaultStartInfo(statement, arguments, showWindow);
            // Shell execution is switched off because redirecting standard error and passing
            // environment variables both need UseShellExecute set to false.
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardError = true;
            if (environmentVariables != null && environmentVariables.Any())
            {
                foreach (var keyValuePair in environmentVariables)
                {
                    // The indexer overwrites an inherited variable with the same name instead of
                    // throwing on a duplicate key.
                    startInfo.EnvironmentVariables[keyValuePair.Key] = keyValuePair.Value;
                }
            }
            return ShellExecute(startInfo);
        }

        private static ProcessStartInfo CreateDefaultStartInfo(string statement, string arguments, bool showWindow = true)
        {
            // Defaults to shell execution so the statement is opened the way the shell would open
            // it; StartProcess turns this off afterwards.
            var startInfo = new ProcessStartInfo(statement)
            {
                UseShellExecute = true
            };
            if (!showWindow)
            {
                startInfo.CreateNoWindow = true;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            }
            // Empty arguments leave Arguments at its default.
            if (!string.IsNullOrEmpty(arguments))
            {
                startInfo.Arguments = arguments;
            }
            return startInfo;
        }

        private Process ShellExecute(ProcessStartInfo startInfo)
        {
            var process = new Process
            {
                StartInfo = startInfo
            };
            // Start exceptions are not caught here and reach the caller; the started Process is
            // returned undisposed, so the caller owns it.
            process.Start();
            return process;
        }

        public void CloseApplication()
        {
            Application.Current.Shutdown();
        }
    }
}
