using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Dialogs
{
    public partial class ElementGroupDialog : Window
    {
        public ElementGroupDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both commands must be present. Otherwise the key is left unhandled.
        /// </summary>
        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null || SaveButton == null ||
                SaveButton.Command == null)
                return;

            // MTOBJ-2602 this is a workaround. When TAB and ESCAPE are used parallely
            // the PropertyChanged events are not corrected processed and the undo-redo didnt work as expected
            // so we just set e.Handled to true, which basically just skips the ESCAPE later
            // this is far not nice
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                // Suppresses the key, including ESCAPE, for the whole preview route while either
                // save command is still running.
                e.Handled = true;
            }

        }

        /// <summary>
        /// Closing is cancelled while either save command is working, so the dialog cannot close in
        /// the middle of a save.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null || SaveButton == null ||
                SaveButton.Command == null)
                return;

            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Cancel = true;
            }
        }
    }
}
