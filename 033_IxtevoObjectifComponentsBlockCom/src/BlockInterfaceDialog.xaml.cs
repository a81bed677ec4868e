namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a BlockInterfaceDialogModel (and, through its SemanticElement, BlockInterfaceNodeDialogModel): its fields and the commands of its own.
    /// </summary>
    public partial class BlockInterfaceDialog
    {
        public BlockInterfaceDialog()
        {
            InitializeComponent();
        }
    }
}
