using System.Windows;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a StandardPortRealizesDialogModel, also as the SemanticElement of a StandardPortRealizesLinkDialogModel: its fields and the commands of its own.
    /// </summary>
    public partial class StandardPortRealizesDialog
    {
        public StandardPortRealizesDialog()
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
