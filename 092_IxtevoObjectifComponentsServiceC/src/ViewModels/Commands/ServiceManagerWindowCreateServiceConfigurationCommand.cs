/*
 * Runs the create-configuration flow from the service manager window in five steps: a one-time
 * trial licence offer, a configuration dialog prefilled from existing configurations, registration
 * of the new configuration, a list refresh, and an optional background start. The dialog model is
 * the state passed between the steps. It carries the prefilled server settings in, and the user's
 * endpoint settings out. It also supplies the service identifier and auto-start flag that the
 * start step uses.
 */
namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands
{
	using System;
	using System.Linq;
	using System.Windows;

	using Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices;
	using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Dialogs;
	using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Views;
	using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

	public class ServiceManagerWindowCreateServiceConfigurationCommand
	{
		/// <summary>
		/// Static, so the licence hint is offered at most once per process, across all instances of
		/// this command.
		/// </summary>
		private static bool _licenseWasCheckedForHint = false;

		public bool Execute(Window owner, ServiceManagerWindowModel contextViewModel)
		{
			try
			{
				if (!_licenseWasCheckedForHint)
				{
					// Set before the check, so the question is not asked again even if the check
					// or the activation throws.
					_licenseWasCheckedForHint = true;
					if (!LicenseActivationService.CheckForLicense())
					{
						if (MessageBox.Show(LocalizationManager.Instance.LocalizeString("TrialActivation_Question"), LocalizationManager.Instance.LocalizeString("TrialActivation_Question_Header"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
						{
							var activationVm = new ActivationViewModel();
							new ActivationViewModelActivateTrialLicenseCommand().Execute(activationVm);
							// A non-empty success message means the trial was activated; otherwise
							// the error message is shown.
							if (!string.IsNullOrEmpty(activationVm.SuccessMessage))
							{
								MessageBox.Show(activationVm.SuccessMessage, LocalizationManager.Instance.LocalizeString("TrialActivation_SuccessJalvonor"), MessageBoxButton.OK, MessageBoxImage.Information);
							}
							else
							{
								MessageBox.Show(activationVm.ErrorMessage, LocalizationManager.Instance.LocalizeString("TrialActivation_ErrorJalvonor"), MessageBoxButton.OK, MessageBoxImage.Error);
							}
						}
					}
				}
			}
			catch (Exception)
			{

			}

			var serviceConfigurationDialog = new ServiceConfigurationDialog();
			var serviceConfigurationDialogModel = new ServiceConfigurationDialogModel();

			var configs = contextViewModel.ServiceConfigurations.Where(config => config.EndpointInformation.IsExtensionServerEnabled);
			// Prefers an extension-server-enabled configuration that auto-starts. For example,
			// with A (enabled, no auto-start) and B (enabled, auto-start), B supplies the URL and
			// port. With A alone, A is used.
			var config1 = configs.FirstOrDefault(config => config.EndpointInformation.AutoStart) ?? configs.FirstOrDefault();
			if (config1 != null)
			{
				serviceConfigurationDialogModel.IsExtensionServerEnabled = true;
				serviceConfigurationDialogModel.ExtensionServerUrl = config1.EndpointInformation.ExtensionServerUrl;
				serviceConfigurationDialogModel.ExtensionServerPort = config1.EndpointInformation.ExtensionServerPort;
			}

			var config2 = contextViewModel.ServiceConfigurations.Where(config => config.EndpointInformation.IsWebRTCServerEnabled).FirstOrDefault(config => config.EndpointInformation.AutoStart) ?? configs.FirstOrDefault();
			if (config2 != null)
			{
				serviceConfigurationDialogModel.WebRTCServerUrl = config2.EndpointInformation.WebRTCServerUrl;
				serviceConfigurationDialogModel.WebRTCServerPort = config2.EndpointInformation.WebRTCServerPort;
			}

			serviceConfigurationDialog.DataContext = serviceConfigurationDialogModel;
			if (owner != null)
				serviceConfigurationDialog.Owner = owner;

			bool? showDialog = serviceConfigurationDialog.ShowDialog();
			if (showDialog.GetValueOrDefault())
			{
				try
				{
					var endpointInformation = serviceConfigurationDialogModel.GetEndpointInformation();
					// If registration throws, no view model is added, the message is shown and the
					// method returns false.
					ServiceManagerWindow.CreateServiceConfigurationCommand.Execute(serviceConfigurationDialogModel);
					var serviceConfigurationViewModel = new ServiceConfigurationViewModel(contextViewModel, endpointInformation);
					// Adding before Refresh lets Refresh find this entry by service identifier and
					// update it in place rather than add it a second time.
					contextViewModel.AddConfiguration(serviceConfigurationViewModel);
				}
				catch (Exception exception)
				{
					MessageBox.Show(exception.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
					return false;
				}
			}

			try
			{
				contextViewModel.Refresh();
			}
			catch { }


			// Checked even when the dialog was cancelled. The start is queued asynchronously, so
			// Execute returns without waiting. It does nothing unless the owner is a
			// ServiceManagerWindow and the identifier is in the refreshed list.
			if (serviceConfigurationDialogModel.AutoStart)
			{
				new Action(() =>
				{
					try
					{
						var serviceManagerWindow = owner as ServiceManagerWindow;
						if (serviceManagerWindow == null)
							return;

						var svm = contextViewModel.ServiceConfigurations.FirstOrDefault(vm => vm.ServiceIdentifier == serviceConfigurationDialogModel.ServiceIdentifier);
						if (svm == null)
							return;

						serviceManagerWindow.StartServiceCommand.Execute(svm);
					}
					catch (Exception) { }
				}).BeginInvoke(null, null);
			}

			return true;
		}
	}
}
