/*
 * Code-behind for a history dialog that blocks closing while its view model's revision command is
 * still working.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for CustomElementHistoryDialog.xaml
    /// </summary>
    public partial class CustomElementHistoryDialog
    {
        public CustomElementHistoryDialog()
        {
            InitializeComponent();

            // Hooked in the constructor so every close request passes through the guard.
            Closing += Window_Closing;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling keeps the window open; a null or differently typed DataContext lets it
            // close.
            if (DataContext is CustomElementHistoryDialogModel vm && vm.IsRevisionCommandWorking)
            {
                e.Cancel = true;
            }
        }
    }
}
