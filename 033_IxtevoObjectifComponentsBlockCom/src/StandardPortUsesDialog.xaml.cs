using System.Windows;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a StandardPortUsesDialogModel, also as the SemanticElement of a StandardPortUsesLinkDialogModel: its fields and the commands of its own.
    /// </summary>
    public partial class StandardPortUsesDialog
    {
        public StandardPortUsesDialog()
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
