/*
 * Shows a history window and refuses to close it while the model's revision command is still
 * running.
 */
#region [Using Directives]
using System.Windows;
using System.ComponentModel;

using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
#endregion

namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Dialogs
{
    /// <summary>
    /// [Summary("DirectoryProductHistoryDialog")]
    /// </summary>
    public partial class DirectoryProductHistoryDialog : Window
    {
        public DirectoryProductHistoryDialog()
        {
            this.InitializeComponent();
            // The handler is attached in code, so every close attempt passes through the check
            // below.
            this.Closing += Window_Closing;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Without a DirectoryProductHistoryDialogModel as DataContext, closing is never
            // blocked.
            if (DataContext is not DirectoryProductHistoryDialogModel viewModel) return;
            if (viewModel.IsRevisionCommandWorking)
                e.Cancel = true;
        }
    }
}
