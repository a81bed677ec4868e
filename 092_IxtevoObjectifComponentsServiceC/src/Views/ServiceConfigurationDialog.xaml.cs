using System.Windows;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Views
{
	/// <summary>
	/// Interaction logic for ServiceConfigurationDialog.xaml: edits the ServiceConfigurationDialogModel
	/// set as DataContext; OK (enabled while the model is valid) closes it with true.
	/// </summary>
	public partial class ServiceConfigurationDialog
	{
		public ServiceConfigurationDialog()
		{
			InitializeComponent();
		}

		private ServiceConfigurationDialogModel Model => (ServiceConfigurationDialogModel)DataContext;

		private void OnSelectDatabase(object sender, RoutedEventArgs e)
		{
			new ServiceConfigurationDialogSelectDatabaseCommand().Execute(this, Model);
		}

		private void OnMailPasswordChanged(object sender, RoutedEventArgs e)
		{
			Model.SecurePassword = MailPassword.SecurePassword;
		}

		private void OnOk(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
