using System.Windows;
using Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.Dialogs
{
	/// <summary>
	/// Interaction logic for ServiceCredentialsDialog.xaml: the account the server's Windows service
	/// runs as, on the ServiceManagerWindowModel set as DataContext; OK closes it with true.
	/// </summary>
	public partial class ServiceCredentialsDialog
	{
		public ServiceCredentialsDialog()
		{
			InitializeComponent();
		}

		private void OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			((ServiceManagerWindowModel)DataContext).ServicePassword = ServicePassword.SecurePassword;
		}

		private void OnOk(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
