using System.Windows;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Dialogs
{
    /// <summary>
    /// Shows a UseCaseCommunicatesDialogModel, also as the SemanticElement of a UseCaseCommunicatesLinkDialogModel: its fields and the commands of its own.
    /// </summary>
    public partial class UseCaseCommunicatesDialog
    {
        public UseCaseCommunicatesDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A true DialogResult closes the dialog and tells the caller to apply it.
        /// </summary>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
