/*
 * Modal dialog whose OK handler sets DialogResult to true, closing it and making ShowDialog return
 * true.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs {

	public partial class ConflictRelationshipDialog {
		public ConflictRelationshipDialog() {
			this.InitializeComponent();
		}

		private void OnOk(object sender, RoutedEventArgs e) {
			DialogResult = true;
		}
	}
}
