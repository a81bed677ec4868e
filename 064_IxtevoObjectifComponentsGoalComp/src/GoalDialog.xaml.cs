/*
 * Code-behind for a dialog with Save and Save-and-New buttons that blocks keyboard input and
 * closing while either button's command is still running. Both handlers read IsWorking from the
 * two commands, which must be ViewCommand instances for the casts to succeed.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs
{

    /// <summary>
    /// Interaction logic for GoalDialog.xaml
    /// </summary>
    public partial class GoalDialog
    {
        public GoalDialog()
        {
            InitializeComponent();
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // If the XAML has not yet created the buttons, or their commands are unbound, nothing
            // is blocked.
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null
                || SaveButton == null || SaveButton.Command == null)
            {
                return;
            }

            if (((ViewCommand)SaveAndNewButton.Command).IsWorking
                || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                // Marking the tunnelling preview event handled stops it from reaching the focused
                // control while a save is running.
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null
               || SaveButton == null || SaveButton.Command == null)
            {
                return;
            }

            if (((ViewCommand)SaveAndNewButton.Command).IsWorking
                || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                // Cancelling refuses only this close attempt; a later attempt succeeds once
                // neither command is working.
                e.Cancel = true;
            }
        }
    }

}
