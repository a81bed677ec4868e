/*
 * Cost-center dialog window that guards against losing an unfinished save. While the Save or
 * Save-and-New command reports IsWorking, key input is swallowed and closing is cancelled. The
 * users list passes its current selection to CostCenterDialogModel as a new list on each change.
 * OK closes the dialog with a positive result.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

// additional namespaces
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.RiaFramework.RiaXamlView;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for CostCenterDialog.xaml
    /// </summary>
    public partial class CostCenterDialog : Window
    {
        public CostCenterDialog()
        {
            this.InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        // Prevent key input (e.g. ESC closing the dialog) while a save command is working
        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A command that is not a ViewCommand becomes null here and counts as idle.
            ViewCommand saveAndNewCommand = this.SaveAndNewButton.Command as ViewCommand;
            ViewCommand saveCommand = this.SaveButton.Command as ViewCommand;
            if ((saveAndNewCommand != null && saveAndNewCommand.IsWorking) || (saveCommand != null && saveCommand.IsWorking))
            {
                // Handling the event in the preview phase stops the key before child controls or
                // the window can act on it, Escape included.
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // If any button or command is missing, the window closes without the IsWorking check,
            // even when the other command exists.
            if (this.SaveAndNewButton == null || this.SaveAndNewButton.Command == null
                || this.SaveButton == null || this.SaveButton.Command == null )
            {
                return;
            }

            ViewCommand saveAndNewCommand = this.SaveAndNewButton.Command as ViewCommand;
            ViewCommand saveCommand = this.SaveButton.Command as ViewCommand;
            if ((saveAndNewCommand != null && saveAndNewCommand.IsWorking) || (saveCommand != null && saveCommand.IsWorking))
            {
                // Cancelling keeps the window open until the running save finishes.
                e.Cancel = true;
            }
        }

        private void OrgUsersListView_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            CostCenterDialogModel model = this.DataContext as CostCenterDialogModel;
            if (model != null)
            {
                System.Windows.Controls.ListView menu = sender as System.Windows.Controls.ListView;       
                // A fresh list is built on each change, so the model receives a new reference
                // every time. Items that are not CostCenterUserEntryViewModel are added as null.
                List<CostCenterUserEntryViewModel> selectedUsers = new List<CostCenterUserEntryViewModel>();
                foreach (var item in menu.SelectedItems)
                {
                    CostCenterUserEntryViewModel user = item as CostCenterUserEntryViewModel;
                    selectedUsers.Add(user);
                }
                model.SelectedUsers = selectedUsers;
            }
        }
    }
}
