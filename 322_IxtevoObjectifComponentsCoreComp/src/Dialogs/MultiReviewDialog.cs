/*
 * Code-behind for a review dialog with two save commands, Save and Save-and-new, that blocks
 * keyboard input and closing while either one is running. The key handler and the closing handler
 * apply the same test to both buttons' ViewCommand IsWorking flags. OK closes the window with a
 * true result.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for MultiReviewDialog.xaml
    /// </summary>
    public partial class MultiReviewDialog : Window
    {
        public MultiReviewDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // All four references must be non-null. If either button or either command is missing,
            // the dialog blocks nothing, even when the other command is working.
            if (SaveAndNewButton != null && SaveAndNewButton.Command != null && SaveButton != null && SaveButton.Command != null)
            {
                if (((ViewCommand)SaveAndNewButton.Command).IsWorking ||
                    ((ViewCommand)SaveButton.Command).IsWorking)
                {
                    // Handling the preview event swallows the key for the whole panel, so keyboard
                    // input cannot start another save while one is in progress.
                    e.Handled = true;
                }
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (SaveAndNewButton != null && SaveAndNewButton.Command != null && SaveButton != null && SaveButton.Command != null)
            {
                if (((ViewCommand)SaveAndNewButton.Command).IsWorking ||
                    ((ViewCommand)SaveButton.Command).IsWorking)
                {
                    // The window stays open while either command is working, for example when Save
                    // has finished but Save-and-new is still running.
                    e.Cancel = true;
                }
            }
        }
    }
}
