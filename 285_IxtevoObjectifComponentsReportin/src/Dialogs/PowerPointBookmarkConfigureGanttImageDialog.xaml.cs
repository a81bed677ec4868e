/*
 * Code-behind for a modal window. Its OK handler sets DialogResult to true, closing the window so
 * ShowDialog returns true.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for PowerPointBookmarkConfigureGanttImageDialog.xaml
	/// </summary>
	public partial class PowerPointBookmarkConfigureGanttImageDialog : Window
	{
		public PowerPointBookmarkConfigureGanttImageDialog()
		{
			InitializeComponent();
		}

		private void OnOk(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}
	}
}
