/*
 * Code-behind for the start video conference dialog; OK closes it with a true DialogResult, which
 * needs the window to be shown with ShowDialog.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationXaml.Dialogs
{
    public partial class StartVideoConferenceDialog 
    {
        public StartVideoConferenceDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
