/*
 * Code-behind for a modal window. Its OK handler closes the window with a true dialog result.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ArtifactDialog.xaml
    /// </summary>
    public partial class ArtifactDialog : Window
    {
        public ArtifactDialog()
        {
            this.InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, and ShowDialog then
            // returns true.
            this.DialogResult = true;
        }
    }
}
