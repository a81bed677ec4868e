/*
 * Code-behind for the export dialog. It picks the output file and, from the chosen format, decides
 * whether the user may export it and whether encryption applies. It asks for confirmation before
 * encryption is turned off, blocks closing while an export runs, and removes its view model from
 * the factory on close. The event handlers act only on an ExportPackagesDialogModel taken from
 * DataContext and do nothing for any other DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.ComponentModel;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.IO;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ExportPackagesDialog.xaml
    /// </summary>
    public partial class ExportPackagesDialog : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExportPackagesDialog"/> class.
        /// </summary>
        public ExportPackagesDialog()
        {
            InitializeComponent();
        }

        private void SelectFile(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is ExportPackagesDialogModel dialogModel))
            {
                return;
            }

            string sxmi = LocalizationService.Localize("FileFormat_SXMI");
            string xmi = LocalizationService.Localize("FileFormat_XMI");
            string allFiles = LocalizationService.Localize("FileFormat_AllFiles");

            // FilterIndex counts from 1: it preselects sxmi when encryption is on and xmi
            // otherwise.
            SaveFileDialog skcFileDialog = new SaveFileDialog
            {
                RestoreDirectory = true,
                Filter = $"{sxmi} (*.sxmi)|*.sxmi|{xmi} (*.xmi)|*.xmi|{allFiles} (*.*)|*.*",
                FilterIndex = dialogModel.IsEncrypted ? 1 : 2,
            };
            if (skcFileDialog.ShowDialog() == true)
            {
                // The path is stored before the rights check, so it is kept even when the check
                // fails.
                dialogModel.FilePath = skcFileDialog.FileName;

                // Check export rights
                bool isSxmi = skcFileDialog.FilterIndex == 1 || Path.GetExtension(skcFileDialog.FileName) == ".sxmi";
                // A file counts as sxmi if the sxmi filter was used or its extension is exactly
                // ".sxmi". The extension check is case-sensitive, so "a.SXMI" saved under the
                // all-files filter counts as xmi. The user must then hold the export right that
                // matches that format.
                if ((isSxmi && dialogModel.HasSxmiExportRights) || (!isSxmi && dialogModel.HasXmiExportRights))
                {
                    dialogModel.CanExportSxmiOrXmi = true;
                    // Encryption follows the chosen format only when the right is held.
                    dialogModel.IsEncrypted = isSxmi;
                }
                else
                {
                    // Export is disabled, and the previous IsEncrypted value stays as it was.
                    dialogModel.CanExportSxmiOrXmi = false;
                }
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling the close while IsExportInProgress is true keeps the window open until
            // the export finishes.
            if (DataContext is ExportPackagesDialogModel dialogModel && dialogModel.IsExportInProgress)
            {
                e.Cancel = true;
            }
        }

        private void IsEncrypted_Unchecked(object sender, RoutedEventArgs e)
        {
            if (DataContext is ExportPackagesDialogModel dialogModel)
            {
                // If the user declines the warning, the checkbox is set back to encrypted.
                if (!ConfirmUnsecureExport(dialogModel))
                {
                    dialogModel.IsEncrypted = true;
                }
            }
        }

        private bool ConfirmUnsecureExport(ExportPackagesDialogModel dialogModel)
        {
            var message = LocalizationService.Localize("ExportPackagesDialog_ConfirmUnsecureExport_Message");
            var caption = LocalizationService.Localize("ExportPackagesDialog_ConfirmUnsecureExport_Caption");

            var result = MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Warning);
            // Only an explicit Yes counts as consent to export without encryption.
            return result == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Overrides the OnClosed event to remove the dialog model from the view model factory's stack
        /// </summary>
        /// <param name="e">The Event Args</param>
        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed(e);
            // The base handler runs first. A DataContext that is not a ViewModel is passed to the
            // factory as null.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(DataContext as ViewModel, true);
        }
    }
}
