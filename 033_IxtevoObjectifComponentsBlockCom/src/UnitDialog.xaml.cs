namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a UnitDialogModel, also as the SemanticElement of a UnitNodeDialogModel: its fields and the commands of its own.
    /// </summary>
    public partial class UnitDialog
    {
        public UnitDialog()
        {
            InitializeComponent();
        }
    }
}
