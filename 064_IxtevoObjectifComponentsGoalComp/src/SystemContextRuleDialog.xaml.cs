/*
 * Rule dialog that swallows key presses and cancels closing while its Save or Save-and-New
 * command, cast to ViewCommand, is working. Both handlers return early, without blocking, until
 * both buttons and their commands are set.
 */
using System.Windows;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs {

	public partial class SystemContextRuleDialog {
		public SystemContextRuleDialog() {
			this.InitializeComponent();
		}

		private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e) {
			if (this.SaveAndNewButton == null || this.SaveAndNewButton.Command == null ||
				this.SaveButton == null || this.SaveButton.Command == null)
				return;

			// Marking the preview event handled stops the key before child controls act on it
			// during a save.
			if (((ViewCommand)this.SaveAndNewButton.Command).IsWorking || ((ViewCommand)this.SaveButton.Command).IsWorking)
				e.Handled = true;
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			if (this.SaveAndNewButton == null || this.SaveAndNewButton.Command == null ||
				this.SaveButton == null || this.SaveButton.Command == null)
				return;

			if (((ViewCommand)this.SaveAndNewButton.Command).IsWorking || ((ViewCommand)this.SaveButton.Command).IsWorking)
				e.Cancel = true;
		}
	}
}
