/*
 * Code-behind for a window that refuses to close while the command bound to its save button is
 * still running.
 */
using System.Windows;

using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for DashBoardItemViewDialog.xaml
	/// </summary>
	public partial class DashBoardItemViewDialog : Window
	{
		public DashBoardItemViewDialog()
		{
			this.InitializeComponent();
		}
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The cast assumes the save button's command is a ViewCommand. While IsWorking is
			// true, every close attempt is cancelled, including the title-bar close button.
			if (SaveButton != null && SaveButton.Command != null && ((ViewCommand)SaveButton.Command).IsWorking)
			{
				e.Cancel = true;
			}
		}
	}
}
