namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a PortDialogModel, also as the SemanticElement of a PortNodeDialogModel: its fields and the commands of its own.
    /// </summary>
    public partial class PortDialog
    {
        public PortDialog()
        {
            InitializeComponent();
        }
    }
}
