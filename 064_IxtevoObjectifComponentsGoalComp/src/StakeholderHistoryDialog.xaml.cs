/*
 * Prevents a stakeholder history dialog from closing while its view model reports a running
 * revision command. The constructor subscribes the Closing handler; any other or missing
 * DataContext leaves closing unaffected.
 */
using System.Windows;

using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs {
	/// <summary>
	/// Interaction logic for StakeholderHistoryDialog.xaml
	/// </summary>
	public partial class StakeholderHistoryDialog {
		public StakeholderHistoryDialog() {
			this.InitializeComponent();
			this.Closing += this.Window_Closing;
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			var viewModel = this.DataContext as StakeholderHistoryDialogModel;
			if (viewModel != null && viewModel.IsRevisionCommandWorking)
				e.Cancel = true;
		}
	}
}
