/*
 * Code-behind for a history dialog that refuses to close while its view model reports a revision
 * command still working.
 */
using System.Windows.Controls;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for BlockOperationHistoryDialog.xaml
    /// </summary>
    public partial class BlockOperationHistoryDialog
    {
        public BlockOperationHistoryDialog()
        {
            InitializeComponent();

            // Hooked in the constructor so the guard covers every close request, including the
            // title-bar close button.
            Closing += Window_Closing;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // When DataContext is null or another type, the close goes ahead unchanged.
            if (DataContext is BlockOperationHistoryDialogModel vm && vm.IsRevisionCommandWorking)
            {
                e.Cancel = true;
            }
        }
    }
}
