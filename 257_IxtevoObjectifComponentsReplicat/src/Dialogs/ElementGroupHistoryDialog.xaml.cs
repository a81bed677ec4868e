/*
 * Refuses to close the element group history window while its view model reports that a revision
 * command is still running.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Dialogs
{
    public partial class ElementGroupHistoryDialog : Window
    {
        public ElementGroupHistoryDialog()
        {
            InitializeComponent();
            // The handler is attached in code, so cancellation depends on the DataContext being an
            // ElementGroupHistoryDialogModel when the window closes.
            Closing += Window_Closing;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            var viewModel = this.DataContext as ElementGroupHistoryDialogModel;
            if (viewModel != null && viewModel.IsRevisionCommandWorking)
            {
                e.Cancel = true;
            }
        }
    }
}
