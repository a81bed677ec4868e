/*
 * Prevents the history window from closing while the model's revision command is running.
 */
using System.ComponentModel;
using System.Windows;
using System;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Dialogs
{
    public partial class FormEditHistoryDialog : Window
    {
        public FormEditHistoryDialog()
        {
            this.InitializeComponent();
            // Attaches the close guard in the constructor, right after InitializeComponent.
            this.Closing += this.Window_Closing;
        }

        private void Window_Closing(System.Object sender, CancelEventArgs e)
        {
            // Without a FormEditHistoryDialogModel the close is never cancelled.
            FormEditHistoryDialogModel dlg = this.DataContext as FormEditHistoryDialogModel;
            if (dlg != null)
            {
                if (dlg.IsRevisionCommandWorking)
                {
                    e.Cancel = true;
                }
            }
        }
    }
}
