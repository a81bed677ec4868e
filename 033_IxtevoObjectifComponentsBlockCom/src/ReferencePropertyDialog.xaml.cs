namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a ReferencePropertyDialogModel: its fields and the commands of its own.
    /// </summary>
    public partial class ReferencePropertyDialog
    {
        public ReferencePropertyDialog()
        {
            InitializeComponent();
        }
    }
}
