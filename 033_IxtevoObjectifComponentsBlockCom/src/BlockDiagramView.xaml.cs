namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a BlockDiagramWindowModel: the diagram's nodes and regions at their places, scaled by its zoom.
    /// </summary>
    public partial class BlockDiagramView
    {
        public BlockDiagramView()
        {
            InitializeComponent();
        }
    }
}
