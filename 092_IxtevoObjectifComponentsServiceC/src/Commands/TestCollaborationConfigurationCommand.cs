/*
 * Provides a routed WPF command that checks whether the collaboration server configured in the
 * dialog answers an HTTP HEAD request. BeginExecute validates the sender and its
 * ServiceConfigurationDialogModel, sets the static _isWorking flag, marks the model busy and runs
 * TestHttpUrlExists on a background task. If the first request fails and the configured host is
 * local, the test exports the configured certificate to a file, starts the Node.js WebRTC service
 * on the configured port and retries once. It then stops that process and deletes the file. A
 * UI-thread continuation writes either a success text or a failure text built by
 * GetRecursiveInnerExceptionsMessage into the model's status message.
 */
using log4net;
using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.NodeJs;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Ixtevo.Objectif.Components.ServiceComponent.SystemUtils;
using System.Threading;
using System.IO;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Commands
{
    public class TestCollaborationConfigurationCommand
    {
        #region Private Static Fields

        /// <summary>
        /// Created in the static constructor, before the class binding that references it is
        /// registered.
        /// </summary>
        private static readonly RoutedUICommand _testCollaborationSettingsCommand;
        private static readonly ILog _logger;
        /// <summary>
        /// Shared across all elements; true from a successful start until the continuation runs,
        /// which blocks CanExecute and any second BeginExecute.
        /// </summary>
        private static bool _isWorking;

        #endregion

        #region Public Static Properties

        public static RoutedUICommand Instance { get { return _testCollaborationSettingsCommand; } }

        #endregion

        #region Constructor

        static TestCollaborationConfigurationCommand()
        {
            _logger = LogManager.GetLogger(typeof(TestCollaborationConfigurationCommand));
            _testCollaborationSettingsCommand = new RoutedUICommand("TestCollaborationSettings", "TestCollaborationSettings", typeof(TestCollaborationConfigurationCommand));

            _isWorking = false;

            // Class binding on FrameworkElement, so the element raising the command becomes the
            // sender whose DataContext holds the view model.
            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(_testCollaborationSettingsCommand, BeginExecute, CanExecute));
        }
        #endregion

        #region Private Methods

        private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Depends only on _isWorking; the view model's read-only state plays no part here.
            e.CanExecute = !_isWorking;
        }

        private static void Execute(ServiceConfigurationDialogModel dialogViewModel)
        {
            TestHttpUrlExists(dialogViewModel);
        }

        private static void BeginExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // The wait cursor covers only the synchronous setup; the finally block restores it as
            // soon as the task is scheduled, not when the test ends.
            System.Windows.Input.Cursor cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                if (_isWorking)
                {
                    _logger.Error("TestCollaborationConfiguration: command is already working");
                    return;
                }
                _isWorking = true;

                var element = sender as FrameworkElement;
                // Without a FrameworkElement sender or a dialog model there is nowhere to report,
                // so the flag is released and the call only logs.
                if (element == null)
                {
                    _isWorking = false;
                    _logger.Error("TestCollaborationConfiguration: sender is not set");
                    return;
                }
                var dialogViewModel = element.DataContext as ServiceConfigurationDialogModel;
                if (dialogViewModel == null)
                {
                    _isWorking = false;
                    _logger.Error("TestCollaborationConfiguration: viewmodel is not set");
                    return;
                }

                // Set before the task starts so the dialog shows the in-progress text while the
                // test runs.
                dialogViewModel.IsConfigurationValidationBusy = true;
                dialogViewModel.ConfigurationValidationStatusMessage = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_CollaborationConfigurationTest_InProgress");

                // The test blocks on network calls and a sleep, so it runs off the UI thread.
                Task task = Task.Factory.StartNew(() =>
                {
                    Execute(dialogViewModel);
                });

                // Runs on the UI thread's synchronization context after the task ends, so the
                // model is updated on that thread.
                task.ContinueWith((Task t) =>
                {
                    _isWorking = false;
                    dialogViewModel.IsConfigurationValidationBusy = false;
                    if (task.IsFaulted && task.Exception != null)
                    {
                        dialogViewModel.ConfigurationIsValid = false;
                        string failedResult = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_CollaborationConfigurationTest_Failed");
                        failedResult += Environment.NewLine;
                        // task.Exception is the AggregateException that wraps the worker's error,
                        // so this puts the inner message chain under the localized heading,
                        // without stack traces.
                        failedResult += GetRecursiveInnerExceptionsMessage(task.Exception, false);
                        dialogViewModel.ConfigurationValidationStatusMessage = failedResult;
                    }
                    else
                    {
                        dialogViewModel.ConfigurationIsValid = true;
                        dialogViewModel.ConfigurationValidationStatusMessage = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_CollaborationConfigurationTest_Successfull");
                    }
                    CommandManager.InvalidateRequerySuggested();
                }, TaskScheduler.FromCurrentSynchronizationContext());
                return;
            }
            catch (Exception ex)
            {
                // Only errors while preparing or scheduling the task land here; worker errors go
                // to the continuation.
                _logger.Error(ex);
                _isWorking = false;
                return;
            }
            finally
            {
                Mouse.OverrideCursor = cursor;
            }
        }

        /// <summary>
        /// Throws on any failure so the task faults; returning normally means the server answered.
        /// </summary>
        private static void TestHttpUrlExists(ServiceConfigurationDialogModel dialogViewModel)
        {
            // An empty or whitespace URL fails at once with a localized message instead of making
            // a request.
            if (string.IsNullOrWhiteSpace(dialogViewModel.WebRTCServerUrl))
            {
                throw new Exception(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_CollaborationConfigurationTest_NoUrl"));
            }

            var url = $"{dialogViewModel.WebRTCServerUrl}:{dialogViewModel.WebRTCServerPort}";
            try
            {
                var testRequest = WebRequest.Create(url);
                testRequest.Method = "HEAD";
                _logger.Info($"TestCollaborationConfiguration: Sending test HTTP request with method {testRequest.Method} to {url}");
                // GetResponse throws, typically a WebException, when the server cannot be reached
                // or answers with an error status; that sends control to the local fallback below.
                testRequest.GetResponse();
                _logger.Info("TestCollaborationConfiguration: Test request sent and response received");
            }
            catch (Exception ex)
            {
                Process process = null;
                string exportedCertPath = null;
                try
                {
                    // The fallback applies only when the configured host is a local address; for a
                    // remote host, or when no process starts, control falls through to log and
                    // rethrow the first error.
                    var uri = new Uri(dialogViewModel.WebRTCServerUrl);
                    if (ObjectifStartNodeJsService.IsLocalIpAddress(uri.Host))
                    {
                        // A missing certificate ends the test with a localized error, which the
                        // inner catch rethrows.
                        X509Certificate2 wantedCert = CertService.FindCertificate(dialogViewModel.WebRTCStoreLocation, dialogViewModel.WebRTCStoreName, dialogViewModel.WebRTCFindValue, dialogViewModel.WebRTCX509FindType);
                        if (wantedCert == null)
                        {
                            throw new Exception(LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_CollaborationConfigurationTest_NoCertificateFound"));
                        }

                        // The certificate is written as a PFX file into the service's target
                        // folder; exportedCertPath is set before writing so the finally block
                        // deletes it even if the write or a later step fails.
                        var certPath = ObjectifWebRTCService.TargetPath + "\\cert.pfx";                     
                        var bytes = wantedCert.Export(X509ContentType.Pfx);
                        exportedCertPath = certPath;
                        File.WriteAllBytes(certPath, bytes);

                        // Starts the service only for this check, on the port from the dialog.
                        process = ObjectifStartNodeJsService.RunService(dialogViewModel.WebRTCServerPort, ObjectifWebRTCService.TargetPath, ObjectifWebRTCService.FilePath, certPath);
                        if (process != null)
                        {
                            // Gives the service three seconds to start listening before the single
                            // retry.
                            Thread.Sleep(TimeSpan.FromSeconds(3));
                            var request = WebRequest.Create(url);
                            request.Method = "HEAD";
                            _logger.Info($"TestCollaborationConfiguration: Sending test HTTP request with method {request.Method} to {url}");
                            request.GetResponse();
                            _logger.Info("TestCollaborationConfiguration: Test request sent and response received");
                            // A successful retry returns here; the finally block still stops the
                            // service and deletes the certificate file first.
                            return;
                        }
                    }
                }
                catch
                {
                    // Logs the first failure but rethrows the exception raised inside the
                    // fallback, such as a bad URI, a missing certificate or the retry's own error.
                    _logger.Error("TestCollaborationConfiguration: Error sending HTTP request", ex);
                    throw;
                }
                finally
                {
                    // Killing and waiting ensure the temporary service has exited before the file
                    // is deleted; failures here are ignored so that they do not replace the test
                    // result.
                    if (process != null)
                    {
                        try
                        {
                            process.Kill();
                            process.WaitForExit();
                        }
                        catch
                        {
                            // Don't report this error
                        }
                    }
                    if (exportedCertPath != null)
                    {
                        try
                        {
                            File.Delete(exportedCertPath);
                        }
                        catch
                        {
                            // Don't report this error
                        }
                    }
                }

                // Reached when the fallback did not apply; the rethrow here passes on the first
                // request's exception.
                _logger.Error("TestCollaborationConfiguration: Error sending HTTP request", ex);
                throw;
            }
        }

        /// <summary>
        /// Flattens an exception tree into newline-separated messages: each inner exception of an
        /// AggregateException in turn, otherwise the message, an optional stack trace, then the
        /// InnerException chain. For example, an AggregateException around a WebException whose
        /// inner exception is an IOException yields those two messages on two lines.
        /// </summary>
        private static string GetRecursiveInnerExceptionsMessage(Exception exception, bool includeStackTrace = false)
        {
            // An AggregateException with no inner exceptions produces the empty string.
            var output = string.Empty;
            if (exception is AggregateException)
            {
                foreach (var innerException in (exception as AggregateException).InnerExceptions)
                {
                    if (!string.IsNullOrEmpty(output))
                    {
                        output += Environment.NewLine;
                    }
                    // Recursive calls use the default, so a stack trace is added only for a
                    // top-level non-aggregate exception and never for nested ones.
                    output += GetRecursiveInnerExceptionsMessage(innerException);
                }
            }
            else
            {
                output = exception.Message;
                if (includeStackTrace && !string.IsNullOrEmpty(exception.StackTrace))
                {
                    output += Environment.NewLine;
                    output += exception.StackTrace;
                }

                if (exception.InnerException != null)
                {
                    output += Environment.NewLine;
                    output += GetRecursiveInnerExceptionsMessage(exception.InnerException);
                }
            }

            return output;
        }
        #endregion

    }
}
