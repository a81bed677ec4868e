namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a FlowPortDialogModel, also as the SemanticElement of a FlowPortNodeDialogModel: its fields and the commands of its own.
    /// </summary>
    public partial class FlowPortDialog
    {
        public FlowPortDialog()
        {
            InitializeComponent();
        }
    }
}
