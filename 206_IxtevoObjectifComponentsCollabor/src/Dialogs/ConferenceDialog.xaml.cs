/*
 * Code-behind for the conference dialog: OK closes it with a true result, and Enter does the same
 * only when the ConferenceDialogModel is valid and has participants.
 */
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationXaml.Dialogs
{
    public partial class ConferenceDialog
    {
        public ConferenceDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void OnPreviewKeyUpOk(object sender, KeyEventArgs e)
        {
            if (!(this.DataContext is ConferenceDialogModel model))
            {
                return;
            }

            if (e.Key == Key.Return && model.IsValid && model.HasConferenceParticipants)
            {
                // The key is marked handled before closing, so Enter does not also reach other
                // handlers.
                e.Handled = true;
                this.OnOk(sender, e);
            }
        }
    }
}
