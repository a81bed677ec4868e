/*
 * Suspends key input and window closing while the Save or Save-and-New button's command, cast to
 * ViewCommand, reports IsWorking. The closing handler first returns without cancelling if either
 * button or its command is not yet set.
 */
using System.Windows;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs {

	public partial class SystemContextDialog {
		public SystemContextDialog() {
			this.InitializeComponent();
		}

		private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e) {
			// PreviewKeyDown tunnels, so marking it handled stops the key before child controls
			// receive it.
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
