/*
 * Defines a WPF routed command that changes the account the server's Windows service runs under.
 * Executed finds the ServiceManagerWindow and its ServiceManagerWindowModel, shows
 * ServiceCredentialsDialog over that model, and after confirmation reads the chosen account and
 * password from it. It first asks CommandlineService to apply them. If that returns nonzero, it
 * relaunches the running executable elevated with a /changeServiceCredentials argument line built
 * through EscapeArgument. A notice box follows in both cases, and any exception is logged and
 * shown in an error box.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Windows;
using System.Windows.Input;
using log4net;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Dialogs;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Cursor = System.Windows.Input.Cursor;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Commands
{
	public class ChangeServiceCredentialsCommand
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof (ChangeServiceCredentialsCommand));
		/// <summary>
		/// Created once in the static constructor and exposed through Instance for bindings in XAML
		/// or code.
		/// </summary>
		private static readonly RoutedUICommand _changeServiceCredentialsCommand;

		public static RoutedUICommand Instance
		{
			get { return _changeServiceCredentialsCommand; }
		}

		static ChangeServiceCredentialsCommand()
		{
			_changeServiceCredentialsCommand = new RoutedUICommand("ChangeServiceCredentials",
			                                                       "ChangeServiceCredentials",
			                                                       typeof (ChangeServiceCredentialsCommand));
			// A class-level binding on FrameworkElement lets any element in the routed path handle
			// the command without a CommandBinding of its own; sender is the element the binding
			// fired on.
			CommandManager.RegisterClassCommandBinding(typeof (FrameworkElement),
			                                           new CommandBinding(_changeServiceCredentialsCommand, Executed, CanExecute));
		}

		private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private static void Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// Accepts the window itself or any element inside it; any other sender, or a
				// window of another type, returns without a message.
				var ownerWindow = sender as ServiceManagerWindow ?? ((DependencyObject)sender).TryFindParent<Window>() as ServiceManagerWindow;
				if (ownerWindow == null)
					return;

				ServiceManagerWindowModel viewModel = ownerWindow.DataContext as ServiceManagerWindowModel;
				if (viewModel == null)
					return;

				var serviceCredentialsDialog = new ServiceCredentialsDialog
					{
						DataContext = viewModel,
						Owner = ownerWindow.TryFindParent<Window>()
					};

				// ShowDialog returns null or false when the dialog closes without confirming, and
				// both cases leave the credentials unchanged.
				var dialogResult = serviceCredentialsDialog.ShowDialog();
				if (dialogResult != true)
					return;

				var productName = string.Format("{0} Server {1}.{2}", ProductInfo.ProductName, ProductInfo.ProductVersion.Major, ProductInfo.ProductVersion.Minor);
				// This default applies when the model asks for LocalSystem or leaves the account
				// empty, and the password then stays empty.
				var serviceAccount = @".\LocalSystem";
				var servicePassword = string.Empty;
				if (!viewModel.ServiceRunsAsLocalSystem && !string.IsNullOrEmpty(viewModel.ServiceAccount))
				{
					serviceAccount = viewModel.ServiceAccount;
					servicePassword = ConvertToUnsecureString(viewModel.ServicePassword);
				}

				int result = CommandlineService.ChangeServiceCredentials(productName, serviceAccount, servicePassword);
				// A nonzero result starts a second attempt in an elevated copy of this executable.
				// Failures while starting that copy are only logged.
				if (result != 0)
				{
					try
					{
						var currentAssembly = Assembly.GetExecutingAssembly();
						// The runas verb asks Windows to start the process elevated. Each value is
						// escaped and wrapped in quotes so that spaces, quotes and trailing
						// backslashes survive command-line parsing.
						var processStartInfo = new ProcessStartInfo(currentAssembly.Location)
						{
							Verb = "runas",
							Arguments = string.Format("/changeServiceCredentials -serviceName:\"{0}\" -serviceAccount:\"{1}\" -password:\"{2}\"",
														EscapeArgument(productName), EscapeArgument(serviceAccount), EscapeArgument(servicePassword))
						};
						var process = Process.Start(processStartInfo);
						if (process != null)
						{
							// Waits at most 15 seconds. The exit code is not read, so the outcome
							// of the elevated attempt is not checked here.
							process.WaitForExit(15000);
						}
					}
					catch (Exception ex)
					{
						_logger.Error(ex.Message, ex);
					}
				}

				// Shown after both the direct path and the elevated path.
				MessageBox.Show(LocalizationManager.Instance.LocalizeString("ChangeServiceCredentials_Exclamation_Message", true, false, false),
					LocalizationManager.Instance.LocalizeString("ChangeServiceCredentials_Exclamation_Caption", true, false, false),
					MessageBoxButton.OK,
					MessageBoxImage.Exclamation);
			}
			catch (Exception ex)
			{
				_logger.Error(ex.Message, ex);
				MessageBox.Show(ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}

		/// <summary>
		/// Escapes one value for use inside double quotes under the usual Windows argument rules.
		/// Null or empty input gives an empty string. A run of backslashes is counted and written
		/// only when the next character shows whether it needs doubling. Plain text such as abc
		/// passes through unchanged.
		/// </summary>
		internal static string EscapeArgument(string value)
		{
			if (string.IsNullOrEmpty(value))
				return string.Empty;

			var builder = new StringBuilder();
			var backslashes = 0;
			foreach (var character in value)
			{
				if (character == '\\')
				{
					backslashes++;
				}
				else if (character == '"')
				{
					// Backslashes before a quote are doubled, and one more backslash escapes the
					// quote itself. For example, a, backslash, quote, b becomes a, three
					// backslashes, quote, b.
					builder.Append('\\', backslashes * 2 + 1);
					builder.Append('"');
					backslashes = 0;
				}
				else
				{
					builder.Append('\\', backslashes);
					builder.Append(character);
					backslashes = 0;
				}
			}
			// Trailing backslashes are doubled so they don't escape the closing quote the caller
			// adds. For example, C:\dir\ becomes C:\dir\\.
			builder.Append('\\', backslashes * 2);

			return builder.ToString();
		}

		/// <summary>
		/// Copies the SecureString into unmanaged memory, reads it back as a managed string, and
		/// zeroes and frees the buffer in finally. A null argument throws ArgumentNullException,
		/// which the outer catch in Executed reports.
		/// </summary>
		private static string ConvertToUnsecureString(SecureString securePassword)
		{
			if (securePassword == null)
				throw new ArgumentNullException("securePassword");

			IntPtr unmanagedString = IntPtr.Zero;
			try
			{
				unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
				return Marshal.PtrToStringUni(unmanagedString);
			}
			finally
			{
				Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
			}
		}
	}
}
