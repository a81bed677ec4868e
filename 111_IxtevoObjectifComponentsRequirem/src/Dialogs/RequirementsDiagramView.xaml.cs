namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Dialogs
{
  /// <summary>
  /// Shows a RequirementsDiagramWindowModel: the diagram's nodes and regions at their places, scaled by its zoom.
  /// </summary>
  public partial class RequirementsDiagramView
  {
    public RequirementsDiagramView()
    {
      InitializeComponent();
    }
  }
}
