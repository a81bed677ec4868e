namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a BlockInterfaceOperationDialogModel: its fields and the commands of its own.
    /// </summary>
    public partial class BlockInterfaceOperationDialog
    {
        public BlockInterfaceOperationDialog()
        {
            InitializeComponent();
        }
    }
}
