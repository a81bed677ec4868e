/*
 * Keeps the file history window open while the model reports that a revision command is working.
 * It does this by cancelling the Closing event.
 */
#region [Using Directives]
using System.Windows;
using System.ComponentModel;

using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
#endregion

namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Dialogs
{
    /// <summary>
    /// [Summary("FileProductHistoryDialog")]
    /// </summary>
    public partial class FileProductHistoryDialog : Window
    {
        public FileProductHistoryDialog()
        {
            this.InitializeComponent();
            this.Closing += Window_Closing;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Any other DataContext, including null, lets the window close normally.
            if (DataContext is not FileProductHistoryDialogModel viewModel) return;
            if (viewModel.IsRevisionCommandWorking)
                e.Cancel = true;
        }
    }
}
