/*
 * Asks the service starter client to start a service and turns any failure into a localized
 * message box built from the whole exception chain. A faulted communication channel is not
 * reported; it only makes the owning list re-read configurations and running states.
 */
namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands
{
	using System;
	using System.ServiceModel;
	using System.Windows;

	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

	public class ServiceManagerWindowStartServiceCommand
	{
		public bool Execute(ServiceConfigurationViewModel contextViewModel)
		{
			try
			{
				try
				{
					ServiceStarterDuplexServiceClient.StartService(contextViewModel.ServiceIdentifier);
				}
				catch (CommunicationObjectFaultedException)
				{
					// A faulted channel still counts as success; the parent refresh queries the
					// running states again.
					if (contextViewModel.Parent != null)
						contextViewModel.Parent.Refresh();
				}
				return true;
			}
			catch (Exception exception)
			{
				string message = BuildExceptionMessage(LocalizationManager.Instance.LocalizeString("SM_FailedToStartService"), exception);
				MessageBox.Show(message, LocalizationManager.Instance.LocalizeString("SM_FailedToStartServiceTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
				if (contextViewModel.Parent != null)
					contextViewModel.Parent.Refresh();
				return false;
			}
		}

		/// <summary>
		/// Walks the exception and its inner exceptions, appending each message on a new line. For
		/// example, outer "A" with inner "B" yields message + newline + "A" + newline + "B".
		/// Messages starting with "_MESSAGE_" are passed to the localizer as keys. The first
		/// licence-related exception replaces everything gathered so far with the two licence hint
		/// lines and ends the walk.
		/// </summary>
		internal static string BuildExceptionMessage(string message, Exception exception)
		{
			var innerException = exception;
			var extendedMessage = string.Empty;
			while (innerException != null)
			{
				if (innerException is LicenseException
					|| innerException.Message.IndexOf("Failed to allocate license", StringComparison.InvariantCultureIgnoreCase) >= 0
					|| innerException.Message.IndexOf("UsagePeriodOverrun", StringComparison.InvariantCultureIgnoreCase) >= 0
					|| innerException.Message.IndexOf("Keine Lizenz gefunden", StringComparison.InvariantCultureIgnoreCase) >= 0
					|| innerException.Message.IndexOf("Ixtevo.RiaFramework.RiaServiceInterface.LicenseException", StringComparison.InvariantCultureIgnoreCase) >= 0)
				{
					extendedMessage = LocalizationManager.Instance.Localize("SM_LicenseException") + Environment.NewLine
									  + LocalizationManager.Instance.Localize("SM_PleaseCheckYourLicenses");
					break;
				}
				if (innerException.Message.StartsWith("_MESSAGE_"))
				{
					extendedMessage = extendedMessage + Environment.NewLine + LocalizationManager.Instance.Localize(innerException.Message);
				}
				else
				{
					extendedMessage = extendedMessage + Environment.NewLine + innerException.Message;
				}

				innerException = innerException.InnerException;
			}
			return message + extendedMessage;
		}
	}
}
