/*
 * Code-behind for a history dialog that blocks closing while its view model's revision command is
 * still working.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for FlowPropertyHistoryDialog.xaml
    /// </summary>
    public partial class FlowPropertyHistoryDialog
    {
        public FlowPropertyHistoryDialog()
        {
            InitializeComponent();

            // Hooked in the constructor so every close request passes through the guard.
            Closing += Window_Closing;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling keeps the window open; a null or differently typed DataContext lets it
            // close.
            if (DataContext is FlowPropertyHistoryDialogModel vm && vm.IsRevisionCommandWorking)
            {
                e.Cancel = true;
            }
        }
    }
}
