namespace Ixtevo.Objectif.Components.ClassComponent.ClassXaml.Dialogs
{
	/// <summary>
	/// Shows a ClassDiagramWindowModel: the diagram's nodes and regions at their places, scaled by its zoom.
	/// </summary>
	public partial class ClassDiagramView
	{
		public ClassDiagramView()
		{
			InitializeComponent();
		}
	}
}
