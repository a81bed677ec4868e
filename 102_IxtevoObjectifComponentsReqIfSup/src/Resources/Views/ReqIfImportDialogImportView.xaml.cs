/*
 * Code-behind for a resource dictionary. Its file-selection click handler opens a file dialog and
 * writes the chosen path to the view model, starting in the view model's LastDirectory and
 * filtering for .reqif and .reqifz files or all files.
 */
using System.Windows;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Resources.Views
{
    public partial class ReqIfImportDialogImportView : ResourceDictionary
    {
        private void SelectFile_Click(object sender, RoutedEventArgs e)
        {
            // The sender's DataContext must be a ReqIfImportDialogImportViewModel, or this cast
            // throws InvalidCastException.
            var viewModel = (ReqIfImportDialogImportViewModel)((FrameworkElement)sender).DataContext;

            var openFileDialog = new OpenFileDialog()
            {
                RestoreDirectory = true,
                Filter = "ReqIF file (*.reqif, *.reqifz)|*.reqif;*.reqifz|All files (*.*)|*.*",
                InitialDirectory = viewModel.LastDirectory
            };

            // ShowDialog returns a nullable bool, so a cancelled dialog leaves FilePath unchanged.
            if (openFileDialog.ShowDialog() == true)
            {
                viewModel.FilePath = openFileDialog.FileName;
            }
        }
    }
}
