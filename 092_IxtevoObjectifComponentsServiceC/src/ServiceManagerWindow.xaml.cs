using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager
{
	/// <summary>
	/// Interaction logic for ServiceManagerWindow.xaml: the service configurations of this server
	/// with their running state. The row commands run against the selected configuration, the others
	/// against the window's model; the server's own Windows service and the feedback have their
	/// routed commands.
	/// </summary>
	public partial class ServiceManagerWindow
	{
		/// <summary>
		/// Writes the configuration a configuration dialog model describes as a new service
		/// (creating or filling its database as chosen there), or over the existing one.
		/// </summary>
		public static ICommand CreateServiceConfigurationCommand { get; } = new ServiceConfigurationCommand(false);

		public static ICommand UpdateServiceConfigurationCommand { get; } = new ServiceConfigurationCommand(true);

		public AsyncBackgroundCommand<ServiceConfigurationViewModel, bool> StartServiceCommand { get; }

		public AsyncBackgroundCommand<ServiceConfigurationViewModel, bool> StopServiceCommand { get; }

		public ServiceManagerWindow()
		{
			InitializeComponent();

			var serviceManagerWindowModel = new ServiceManagerWindowModel();
			serviceManagerWindowModel.AvailableCultures = CollectionViewSource.GetDefaultView(LocalizationManager.Instance.AvailableCultures);
			DataContext = serviceManagerWindowModel;

			StartServiceCommand = new AsyncBackgroundCommand<ServiceConfigurationViewModel, bool>(
				viewModel => new ServiceManagerWindowStartServiceCommand().Execute(viewModel), canExecute: viewModel => viewModel != null);
			StopServiceCommand = new AsyncBackgroundCommand<ServiceConfigurationViewModel, bool>(
				viewModel => new ServiceManagerWindowStopServiceCommand().Execute(viewModel), canExecute: viewModel => viewModel != null);
		}

		private ServiceManagerWindowModel Model => (ServiceManagerWindowModel)DataContext;

		private ServiceConfigurationViewModel SelectedConfiguration => ServiceList.SelectedItem as ServiceConfigurationViewModel;

		private void OnEditServiceConfiguration(object sender, RoutedEventArgs e)
		{
			if (SelectedConfiguration != null)
				new ServiceManagerWindowEditServiceConfigurationCommand().Execute(this, SelectedConfiguration);
		}

		private void OnDeleteServiceConfiguration(object sender, RoutedEventArgs e)
		{
			var configuration = SelectedConfiguration;
			if (configuration != null && new ServiceManagerWindowDeleteServiceConfigurationCommand().Execute(configuration))
				Model.RemoveConfiguration(configuration);
		}

		private void OnQueryDatabaseStatistics(object sender, RoutedEventArgs e)
		{
			if (SelectedConfiguration != null)
				new ServiceManagerWindowQueryDatabaseStatisticsCommand().Execute(this, SelectedConfiguration);
		}

		private void OnCreateFilePreviews(object sender, RoutedEventArgs e)
		{
			if (SelectedConfiguration != null)
				new ServiceManagerWindowCreateFilePreviewsCommand().Execute(this, SelectedConfiguration);
		}

		private void OnShowActivation(object sender, RoutedEventArgs e)
		{
			new ServiceManagerWindowShowActivationCommand().Execute(this, Model);
		}

		/// <summary>
		/// Runs on the calling thread, so the configuration is written (or its failure shown) before
		/// the caller reads the configurations again; the owner is the application's main window,
		/// this one.
		/// </summary>
		private sealed class ServiceConfigurationCommand : ICommand
		{
			private readonly bool _update;

			public ServiceConfigurationCommand(bool update)
			{
				_update = update;
			}

			public event EventHandler CanExecuteChanged
			{
				add { }
				remove { }
			}

			public bool CanExecute(object parameter)
			{
				return parameter is ServiceConfigurationDialogModel;
			}

			public void Execute(object parameter)
			{
				var serviceConfigurationDialogModel = (ServiceConfigurationDialogModel)parameter;
				new CreateOrUpdateServiceConfigurationConfigurationCommand().Execute(Application.Current.MainWindow,
					serviceConfigurationDialogModel.GetEndpointInformation(), serviceConfigurationDialogModel, _update);
			}
		}
	}
}
