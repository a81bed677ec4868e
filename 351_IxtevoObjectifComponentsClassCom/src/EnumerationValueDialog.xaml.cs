/*
 * Code-behind for an enumeration value dialog that swallows keystrokes and cancels closing while
 * the Save or Save-and-New command is working.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassXaml.Dialogs
{
    public partial class EnumerationValueDialog
    {
        public EnumerationValueDialog()
        {
            InitializeComponent();
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The preview event tunnels, so handling it here stops keys from reaching the panel's
            // children during a save.
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // When a button or its command is missing, closing proceeds rather than throwing on
            // the IsWorking check.
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null ||
                SaveButton == null || SaveButton.Command == null)
            {
                return;
            }
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Cancel = true;
            }
        }
    }
}
