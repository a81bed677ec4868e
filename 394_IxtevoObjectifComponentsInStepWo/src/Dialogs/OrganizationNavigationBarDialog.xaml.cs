/*
 * Code-behind for the organization variant of the navigation bar dialog. OK closes it with a
 * positive result. Expanding or collapsing a view group node selects that group in the
 * OrganizationNavigationBarDialogModel, after clearing the item and group that were selected
 * before.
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
    public partial class OrganizationNavigationBarDialog :
        Window
    {
        #region Ctor

        public OrganizationNavigationBarDialog()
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
        /// Both tree events use the same update, applied to the TreeViewItem that raised the event.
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
        /// Acts only when the tree's DataContext is an OrganizationNavigationBarDialogModel and the
        /// toggled item's DataContext is a NavigationBarDialogViewGroupViewModel; otherwise
        /// selection is left alone.
        /// </summary>
        private void UpdateSelectedItem(SortableTreeView treeView, TreeViewItem expandedItem)
        {
            if (treeView == null || expandedItem == null)
            {
                return;
            }

            OrganizationNavigationBarDialogModel organizationNavBarDialogModel = treeView.DataContext as OrganizationNavigationBarDialogModel;
            NavigationBarDialogViewGroupViewModel viewGroupViewModel = expandedItem.DataContext as NavigationBarDialogViewGroupViewModel;

            if (viewGroupViewModel != null && organizationNavBarDialogModel != null)
            {
                if (organizationNavBarDialogModel.SelectedViewGroupItem != null)
                {
                    organizationNavBarDialogModel.SelectedViewGroupItem.IsSelected = false;
                }
                // The old group is cleared only if it is a different group, which avoids a
                // false-then-true flip on the same group.
                if (organizationNavBarDialogModel.SelectedViewGroup != null && organizationNavBarDialogModel.SelectedViewGroup != viewGroupViewModel)
                {
                    organizationNavBarDialogModel.SelectedViewGroup.IsSelected = false;
                }
                // The toggled group ends selected whether it was expanded or collapsed.
                viewGroupViewModel.IsSelected = true;
            }
        }

        #endregion
    }
}
