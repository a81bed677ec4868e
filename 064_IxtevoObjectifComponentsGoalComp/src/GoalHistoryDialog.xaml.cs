/*
 * Keeps a revision-history dialog open while a revision command is working. The constructor hooks
 * Closing, whose handler cancels the close only when the DataContext is the matching view model
 * and reports IsRevisionCommandWorking.
 */
using System.Windows;

using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs {
	/// <summary>
	/// Interaction logic for GoalHistoryDialog.xaml
	/// </summary>
	public partial class GoalHistoryDialog {
		public GoalHistoryDialog() {
			this.InitializeComponent();
			this.Closing += this.Window_Closing;
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			var viewModel = this.DataContext as GoalHistoryDialogModel;
			if (viewModel != null && viewModel.IsRevisionCommandWorking)
				e.Cancel = true;
		}
	}
}
