/*
 * Code-behind for a message dialog whose OK handler closes the window by setting DialogResult to
 * true, which needs the window to be shown with ShowDialog.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationXaml.Dialogs
{
    public partial class ConferenceUserNotAvailableDialog
    {
        public ConferenceUserNotAvailableDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
