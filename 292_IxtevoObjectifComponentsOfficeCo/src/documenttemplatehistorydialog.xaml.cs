using System.Windows;
using System.ComponentModel;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for DocumentTemplateHistoryDialog.xaml
    /// </summary>
    public partial class DocumentTemplateHistoryDialog
    {
        public DocumentTemplateHistoryDialog()
        {
            InitializeComponent();

            // Add closing handler to window
            this.Closing += this.Window_Closing;
        }

        /// <summary>
        /// Closing handler for window
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // A missing or other-typed DataContext gives null here, and the window then closes
            // normally.
            DocumentTemplateHistoryDialogModel model = this.DataContext as DocumentTemplateHistoryDialogModel;
            // Only a running revision command blocks closing; key input is never blocked in this
            // dialog.
            if (model != null && model.IsRevisionCommandWorking)
            {
                // Revision command is still executing so cancel closing of window
                e.Cancel = true;
            }
        }
    }
}
