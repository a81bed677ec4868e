namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a QuantityKindDialogModel (and, through its SemanticElement, QuantityKindNodeDialogModel): its fields and the commands of its own.
    /// </summary>
    public partial class QuantityKindDialog
    {
        public QuantityKindDialog()
        {
            InitializeComponent();
        }
    }
}
