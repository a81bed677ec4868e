/*
 * Modal dialog whose OK handler sets DialogResult to true, closing it so that ShowDialog returns
 * true.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs {

	public partial class StakeholderReqInterestRelationshipDialog {
		public StakeholderReqInterestRelationshipDialog() {
			this.InitializeComponent();
		}

		private void OnOk(object sender, RoutedEventArgs e) {
			DialogResult = true;
		}
	}
}
