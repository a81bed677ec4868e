namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a BlockValueTypeDialogModel, also as the SemanticElement of a BlockValueTypeNodeDialogModel: its fields and the commands of its own.
    /// </summary>
    public partial class BlockValueTypeDialog
    {
        public BlockValueTypeDialog()
        {
            InitializeComponent();
        }
    }
}
