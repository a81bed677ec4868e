/*
 * Defines a routed command that sends a test mail with the settings in
 * ServiceConfigurationDialogModel and reports the outcome on that model. BeginExecute guards
 * against overlapping runs with _isWorking, clears the previous result, and runs Execute on a
 * background task. A continuation on the UI thread resets the flags and writes a localized success
 * or failure text into MailConfigurationTestingResult. Execute takes the Exchange path when the
 * server address ends with exchange.asmx and uses SMTP otherwise. Both paths log and rethrow
 * errors, so the task faults and the failure text includes the exception chain.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using log4net;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoEmail;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Commands
{
	public class TestMailConfigurationCommand
	{
		private static readonly RoutedUICommand _testMailSettingsCommand;
		private static readonly ILog _logger = LogManager.GetLogger(typeof(TestMailConfigurationCommand));

		/// <summary>
		/// True while a test mail is being sent. CanExecute disables the command while it is set,
		/// BeginExecute refuses to start a second run, and every exit path resets it. It is static,
		/// so all bound elements share it.
		/// </summary>
		private static bool _isWorking = false;

		public static RoutedUICommand Instance
		{
			get { return _testMailSettingsCommand; }
		}

		static TestMailConfigurationCommand()
		{
			_testMailSettingsCommand = new RoutedUICommand("TestMailSettings",
				"TestMailSettings",
				typeof (TestMailConfigurationCommand));
			CommandManager.RegisterClassCommandBinding(typeof (FrameworkElement),
				new CommandBinding(_testMailSettingsCommand,
					BeginExecute,
					CanExecute));
		}

		private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = _isWorking == false;
		}

		private static void Execute(ServiceConfigurationDialogModel dialogViewModel)
		{
			// EndsWith here is case-sensitive, so an address ending in Exchange.asmx takes the
			// SMTP path. A null MailServer throws, which faults the task and is reported as a
			// failed test.
			if (dialogViewModel.MailServer.EndsWith("exchange.asmx"))
			{
				SendMailWithExchange(dialogViewModel.MailServer,
				                     dialogViewModel.SenderMailAdress,
				                     dialogViewModel.SenderName,
				                     dialogViewModel.TestMailConfigurationReceiver,
				                     dialogViewModel.MailServerNeedsAuthentication,
				                     dialogViewModel.MailAccount,
				                     dialogViewModel.SecurePassword);
			}
			else
			{
				// Every value is read from the model on the background thread at send time, so
				// edits made during the test are not guarded against.
				SendMailOverSMTP(dialogViewModel.MailServer,
				                 dialogViewModel.MailServerPort,
				                 dialogViewModel.EnableSslForMailServer,
				                 dialogViewModel.SenderMailAdress,
				                 dialogViewModel.SenderName,
				                 dialogViewModel.TestMailConfigurationReceiver,
				                 dialogViewModel.MailServerNeedsAuthentication,
				                 dialogViewModel.MailAccount,
				                 dialogViewModel.SecurePassword);
			}
		}

		private static void BeginExecute(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (_isWorking)
				{
					_logger.Error("TestMailConfiguration: command is already working");
					return;
				}

				// Set before any validation so that a second invocation arriving meanwhile is
				// rejected; each early return below resets it.
				_isWorking = true;

				var button = sender as FrameworkElement;
				if (button == null)
				{
					_isWorking = false;
					_logger.Error("TestMailConfiguration: sender is not set");
					return;
				}

				var dialogViewModel = button.DataContext as ServiceConfigurationDialogModel;
				if (dialogViewModel == null)
				{
					_isWorking = false;
					_logger.Error("TestMailConfiguration: viewmodel is not set");
					return;
				}

				// IsMailConfigurationTesting stays true until the continuation clears it. Clearing
				// the result removes the previous test's text before the new test runs.
				dialogViewModel.IsMailConfigurationTesting = true;
				dialogViewModel.MailConfigurationTestingResult = string.Empty;

				// Runs on a thread-pool thread. Exceptions rethrown by the send methods fault this
				// task rather than reaching the catch below.
				var testMailConfigurationTask = Task.Factory.StartNew(() =>
				                                                      	{
				                                                      		Execute(dialogViewModel);
				                                                      	});

				// Scheduled on the UI synchronization context captured here, so the model's bound
				// properties are updated on the UI thread. It runs after success and after failure
				// alike.
				testMailConfigurationTask.ContinueWith(t =>
				                                       	{
				                                       		_isWorking = false;
				                                       		dialogViewModel.IsMailConfigurationTesting = false;

				                                       		// Only a faulted task counts as failure. A task that
				                                       		// finishes without throwing, including one whose
				                                       		// Exchange helper reports no error, counts as
				                                       		// success.
				                                       		if (testMailConfigurationTask.IsFaulted
				                                       		    && testMailConfigurationTask.Exception != null)
				                                       		{
				                                       			dialogViewModel.IsMailConfigurationValid = false;

				                                       			var result = LocalizationManager.Instance.LocalizeString(
				                                       				"ServiceConfigurationDialog_MailConfigurationTest_Failed", true, false,
				                                       				false);
				                                       			result += Environment.NewLine;
				                                       			// Appends the flattened messages of the
				                                       			// AggregateException, one per line, below the
				                                       			// localized failure heading.
				                                       			result += GetRecursiveInnerExceptionsMessage(testMailConfigurationTask.Exception);

				                                       			dialogViewModel.MailConfigurationTestingResult = result;
				                                       		}
				                                       		else
				                                       		{
				                                       			dialogViewModel.IsMailConfigurationValid = true;
				                                       			dialogViewModel.MailConfigurationTestingResult =
				                                       				LocalizationManager.Instance.LocalizeString(
				                                       					"ServiceConfigurationDialog_MailConfigurationTest_Successfull", true,
				                                       					false, false);
				                                       		}

				                                       		// Asks WPF to query CanExecute again so the test
				                                       		// button re-enables now that _isWorking is false.
				                                       		CommandManager.InvalidateRequerySuggested();
				                                       	},
				                                       TaskScheduler.FromCurrentSynchronizationContext());
			}
			catch (Exception ex)
			{
				// Only failures before the task starts land here; errors inside the task come back
				// through the continuation.
				_logger.Error(ex);
				_isWorking = false;
			}
		}

		/// <summary>
		/// Builds the failure text. An AggregateException contributes each inner exception's text
		/// on its own line, and any other exception contributes its message followed by its
		/// InnerException chain. For example, an aggregate wrapping SmtpException "Failure sending
		/// mail" with inner "Unable to connect" gives those two lines. Stack traces appear only on
		/// the top call, because the flag is not passed down.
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

		/// <summary>
		/// Loads the localized subject and body and passes them, with the SecureString password
		/// unconverted, to OutlookEmailService. Any exception is logged and rethrown so the
		/// background task faults.
		/// </summary>
		private static void SendMailWithExchange(string serverAddress, string senderEmail, string senderName,
		                                         string receiverEmail, bool authenticate, string userName,
		                                         SecureString password)
		{
			try
			{
				var body = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_MailConfigurationTest_Body", true, false,
				                                                       false);
				AlternateView view = AlternateView.CreateAlternateViewFromString(body, null, "text/html");

				var subject = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_MailConfigurationTest_Subject", true, false,
				                                                          false);
				var emailBody = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_MailConfigurationTest_Body", true, false,
				                                                            false);
				OutlookEmailService.TrySendConfigurationEmailWithExchangeService(serverAddress,
				                                                                 senderEmail,
				                                                                 senderName,
				                                                                 receiverEmail,
				                                                                 authenticate,
				                                                                 userName,
				                                                                 password,
				                                                                 subject, emailBody);
			}
			catch (Exception ex)
			{
				_logger.Error("TestMailConfiguration: Error sending mail over SMTP", ex);
				throw;
			}
		}

		/// <summary>
		/// Builds an SmtpClient and a one-recipient HTML MailMessage, sends it synchronously, and
		/// disposes the client in finally. Any failure, whether a bad address, connection,
		/// authentication or send error, is logged and rethrown so the background task faults.
		/// </summary>
		private static void SendMailOverSMTP(string serverAddress, int port, bool useSSL, string senderEmail, string senderName,
		                                     string receiverEmail, bool authenticate, string userName, SecureString password)
		{
			SmtpClient smtpClient = null;
			try
			{
				// Port 0 is treated as unset and falls back to 25, the standard SMTP port. For
				// example, port 0 connects on 25 and port 587 stays 587.
				smtpClient = new SmtpClient(serverAddress, port == 0 ? 25 : port)
				             	{
				             		EnableSsl = useSSL
				             	};

				_logger.Info("TestMailConfiguration: SMTP client created");

				if (authenticate)
				{
					// NetworkCredential takes the SecureString directly, so the password is not
					// turned into a plain string here. Without authentication, no credentials are
					// set on the client.
					smtpClient.Credentials = new NetworkCredential(userName, password);

					_logger.Info("TestMailConfiguration: authentication details set");
				}
				else
				{
					_logger.Info("TestMailConfiguration: authentication details not set");
				}

				// A UTF-8 subject encoding keeps non-ASCII characters in the localized subject
				// intact.
				var mail = new MailMessage
				           	{	           		
				           		From =
				           			new MailAddress(senderEmail, senderName),
				           		Subject =
								LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_MailConfigurationTest_Subject", true, false, false),
				           		SubjectEncoding = Encoding.UTF8,
				           		IsBodyHtml = true		           		
				           	};

				var body = LocalizationManager.Instance.LocalizeString("ServiceConfigurationDialog_MailConfigurationTest_Body", true, false, false);
				// The HTML body is attached as a text/html alternate view rather than set through
				// Body.
				AlternateView view = AlternateView.CreateAlternateViewFromString(body, null, "text/html");
				mail.AlternateViews.Add(view);

				// Sends to a single receiver. An empty or malformed address throws here, before
				// anything is sent.
				mail.To.Add(new MailAddress(receiverEmail));

				_logger.Info("TestMailConfiguration: Test mail created");

				smtpClient.Send(mail);

				_logger.Info("TestMailConfiguration: Test email sent");
			}
			catch (Exception ex)
			{
				_logger.Error("TestMailConfiguration: Error sending mail over SMTP", ex);
				throw;
			}
			finally
			{
				// Disposed in finally so the connection is released after success and after
				// failure.
				if (smtpClient != null)
					smtpClient.Dispose();
			}
		}

		private static Uri CreateUri(string address, bool useSSL, int port = 0)
		{
			var uriBuilder = new UriBuilder(address) { Scheme = useSSL ? Uri.UriSchemeHttps : Uri.UriSchemeHttp };
			if (port == 0)
			{
				uriBuilder.Port = -1;
			}
			else
			{
				uriBuilder.Port = port;
			}

			return uriBuilder.Uri;
		}
	}
}
