/*
 * Code-behind for a WPF dialog. OK closes it with a positive result. Expanding or collapsing a
 * view group node in the tree selects that group in the NavigationBarDialogModel and clears the
 * previously selected item and group. Checking the option not to load the layout also checks the
 * option that shows the navigation bar.
 */
using System.Windows;
using System.Windows.Controls;

using Ixtevo.RiaFramework.RiaViewModel;


using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels;

using DClass = System.Diagnostics.DebuggerNonUserCodeAttribute;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceXaml.Dialogs
{
    public partial class NavigationBarDialog :
        Window
    {

        #region Ctor

        public NavigationBarDialog()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Eventhandling


        // private

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, and that call then
            // returns true.
            this.DialogResult = true;
        }

        /// <summary>
        /// Expanded and Collapsed share one update, which acts on the TreeViewItem that raised the
        /// event, not on the tree itself.
        /// </summary>
        private void SortableTreeView_Expanded(object sender, RoutedEventArgs e)
        {
            this.UpdateSelectedItem(sender as SortableTreeView, e.OriginalSource as TreeViewItem);
        }

        private void SortableTreeView_Collapsed(object sender, RoutedEventArgs e)
        {
            this.UpdateSelectedItem(sender as SortableTreeView, e.OriginalSource as TreeViewItem);
        }

        /// <summary>
        /// Does nothing unless the tree's DataContext is a NavigationBarDialogModel and the toggled
        /// item's DataContext is a NavigationBarDialogViewGroupViewModel.
        /// </summary>
        private void UpdateSelectedItem(SortableTreeView treeView, TreeViewItem expandedItem)
        {
            if (treeView == null || expandedItem == null)
            {
                return;
            }

            NavigationBarDialogModel navigationBarDialogModel = treeView.DataContext as NavigationBarDialogModel;
            NavigationBarDialogViewGroupViewModel viewGroupViewModel = expandedItem.DataContext as NavigationBarDialogViewGroupViewModel;

            if (viewGroupViewModel != null && navigationBarDialogModel != null)
            {
                if (navigationBarDialogModel.SelectedViewGroupItem != null)
                {
                    navigationBarDialogModel.SelectedViewGroupItem.IsSelected = false;
                }
                // The previous group is cleared only when it differs from the toggled one.
                // Toggling the group that is already selected therefore never sets it false before
                // setting it true again.
                if (navigationBarDialogModel.SelectedViewGroup != null && navigationBarDialogModel.SelectedViewGroup != viewGroupViewModel)
                {
                    navigationBarDialogModel.SelectedViewGroup.IsSelected = false;
                }
                viewGroupViewModel.IsSelected = true;
            }
        }

        /// <summary>
        /// Only checking is handled here, so unchecking this option leaves ShowNavBar as it is.
        /// </summary>
        private void DontLoadLayout_Checked(object sender, RoutedEventArgs e)
        {
            this.ShowNavBar.IsChecked = true;
        }

        #endregion
    }
}
