namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a BlockInterfaceDialogModel, also as the SemanticElement of a BlockInterfaceNodeDialogModel: its fields and the commands of its own.
    /// </summary>
    public partial class BlockInterfaceDialog
    {
        public BlockInterfaceDialog()
        {
            InitializeComponent();
        }
    }
}
