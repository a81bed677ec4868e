/*
 * Keeps an element history dialog open while a revision command is working. The constructor
 * subscribes Closing, whose handler cancels only when the DataContext is the matching view model
 * and IsRevisionCommandWorking is true.
 */
using System.Windows;

using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs {
	/// <summary>
	/// Interaction logic for SystemContextElementHistoryDialog.xaml
	/// </summary>
	public partial class SystemContextElementHistoryDialog {
		public SystemContextElementHistoryDialog() {
			this.InitializeComponent();
			this.Closing += this.Window_Closing;
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			var viewModel = this.DataContext as SystemContextElementHistoryDialogModel;
			if (viewModel != null && viewModel.IsRevisionCommandWorking)
				e.Cancel = true;
		}
	}
}
