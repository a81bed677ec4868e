/*
 * A dialog window whose OK handler sets DialogResult to true, which closes a window opened with
 * ShowDialog and makes that call return true.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
	/// <summary>
	/// Interaction logic for ControlFlowDialog.xaml
	/// </summary>
	public partial class ControlFlowDialog : Window
	{
		public ControlFlowDialog()
		{
			this.InitializeComponent();
		}
		private void OnOk(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}
	}
}
