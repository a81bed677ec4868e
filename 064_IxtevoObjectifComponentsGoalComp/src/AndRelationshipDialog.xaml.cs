/*
 * Modal dialog; OK sets DialogResult to true, which closes the window and makes ShowDialog return
 * true.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs {

	public partial class AndRelationshipDialog {
		public AndRelationshipDialog() {
			this.InitializeComponent();
		}

		private void OnOk(object sender, RoutedEventArgs e) {
			DialogResult = true;
		}
	}
}
