using System.Windows;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Shows a ConnectorRelationshipDialogModel, also as the SemanticElement of a ConnectorRelationshipLinkDialogModel: its fields and the commands of its own.
    /// </summary>
    public partial class ConnectorRelationshipDialog
    {
        public ConnectorRelationshipDialog()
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
