using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Dialogs
{
    /// <summary>
    /// A dialog for importing artefacts from excel.
    /// </summary>
    public partial class ArtefactsFromExcelDialog : Window
    {
        public ArtefactsFromExcelDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Cancel only resets the model flags; the button is not a cancel button here, so closing
        /// is left to the dialog's own handling.
        /// </summary>
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            if (DataContext is ArtefactsFromExcelDialogModel dialogModel)
            {
                dialogModel.ResetFlags();
            }
        }

        /// <summary>
        /// Handles the closing event of the dialog window.
        /// Cancels the close action if data import is in progress.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (DataContext is ArtefactsFromExcelDialogModel dialogModel)
            {
                // While an import runs the close is vetoed and the flags are kept, so the model
                // state stays valid for the running import.
                if (dialogModel.IsImportInProgress)
                {
                    e.Cancel = true;
                    return;
                }

                // Reset happens on every permitted close, so a reused model starts clean the next
                // time the dialog opens.
                dialogModel.ResetFlags();
            }
        }
    }
}
