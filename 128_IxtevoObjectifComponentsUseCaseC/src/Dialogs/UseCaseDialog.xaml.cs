namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Dialogs
{
    /// <summary>
    /// The dialog of a use case node placed on a diagram (UseCaseNodeDialogModel): UseCaseContent,
    /// which shows the node's use case, in a window.
    /// </summary>
    public partial class UseCaseDialog
    {
        public UseCaseDialog()
        {
            InitializeComponent();
        }
    }
}
