/*
 * Keeps a revision-history dialog open while its view model reports a running revision command.
 * The constructor subscribes the Closing handler, which cancels the close in that case. A
 * DataContext of any other type, or null, lets the window close.
 */
using System.Windows;

using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs {
	/// <summary>
	/// Interaction logic for GoalDiagramHistoryDialog.xaml
	/// </summary>
	public partial class GoalDiagramHistoryDialog {
		public GoalDiagramHistoryDialog() {
			this.InitializeComponent();
			this.Closing += this.Window_Closing;
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			var viewModel = this.DataContext as GoalDiagramHistoryDialogModel;
			if (viewModel != null && viewModel.IsRevisionCommandWorking)
				e.Cancel = true;
		}
	}
}
