namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Dialogs
{
    /// <summary>
    /// Shows a UseCaseDiagramWindowModel: the diagram's nodes and regions at their places, scaled by its zoom.
    /// </summary>
    public partial class UseCaseDiagramView
    {
        public UseCaseDiagramView()
        {
            InitializeComponent();
        }
    }
}
