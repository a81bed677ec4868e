/*
 * Blocks keyboard input and closing of the dialog while a save runs. Both handlers check whether
 * the Save or Save-and-New command, cast to ViewCommand, reports IsWorking.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for StakeholderDialog.xaml
    /// </summary>
    public partial class StakeholderDialog
    {
        public StakeholderDialog()
        {
            InitializeComponent();
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // With the buttons missing or their commands unbound, nothing can be working, so input
            // passes through.
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null || SaveButton == null || SaveButton.Command == null)
            {
                return;
            }

            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                // Handling the preview event stops keys from reaching controls inside the element
                // it is attached to.
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null || SaveButton == null || SaveButton.Command == null)
            {
                return;
            }

            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                // Setting Cancel keeps the window open; closing succeeds on a later attempt once
                // both commands are idle.
                e.Cancel = true;
            }
        }
    }

}
