/*
 * Code-behind for a WPF dialog. The OK handler closes it with a positive result. A key filter and
 * a closing filter block the user while the command of either save button is still working.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SpecificationDialog.xaml
    /// </summary>
    public partial class SpecificationDialog : Window
    {
        public SpecificationDialog()
        {
            InitializeComponent();
        }

        #region Private event handlers

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // If either button or its command is missing, the guard returns and the key passes
            // through unblocked.
            if ((SaveAndNewButton == null) || (SaveAndNewButton.Command == null) || (SaveButton == null) || (SaveButton.Command == null))
            {
                return;
            }

            // Both commands are cast directly to ViewCommand. Marking the event handled in this
            // preview pass keeps keystrokes from reaching the panel's children while either save
            // runs.
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if ((SaveAndNewButton == null) || (SaveAndNewButton.Command == null) || (SaveButton == null) || (SaveButton.Command == null))
            {
                return;
            }

            // Same check as the key filter, so the window cannot be closed mid-save.
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Cancel = true;
            }
        }

        #endregion
    }
}
