/*
 * Blocks keyboard input and closing of the dialog while either the save command or the
 * save-and-new command reports IsWorking.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceXaml.Dialogs
{
    public partial class PatternViewGroupDialog :
        Window
    {
        public PatternViewGroupDialog()
        {
            this.InitializeComponent();
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking the preview event handled stops the keystroke from reaching the controls
            // inside the panel while a save runs.
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Closing can happen before the buttons or their commands are set. With no command
            // there is nothing to wait for, so the close goes ahead.
            if (this.SaveAndNewButton == null || this.SaveAndNewButton.Command == null ||
                this.SaveButton == null || this.SaveButton.Command == null)
            {
                return;
            }
            if (((ViewCommand)this.SaveAndNewButton.Command).IsWorking || ((ViewCommand)this.SaveButton.Command).IsWorking)
            {
                e.Cancel = true;
            }
        }
    }
}
