namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a FlowPropertyDialogModel: its fields and the commands of its own.
    /// </summary>
    public partial class FlowPropertyDialog
    {
        public FlowPropertyDialog()
        {
            InitializeComponent();
        }
    }
}
