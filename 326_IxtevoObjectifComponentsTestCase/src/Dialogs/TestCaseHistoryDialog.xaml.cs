/*
 * Keeps the history dialog open while its view model reports a revision command in progress. If
 * the DataContext is of any other type, closing is never blocked.
 */
using System.ComponentModel;
using System.Windows;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseXaml.Dialogs
{
    public partial class TestCaseHistoryDialog
    {
        public TestCaseHistoryDialog()
        {
            InitializeComponent();
            Closing += Window_Closing;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (DataContext is TestCaseHistoryDialogModel viewModel && viewModel.IsRevisionCommandWorking)
            {
                e.Cancel = true;
            }
        }
    }
}
