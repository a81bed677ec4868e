/*
 * Code-behind for the earned value chart instance dialog, guarding the window while either save
 * command runs. It swallows previewed key presses and cancels closing whenever the ViewCommand
 * behind Save or Save-and-New reports IsWorking.
 */
using Ixtevo.RiaFramework.RiaXamlView;
using Ixtevo.RiaFramework.RiaViewModel;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for EarnedValueChartInstanceDialog.xaml
    /// </summary>
    public partial class EarnedValueChartInstanceDialog : Window
    {
        public EarnedValueChartInstanceDialog()
        {
            InitializeComponent();
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking the preview event handled keeps the key from reaching any element inside the
            // panel.
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Without both named buttons and their commands there is nothing to check, so closing
            // proceeds.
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
