namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a QuantityKindDialogModel, also as the SemanticElement of a QuantityKindNodeDialogModel: its fields and the commands of its own.
    /// </summary>
    public partial class QuantityKindDialog
    {
        public QuantityKindDialog()
        {
            InitializeComponent();
        }
    }
}
