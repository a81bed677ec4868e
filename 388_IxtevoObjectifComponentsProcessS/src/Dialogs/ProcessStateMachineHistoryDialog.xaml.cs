/*
 * History dialog that refuses to close while its model reports a revision command still working,
 * by cancelling the window's Closing event. Closing is allowed when the DataContext is not that
 * model.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Dialogs
{
    using System.ComponentModel;
    using ProcessStateMachineViewModels;

    /// <summary>
    /// Interaction logic for ProcessStateMachineHistoryDialog.xaml
    /// </summary>
    public partial class ProcessStateMachineHistoryDialog
    {
        public ProcessStateMachineHistoryDialog()
        {
            InitializeComponent();
            Closing += Window_Closing;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            var model = this.DataContext as ProcessStateMachineHistoryDialogModel;
            if (model != null && model.IsRevisionCommandWorking)
            {
                e.Cancel = true;
            }
        }
    }
}
