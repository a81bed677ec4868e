/*
 * Window that refuses to close while its PlannedSystemHistoryDialogModel reports a revision
 * command still working.
 */
using System.Windows;
using System.ComponentModel;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for PlannedSystemHistoryDialog.xaml
    /// </summary>
    public partial class PlannedSystemHistoryDialog : Window
    {
        public PlannedSystemHistoryDialog()
        {
            InitializeComponent();
            // Closing fires for every close attempt, so the title-bar button is also blocked
            // during revision work.
            Closing += Window_Closing;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // With any other data context, or none, closing is never blocked.
            if (this.DataContext is PlannedSystemHistoryDialogModel vm)
            {
                if (vm.IsRevisionCommandWorking)
                    e.Cancel = true;
            }
        }
    }
}
