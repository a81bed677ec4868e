/*
 * Code-behind for a modal window whose OK handler closes it with a true DialogResult.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for PowerPointGenerationDialog.xaml
	/// </summary>
	public partial class PowerPointGenerationDialog : Window
	{
		public PowerPointGenerationDialog()
		{
			InitializeComponent();
		}

		private void OnOk(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}
	}
}
