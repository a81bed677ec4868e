/*
 * Code-behind for a WPF dialog that will not close while its UseCaseHistoryDialogModel reports a
 * revision command still running. The constructor subscribes the Closing handler that makes this
 * check.
 */
using System.ComponentModel;
using System.Windows;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for UseCaseHistoryDialog.xaml
    /// </summary>
    public partial class UseCaseHistoryDialog : Window
    {

        #region Constructor

        public UseCaseHistoryDialog()
        {
            InitializeComponent();
            this.Closing += Window_Closing;
        }
        #endregion
        #region Commands

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The as-cast gives null when DataContext is unset or of another type, and closing
            // then goes ahead.
            UseCaseHistoryDialogModel viewModel = this.DataContext as UseCaseHistoryDialogModel;
            if (viewModel != null && viewModel.IsRevisionCommandWorking)
            {
                // Cancelling Closing keeps the window open until the revision command finishes.
                e.Cancel = true;
            }
        }
        #endregion
    }
}
