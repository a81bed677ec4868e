/*
 * Code-behind for the remote project selection window. OK sets DialogResult true, which closes the
 * window and returns true from ShowDialog.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserXaml.Dialogs
{
	public partial class SelectRemoteProjectsDialog : Window
	{
        public SelectRemoteProjectsDialog()
		{
			InitializeComponent();
		}

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
