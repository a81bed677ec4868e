/*
 * Registers an always-enabled routed WPF command that stops the product's Windows service and then
 * refreshes the calling element. It first asks CommandlineService.StopService. When that call
 * fails with a message, it relaunches the running executable elevated with /StopService, waits for
 * it, and then waits for the service controller to report Stopped. A wait cursor is shown for the
 * whole synchronous run.
 */
using log4net;
using System;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Commands
{
    public class StopServiceCommand
    {
        #region Private Static Fields

        private static readonly ILog _logger;
        private static readonly RoutedUICommand _stopServiceCommand;

        #endregion

        #region Public Static Properties

        public static RoutedUICommand Instance { get { return _stopServiceCommand; } }

        #endregion

        #region Constructor

        static StopServiceCommand()
        {
            _logger = LogManager.GetLogger(typeof(StopServiceCommand));
            _stopServiceCommand = new RoutedUICommand("StopService", "StopService", typeof(StopServiceCommand));

            CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement), new CommandBinding(_stopServiceCommand, Executed, CanExecute));
        }

        #endregion

        #region Private Methods

        private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The previous override is saved so that the finally block restores it even if
            // stopping throws.
            System.Windows.Input.Cursor cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                string ErrorMessage;
                // The elevated path is taken only when the call fails and also returns a non-empty
                // message; a failure without a message goes straight to the refresh.
                if (!CommandlineService.StopService(out ErrorMessage) && !string.IsNullOrEmpty(ErrorMessage))
                {
                    try
                    {
                        // Starts this same assembly's executable with the runas verb, which
                        // prompts for elevation; a refused prompt or failed start is logged and
                        // the service wait still follows. WaitForExit caps the wait at 15000 ms.
                        using (var process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(System.Reflection.Assembly.GetExecutingAssembly().Location) { Verb = "runas", Arguments = "/StopService" }))
                        {
                            if (process != null)
                                process.WaitForExit(15000);
                        }
                    }
                    catch (Exception exception) { _logger.Error(exception.Message, exception); }

                    // Builds the service name from product info; for example, product name P with
                    // version 4.2 gives "P Server 4.2".
                    var serviceName = string.Format("{0} Server {1}.{2}", ServerExtensions.ProductInfo.ProductName, ServerExtensions.ProductInfo.ProductVersion.Major, ServerExtensions.ProductInfo.ProductVersion.Minor);
                    ServiceControllerStatus? serviceControllerStatus = null;
                    try
                    {
                        using (var sc = new ServiceController(serviceName))
                        {
                            // Status throws InvalidOperationException when the service cannot be
                            // queried; the status then stays null, which is not Stopped, so the
                            // wait below still runs.
                            try { serviceControllerStatus = sc.Status; } catch (InvalidOperationException) { }

                            if (serviceControllerStatus != ServiceControllerStatus.Stopped)
                            {
                                // Waits up to 15 seconds; a timeout or other controller error is
                                // caught by the outer handler and only logged as a warning.
                                sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(15));
                                try { serviceControllerStatus = sc.Status; } catch (InvalidOperationException) { }
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        _logger.Warn(exception.Message, exception);
                    }
                }

                // Runs after both the direct and the elevated attempt, whatever their outcome.
                RefreshCommand.Refresh(sender);
            }
            finally
            {
                Mouse.OverrideCursor = cursor;
            }
        }
        #endregion

    }
}
