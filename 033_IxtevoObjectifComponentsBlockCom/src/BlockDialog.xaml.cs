namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a BlockDialogModel, also as the SemanticElement of a BlockNodeDialogModel: its fields and the commands of its own.
    /// </summary>
    public partial class BlockDialog
    {
        public BlockDialog()
        {
            InitializeComponent();
        }
    }
}
