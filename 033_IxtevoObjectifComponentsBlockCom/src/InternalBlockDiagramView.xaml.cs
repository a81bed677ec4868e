namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a InternalBlockDiagramWindowModel: the diagram's nodes and regions at their places, scaled by its zoom.
    /// </summary>
    public partial class InternalBlockDiagramView
    {
        public InternalBlockDiagramView()
        {
            InitializeComponent();
        }
    }
}
