/*
 * Defines a routed command that checks whether the extension server configured in
 * ServiceConfigurationDialogModel answers HTTP. BeginExecute marks the command busy, sets the
 * model's busy flag and progress message, and runs TestHttpUrlExists on a background task. A
 * continuation on the UI thread then clears the flags and writes either a success message or the
 * failure text built by GetRecursiveInnerExceptionsMessage. When the first request fails and the
 * configured host is local, the probe starts the extension service itself, retries once, and then
 * kills that process.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Mail;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using log4net;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoEmail;
using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.NodeJs;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Commands
{
	public class TestExtensionConfigurationCommand
	{
		private static readonly RoutedUICommand _testExtensionSettingsCommand;
		private static readonly ILog _logger = LogManager.GetLogger(typeof(TestExtensionConfigurationCommand));

		/// <summary>
		/// Set while a test runs. CanExecute and BeginExecute read it to block a second test, and
		/// each early exit and the continuation reset it. Being static, it is shared by every
		/// element bound to this command.
		/// </summary>
		private static bool _isWorking = false;

		public static RoutedUICommand Instance
		{
			get { return _testExtensionSettingsCommand; }
		}

		static TestExtensionConfigurationCommand()
		{
			_testExtensionSettingsCommand = new RoutedUICommand("TestExtensionSettings",
				"TestExtensionSettings",
				typeof(TestExtensionConfigurationCommand));
			CommandManager.RegisterClassCommandBinding(typeof(FrameworkElement),
				new CommandBinding(_testExtensionSettingsCommand,
					BeginExecute,
					CanExecute));
		}

		private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = _isWorking == false;
		}

		private static void Execute(ServiceConfigurationDialogModel dialogViewModel)
		{
			TestHttpUrlExists(dialogViewModel);
		}

		private static void BeginExecute(object sender, ExecutedRoutedEventArgs e)
		{
			var cursor = Mouse.OverrideCursor;
			// The wait cursor covers only setup. The finally block restores it right after the
			// task is started, not when the test ends.
			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				if (_isWorking)
				{
					_logger.Error("TestExtensionConfiguration: command is already working");
					return;
				}

				_isWorking = true;

				var button = sender as FrameworkElement;
				if (button == null)
				{
					_isWorking = false;
					_logger.Error("TestExtensionConfiguration: sender is not set");
					return;
				}

				var dialogViewModel = button.DataContext as ServiceConfigurationDialogModel;
				if (dialogViewModel == null)
				{
					_isWorking = false;
					_logger.Error("TestExtensionConfiguration: viewmodel is not set");
					return;
				}

				// These model properties stay set until the continuation replaces them with the
				// final state.
				dialogViewModel.IsConfigurationValidationBusy = true;
				dialogViewModel.ConfigurationValidationStatusMessage =
					LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_ExtensionConfigurationTest_InProgress");

				// The probe runs on a thread-pool thread. An exception thrown by TestHttpUrlExists
				// faults this task instead of reaching the catch below.
				var testExtensionConfiguration = Task.Factory.StartNew(() =>
				{
					Execute(dialogViewModel);
				});

				// FromCurrentSynchronizationContext captures the UI context, because BeginExecute
				// runs on the UI thread, so the continuation can update bound properties. The
				// continuation runs whether the task faulted or not.
				testExtensionConfiguration.ContinueWith(t =>
				{
					_isWorking = false;
					dialogViewModel.IsConfigurationValidationBusy = false;

					if (testExtensionConfiguration.IsFaulted
						&& testExtensionConfiguration.Exception != null)
					{
						dialogViewModel.ConfigurationIsValid = false;

						var result = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_ExtensionConfigurationTest_Failed");
						result += Environment.NewLine;
						// Task.Exception is an AggregateException, which the helper unwraps into
						// the messages of the exceptions inside it.
						result += GetRecursiveInnerExceptionsMessage(testExtensionConfiguration.Exception);

						dialogViewModel.ConfigurationValidationStatusMessage = result;
					}
					else
					{
						dialogViewModel.ConfigurationIsValid = true;
						dialogViewModel.ConfigurationValidationStatusMessage =
							LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_ExtensionConfigurationTest_Successfull");
					}

					// Makes WPF query CanExecute again so controls re-enable now that _isWorking
					// is false.
					CommandManager.InvalidateRequerySuggested();
				},
				TaskScheduler.FromCurrentSynchronizationContext());
			}
			catch (Exception ex)
			{
				_logger.Error(ex);
				_isWorking = false;
			}
			finally
			{
				Mouse.OverrideCursor = cursor;
			}
		}

		private static void TestHttpUrlExists(ServiceConfigurationDialogModel dialogViewModel)
		{
			var address = string.Format("{0}:{1}", dialogViewModel.ExtensionServerUrl, dialogViewModel.ExtensionServerPort);
			try
			{
				var request = WebRequest.Create(address);
				// HEAD asks for headers only. GetResponse throws on a connection failure or an
				// error status, and that exception is what marks the test as failed.
				request.Method = "HEAD";

				_logger.Info(string.Format("TestExtensionConfiguration: Sending test HTTP request with method {0} to {1}", request.Method, address));

				request.GetResponse();

				_logger.Info("TestExtensionConfiguration: Test request sent and response received");
			}
			catch (Exception ex)
			{
                Process serviceProcess = null;
				try
				{
					// An unparsable URL throws here. The empty catch swallows it, and the original
					// request error is reported instead.
					var url = new Uri(dialogViewModel.ExtensionServerUrl);
					if (ObjectifStartNodeJsService.IsLocalIpAddress(url.Host))
					{
						// For a local host, starts the extension service on the configured port
						// and gives it 3 seconds before repeating the same request.
						serviceProcess = ObjectifStartNodeJsService.RunService(dialogViewModel.ExtensionServerPort, CoreComponent.CoreCommon.ObjectifNodeService.ExtensionTargetPath, ObjectifExtensionService.FilePath, string.Empty);
						if (serviceProcess != null)
						{
							Thread.Sleep(TimeSpan.FromSeconds(3));

							var request = WebRequest.Create(address);
							request.Method = "HEAD";

							_logger.Info(string.Format("TestExtensionConfiguration: Sending test HTTP request with method {0} to {1}", request.Method, address));

							request.GetResponse();

							_logger.Info("TestExtensionConfiguration: Test request sent and response received");

							// Success on the retry ends the test as passed; the finally block
							// still kills the process started for it.
							return;
						}
					}
				}
				catch
				{
				}
				finally
				{
					// A process started for the retry is killed whether the retry passed or
					// failed, so the test leaves no server of its own running. Errors from Kill
					// are ignored.
					if (serviceProcess != null)
					{
						try
						{
							serviceProcess.Kill();
						}
						catch
						{
						}
					}
				}

				// Reached when the host is not local, the service did not start, or the retry
				// failed. The first request's exception is rethrown to fault the task.
				_logger.Error("TestExtensionConfiguration: Error sending HTTP request", ex);
				throw;
			}
		}

		/// <summary>
		/// Flattens an exception tree into newline-separated messages. For an AggregateException,
		/// each inner exception's text is joined by line breaks, and the aggregate's own message is
		/// dropped. Otherwise the message is followed by its InnerException chain. For example, a
		/// WebException "Unable to connect" with an inner "refused" gives those two lines. The
		/// includeStackTrace flag is not passed on to recursive calls.
		/// </summary>
		private static string GetRecursiveInnerExceptionsMessage(Exception exception, bool includeStackTrace = false)
		{
			var message = string.Empty;

			if (exception is AggregateException)
			{
				foreach (var innerException in (exception as AggregateException).InnerExceptions)
				{
					if (!string.IsNullOrEmpty(message))
						message += Environment.NewLine;

					message += GetRecursiveInnerExceptionsMessage(innerException);
				}
			}
			else
			{
				message = exception.Message;

				if (includeStackTrace && !string.IsNullOrEmpty(exception.StackTrace))
				{
					message += Environment.NewLine;
					message += exception.StackTrace;
				}

				if (exception.InnerException != null)
				{
					message += Environment.NewLine;
					message += GetRecursiveInnerExceptionsMessage(exception.InnerException);
				}
			}

			return message;
		}
	}
}
