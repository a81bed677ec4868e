namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a StandardPortDialogModel (and, through its SemanticElement, StandardPortNodeDialogModel): its fields and the commands of its own.
    /// </summary>
    public partial class StandardPortDialog
    {
        public StandardPortDialog()
        {
            InitializeComponent();
        }
    }
}
