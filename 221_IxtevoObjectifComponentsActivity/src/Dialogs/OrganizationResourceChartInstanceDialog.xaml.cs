/*
 * Code-behind for a chart-instance settings dialog that stops key input and window closing while
 * its save or save-and-new command is working. Two clear handlers empty the report date bounds.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RiaXamlView = Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
	public partial class OrganizationResourceChartInstanceDialog
	{

		public OrganizationResourceChartInstanceDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// This handler has no null checks, so both buttons must carry ViewCommand instances before
		/// any key press.
		/// </summary>
		private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (((RiaXamlView.ViewCommand)SaveAndNewButton.Command).IsWorking || ((RiaXamlView.ViewCommand)SaveButton.Command).IsWorking)
			{
				e.Handled = true;
			}
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			if (SaveAndNewButton == null || SaveAndNewButton.Command == null || SaveButton == null || SaveButton.Command == null)
			{
				return;
			}
			if (((RiaXamlView.ViewCommand)SaveAndNewButton.Command).IsWorking || ((RiaXamlView.ViewCommand)SaveButton.Command).IsWorking)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Setting Value to null removes the lower report date bound, leaving the range open at the
		/// start.
		/// </summary>
		private void ClearReportMinDate(object sender, RoutedEventArgs e)
		{
			ReportMinDate.Value = null;
		}

		private void ClearReportMaxDate(object sender, RoutedEventArgs e)
		{
			ReportMaxDate.Value = null;
		}

	}
}
