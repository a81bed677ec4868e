/*
 * Code-behind for a modal relationship window whose OK handler ends the dialog with a true result.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ArtifactRelationshipDialog.xaml
    /// </summary>
    public partial class ArtifactRelationshipDialog : Window
    {
        public ArtifactRelationshipDialog()
        {
            this.InitializeComponent();
        }

         private void OnOk(object sender, RoutedEventArgs e)
        {
            // Assigning DialogResult closes the window and makes ShowDialog return true to the
            // caller.
            this.DialogResult = true;
        }
    }
}
