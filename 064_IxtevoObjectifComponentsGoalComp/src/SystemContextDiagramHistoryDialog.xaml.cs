/*
 * Keeps a diagram revision-history dialog open while its view model reports
 * IsRevisionCommandWorking. The constructor attaches the Closing handler, which cancels the close
 * in that case. With a DataContext of another type or null, the window closes normally.
 */
using System.Windows;

using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs {
	/// <summary>
	/// Interaction logic for SystemContextDiagramHistoryDialog.xaml
	/// </summary>
	public partial class SystemContextDiagramHistoryDialog {
		public SystemContextDiagramHistoryDialog() {
			this.InitializeComponent();
			this.Closing += this.Window_Closing;
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			var viewModel = this.DataContext as SystemContextDiagramHistoryDialogModel;
			if (viewModel != null && viewModel.IsRevisionCommandWorking)
				e.Cancel = true;
		}
	}
}
