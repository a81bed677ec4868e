/*
 * Code-behind for the initializer window. The constructor checks the CodeMeter runtime, creates
 * the view model as DataContext and wires three background commands. Each command creates a fresh
 * command object for every run and passes it the view model. If a valid license already exists, it
 * also ensures a certificate for this host and restarts the service.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceInitializer.ViewModels;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceInitializer.ViewModels.Commands;
using Ixtevo.Objectif.Components.ServiceComponent.SystemUtils;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceInitializer
{
	/// <summary>
	/// Interaction logic for ServiceInitializerWindow.xaml
	/// </summary>
	public partial class ServiceInitializerWindow
	{
		//Commands need to be after initialize component because they need the correct value in resources
		public AsyncBackgroundCommand<ServiceInitializerWindowModel, bool> RenameMachineCommand { get; private set; }

		public AsyncBackgroundCommand<ServiceInitializerWindowModel, bool> ActivateLicenseCommand { get; private set; }

		public AsyncBackgroundCommand<ServiceInitializerWindowModel, bool> UpdateServicesCommand { get; private set; }

		public ServiceInitializerWindow()
		{
			InitializeComponent();

			InitService.CheckWibuCodeMeterRuntime();

			var serviceInitializerWindowModel = new ServiceInitializerWindowModel();
			DataContext = serviceInitializerWindowModel;

			// Exposes the localization manager's cultures through their default collection view,
			// so the selection can be bound and tracked by the view.
			serviceInitializerWindowModel.AvailableCultures = CollectionViewSource.GetDefaultView(LocalizationManager.Instance.AvailableCultures);

			RenameMachineCommand = new AsyncBackgroundCommand<ServiceInitializerWindowModel, bool>(RenameMachine);
			ActivateLicenseCommand = new AsyncBackgroundCommand<ServiceInitializerWindowModel, bool>(ActivateLicense);
			UpdateServicesCommand = new AsyncBackgroundCommand<ServiceInitializerWindowModel, bool>(UpdateServices);

			// Certificate creation and the service restart only happen when the license check
			// reports a valid license; otherwise the window waits for user actions.
			InitService.EnsureAnyValidLicenseExists(out var validFound);
			if (validFound)
			{
				// The certificate's name is the fully qualified domain name when it can be
				// determined, otherwise the plain machine name.
				if (!CertService.TryGetFullyQualifiedDomainName(out var cn))
				{
					cn = System.Environment.MachineName;
				}

				InitService.EnsureCertificateExists(cn);
				InitService.RestartService();
			}
		}

		/// <summary>
		/// Hides the inherited Dispatcher and always returns the application's dispatcher.
		/// </summary>
		public Dispatcher Dispatcher => Application.Current.Dispatcher;

		private void BtExitClick(object sender, RoutedEventArgs e)
		{
			Application.Current.Shutdown();
		}

		/// <summary>
		/// Each call builds a new command instance, so no state is kept between runs; the bool
		/// result is what the background command reports.
		/// </summary>
		private static bool RenameMachine(ServiceInitializerWindowModel serviceInitializerWindowModel)
		{
			return new ServiceInitializerWindowModelRenameMachineCommand().Execute(serviceInitializerWindowModel);
		}

		private static bool ActivateLicense(ServiceInitializerWindowModel serviceInitializerWindowModel)
		{
			return new ServiceInitializerWindowModelActivateLicenseCommand().Execute(serviceInitializerWindowModel);
		}

		private static bool UpdateServices(ServiceInitializerWindowModel serviceInitializerWindowModel)
		{
			return new ServiceInitializerWindowModelUpdateServicesCommand().Execute(serviceInitializerWindowModel);
		}
	}
}
