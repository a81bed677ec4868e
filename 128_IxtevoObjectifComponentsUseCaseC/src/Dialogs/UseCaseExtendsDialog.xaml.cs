using System.Windows;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Dialogs
{
    /// <summary>
    /// Shows a UseCaseExtendsDialogModel, also as the SemanticElement of a UseCaseExtendsLinkDialogModel: its fields and the commands of its own.
    /// </summary>
    public partial class UseCaseExtendsDialog
    {
        public UseCaseExtendsDialog()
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
