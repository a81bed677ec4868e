/*
 * Shows the configuration dialog for an existing service and, on confirmation, saves the edited
 * endpoint settings and pushes them into the same view model.
 */
namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands
{
	using System;
	using System.Windows;

	using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Dialogs;
	using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Views;

	public class ServiceManagerWindowEditServiceConfigurationCommand
	{
		public bool Execute(Window owner, ServiceConfigurationViewModel contextViewModel)
		{
			ServiceConfigurationDialog serviceConfigurationDialog = new ServiceConfigurationDialog();
			ServiceConfigurationDialogModel serviceConfigurationDialogModel = new ServiceConfigurationDialogModel(contextViewModel.EndpointInformation);
			// A running service opens read-only; an unknown state (null) counts as not running, so
			// the dialog stays editable.
			serviceConfigurationDialogModel.IsReadOnly = contextViewModel.IsRunning.HasValue && contextViewModel.IsRunning.Value;
			serviceConfigurationDialogModel.IsServiceRunning = contextViewModel.IsRunning.HasValue && contextViewModel.IsRunning.Value;
			serviceConfigurationDialog.DataContext = serviceConfigurationDialogModel;
			if (owner != null)
				serviceConfigurationDialog.Owner = owner;
			bool? showDialog = serviceConfigurationDialog.ShowDialog();
			if (showDialog.GetValueOrDefault())
			{
				try
				{
					var endpointInformation = serviceConfigurationDialogModel.GetEndpointInformation();
					// Saving comes before Refresh, so a failed save leaves the view model
					// unchanged, shows the message and returns false. Refresh also requires the
					// same service identifier.
					ServiceManagerWindow.UpdateServiceConfigurationCommand.Execute(serviceConfigurationDialogModel);
					contextViewModel.Refresh(endpointInformation);
				}
				catch (Exception exception)
				{
					MessageBox.Show(exception.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Error);
					return false;
				}
			}
			return true;
		}
	}
}
