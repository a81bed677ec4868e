/*
 * Code-behind for a modal window. Its OK handler sets DialogResult to true, which closes the
 * window and makes ShowDialog return true.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for CalculatedPropertyChartItemConfigurationDialog.xaml
	/// </summary>
	public partial class CalculatedPropertyChartItemConfigurationDialog : Window
	{
		public CalculatedPropertyChartItemConfigurationDialog()
		{
			InitializeComponent();
		}

		private void OnOk(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}
	}
}
