/*
 * Code-behind for the resource pool window. Its OK handler sets DialogResult to true, which closes
 * the modal window and makes ShowDialog return true.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserXaml.Dialogs
{
	/// <summary>
	/// Interaktionslogik für ResourcePoolDialog.xaml
	/// </summary>
	public partial class ResourcePoolDialog : Window
	{
        public ResourcePoolDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
