/*
 * Code-behind for a window that stays open and ignores keys while a save runs. Both handlers read
 * the IsWorking flag of the ViewCommand bound to the save button and to the save-and-new button.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
    public partial class EarnedValueTreeMapChartInstanceDialog : Window
    {
        public EarnedValueTreeMapChartInstanceDialog()
        {
            InitializeComponent();
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // If either button or its command is not set, the close goes ahead without the save
            // check.
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null || SaveButton == null || SaveButton.Command == null)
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
