/*
 * Code-behind for a view group dialog whose OK handler sets DialogResult to true, which ends the
 * modal dialog.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for ViewGroupDialog.xaml
	/// </summary>
	public partial class ViewGroupDialog
	{
		public ViewGroupDialog()
		{
			InitializeComponent();
		}

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
