/*
 * Code-behind for the project import dialog. It lets the user pick an sxmi input file, stores the
 * path on the dialog model, and refuses to close while an import is running.
 */
using Microsoft.Win32;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using System.ComponentModel;
using System.Windows;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ImportProjectDialog.xaml
    /// </summary>
    public partial class ImportProjectDialog : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportProjectDialog"/> class.
        /// </summary>
        public ImportProjectDialog()
        {
            InitializeComponent();
        }

        private void SelectInputFile(object sender, RoutedEventArgs e)
        {
            var caption = LocalizationService.Localize("FileFormat_SXMI");
            var allFiles = LocalizationService.Localize("FileFormat_AllFiles");

            OpenFileDialog dialog = new OpenFileDialog
            {
                RestoreDirectory = true,
                Filter = string.Format("{0} (*.sxmi)|*.sxmi|{1} (*.*)|*.*", caption, allFiles),
            };
            // This needs DataContext to be an ImportProjectDialogModel, because the direct cast
            // throws otherwise. If the user cancels the file dialog, FilePath stays unchanged.
            if (dialog.ShowDialog() == true)
            {
                ((ImportProjectDialogModel)DataContext).FilePath = dialog.FileName;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling the close while IsImportInProgress is true keeps the window open until
            // the import finishes.
            if (DataContext is ImportProjectDialogModel dialogModel && dialogModel.IsImportInProgress)
            {
                e.Cancel = true;
            }
        }
    }
}
