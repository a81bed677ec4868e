/*
 * Code-behind for a comment dialog that locks itself while its save command is running. Both the
 * key handler and the closing handler read the same IsWorking flag on the save button's command.
 * Keys are swallowed and closing is refused until that flag clears, and OK closes the window with
 * a true result.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for MultiReviewCommentDialog.xaml
    /// </summary>
    public partial class MultiReviewCommentDialog : Window
    {
        public MultiReviewCommentDialog()
        {
            InitializeComponent();
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (SaveButton != null && SaveButton.Command != null)
            {
                // The button's command must be a ViewCommand, because this cast throws for any
                // other command type.
                if (((ViewCommand)SaveButton.Command).IsWorking)
                {
                    // Handling the preview event stops the key from reaching any control in the
                    // panel, so no input can act on the dialog during a save.
                    e.Handled = true;
                }
            }
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (SaveButton != null && SaveButton.Command != null)
            {
                if (((ViewCommand)SaveButton.Command).IsWorking)
                {
                    // Cancelling keeps the window open. Closing is possible again only after
                    // IsWorking turns false.
                    e.Cancel = true;
                }
            }
        }
    }
}
