namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a StandardPortDialogModel, also as the SemanticElement of a StandardPortNodeDialogModel: its fields and the commands of its own.
    /// </summary>
    public partial class StandardPortDialog
    {
        public StandardPortDialog()
        {
            InitializeComponent();
        }
    }
}
