/*
 * Prepares the local machine to serve the SignalR address from the configuration dialog. For an
 * HTTPS address it rebinds the certificate to the address's port, then it replaces the URL
 * reservation, and finally it adds an inbound TCP firewall rule for that port. Executed runs the
 * three steps in that order, each in its own try/catch, so a failure in one step still lets the
 * later steps run. The steps share the dialog model, a StringBuilder that collects error lines,
 * and a temporary output file that the external command appends to; that file is read back only
 * when a command fails. ConfigurationIsValid starts as true, any step may clear it, and the final
 * status message depends on it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using log4net;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Commands
{
    public class SetUpSignalRCommand
    {
        #region Attributes

        /// <summary>
        /// Created once in the static constructor and exposed through Instance, so XAML and code
        /// refer to the same command object.
        /// </summary>
        private static readonly RoutedUICommand _setUpSignalRCommand;
        private static readonly ILog _logger = LogManager.GetLogger(typeof(SetUpSignalRCommand));
        /// <summary>
        /// Characters that cmd.exe treats as command operators, quoting, variable expansion or line
        /// breaks. A value that contains any of them is refused before it is placed into a CMD
        /// command line.
        /// </summary>
        private static readonly char[] _shellMetaCharacters = { '&', '|', '<', '>', '^', '"', '%', '\r', '\n' };
        #endregion

        #region Properties

        public static RoutedUICommand Instance
        {
            get { return _setUpSignalRCommand; }
        }

        #endregion

        #region Construction

        static SetUpSignalRCommand()
        {
            _setUpSignalRCommand = new RoutedUICommand("SetUpSignalR", "SetUpSignalR", typeof(SetUpSignalRCommand));
            // Registering a class binding on FrameworkElement lets any element in the visual tree
            // handle the command; the handlers then look for the dialog model in the sender's
            // DataContext.
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), 
                new CommandBinding(_setUpSignalRCommand, Executed, CanExecute));
        }

        #endregion

        #region Methods

        private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is always enabled; Executed does nothing when the sender has no dialog
            // model.
            e.CanExecute = true;
        }

        private static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var fe = sender as FrameworkElement;
            var dialogViewModel = fe?.DataContext as ServiceConfigurationDialogModel;
            // Without a ServiceConfigurationDialogModel behind the element there is nothing to
            // configure, so the command returns without any message.
            if (dialogViewModel == null) 
            { return; }

            var errorText = new StringBuilder();
            dialogViewModel.IsConfigurationValidationBusy = true;
            // Validity starts as true and only the steps below can clear it, so the final value is
            // true only if all three steps succeed.
            dialogViewModel.ConfigurationIsValid = true;

            // GetTempFileName creates an empty file and returns its path; the CMD commands append
            // their output to it with >> so the output can be logged on failure.
            var outputFile = Path.GetTempFileName();
            #region Bind SSL Certificate to Port
            try
            {
                // A plain HTTP address needs no certificate binding, so this step is skipped for
                // it.
                if (dialogViewModel.IsSignalRServerUsingHttps)
                {
                    BindSSLCertificateToPort(dialogViewModel, outputFile, errorText);
                }
            }
            catch (Exception exception)
            {
                // Exceptions such as an unparseable SignalRAddress or a failed process start end
                // up here and are reported with the same text as a failed command.
                errorText.AppendLine(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfSignalRFailed_HTTPSPort"));
                _logger.Error(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfSignalRFailed_HTTPSPort"), exception);
                dialogViewModel.ConfigurationIsValid = false;
            }
            finally
            {
                File.Delete(outputFile);
            }
            #endregion

            #region Add URL reservation (http or https)
            try
            {
                // The URL reservation step runs even if the certificate step failed; each failing
                // step adds its own line to errorText.
                AddUrlReservation(dialogViewModel, errorText, outputFile);
            }
            catch (Exception exception)
            {
                errorText.AppendLine(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfSignalRFailed_URL"));
                _logger.Error(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfSignalRFailed_URL"), exception);
                dialogViewModel.ConfigurationIsValid = false;
            }
            finally
            {
                File.Delete(outputFile);
            }
            #endregion

            //Open port in firewall
            outputFile = Path.GetTempFileName();
            // The firewall step gets the freshly created temporary file from the line above and
            // deletes it in its own finally block.
            try
            {
                OpenPortInFirewall(dialogViewModel, errorText, outputFile);
            }
            catch (Exception ex)
            {
                errorText.AppendLine(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfSignalRFailed_InboundRule"));
                _logger.Error(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfSignalRFailed_InboundRule"), ex);
                dialogViewModel.ConfigurationIsValid = false;
            }
            finally
            {
                File.Delete(outputFile);
            }

            // On success only the completed message is shown; otherwise the collected per-step
            // error lines are shown, followed by a pointer to the log file.
            if (dialogViewModel.ConfigurationIsValid)
            {
                dialogViewModel.ConfigurationValidationStatusMessage =
                    LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfSignalRCompleted");
            }
            else
            {
                errorText.AppendLine(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SeeLogFile"));
                dialogViewModel.ConfigurationValidationStatusMessage = errorText.ToString();
            }

            // Everything above runs synchronously in the handler, so busy is cleared only after
            // all the external processes have exited.
            dialogViewModel.IsConfigurationValidationBusy = false;
        }

        private static bool ContainsShellMetaCharacters(string value)
        {
            // Null counts as containing no metacharacters; for example "ab12" returns false and
            // "ab&12" returns true.
            return value != null && value.IndexOfAny(_shellMetaCharacters) >= 0;
        }

        private static void BindSSLCertificateToPort(ServiceConfigurationDialogModel dialogViewModel, string outputFile, StringBuilder errorText)
        {
            Process process = new Process();
            var startInfo = new ProcessStartInfo("CMD.exe")
            {
                Verb = "runas"
            };


            var port = new Uri(dialogViewModel.SignalRAddress).Port;

            // The thumbprint is the only dialog value inserted into this command line, so it is
            // checked before anything starts; a rejected thumbprint fails the step without running
            // CMD.
            if (ContainsShellMetaCharacters(dialogViewModel.SignalRCertificateThumbprint))
            {
                var invalidText = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfSignalRFailed_HTTPSPort");
                errorText.AppendLine(invalidText);
                _logger.Error(invalidText);
                dialogViewModel.ConfigurationIsValid = false;
                return;
            }

            var removeSSLBinding = string.Format("netsh http delete sslcert ipport=0.0.0.0:{0}",
                                    port);

            // The doubled braces are string.Format escapes that produce literal braces around the
            // appid GUID.
            var addSslBinding = string.Format("netsh http add sslcert ipport=0.0.0.0:{0} certhash={1} appid={{12345678-db90-4b66-8b01-88f7af2e36bf}}",
                                  port, dialogViewModel.SignalRCertificateThumbprint);

            // CMD /C runs the delete and then, because of the single &, runs the add whether or
            // not the delete succeeded, for example when no binding existed yet. Only the add
            // command's output is redirected to the file.
            startInfo.Arguments = "/C " + removeSSLBinding + " & " + addSslBinding + " >> \"" + outputFile + "\"";
            process.StartInfo = startInfo;

            process.Start();
            process.WaitForExit();
            // A positive exit code counts as failure. The captured output is read back to choose
            // the message, and it is logged together with the full command line.
            if (process.ExitCode > 0)
            {
                var fileContent = File.ReadAllText(outputFile, Encoding.UTF8);
                var text = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfSignalRFailed_HTTPSPort");
                // When the output contains the text 183, the more specific already-assigned
                // message replaces the generic one.
                if (fileContent != null && fileContent.Contains("183"))
                {
                    text = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfSignalRFailed_HTTPSPort_AlreadyAssigned");
                }

                errorText.AppendLine(text);
                _logger.Error(text);
                _logger.Error(startInfo.FileName + " " + startInfo.Arguments);
                _logger.Error(fileContent);
                dialogViewModel.ConfigurationIsValid = false;
                return;
            }

            _logger.Info(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_RunCommandLineSucceeded"));
            _logger.Info(startInfo.FileName + " " + startInfo.Arguments);
        }

        private static void AddUrlReservation(ServiceConfigurationDialogModel dialogViewModel, StringBuilder errorText, string outputFile)
        {
            Process process = new Process();
            var startInfo = new ProcessStartInfo("CMD.exe")
            {
                Verb = "runas"
            };


            // The reservation is keyed by the full SignalRAddress, so the reservation for exactly
            // this URL is removed first and then added again.
            var netshDeleteCommand = "netsh http delete urlacl url=" + dialogViewModel.SignalRAddress;

            string netshAddCommand;
            string serviceUser;
            if (ServiceManagerWindowModel.TryGetServiceCredentials(out serviceUser))
            {
                netshAddCommand = "netsh http add urlacl url = " + dialogViewModel.SignalRAddress + " user =" + serviceUser;
            }
            else
            {
                netshAddCommand = "netsh http add urlacl url = " + dialogViewModel.SignalRAddress + " user =" + System.Environment.UserName;
            }

            _logger.Info("By reading service credentials: " + netshAddCommand);

            netshAddCommand = "netsh http add urlacl url = " + dialogViewModel.SignalRAddress + " user =" + System.Environment.UserName;

            _logger.Info(netshAddCommand);

            // Here the whole add command is checked, which covers both the address and the user
            // name; a match fails the step without starting CMD.
            if (ContainsShellMetaCharacters(netshAddCommand))
            {
                var invalidText = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfSignalRFailed_URL");
                errorText.AppendLine(invalidText);
                _logger.Error(invalidText);
                dialogViewModel.ConfigurationIsValid = false;
                return;
            }

            // Same CMD pattern as the certificate binding: the delete may fail without effect, and
            // the add's output and the process exit code decide the result.
            startInfo.Arguments += "/C " + netshDeleteCommand + " & " + netshAddCommand + " >> \"" + outputFile + "\"";
            process.StartInfo = startInfo;

            process.Start();
            process.WaitForExit();
            if (process.ExitCode > 0)
            {
                var fileContent = File.ReadAllText(outputFile, Encoding.UTF8);
                var text = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfSignalRFailed_URL");
                // Output containing 183 selects the already-existing reservation message instead
                // of the generic one.
                if (fileContent != null && fileContent.Contains("183"))
                {
                    text = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfSignalRFailed_URL_AlreadyExisting");
                }

                errorText.AppendLine(text);
                _logger.Error(text);
                _logger.Error(startInfo.FileName + " " + startInfo.Arguments);
                _logger.Error(fileContent);
                dialogViewModel.ConfigurationIsValid = false;
                return;
            }

            _logger.Info(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_RunCommandLineSucceeded"));
            _logger.Info(startInfo.FileName + " " + startInfo.Arguments);
        }

        private static void OpenPortInFirewall(ServiceConfigurationDialogModel dialogViewModel, StringBuilder errorText, string outputFile)
        {
            Process process = new Process();
            var uri = new Uri(dialogViewModel.SignalRAddress);
            // The display name embeds the port, so each port gets its own rule; port 8080 gives a
            // name ending in "Port: 8080".
            var ruleName = string.Format("ixteVo - Collaboration Port: {0}", uri.Port);
            //We first create a new rule
            var newRule = "if(!(Get-NetFirewallRule -DisplayName '" + ruleName + "' -ErrorAction SilentlyContinue)) {" +
                          string.Format("New-NetFirewallRule -DisplayName '{0}' -Direction Inbound -LocalPort {1} -Protocol TCP -Action Allow | Out-File -Append '{2}' }}",
                                        ruleName, uri.Port, outputFile.Replace("'", "''"));
            
            // The PowerShell script creates the rule only when no rule with that display name
            // exists, so repeating the setup adds no duplicate. The temp path sits inside a
            // single-quoted PowerShell string, so each ' in it was doubled beforehand.
            var startInfo = new ProcessStartInfo("Powershell.exe")
            {
                Verb = "runas",
                Arguments = newRule
            };

            process.StartInfo = startInfo;
            process.Start();
            process.WaitForExit();
            // A positive exit code fails the step, and the command line is logged with whatever
            // the script appended to the file.
            if (process.ExitCode > 0)
            {
                errorText.AppendLine(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfSignalRFailed_InboundRule"));
                var fileContent = File.ReadAllText(outputFile, Encoding.UTF8);
                _logger.Error(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_SetupOfSignalRFailed_InboundRule"));
                _logger.Error(startInfo.FileName + " " + startInfo.Arguments);
                _logger.Error(fileContent);
                dialogViewModel.ConfigurationIsValid = false;
                return;
            }

            _logger.Info(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_RunCommandLineSucceeded"));
            _logger.Info(startInfo.FileName + " " + startInfo.Arguments);
        }
        #endregion
    }
}
