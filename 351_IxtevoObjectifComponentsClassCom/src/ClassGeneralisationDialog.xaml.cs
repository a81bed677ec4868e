/*
 * Code-behind for the generalisation dialog, whose OK handler confirms the dialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for ClassGeneralisationDialog.xaml
	/// </summary>
	public partial class ClassGeneralisationDialog : Window
	{
		public ClassGeneralisationDialog()
		{
			this.InitializeComponent ();
		}

		private void OnOk (object sender, RoutedEventArgs e)
		{
			// Setting DialogResult on a window shown with ShowDialog closes it and returns true.
			this.DialogResult = true;
		}
	}
}
