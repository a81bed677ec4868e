/*
 * Code-behind for a window that creates an organization. OK sets a true dialog result, and the
 * file picker stores the chosen path on the CreateOrganizationView of the DataContext model.
 * Closing is refused while that model reports creation in progress.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserXaml.Dialogs
{
	/// <summary>
	/// Interaktionslogik für CreateOrganizationDialog.xaml
	/// </summary>
	public partial class CreateOrganizationDialog : Window
	{
        public CreateOrganizationDialog()
		{
			this.InitializeComponent();
		}

        private void OnOk(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            CreateOrganizationDialogModel viewModel = this.DataContext as CreateOrganizationDialogModel;
            // Without a CreateOrganizationDialogModel there is no progress flag, so closing is
            // allowed.
            if (viewModel == null)
            {
                return;
            }

            if (viewModel.IsCreationInProgress)
            {
                // Cancelling keeps the window open, including the close that OnOk triggers by
                // setting DialogResult.
                e.Cancel = true;
            }
        }

        private void SelectInputFile(object sender, RoutedEventArgs e)
        {
            var sxmiFiles = LocalizationService.Localize("FileFormat_SXMI");
            var allFiles = LocalizationService.Localize("FileFormat_AllFiles");

            // Two filter entries: the localized .sxmi format comes first and is the default, then
            // all files. RestoreDirectory resets the working directory after the dialog closes.
            var dialog = new OpenFileDialog
            {
                Filter = $"{sxmiFiles} (*.sxmi)|*.sxmi|{allFiles} (*.*)|*.*",
                RestoreDirectory = true
            };

            bool? dialogResult = dialog.ShowDialog();
            // ShowDialog returns false on cancel, so only a confirmed choice overwrites the path.
            if (dialogResult == true)
            {
                ((CreateOrganizationDialogModel)DataContext).CreateOrganizationView.XMIFilePath = dialog.FileName;
            }
        }
    }
}
