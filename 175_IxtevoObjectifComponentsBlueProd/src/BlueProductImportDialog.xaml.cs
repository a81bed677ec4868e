/*
 * Window code-behind that keeps the dialog open while its model is connecting or importing, copies
 * the typed password into the model, and lets the user pick a content folder. Each handler acts
 * only when DataContext is a BlueProductImportDialogModel and otherwise does nothing.
 */
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for BlueProductImportDialog.xaml
    /// </summary>
    public partial class BlueProductImportDialog : Window
    {
        public BlueProductImportDialog()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (DataContext is BlueProductImportDialogModel model)
            {
                // Cancelling keeps the window open until both flags are false, so it cannot be
                // closed during a connection or an import.
                if (model.IsConnecting || model.IsImportInProgress)
                {
                    e.Cancel = true;
                }
            }
        }

        private void pbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // A PasswordBox's password can't be bound: it goes to the model as it is typed.
            if (DataContext is BlueProductImportDialogModel model)
            {
                model.OracleUserPassword = pbPassword.Password;
            }
        }

        private void SelectDirectory_Click(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is BlueProductImportDialogModel model))
            {
                return;
            }

            WpfFolderBrowserDialog dialog = new WpfFolderBrowserDialog();
            // ContentPath changes only when ShowDialog returns true; a cancelled folder dialog
            // leaves the previous path in place.
            if (dialog.ShowDialog(this))
            {
                model.ContentPath = dialog.SelectedPath;
            }
        }
    }
}
