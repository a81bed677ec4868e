namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Dialogs
{
    /// <summary>
    /// Shows a ActorDialogModel, also as the SemanticElement of a ActorNodeDialogModel: its fields and the commands of its own.
    /// </summary>
    public partial class ActorDialog
    {
        public ActorDialog()
        {
            InitializeComponent();
        }
    }
}
