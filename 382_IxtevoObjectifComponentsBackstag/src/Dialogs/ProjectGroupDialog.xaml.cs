/*
 * Code-behind for the project group dialog: it keeps the window open while the save command is
 * still running and passes the multi-selection of two list views into the ProjectGroupDialogModel.
 * Each selection handler rebuilds a complete list from the ListView's SelectedItems on every
 * change, so the model always receives the whole current selection rather than just the added or
 * removed items.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    ///     Interaction logic for ProjectGroupDialog.xaml
    /// </summary>
    public partial class ProjectGroupDialog
    {
        /// <summary>
        ///     ProjectGroupDialog constructor.
        /// </summary>
        public ProjectGroupDialog()
        {
            InitializeComponent();
        }

        #region Handlers

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // With no save command bound there is nothing to wait for, so closing goes ahead.
            if (this.SaveButton == null || this.SaveButton.Command == null)
            {
                return;
            }

            // While the ViewCommand reports IsWorking, closing is cancelled so the window stays
            // open until the save finishes.
            if (((ViewCommand)this.SaveButton.Command).IsWorking)
            {
                e.Cancel = true;
            }
        }

        private void ProjectUsersListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With any other DataContext type the selection is not passed on.
            if (DataContext is ProjectGroupDialogModel)
            {
                var vm = DataContext as ProjectGroupDialogModel;
                var listView = sender as ListView;
                // A fresh list replaces the model's previous value: selecting a third user sends
                // all three, and clearing the selection sends an empty list.
                List<ProjectGroupDialogProjectGroupMemberViewModel> list = new List<ProjectGroupDialogProjectGroupMemberViewModel>();
                foreach (var m in listView.SelectedItems)
                {
                    var pugm = m as ProjectGroupDialogProjectGroupMemberViewModel;
                    list.Add(pugm);
                }

                vm.SelectedMemberProjectUsers = list;
            }
        }

        private void ProjectGroupsListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is ProjectGroupDialogModel)
            {
                var vm = DataContext as ProjectGroupDialogModel;
                var listView = sender as ListView;
                // Group selections use the same member view-model type as the user list and are
                // stored in SelectedMemberProjectGroups.
                List<ProjectGroupDialogProjectGroupMemberViewModel> list = new List<ProjectGroupDialogProjectGroupMemberViewModel>();
                foreach (var m in listView.SelectedItems)
                {
                    var puug = m as ProjectGroupDialogProjectGroupMemberViewModel;
                    list.Add(puug);
                }

                vm.SelectedMemberProjectGroups = list;
            }
        }
        #endregion
    }
}
