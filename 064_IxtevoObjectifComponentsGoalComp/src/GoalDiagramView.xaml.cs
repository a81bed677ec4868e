namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs {

	/// <summary>
	/// Shows a GoalDiagramWindowModel: the diagram's nodes and regions at their places, scaled by its zoom.
	/// </summary>
	public partial class GoalDiagramView {
		public GoalDiagramView() {
			this.InitializeComponent();
		}
	}
}
