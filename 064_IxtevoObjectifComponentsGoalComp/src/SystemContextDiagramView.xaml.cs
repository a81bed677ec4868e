namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs {

	/// <summary>
	/// Shows a SystemContextDiagramWindowModel: the diagram's nodes and regions at their places, scaled by its zoom.
	/// </summary>
	public partial class SystemContextDiagramView {
		public SystemContextDiagramView() {
			this.InitializeComponent();
		}
	}
}
