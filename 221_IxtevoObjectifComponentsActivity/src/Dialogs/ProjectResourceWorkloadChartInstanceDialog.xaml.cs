/*
 * Code-behind for the workload chart-instance dialog, with the same save guard as the organization
 * chart dialog. It blocks keys and closing during a save, and its buttons clear the report date
 * range.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RiaXamlView = Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
	public partial class ProjectResourceWorkloadChartInstanceDialog
	{

		public ProjectResourceWorkloadChartInstanceDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Unlike Window_Closing, this assumes both buttons and their ViewCommand commands already
		/// exist.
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

		private void ClearReportMinDate(object sender, RoutedEventArgs e)
		{
			ReportMinDate.Value = null;
		}

		/// <summary>
		/// A null Value leaves the report period without an upper date bound.
		/// </summary>
		private void ClearReportMaxDate(object sender, RoutedEventArgs e)
		{
			ReportMaxDate.Value = null;
		}

	}
}
