/*
 * Modal dialog whose OK click closes it with a true result only when no command is bound to the OK
 * button.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs {

	public partial class CreateDescriptiveUrlDialog {

		public CreateDescriptiveUrlDialog() {
			this.InitializeComponent();
		}

		private void OnOk(object sender, RoutedEventArgs e) {
			if (this.cmdOk.Command == null)
				DialogResult = true;
		}
	}
}
