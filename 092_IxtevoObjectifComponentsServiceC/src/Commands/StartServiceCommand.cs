/*
 * Defines a routed command that starts the server's Windows service and then refreshes the view.
 * It first asks CommandlineService to start the service. When that fails with a message, it
 * relaunches this executable elevated with /StartService, waits up to 15 seconds for it, and then
 * waits up to another 15 seconds for the service named after the product and version to reach
 * Running. Failures in these steps are logged rather than shown. The wait cursor set at the start
 * is restored in every case.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Input;
using log4net;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Cursor = System.Windows.Input.Cursor;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Commands
{
	public class StartServiceCommand
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(StartServiceCommand));
		private static readonly RoutedUICommand _startServiceCommand;

		public static RoutedUICommand Instance
		{
			get { return _startServiceCommand; }
		}

		static StartServiceCommand()
		{
			_startServiceCommand = new RoutedUICommand("StartService",
				"StartService",
				typeof(StartServiceCommand));
			CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement),
				new CommandBinding(_startServiceCommand, Executed, CanExecute));
		}

		private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private static void Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// The previous override cursor, even a null one, is kept so the finally block can
			// restore it.
			var cursor = Mouse.OverrideCursor;
			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				string message;
				// Success, or a failure without a message, skips straight to the refresh. The
				// elevated retry runs only for a failure that reports a message.
				if (!CommandlineService.StartService(out message) && !string.IsNullOrEmpty(message))
				{
					try
					{
						var currentAssembly = Assembly.GetExecutingAssembly();
						var processStartInfo = new ProcessStartInfo(currentAssembly.Location)
						{
							Verb = "runas",
							Arguments = "/StartService"
						};
						var process = Process.Start(processStartInfo);
						if (process != null)
						{
							process.WaitForExit(15000);
						}
					}
					catch (Exception ex)
					{
						_logger.Error(ex.Message, ex);
					}

                    // The service name is the product name, the word Server, and the major.minor
                    // version. For example, product Name with version 5.2 gives "Name Server 5.2".
                    var productName = string.Format("{0} Server {1}.{2}", ProductInfo.ProductName, ProductInfo.ProductVersion.Major, ProductInfo.ProductVersion.Minor);
                    ServiceControllerStatus? status = null;
				    try
				    {
				        using (var serviceController = new ServiceController(productName))
				        {
				            try
				            {
				                status = serviceController.Status;
				            }
				            catch (InvalidOperationException)
				            {
				                // The service might not be installed yet. Just continue.
				            }

				            // A status that could not be read stays null, and null also compares
				            // unequal to Running, so the wait still runs in that case.
				            if (status != ServiceControllerStatus.Running)
				            {
				                // If Running is not reached within 15 seconds, WaitForStatus
				                // throws; the outer catch logs that as a warning.
				                serviceController.WaitForStatus(ServiceControllerStatus.Running,
				                                                TimeSpan.FromSeconds(15));
				                try
				                {
				                    status = serviceController.Status;
				                }
				                catch (InvalidOperationException)
				                {
				                    // The service might not be installed yet. Just continue.
				                }
				            }
				        }
				    }
				    catch (Exception ex)
				    {
				        _logger.Warn(ex.Message, ex);
				    }
                }

                // Runs whether the start succeeded or not.
                RefreshCommand.Refresh(sender);
			}
			finally
			{
				Mouse.OverrideCursor = cursor;
			}
		}		
	}
}
