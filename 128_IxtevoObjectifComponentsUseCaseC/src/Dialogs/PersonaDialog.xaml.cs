namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Dialogs
{
    /// <summary>
    /// Shows a PersonaDialogModel, also as the SemanticElement of a PersonaNodeDialogModel: its fields and the commands of its own.
    /// </summary>
    public partial class PersonaDialog
    {
        public PersonaDialog()
        {
            InitializeComponent();
        }
    }
}
